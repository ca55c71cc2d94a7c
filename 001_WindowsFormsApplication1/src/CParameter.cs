/*
 * Holds one named numeric value with a comment. CKLM.fillKLM reads only PValue and picks
 * parameters by their position in a device's list, not by PName.
 */
namespace WindowsFormsApplication1
{
    public class CParameter 
    {
        private string _name;
        private double _value;
        private string _comment;
        public string PName
        {
            get => _name;
            set => _name = value;
        }
        public double PValue { 
            get=>_value; 
            set=>_value = value; 
        }
        public string Comment
        {
            get => _comment;
            set => _comment = value;
        }

        public CParameter()
        {
             
        }
    }
}
