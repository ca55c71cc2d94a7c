using System.Collections.Generic;
namespace WindowsFormsApplication1 { 
    /// <summary>
    /// One component: Typ selects how CKLM stamps it, and J..M are node numbers.
    /// </summary>
    public class CDevice {
        private IList<CParameter> _parameters;
        private string ty;
        private int k1;
        private int k2;
        private int k3;
        private int k4;
        public CDevice() {
            _parameters = new List<CParameter>();
        }

        public string Typ { 
            get => ty;
            set => ty = value;
        }

        public int J { 
            get => k1;
            set => k1 = value;
        }
        public int K { 
            get => k2;
            set => k2 = value;
        }
        public int L { 
            get => k3;
            set => k3 = value;
        }
        public int M { 
            get => k4;
            set => k4 = value;
        }
        public IList<CParameter> Parameters {
            get => _parameters;
            set => _parameters = value;
        }



    }
}
