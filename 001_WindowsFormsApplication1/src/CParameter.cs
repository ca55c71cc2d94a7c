namespace WindowsFormsApplication1
{
    /// <summary>
    /// Named numeric value of a device. Devices read it by position in Parameters, so the order
    /// matters.
    /// </summary>
    public class CParameter 
    {
        private string na;
        private double va;
        private string cm;
        public string PName
        {
            get => na;
            set => na = value;
        }
        public double PValue { 
            get=>va; 
            set=>va = value; 
        }
        public string Comment
        {
            get => cm;
            set => cm = value;
        }

        public CParameter()
        {
             
        }
    }
}
