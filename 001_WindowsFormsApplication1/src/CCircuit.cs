/*
 * Holds one circuit as a list of devices plus text and integer settings; CKLM.fillKLM walks
 * Devices and stamps each device. The constructor starts with an empty device list and the
 * frequency strings "1", "100" and "50". All other fields keep their type default, null or 0,
 * until set. The properties pass values through with no checks.
 */
using System.Collections.Generic;

namespace WindowsFormsApplication1 {
    public class CCircuit {
        private IList<CDevice> _devices;
        private string _F1;
        private string _F2;
        private string _FM;


        private string _name;
        private bool _readOnly;
        private int _xu;
        private int _xo;
        private string _kn;
        private string _re;
        private string _xe;
        private string _xa;
        private string _comment;

        public CCircuit() {
            // fillKLM stamps devices in list order, so a later RG, VRG, ZA, ANT or VZA device
            // overrides port nodes set by an earlier one.
            _devices = new List<CDevice>();
            _F1 = "1";
            _F2 = "100";
            _FM = "50";
        }

        public IList<CDevice> Devices {
            get => _devices;
            set => _devices = value;
        }
        public string Name { 
            get=>_name;
            set=>_name = value;
        }

        public bool ReadOnly { 
            get=>_readOnly;
            set=>_readOnly = value;
        }
        /// <summary>
        /// Frequencies are kept as text; nothing in this class parses them.
        /// </summary>
        public string F1 {
            get => _F1;
            set => _F1 = value;
        }
        public string F2 {
            get => _F2;
            set => _F2 = value;
        }
        public string FM {
            get => _FM;
            set => _FM = value;
        }
        public int Xu {
            get => _xu;
            set => _xu = value;
        }
        public int Xo {
            get => _xo;
            set => _xo = value;
        }
        public string KN {
            get => _kn;
            set => _kn = value;
        }
        public string RE
        {
            get => _re;
            set => _re = value;
        }
        public string XE { 
            get => _xe; 
            set => _xe = value; 
        }
        public string XA { 
            get => _xa; 
            set => _xa = value; 
        }
        public string Comment
        {
            get => _comment;
            set => _comment = value;
        }
    }
}
