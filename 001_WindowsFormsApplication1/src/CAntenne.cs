using System;
using System.Windows.Forms;

namespace WindowsFormsApplication1 {
    /// <summary>
    /// Feed-point impedance of a wire antenna; setZant must run before getRs/getXs, because all
    /// state is static and shared.
    /// </summary>
    public static class CAntenne {
        //Werte für Dipol/Janz

        private static double[,] dip = new double[,] { 

            //Stewart
            //l(l0/4)   RS      XS
            //l/λ		RE(Z)	IM(Z)
            {0.4000, 328.3,   660.7},
            {0.4500, 1052.0, 1055.0},
            {0.4880, 2380.0,  7.468},
            {0.5000, 2176.0, -770.4},
            {0.5500,  501.3,-1029.0},
            {0.5540,  447.3, -984.8},
            {0.6000,  149.3, -582.3},
            {0.6150,  112.4, -489.6},
            {0.6500,   66.76,-317.0},
            {0.7000,   48.8, -130.3},
            {0.7400,   53.14,  -3.301},
            {0.7500,   56.56,  27.32},
            {0.8000,   88.12, 182.8},
            {0.8500,  156.7,  360.0},
            {0.9000,  316.2,  590.2},
            {0.9500,  787.1,  869.3},
            {1.0000, 1951.0,  198.4},
            {1.0050, 1987.0,  -22.98},
            {1.0500,  501.3,-1029.0}
            }; //19 Stützpunkte

        private static double rs = 50.0; //Rs
        private static double xs = 0.0; //Xs
        private static int tp = 0; //Antennentyp
        private static double lba = 0.0; //Antennenlaenge in Lambda
        private static double ld = 0.0; //Antennenlaenge in m für Janz

        public static double getRs() {
            // Types 10..19 report the stored impedance as is; types 20..29 report it doubled; any
            // other type gives 0.
            if((tp > 9) & (tp < 20)) return rs;
            if((tp > 19) & (tp < 30)) return 2.0 * rs;
            return 0.0;
        }

        //LN(Zs)=RS+j*XS
        public static double getXs() {
            if((tp > 9) & (tp < 20)) return xs;
            if((tp > 19) & (tp < 30)) return 2.0 * xs;
            return 0.0;
        }

        /// <summary>
        /// Type is rounded from a double, length is in m and frequency in MHz, so 300/f is the
        /// wavelength. Returns false when the length falls outside the range the chosen model
        /// covers.
        /// </summary>
        public static bool setZant(double _f, double _tp, double _ls, double _qs) { //neue Messfrequenz, Antennentyp Dipol/Janz (40er) bzw V Dipol/Janz (50er), Laenge in m, Wellenwiderstandes
            bool vret = true;
            tp = Convert.ToInt32(_tp);
            double f = _f;
            double ls = _ls;
            // Example: 40 m of wire at 7 MHz gives 40*7/300 = 0.933 wavelengths.
            lba = ls * f / 300; //ergibt einen Dipol als Antenne
            ld = 0.0; //für Janz
            // At 0.38 wavelengths or less the table does not apply, so types 10 and 20 switch to
            // the short-wire formulas (11 and 21).
            if(lba <= 0.38) {
                ld = 500.0 * ls * Math.Sqrt(Math.PI / _qs); //Qs
                if(tp == 20) tp = 21;
                if(tp == 10) tp = 11;
            }
            if((tp == 10) | (tp == 20)) { //10 ist Dipol ohne Spanner, 11 Dipol mit Spanner und 20 ist BigWire (Single oder V), 21 Janz Single BigWire
                int n = dip.GetLength(0);
                if(lba > 0.38) {
                    // Every extra half wavelength adds a repeat of the table period, so the length
                    // is folded back into 0.4..1.05. Example: 1.3 becomes 0.8.
                    if((lba > 1.05) & (lba <= 1.55)) lba -= 0.5;
                    else if((lba > 1.55) & (lba <= 2.05)) lba -= 1.0;
                    else if((lba > 2.05) & (lba <= 2.55)) lba -= 1.5;
                    else if((lba > 2.55) & (lba <= 3.05)) lba -= 2.0;
                    else if((lba > 3.05) & (lba <= 3.55)) lba -= 2.5;
                    else if((lba > 3.55) & (lba <= 4.05)) lba -= 3.0; //erweitert
                    // Above 4.05 no fold applies and the result is flagged false, but the lookup
                    // still runs.
                    if(lba > 4.05) vret = false;
                    int j = 0;
                    try {
                        // When no interval matches, dip[k + 1, 0] runs past the last row, and the
                        // catch shows a message box. j then stays 0 and the first interval is
                        // extrapolated.
                        for(int k = 0; k < n; k++) if((lba >= dip[k, 0]) & (lba <= dip[k + 1, 0])) { j = k; break; }
                    } catch(Exception) { MessageBox.Show($"Antenne zu lang oder Messfrequenz {f:0.##MHz} zu hoch!", "Fehler bei der Ermittlung der Fußpunktimpedanz des Dipols"); }
                    // Linear interpolation between rows j and j+1. Example: 0.725 lies between
                    // 0.70 and 0.74, giving rs = 48.8 + 0.025/0.04*(53.14-48.8) = 51.5.
                    double d = lba - dip[j, 0];
                    double dn = dip[j + 1, 0] - dip[j, 0];
                    double u1 = dip[j, 1];
                    double o1 = dip[j + 1, 1];
                    double m = (o1 - u1) / dn;
                    rs = m * d + u1;
                    u1 = dip[j, 2];
                    o1 = dip[j + 1, 2];
                    m = (o1 - u1) / dn;
                    xs = m * d + u1;
                } else {
                    vret = false;
                }
            }
            if((tp == 11) | (tp == 21)) { //10 ist Dipol ohne Spanner, 11 Dipol mit Spanner und 20 ist BigWire (Single oder V), 21 Janz Single BigWire
                // Types 11 and 21 evaluate the short-wire formulas even above 0.38; only the
                // return flag marks it.
                if(lba > 0.38) vret = false;
                calcRsJanz();
                calcXsJanz();
            }
            return vret;
        }

        //Antenna Theory Analysis und Design 3rd edition p.187
        private static void calcRsJanz() {
            // Divides by sin² of 2π·lba, so lengths at whole multiples of a half wavelength make
            // kk infinite.
            double g = Math.Sin(2.0 * Math.PI * lba);
            double kk = 60.0 / (g * g);
            double sm = 0.0;
            double ph = 0.0;
            double dph = 0.01;
            // Rectangle sum over φ in steps of 0.01 rad. It stops before π/2 because 1/cos(φ)
            // diverges there.
            do {
                double nn = Math.Cos(2.0 * Math.PI * lba * Math.Sin(ph)) - Math.Cos(2.0 * Math.PI * lba);
                double k2 = (nn * nn) / Math.Cos(ph) * dph;
                sm += k2;
                ph += dph;
            } while(ph <= Math.PI / 2.0);
            rs = kk * sm;
        }


        //Antenna Theory Analysis und Design 3rd edition p.401/402
        private static void calcXsJanz() {
            // ld is built from the length and _qs in setZant; it must be positive or Log gives NaN
            // or -infinity.
            double zp = 60.0 * Math.Log(1.472 * ld); //ld ist hier in m
            double bp = 0.0;
            // Empirical correction term that depends on the length band; above 0.25 it is zero.
            if((lba >= 0.14) & (lba <= 0.25)) bp = 276.0 * Math.Pow(lba, 1.85);
            else if(lba < 0.14) bp = 78 * Math.Pow(lba, 1.22);
            //andernfalls > 0.25 ist bp = 0
            xs = -zp / Math.Tan(2.0 * Math.PI * lba) + bp; //p.402
        }
    }
}
