/*
 * Describes one circuit element. CKLM.fillKLM picks its case by Typ, uses J, K and L directly as
 * matrix indices, and reads Parameters by position, so the parameter order must match the type.
 */
using System.Collections.Generic;
namespace WindowsFormsApplication1 { 
    public class CDevice {
        private IList<CParameter> _parameters;
        private string _typ;
        private int _j;
        private int _k;
        private int _l;
        private int _m;
        public CDevice() {
            _parameters = new List<CParameter>();
        }

        public string Typ { 
            get => _typ;
            set => _typ = value;
        }

        /// <summary>
        /// Node numbers must not exceed the node count passed to CKLM.Start, which sizes the
        /// matrix.
        /// </summary>
        public int J { 
            get => _j;
            set => _j = value;
        }
        public int K { 
            get => _k;
            set => _k = value;
        }
        public int L { 
            get => _l;
            set => _l = value;
        }
        public int M { 
            get => _m;
            set => _m = value;
        }
        public IList<CParameter> Parameters {
            get => _parameters;
            set => _parameters = value;
        }



    }
}
