/*
 * Builds the complex nodal admittance matrix of a circuit at one frequency and reduces it by
 * elimination to the two-port Y-parameters between an input and an output node. Start must run
 * first: it stores the circuit, node count and angular frequency, sizes G (real part, mS) and B
 * (imaginary part), stamps each device through fillKLM, then runs gauss. fillKLM passes the source
 * and load conductances to CBP rather than stamping them. Element values travel through the shared
 * static g and b fields, so each calc step must directly precede its add calls. After gauss, the
 * getters read the 2x2 block at inp and outp.
 */
using System;
namespace WindowsFormsApplication1
{
    public static class CKLM
    { 
        /// <summary>
        /// Sized A + 1, so node numbers index G and B directly.
        /// </summary>
        private static double[,] G;
        private static double[,] B;
        /// <summary>
        /// Elimination order: P[1] = inp, P[2] = outp, P[A] = inM, and the other nodes sit between
        /// them.
        /// </summary>
        private static int[] P;
        private static CCircuit circ;
        private static int A = 0;
        private static double g11;
        private static double g12;
        private static double g13;
        private static double g21;
        private static double g22;
        private static double g23;
        private static double g31;
        private static double g32;
        private static double g33;
        private static double b11;
        private static double b12;
        private static double b13;
        private static double b21;
        private static double b22;
        private static double b23;
        private static double b31;
        private static double b32;
        private static double b33;
        private static double F = 0.0;
        /// <summary>
        /// Lower limit for the squared magnitude of a pivot; below it, gauss stops.
        /// </summary>
        private static double p1 = 0.000000000001;
        /// <summary>
        /// Port nodes taken from the source and load devices; gauss copies them into inp, inM, outp
        /// and outM.
        /// </summary>
        private static int in1;
        private static int in2;
        private static int out1;
        private static int out2;
        private static int inp;
        private static int inM;
        private static int outp;
        private static int outM;

        /// <summary>
        /// a is the node count and must be at least the largest node number of any device, or the
        /// stamps index outside G and B.
        /// </summary>
        public static void Start(double f, CCircuit c, int a)
        {
            circ = c;
            A = a;
            F = f * 2.0 * Math.PI; //Fm 
            redimKLM();
            fillKLM();
            gauss();
        }


        private static void redimKLM()
        {
            G = new double[A + 1, A + 1];
            B = new double[A + 1, A + 1];
        }

        private static void clearKLM()
        {
            for (int i = 0; i <= A; i++)
            {
                for (int k = 0; k <= A; k++)
                {
                    G[i, k] = 0.0;
                    B[i, k] = 0.0;
                }
            }
                
        }

        /// <summary>
        /// Stamps conductance g11 between nodes j and k: it adds to both diagonals and subtracts
        /// from both off-diagonals, so each row and column keeps summing to zero. Example: 20 mS
        /// between nodes 1 and 3 gives G[1,1] = G[3,3] = 20 and G[1,3] = G[3,1] = -20.
        /// </summary>
        private static void addG2(int j, int k)
        {
            G[j, j] += g11;
            G[j, k] -= g11; 
            G[k, j] -= g11; 
            G[k, k] += g11;
        }

        private static void addB2(int j, int k)
        {
            B[j, j] += b11;
            B[j, k] -= b11;
            B[k, j] -= b11;
            B[k, k] += b11;
        }

        /// <summary>
        /// Stamps a two-port with port 1 at node k and port 2 at node j, both measured against
        /// common node l. The y-parameters fill the k, j block, and row and column l get the
        /// negated sums, so every row and column sums to zero.
        /// </summary>
        private static void addG3(int j, int k, int l)
        {
            G[j, j] += g22;
            G[j, k] += g21;
            G[j, l] -= (g21 + g22);
            G[k, j] += g12;
            G[k, k] += g11;
            G[k, l] -= (g11 + g12);
            G[l, j] -= (g12 + g22);
            G[l, k] -= (g11 + g21);
            G[l, l] += (g11 + g12 + g21 + g22);
        }

        private static void addB3(int j, int k, int l)
        {
            B[j, j] += b22;
            B[j, k] += b21;
            B[j, l] -= (b21 + b22);
            B[k, j] += b12;
            B[k, k] += b11;
            B[k, l] -= (b11 + b12);
            B[l, j] -= (b12 + b22);
            B[l, k] -= (b11 + b21);
            B[l, l] += (b11 + b12 + b21 + b22);
        }

        /// <summary>
        /// Stamps a floating two-port with port 1 between j and l and port 2 between k and m. Each
        /// y entry appears with a plus sign on like terminals and a minus sign on opposite ones.
        /// </summary>
        private static void addG4(int j, int k, int l, int m)
        {
            G[j, j] += g11;
            G[j, k] += g12;
            G[j, l] -= g11;
            G[j, m] -= g12;
            G[k, j] += g21;
            G[k, k] += g22;
            G[k, l] -= g21;
            G[k, m] -= g22;
            G[l, j] -= g11;
            G[l, k] -= g12;
            G[l, l] += g11;
            G[l, m] += g12;
            G[m, j] -= g21;
            G[m, k] -= g22;
            G[m, l] += g21;
            G[m, m] += g22;
        }

        private static void addB4(int j, int k, int l, int m)
        {
            B[j, j] += b11;
            B[j, k] += b12;
            B[j, l] -= b11;
            B[j, m] -= b12;
            B[k, j] += b21;
            B[k, k] += b22;
            B[k, l] -= b21;
            B[k, m] -= b22;
            B[l, j] -= b11;
            B[l, k] -= b12;
            B[l, l] += b11;
            B[l, m] += b12;
            B[m, j] -= b21;
            B[m, k] -= b22;
            B[m, l] += b21;
            B[m, m] += b22;
        }

        /// <summary>
        /// Sets g11..b22 to a transmission line of impedance z and length l: y11 = coth(γl)/z and
        /// y12 = -1/(z*sinh(γl)), times 1000 for mS. A length of 0 instead ties the two ends
        /// together with 1e7 mS and no susceptance.
        /// </summary>
        private static void calcKabel(double z, double l, double k, double a)
        { //simulate Cable 
            if (l == 0.0)
            {
                g11 = 10000000.0;
                g12 = -g11;
                g21 = -g11;
                g22 = g11;
                b11 = 0.0;
                b12 = 0.0;
                b21 = 0.0;
                b22 = 0.0;
            }
            else
            {  
                double w0 = 2.0 * Math.PI * 0.01; 
                // The attenuation grows with the square root of F relative to w0.
                a *= Math.Sqrt(F / w0); 
                // alpha is the real part and beta the imaginary part of γl; beta rises with F and
                // l and falls with k.
                double alpha = l * a * 0.115; 
                double beta = 1000.0 * F * l / 300.0 / k; 
                double e2 = Math.Exp(alpha);
                double k1 = Math.Cos(beta);
                double k2 = Math.Sin(beta);  
                // With e2 = e^alpha, AA + j BB is 2*sinh(alpha + j beta) and CC + j DD is
                // 2*cosh(alpha + j beta).
                double AA = e2 * k1 - k1 / e2; 
                double BB = e2 * k2 + k2 / e2;
                double CC = e2 * k1 + k1 / e2;
                double DD = e2 * k2 - k2 / e2;
                // x is 1000/(z*|2 sinh|²). y11 = (CC + j DD)(AA - j BB)*x and y12 = -2(AA - j
                // BB)*x, and symmetry gives y21 = y12 and y22 = y11. If alpha is 0 and beta is a
                // multiple of pi, AA and BB are 0 and x is infinite.
                double x = 1000.0 / (AA * AA + BB * BB) / z;
                g11 = x * (AA * CC + BB * DD);
                b11 = x * (AA * DD - CC * BB);
                g12 = -2.0 * x * AA;
                b12 = 2.0 * x * BB;
                g21 = g12;
                b21 = b12;
                g22 = g11;
                b22 = b11;
            }
        }

        /// <summary>
        /// Clears G and B, then stamps each device according to its Typ; devices of any other type
        /// are skipped.
        /// </summary>
        public static void fillKLM()
        {
            double c, r, w1, w2, k, z, lk, a;
            clearKLM();
            foreach (CDevice device in circ.Devices)
            {
                switch (device.Typ)
                {
                    case "R":
                        // The parameters are series resistance and reactance, so Y = (R - jX)/(R²
                        // + X²), times 1000 for mS. Example: 50 + j0 gives g = 20 and b = 0. A
                        // resistance of 0 is replaced by 0.001, so R = X = 0 cannot make k zero.
                        w2 = device.Parameters[0].PValue;
                        if (w2 == 0.0) w2 = 0.001f;
                        r = device.Parameters[1].PValue;
                        k = w2 * w2 + r * r;
                        g11 = w2 / k * 1000;
                        addG2(device.J, device.K);
                        b11 = -r / k * 1000;
                        addB2(device.J, device.K);
                        break;
                    case "C":
                        // Susceptance is F*c, and the second parameter divides it to give a shunt
                        // loss conductance.
                        c = device.Parameters[0].PValue;
                        b11 = F * c;
                        addB2(device.J, device.K);
                        r = device.Parameters[1].PValue;
                        g11 = b11 / r;
                        addG2(device.J, device.K);
                        break;
                    case "L":
                        // w1 is the reactance F*L, and the second parameter divides it to give a
                        // series resistance w2. Then Y = (w2 - j w1)/(w2² + w1²).
                        w1 = device.Parameters[0].PValue * F;
                        r = device.Parameters[1].PValue;
                        w2 = w1 / r;
                        k = w2 * w2 + w1 * w1;
                        b11 = -w1 / k;
                        addB2(device.J, device.K);
                        g11 = w2 / k;
                        addG2(device.J, device.K);
                        break;
                    case "KK": //simulate Cable (Koax-Kabel)
                        // The parameters are impedance, length, the divisor of the phase, and
                        // attenuation divided by 100. The line is stamped with L as its common
                        // node.
                        z = device.Parameters[0].PValue;
                        r = device.Parameters[1].PValue;
                        lk = device.Parameters[2].PValue;
                        a = device.Parameters[3].PValue / 100.0;
                        calcKabel(z, r, lk, a); 
                        addG3(device.J, device.K, device.L);
                        addB3(device.J, device.K, device.L);
                        break;
                    case "RG":
                        // The source is not stamped; only its nodes and its conductance of 1000/R
                        // mS are kept for CBP.
                        in1 = device.J;
                        in2 = device.K;
                        k = device.Parameters[0].PValue;
                        CBP.GG = 1.0 / k * 1000; //Input GG als mS
                        break;
                    case "ZA": //Parallelschaltung
                        // The load's series R + jX is split: the conductance goes to CBP.GL, and
                        // the susceptance is stamped between J and K.
                        out1 = device.J;
                        out2 = device.K;
                        w2 = device.Parameters[0].PValue;
                        r = device.Parameters[1].PValue;
                        k = w2 * w2 + r * r;
                        CBP.GL = w2 / k * 1000;
                        b11 = -r / k * 1000;
                        addB2(device.J, device.K);
                        g11 = 1000000 * CBP.GL;
                        addG2(device.J, device.L);
                        break;
                    case "ANT":
                        // The parameters are read as a parallel resistance and reactance: GL =
                        // 1000/R and b = -1000/X.
                        out1 = device.J; //Knoten an Lesebuchse
                        out2 = device.K;
                        w2 = device.Parameters[0].PValue; //ist Widerstand oben in der Tabelle
                        CBP.GL = 1.0 / w2 * 1000;
                        r = device.Parameters[1].PValue;
                        b11 = -1.0 / r * 1000;
                        addB2(device.J, device.L);
                        break;
                    case "VRG":
                        // Sets only the input nodes; CBP.GG keeps its previous value.
                        in1 = device.J;
                        in2 = device.K;
                        break;
                    case "VZA"://Serie parallel geschaltet
                        // Same split as ZA, with only the susceptance stamped.
                        out1 = device.J;
                        out2 = device.K;
                        w2 = device.Parameters[0].PValue; //ist Widerstand oben in der Tabelle
                        r = device.Parameters[1].PValue;
                        k = w2 * w2 + r * r;
                        CBP.GL = w2 / k * 1000;
                        b11 = -r / k * 1000;
                        addB2(device.J, device.K);
                        break;
                } //of select case
            } //of for each
        }

        /// <summary>
        /// Adds row outp into row outM, then column outp into column outM, over indices 1..A. The
        /// row pass runs first, so the column pass sees the updated row.
        /// </summary>
        private static void transKLM()
        { //Zeilen addieren
            for (int i = 1; i <= A; i++)
            {
                G[outM, i] += G[outp, i]; 
                B[outM, i] += B[outp, i];
            }

            for (int i = 1; i <= A; i++)
            { //Spalten addieren
                G[i, outM] += G[i, outp];
                B[i, outM] += B[i, outp];
            }
        }

        /// <summary>
        /// Places inp and outp at positions 1 and 2 and inM at A, and fills positions 3..A-1 with
        /// the other nodes in ascending order. Example: A = 5, inp = 1, outp = 2 and inM = 5 give
        /// P[1..5] = 1, 2, 3, 4, 5. Any exception, for example P[2] when A is below 2, is
        /// swallowed.
        /// </summary>
        private static void setPivot()
        {
            try
            {
                P = new int[A+1]; 
                int k = 0;
                P[1] = inp;
                P[2] = outp;
                P[A] = inM;
                for (int i = 3; i < A; i++)
                {
                    do
                    {
                        k += 1; 
                    }
                    while (k == inp | k == outp | k == inM);
                    P[i] = k;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Chooses the plus and minus port nodes so that a node shared by input and output becomes
        /// the common node, inM = outM. The four checks are not exclusive, so a later match
        /// overrides an earlier one. Example: in1 = 4, in2 = 1, out1 = 2, out2 = 4 matches only in1
        /// == out2 and gives inp = 1, inM = 4, outp = 2, outM = 4.
        /// </summary>
        public static void gauss()
        { //Eingang im letzten Schritt lassen !
            inp = in1;
            inM = in2;
            outp = out1;
            outM = out2;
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
            setPivot(); 
            if (!(inM == outM))
            { 
                transKLM();
            } 
            // Eliminates positions A-1 down to 3, one node per pass, keeping inp, outp and inM.
            // The update loops never touch position A, so inM acts as the reference node and its
            // row and column drop out.
            for (int j = A-1; j >= 3; j--)
            { //begin with 3 bis A
                int x = 0;
                int y = 0;
                int min = 3;
                // Despite its name, min ends at the position among P[3..j] whose diagonal has the
                // largest squared magnitude; that node is swapped to position j and eliminated.
                for (int i = 4; i <= j; i++)
                {
                    x = P[min];
                    y = P[i];
                    if (G[x, x] * G[x, x] + B[x, x] * B[x, x] < G[y, y] * G[y, y] + B[y, y] * B[y, y]) min = i;
                }
                y = P[min];
                P[min] = P[j];
                P[j] = y;
                double x1 = G[y, y] * G[y, y] + B[y, y] * B[y, y];
                // A near-zero pivot ends gauss early, leaving the matrix only partly reduced.
                if (x1 < p1) return;
                x1 = 1.0 / x1;
                // Each remaining Y[min,x] loses Y[min,y]*Y[y,x]/Y[y,y]: g + jb is the product, and
                // multiplying by the conjugate of Y[y,y] times x1 does the division. Example: 50
                // ohm from input 1 to node 3 and 50 ohm from 3 to output 2 give G[3,3] = 40 and
                // G[1,3] = G[3,2] = -20. Eliminating node 3 gives G[1,1] = 20 - 400/40 = 10 and
                // G[1,2] = -10, a 100 ohm series element.
                for (int k = 1; k <= (j-1); k++)
                {
                    min = P[k];
                    for (int i = 1; i <= (j-1); i++)
                    {
                        x = P[i]; 
                        double g = G[min, y] * G[y, x] - B[min, y] * B[y, x];
                        double b = G[min, y] * B[y, x] + B[min, y] * G[y, x];
                        G[min, x] -= (g*G[y, y] + b*B[y, y]) * x1;
                        B[min, x] -= (b*G[y, y] - g*B[y, y]) * x1;
                    } 
                } 
            }
        }

        /* Eingangsleitwerte für die Berechnung (3K wird automatisch pivotisiert)
          (3KL) /  inp   y   inM
             inp  g11 b11  g12 b12             inp  y
             inM  g21 b21  g22 b22    bzw.      y    x
             y    g11 b11 g11+g12 b11+b12
         */

        public static double getG11()
        {
            // Valid only after gauss; y11 is the diagonal at inp.
            return G[inp, inp]; 
        }

        public static double getB11()
        {
            return B[inp, inp];
        }

        public static double getG12()
        {
            // The transfer terms sit across inp and outp.
            return G[inp, outp];
        }

        public static double getB12()
        {
            return B[inp, outp];
        }

        public static double getG21()
        {
            return G[outp, inp];
        }

        public static double getB21()
        {
            return B[outp, inp];
        }

        public static double getG22()
        {
            return G[outp, outp];
        }
        public static double getB22()
        {
            return B[outp, outp];
        }

       
    }

}
