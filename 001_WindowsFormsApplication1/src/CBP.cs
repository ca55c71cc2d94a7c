/*
 * Computes input impedance, reflection factor, SWR, return loss, voltage transfer and power ratio
 * of a two-port given by Y-parameters in mS, terminated by source conductance GG and load
 * conductance GL. setYParameter, GG, GL and Pmax must all be set before the computing getters run,
 * because they read these shared static fields and recompute from them on every call. CKLM.fillKLM
 * sets GG and GL and does not stamp them into its matrix, so here they are added to y11 and y22.
 * The format helpers at the end turn real and imaginary parts into display text.
 */
using System;

namespace WindowsFormsApplication1 {
    public static class CBP {
        //GG in mS (1000/z0) (Z0=1.0) für Berechnung Reflexionsfaktor
        public static double GG;
        /// <summary>
        /// Set by CKLM.fillKLM from a ZA, ANT or VZA device.
        /// </summary>
        public static double GL; //in mS
        public static double Pmax; //für U bzw. Vp,Pout; U ist Spannung am Widerstand, an den der Amp angeschlossen wird; Vp ist die Änderung der Spannung U im Vergleich zu U0; U0 ist Spannung bei direktem Anschluss == 2*SQR(P0*RG)
        /// <summary>
        /// y11, y12, y21 and y22 of the two-port, stored as conductance g and susceptance b pairs
        /// in mS.
        /// </summary>
        private static double g11;
        private static double b11;
        private static double g12;
        private static double b12;
        private static double g21;
        private static double b21;
        private static double g22;
        private static double b22;

        public static void setYParameter(double _g11, double _b11, double _g12, double _b12, double _g21, double _b21, double _g22, double _b22) {
            g11 = _g11;
            b11 = _b11;
            g12 = _g12;
            b12 = _b12;
            g21 = _g21;
            b21 = _b21;
            g22 = _g22;
            b22 = _b22;
        }

        /// <summary>
        /// Real part of Yin = y11 - y12*y21/(y22 + GL). z1 + j z2 is y12*y21, and the division by
        /// g22L + j b22 multiplies by the conjugate and divides by z3. Example: y12 = 0 leaves GE =
        /// g11. If g22L and b22 are both 0, z3 is 0 and the result is not finite.
        /// </summary>
        private static double getGE() {
            //Berechnung der Eingangsleitwerte G und B p.49 Bandpass Filter
            //GE = g11-((g12*g21-b12*b21)*(g22+GL)+(g12*b21+g21*b12)*b22)/((g22+GL)^2+b22^2);
            double z1 = g12 * g21 - b12 * b21;
            double z2 = g12 * b21 + g21 * b12;
            double g22L = g22 + GL;
            double z3 = g22L * g22L + b22 * b22;
            return g11 - (z1 * g22L + z2 * b22) / z3;
        }

        /// <summary>
        /// Imaginary part of the same quotient, so getGE and getBE describe one complex Yin.
        /// </summary>
        private static double getBE() {
            //BE = b11-((g12*b21+g21*b12)*(g22+GL)-(g12*g21-b12*b21)*b22)/((g22+GL)^2+b22^2);
            double z1 = g12 * g21 - b12 * b21;
            double z2 = g12 * b21 + g21 * b12;
            double g22L = g22 + GL;
            double z3 = g22L * g22L + b22 * b22;
            return b11 - (z2 * g22L - z1 * b22) / z3;
        }

        /// <summary>
        /// Inverts Yin as 1/(g + jb) = (g - jb)/(g² + b²); the factor 1000 turns mS into ohms.
        /// Example: g = 20, b = 0 gives 50. Magnitudes below 0.001 are returned as 0.
        /// </summary>
        public static double getRE() { //p.50
            double g = getGE();
            double b = getBE();
            double k = 1000.0 * g / (g * g + b * b);
            if(Math.Abs(k) < 0.001) k = 0.0;
            return k; //real
        }

        public static double getXE() {
            double g = getGE();
            double b = getBE();
            // The minus sign comes from the conjugate in the inversion.
            double k = -1000.0 * b / (g * g + b * b);
            if(Math.Abs(k) < 0.001) k = 0.0;
            return k; //imaginär
        }

        //Reflexionsfaktor Input p.50
        public static double getRFEre() { //real
            // Reflection factor (GG - Yin)/(GG + Yin). With g = GE - GG and g1 = GE + GG, the real
            // part is (GG² - GE² - BE²)/((GE + GG)² + BE²). Example: GE = GG and BE = 0 gives 0.
            double g = getGE() - GG;
            double g1 = getGE() + GG;
            double b = getBE();
            return -(g * g1 + b * b) / (g1 * g1 + b * b);
        }

        public static double getRFEim() { //imaginär
            double g = getGE() - GG;
            double g1 = getGE() + GG;
            double b = getBE();
            // The numerator reduces to -2*GG*BE, because g1 - g is 2*GG.
            return -(g1 * b - g * b) / (g1 * g1 + b * b);
        }

        public static double getRFE() { //Betrag abs
            double a = getRFEre();
            double b = getRFEim();
            return (Math.Sqrt(a * a + b * b));
        }

        //SWR berechnen
        public static double getSWR() {
            // Example: r = 0.5 gives 3. r = 0 gives 1; r = 1 divides by zero and gives infinity.
            double r = getRFE();
            return (1.0 + r) / (1.0 - r);
        }

        //Anpassverlust berechnen
        public static double getRloss() {
            double r = getRFE();
            // Example: r = 0.1 gives 20 dB. At r = 0, Log10 gives negative infinity, so the loss
            // is positive infinity.
            r = -20.0 * (Math.Log10(r));
            return r;
        }


        //Ausgangsspannung am Lastwiderstand RL bei eingespeister Leistung P bzw. U0 bei direktem Anschluß
        public static double getVuRe() { //real
            // z1 + j z2 is GG*y21, and d + j z3 is the determinant (y11 + GG)(y22 + GL) - y12*y21
            // of the terminated two-port. The real part of their quotient comes from multiplying
            // by the conjugate and dividing by z4.
            double z1 = GG * g21;
            double z2 = GG * b21;
            double g11G = g11 + GG;
            double g22L = g22 + GL;
            double d = g11G * g22L - b11 * b22 - g12 * g21 + b12 * b21;
            double z3 = g11G * b22 + g22L * b11 - g12 * b21 - g21 * b12;
            double z4 = d * d + z3 * z3;
            return (z1 * d + z2 * z3) / z4;
        }

        public static double getVuIm() { //imaginär
            double z1 = GG * g21;
            double z2 = GG * b21;
            double g11G = g11 + GG;
            double g22L = g22 + GL;
            double d = g11G * g22L - b11 * b22 - g12 * g21 + b12 * b21;
            double z3 = g11G * b22 + g22L * b11 - g12 * b21 - g21 * b12;
            double z4 = d * d + z3 * z3;
            // Imaginary part of the same quotient.
            return (z2 * d - z1 * z3) / z4;
        }

        public static double getPhi(double re, double im) { //return in Grad; return -180 bis +180, (+)=180 wenn Im größer oder gleich Null und = -180 wenn Im kleiner Null ist
            // Atan covers only -90 to +90 degrees, so results with negative re are shifted by 180
            // into the left half plane. re = 0 makes im/re infinite and gives ±90; re and im both
            // 0 give NaN.
            double cc = Math.Atan(im / re) * 180.0 / Math.PI;
            if((re < 0) & (im >= 0)) cc += 180.0;
            if((re < 0) & (im < 0)) cc -= 180.0;
            return cc;
        }

        public static double getU() { //Spannung über RL
            double vpp = getVpp();
            // 1000/GL is the load resistance in ohms, so the result is sqrt(P*R) with P =
            // getVpp()*Pmax.
            return Math.Sqrt(vpp * Pmax / GL * 1000); //gibt Effektivwert aus in Volt
        }

        public static double getU0() { //Ergebnis in V
            // Source voltage that delivers Pmax into a matched load: 2*sqrt(Pmax*R) with R =
            // 1000/GG. Example: Pmax = 1 and GG = 20 give 2*sqrt(50), about 14.14.
            return 2.0 * Math.Sqrt(Pmax / GG * 1000);
        }

        public static double getVp() { //Änderung von Pout in dB, begrenzt auf -120dB bis +120dB
            double re = getVuRe();
            double im = getVuIm();
            // |Vu|²*4*GL/GG is load power over available source power. Example: a direct match has
            // Vu = 0.5 and GL = GG, which gives 1, or 0 dB. A zero ratio makes Log10 negative
            // infinity, and the clamp turns that into -120.
            double c = (re * re + im * im) * 4.0 * GL / GG;
            c = 10.0 * Math.Log10(c);
            if(c < -120.0) c = -120; //für Graph
            if(c > 120.0) c = 120;
            return c;
        }

        public static double getVpp() { //Leistungsverhältnis Pout/Pmax
            double re = getVuRe();
            double im = getVuIm();
            // Same ratio as getVp, without the dB step and without the clamp.
            double vpp = (re * re + im * im) * 4.0 * GL / GG;
            return vpp;
        }

        //return Input Power out
        public static double getPout() {
            return getVpp() * Pmax;
        }

        //Zs bzw. Zp berechnen
        public static string getZs(double re, double im, double f) {
            string z;
            // The µH and pF labels hold when f is in MHz: im/w then comes out in µH, and -1/(w*im)
            // comes out in µF, which the factor 1e6 scales to pF. An f of 0 or below omits the
            // component text.
            double w = 2.0 * Math.PI * f;
            z = re.ToString("0.##");
            if(im >= 0) {
                z += " + j" + im.ToString("0.##") + "\n";
                if(f > 0) z += "  (Ls = " + (im / w).ToString("0.##") + "µH)";
            } else {
                z += " - j" + Math.Abs(im).ToString("0.##") + "\n";
                if(f > 0) z += "  (Cs = " + ((-1.0 / w / im) * 1000000).ToString("0.##") + "pF)";
            }
            return z;
        }

        public static string getZp(double re, double im, double f) { //F needed
            string z;
            double w = 2.0 * Math.PI * f;
            // Converts the series form to parallel form: re becomes (re² + im²)/re, and im becomes
            // the parallel susceptance -im/(re² + im²), whose negative reciprocal is the parallel
            // reactance. Example: 50 + j50 gives "100 | | j100". An re of 0 makes the parallel
            // resistance infinite.
            double re1 = re * re + im * im;
            re = re1 / re;
            im = -im / re1;
            z = re.ToString("0.##");
            // A negative susceptance is inductive, so Lp is shown; otherwise Cp is shown, with the
            // same MHz unit rule as getZs.
            if(im < 0) {
                z += " | | j" + (-1.0 / im).ToString("0.##") + "\n";
                if(f > 0) z += "  (Lp = " + (-1.0 / im / w).ToString("0.##") + "µH)";
            } else {
                z += " | | - j" + Math.Abs(1.0 / im).ToString("0.##") + "\n";
                if(f > 0) z += "  (Cp = " + ((im / w) * 1000000).ToString("0.##") + "pF)";
            }
            return z;
        }

        public static string getPh(double re, double im) {
            // Same quadrant correction as getPhi, returned as text.
            double cc = Math.Atan(im / re) * 180.0 / Math.PI;
            if((re < 0) & (im >= 0)) cc += 180.0;
            if((re < 0) & (im < 0)) cc -= 180.0;
            return cc.ToString("0.###") + " Grad";
        }

        public static string getRF(double re, double im) { //Reflexionsfaktor
            string s = re.ToString("0.###");
            if(im >= 0) s += " + j" + im.ToString("0.###");
            else s += " - j" + Math.Abs(im).ToString("0.###");
            // Magnitude of the given pair, not recomputed from the circuit.
            s += "\n" + "  |RFE| = " + (Math.Sqrt(re * re + im * im)).ToString("0.###");
            return s;
        }
    }
}
