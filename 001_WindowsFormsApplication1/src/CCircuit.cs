using System.Collections.Generic;

namespace WindowsFormsApplication1 {
    /// <summary>
    /// Stored description of a circuit: its components plus frequency range strings. Frequencies
    /// are kept as text and parsed elsewhere.
    /// </summary>
    public class CCircuit {
        private IList<CDevice> _devices;
        private string _F1;
        private string _F2;
        private string _FM;


        private string nm;
        private bool ro;
        private int xu;
        private int xo;
        private string kn;
        private string re;
        private string xe;
        private string xa;
        private string cm;

        public CCircuit() {
            _devices = new List<CDevice>();
            // Defaults give a sweep of 1..100 with a centre of 50 for new circuits.
            _F1 = "1";
            _F2 = "100";
            _FM = "50";
        }

        public IList<CDevice> Devices {
            get => _devices;
            set => _devices = value;
        }
        public string Name { 
            get=>nm;
            set=>nm = value;
        }

        public bool ReadOnly { 
            get=>ro;
            set=>ro = value;
        }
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
            get => xu;
            set => xu = value;
        }
        public int Xo {
            get => xo;
            set => xo = value;
        }
        public string KN {
            get => kn;
            set => kn = value;
        }
        public string RE
        {
            get => re;
            set => re = value;
        }
        public string XE { 
            get => xe; 
            set => xe = value; 
        }
        public string XA { 
            get => xa; 
            set => xa = value; 
        }
        public string Comment
        {
            get => cm;
            set => cm = value;
        }
    }
}
