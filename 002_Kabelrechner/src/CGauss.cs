/*
 * Computes small-signal figures of a five-node network held as a complex nodal admittance matrix
 * (G real, B imaginary). getBP and getU stamp elements into G and B, choose input and output
 * terminals, and call gauss. gauss reduces the matrix to a two-port and stores its Y parameters in
 * g11..b22. getVuRe, getVuIm, getGA, getBA and getRFa read those parameters. All state is static
 * and shared, so each fill must come before gauss, and gauss before the helpers; getU reuses the
 * cable values stored by the most recent getBP.
 */
using System;

namespace Kabelrechner
{
    public static class CGauss
    {
        #region GaussLöser

        //---------GAUSS-LÖSER---------
        //Kirchhoffsche Matrizen
        private static double[,] G; //Leitwert
        private static double[,] B; //Blindwert

        //Leitwerte & Blindwerte Kabel
        private static double g11k = 0.0;
        /// <summary>
        /// Cable two-port Y parameters, set only in getBP and also read by fillKLM_U.
        /// </summary>
        private static double b11k = 0.0;
        private static double g12k = 0.0;
        private static double b12k = 0.0;
        private static double g21k = 0.0;
        private static double b21k = 0.0;
        private static double g22k = 0.0;
        private static double b22k = 0.0;

        //Leitwerte & Blindwerte Gesamt
        private static double g11 = 0.0;
        /// <summary>
        /// Reduced two-port Y parameters between inp and outp, written at the end of gauss.
        /// </summary>
        private static double b11 = 0.0;
        private static double g12 = 0.0;
        private static double b12 = 0.0;
        private static double g21 = 0.0;
        private static double b21 = 0.0;
        private static double g22 = 0.0;
        private static double b22 = 0.0;

        //Rechnungsdurchgang des Gauss-Verfahrens (Reihenfolge der Spalten elemination
        private static int[] P;

        #endregion

        /// <summary>
        /// Node count; arrays are sized A + 1 so node numbers need no offset.
        /// </summary>
        private static int A = 5;
        /// <summary>
        /// Requested input pair in1/in2 and output pair out1/out2, assigned before each gauss call.
        /// </summary>
        private static int in1 = 0;
        private static int in2 = 0;
        private static int out1 = 0;
        private static int out2 = 0;

        /// <summary>
        /// Terminals as sorted by gauss: inM is the common reference node, inp and outp the
        /// remaining port nodes.
        /// </summary>
        private static int inp = 0;
        private static int inM = 0;
        private static int outp = 0;
        private static int outM = 0;

        /// <summary>
        /// Smallest squared pivot magnitude |Yjj|² accepted before elimination stops.
        /// </summary>
        private static double p1 = 0.000000000001;

        /// <summary>
        /// Returns {transducer power gain from node 1 to node 4, magnitude of the output reflection
        /// factor}; node 5 is common to both ports.
        /// </summary>
        public static double[] getBP(double re, double xe, double ra, double xa, double g11_, double b11_, double g12_, double b12_, double g21_, double b21_, double g22_, double b22_)
        {
            g11k = g11_;
            b11k = b11_;
            g12k = g12_;
            b12k = b12_;
            g21k = g21_;
            b21k = b21_;
            g22k = g22_;
            b22k = b22_;

            // New arrays are needed because gauss overwrites G and B in place.
            redimKLM();
            fillKLM_BP(xe, xa);

            in1 = 1; //Anfang: Spannungsquelle (+) - Batterie (+)
            in2 = 5; //Anfang: Spannungsquelle (-) - Batterie (-)
            out1 = 4; //Punkt P2 (+)
            out2 = 5; //Punkt P2 (-)

            gauss();
            double VuRe = getVuRe(re, ra);
            double VuIm = getVuIm(re, ra);
            // Ratio of load power |V2|²/ra to available source power |Vs|²/(4·re), i.e.
            // |Vu|²·4·re/ra; for |Vu|² = 0.25 and re = ra this gives 1.
            double m = (((VuRe * VuRe) + (VuIm * VuIm)) * 4 * re) / ra;

            double A_ = getRFa(re, ra);

            double[] ret = new double[2];
            ret[0] = m;
            ret[1] = A_;
            return ret;
        }

        /// <summary>
        /// Each element with admittance y adds +y to both diagonal entries and -y to both
        /// off-diagonal entries of its two nodes.
        /// </summary>
        private static void fillKLM_BP(double Xe, double Xa)
        {
            clearKLM();
            //Längszweig
            B[1, 1] += (1 / Xe);
            B[2, 2] += (1 / Xe);
            B[1, 2] += (-1 / Xe);
            B[2, 1] += (-1 / Xe);

            //Kabel 1
            G[2, 2] += g11k;
            // The cable block is added as given, with port 1 on node 2 and port 2 on node 3, since
            // its four parameters already form a full 2×2 stamp.
            G[2, 3] += g12k;
            G[3, 2] += g21k;
            G[3, 3] += g22k;
            B[2, 2] += b11k;
            B[2, 3] += b12k;
            B[3, 2] += b21k;
            B[3, 3] += b22k;

            //Parallelabzweig
            B[3, 3] += -1 / Xa;
            // Node 5 receives no element here, so its row and column remain zero.
            B[4, 4] += -1 / Xa;
            B[3, 4] += (1 / Xa);
            B[4, 3] += (1 / Xa);
        }

        /// <summary>
        /// Returns the voltages at node 2 and node 3, each found from a separate reduction with
        /// node 5 as common terminal.
        /// </summary>
        public static double[] getU(double p, double re, double xe, double ra, double xa)
        {
            // Writes into the existing G and B arrays, so they must already have been allocated by
            // an earlier redimKLM call.
            fillKLM_U(xe, ra, xa);

            in1 = 1; //Anfang: Spannungsquelle (+) - Batterie (+)
            in2 = 5; //Anfang: Spannungsquelle (-) - Batterie (-)
            out1 = 2; //Ende: Abgriff am Verbraucher
            out2 = 5; //Ende: Abgriff am Verbraucher

            gauss();
            // The gain is taken into a fixed 1000 load, in addition to the resistor Ra already
            // stamped between nodes 4 and 5.
            double raV = 1000;
            double VuRe = getVuRe(re, raV);
            double VuIm = getVuIm(re, raV);
            double m_ = (((VuRe * VuRe) + (VuIm * VuIm)) * 4 * re) / raV;
            // Load power is m_·p, so the voltage is its square root times raV; for m_ = 0.5 and p
            // = 0.002: sqrt(0.5·0.002·1000·1000) ≈ 31.6.
            double u1 = Math.Sqrt(m_ * p * raV * 1000);

            // gauss has altered G and B, so the network is rebuilt before the second reduction.
            redimKLM();
            fillKLM_U(xe, ra, xa);

            in1 = 1; //Anfang: Spannungsquelle (+) - Batterie (+)
            in2 = 5; //Anfang: Spannungsquelle (-) - Batterie (-)
            out1 = 3; //Generatorausgang
            out2 = 5; //Generatorausgang

            gauss();
            VuRe = getVuRe(re, raV);
            VuIm = getVuIm(re, raV);
            m_ = (((VuRe * VuRe) + (VuIm * VuIm)) * 4 * re) / raV;
            double u2 = Math.Sqrt(m_ * p * raV * 1000);

            double[] ret = new double[2];
            ret[0] = u1;
            ret[1] = u2;
            return ret;            
        }

        /// <summary>
        /// Same network as fillKLM_BP, plus a resistor that ties node 4 to node 5.
        /// </summary>
        private static void fillKLM_U(double Xe, double Ra, double Xa)
        {
            clearKLM();
            //Längszweig
            B[1, 1] += (1 / Xe);
            B[2, 2] += (1 / Xe);
            B[1, 2] += (-1 / Xe);
            B[2, 1] += (-1 / Xe);

            //Kabel 1
            G[2, 2] += g11k;
            G[2, 3] += g12k;
            G[3, 2] += g21k;
            G[3, 3] += g22k;
            B[2, 2] += b11k;
            B[2, 3] += b12k;
            B[3, 2] += b21k;
            B[3, 3] += b22k;

            //Parallelabzweig
            B[3, 3] += -1 / Xa;
            B[4, 4] += -1 / Xa;
            B[3, 4] += (1 / Xa);
            B[4, 3] += (1 / Xa);

            //Widerstand
            G[4, 4] += 1 / Ra;
            G[5, 5] += 1 / Ra;
            G[4, 5] += -1 / Ra;
            G[5, 4] += -1 / Ra;
        }

        /// <summary>
        /// Allocates zeroed (A+1)×(A+1) matrices, discarding any earlier reduction.
        /// </summary>
        private static void redimKLM()
        {
            G = new double[A + 1, A + 1];
            B = new double[A + 1, A + 1];
        }

        /// <summary>
        /// Zeros every entry, row and column 0 included, so fills start from an empty network.
        /// </summary>
        private static void clearKLM()
        {
            for (int i2 = 0; i2 <= A; i2++)
            {
                for (int i1 = 0; i1 <= A; i1++)
                {
                    G[i2, i1] = 0;
                    B[i2, i1] = 0;
                }
            }
        }

        /// <summary>
        /// Adds row outp onto row outM, then column outp onto column outM. This is only used when
        /// the two ports share no terminal.
        /// </summary>
        private static void transKLM()
        {
            for (int i1 = 1; i1 <= A; i1++)
            {
                G[outM, i1] = G[outM, i1] + G[outp, i1];
                B[outM, i1] = B[outM, i1] + B[outp, i1];

            }
            for (int i2 = 1; i2 <= A; i2++)
            {
                G[i2, outM] = G[i2, outM] + G[i2, outp];
                B[i2, outM] = B[i2, outM] + B[i2, outp];
            }
        }

        /// <summary>
        /// Orders nodes for elimination: P[1] = inp, P[2] = outp, P[A] = inM, and the rest
        /// ascending in between. For inp=1, outp=4, inM=5 the result is P = {0,1,4,2,3,5}.
        /// </summary>
        private static void setPivot() //Angabe der Reihenfolge der zu diagonalisierenden Spalten
        {
            try
            {
                P = new int[A + 1];
                int i = 0;
                P[1] = inp;
                P[2] = outp;
                P[A] = inM;
                for (int m = 3; m < A; m++)
                {
                    do
                    {
                        i += 1;
                    } while (i == inp | i == outp | i == inM);
                    P[m] = i;
                }
            }
            catch
            {
            }
        }

        private static void gauss()
        {
            inp = in1;
            inM = in2;
            outp = out1;
            outM = out2; //Nutzung der Eingangs- und Ausgangsparameter auf der Klasse
            // Whichever node appears in both pairs becomes inM. With in2 == out2 == 5, as getBP
            // and getU set it, inM = outM = 5 and transKLM is skipped.
            if (in1 == out1)
            {
                inM = in1;
                inp = in2;
                outp = out2;
                outM = out1;
            }
            if (in1 == out2)
            {
                inM = in1;
                inp = in2;
                outp = out1;
                outM = out2;
            }
            if (in2 == out1)
            {
                inM = in2;
                inp = in1;
                outp = out2;
                outM = out1;
            }
            if (in2 == out2)
            {
                inM = in2;
                inp = in1;
                outp = out1;
                outM = out2;
            }
            setPivot(); //Angabe der Reihenfolge der zu diagonalisierenden Spalten
            if (inM != outM) transKLM();

            int n;
            int m;
            int i;
            int j;
            int k;
            double gg;
            int o;
            double gi;
            double bi;
            // Eliminates the nodes in P[3..A-1], two for A = 5. The ports P[1], P[2] remain, and
            // the reference P[A] is never used as a row or column.
            for (n = A - 1; n >= 3; n--) //letzte zu betrachtende Zeile
            {
                m = 0;
                j = 0;
                k = 3;
                i = k + 1;
                // Among P[3..n], picks the node whose diagonal has the largest |Yjj|². It is then
                // swapped into P[n] so it is eliminated next.
                while (i <= n) //Angabe welcher Leitwert als Pivot-Element gesetzt wird
                {
                    m = P[k];
                    j = P[i];
                    if (((G[m, m] * G[m, m]) + (B[m, m] * B[m, m])) < ((G[j, j] * G[j, j]) + (B[j, j] * B[j, j]))) k = i;
                    i += 1;
                }
                j = P[k];
                P[k] = P[n];
                P[n] = j;
                gg = G[j, j] * G[j, j] + B[j, j] * B[j, j];
                // A near-zero pivot ends the elimination early; any nodes still left stay in the
                // matrix.
                if (gg < p1) break;
                gg = 1 / gg;
                for (o = 1; o < n; o++) //im Gauss alle Zeilenvektoren durchgehen
                {
                    k = P[o];
                    for (i = 1; i < n; i++) // im Gauss (g-Matrix) alle Spaltenvektoren Durchgehen
                    {
                        m = P[i];
                        // gi + j·bi is Yk,j·Yj,m. The next two lines divide it by Yj,j via the
                        // conjugate times gg = 1/|Yj,j|², then subtract, giving Yk,m -=
                        // Yk,j·Yj,m/Yj,j.
                        gi = G[k, j] * G[j, m] - B[k, j] * B[j, m];
                        bi = G[k, j] * B[j, m] + B[k, j] * G[j, m];
                        G[k, m] = G[k, m] - ((gi * G[j, j] + bi * B[j, j]) * gg);
                        B[k, m] = B[k, m] - ((bi * G[j, j] - gi * B[j, j]) * gg);
                    }
                }
            }
            // The remaining 2×2 block at inp/outp is the two-port seen with inM as ground.
            g11 = G[inp, inp];
            b11 = B[inp, inp];
            g12 = G[inp, outp];
            b12 = B[inp, outp];
            g21 = G[outp, inp];
            b21 = B[outp, inp];
            g22 = G[outp, outp];
            b22 = B[outp, outp]; //Zuordnung der 4Pole-Param.
        }

        /// <summary>
        /// Voltage ratio Ys·Y21 / ((Y11+Ys)(Y22+Yl) − Y12·Y21), with Ys = 1/re and Yl = 1/ra. Both
        /// are real, so they add only to g11 and g22. This returns the real part of N·conj(D)/|D|².
        /// </summary>
        private static double getVuRe(double re, double ra)
        {
            double zaehler_vu1 = (1 / re) * g21;
            double zaehler_vu2 = (1 / re) * b21;
            double nenner_re = (g11 + (1 / re));
            double nenner_ra = g22 + (1 / ra);
            double nenner_vu1 = (nenner_re * nenner_ra) - (b11 * b22) - (g12 * g21) + (b12 * b21);
            double nenner_vu2 = (nenner_re * b22) + (nenner_ra * b11) - (g12 * b21) - (g21 * b12);
            double nenner_part = (nenner_vu1 * nenner_vu1) + (nenner_vu2 * nenner_vu2);
            double vu = (zaehler_vu1 * nenner_vu1 + zaehler_vu2 * nenner_vu2) / nenner_part;

            return vu;
        }

        /// <summary>
        /// Same numerator N and denominator D as getVuRe; returns Im(N·conj(D))/|D|².
        /// </summary>
        private static double getVuIm(double re, double ra)
        {
            double zaehler_vu1 = (1 / re) * g21;
            double zaehler_vu2 = (1 / re) * b21;
            double nenner_re = (g11 + (1 / re));
            double nenner_ra = g22 + (1 / ra);
            double nenner_vu1 = (nenner_re * nenner_ra) - (b11 * b22) - (g12 * g21) + (b12 * b21);
            double nenner_vu2 = (nenner_re * b22) + (nenner_ra * b11) - (g12 * b21) - (g21 * b12);
            double nenner_part = (nenner_vu1 * nenner_vu1) + (nenner_vu2 * nenner_vu2);
            double vu = (zaehler_vu2 * nenner_vu1 - zaehler_vu1 * nenner_vu2) / nenner_part;

            return vu;
        }

        /// <summary>
        /// Real part of the output admittance Y22 − Y12·Y21/(Y11 + 1/re), i.e. the output port seen
        /// with the source resistance re attached.
        /// </summary>
        private static double getGA(double re)
        {
            double g12_g21_b12_b21 = g12 * g21 - b12 * b21;
            double g12_b21_g21_b12 = g12 * b21 + g21 * b12;
            double nenner_gre = g11 + (1 / re);
            double nenner_b11 = b11;
            double nenner_part = nenner_gre * nenner_gre + nenner_b11 * nenner_b11;
            double ga = g22 - (((g12_g21_b12_b21 * nenner_gre) + (g12_b21_g21_b12 * nenner_b11)) / nenner_part);
            return ga;
        }

        /// <summary>
        /// Imaginary part of the same output admittance as getGA.
        /// </summary>
        private static double getBA(double re)
        {
            double g12_g21_b12_b21 = g12 * g21 - b12 * b21;
            double g12_b21_g21_b12 = g12 * b21 + g21 * b12;
            double nenner_gre = g11 + (1 / re);
            double nenner_b11 = b11;
            double nenner_part = nenner_gre * nenner_gre + nenner_b11 * nenner_b11;
            double ba = b22 - (((g12_b21_g21_b12 * nenner_gre) - (g12_g21_b12_b21 * nenner_b11)) / nenner_part);
            return ba;
        }

        /// <summary>
        /// Magnitude of (Yout − 1/ra)/(Yout + 1/ra). A load matching Yout gives 0, for example GA =
        /// 0.01, BA = 0 and ra = 100.
        /// </summary>
        private static double getRFa(double re, double ra)
        {
            double zaehler_re = getGA(re) - (1 / ra);
            double zaehler_im = getBA(re);
            double nenner_re = getGA(re) + (1 / ra);
            double nenner_im = getBA(re);
            double nenner_part = (nenner_im * nenner_im) + (nenner_re * nenner_re);
            double r = ((zaehler_re * nenner_re) + (zaehler_im * nenner_im)) / nenner_part;
            double i = ((zaehler_im * nenner_re) - (zaehler_re * nenner_im)) / nenner_part;
            return Math.Sqrt((r * r) + (i * i));
        }
    }
}
