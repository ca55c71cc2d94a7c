using System;
using System.Collections.Generic;
using Kabelrechner;
using WindowsFormsApplication1;

namespace Example {
    /// <summary>
    /// Does a caller's part once for each job, with fixed values, and prints the results.
    /// </summary>
    public static class Program {
        private static CDevice dev(string typ, int j, int k, int l, params double[] values) {
            CDevice d = new CDevice { Typ = typ, J = j, K = k, L = l };
            foreach(double v in values) d.Parameters.Add(new CParameter { PValue = v });
            return d;
        }

        public static void Main() {
            // 50 Ω source, 10 Ω series resistor, 10 m of 50 Ω cable (velocity factor 0.66,
            // 1.5 dB/100m at 0.01), 100 Ω load; node 4 is common. CKLM's cable formula
            // takes f in GHz (wavelength 0.3/f m), so 0.014 is 14 MHz.
            double f = 0.014;
            CCircuit circuit = new CCircuit();
            circuit.Devices.Add(dev("RG", 1, 4, 0, 50));
            circuit.Devices.Add(dev("R", 1, 2, 0, 10, 0));
            circuit.Devices.Add(dev("KK", 2, 3, 4, 50, 10, 0.66, 1.5));
            circuit.Devices.Add(dev("VZA", 3, 4, 0, 100, 0));
            CKLM.Start(f, circuit, 4);
            CBP.setYParameter(CKLM.getG11(), CKLM.getB11(), CKLM.getG12(), CKLM.getB12(), CKLM.getG21(), CKLM.getB21(), CKLM.getG22(), CKLM.getB22());
            CBP.Pmax = 100;
            double re = CBP.getRE(), xe = CBP.getXE();
            Console.WriteLine("Zin (series)   = " + CBP.getZs(re, xe, f * 1000));
            Console.WriteLine("Zin (parallel) = " + CBP.getZp(re, xe, f * 1000));
            double rfRe = CBP.getRFEre(), rfIm = CBP.getRFEim(), vuRe = CBP.getVuRe(), vuIm = CBP.getVuIm();
            Console.WriteLine("RFE = " + CBP.getRF(rfRe, rfIm) + ", phase " + CBP.getPh(rfRe, rfIm));
            Console.WriteLine($"SWR = {CBP.getSWR():0.###}, return loss = {CBP.getRloss():0.##} dB");
            Console.WriteLine($"Vu = ({vuRe:0.####}, {vuIm:0.####}), phase {CBP.getPhi(vuRe, vuIm):0.#}°");
            Console.WriteLine($"Vp = {CBP.getVp():0.##} dB, Pout/Pmax = {CBP.getVpp():0.####}, Pout = {CBP.getPout():0.##} W");
            Console.WriteLine($"U = {CBP.getU():0.##} V, U0 = {CBP.getU0():0.##} V");

            // A 40 m dipole (type 10) at 7 MHz, qs = 2.5.
            bool ok = CAntenne.setZant(7, 10, 40, 2.5);
            Console.WriteLine($"Dipole: {ok}, Rs = {CAntenne.getRs():0.#} Ω, Xs = {CAntenne.getXs():0.#} Ω");

            // The same cable alone, from CKLM in mS, handed to CGauss in S.
            circuit.Devices = new List<CDevice> { dev("VRG", 1, 3, 0), dev("KK", 1, 2, 3, 50, 10, 0.66, 1.5), dev("VZA", 2, 3, 0, 50, 0) };
            CKLM.Start(f, circuit, 3);
            double[] bp = CGauss.getBP(50, -30, 100, 40, CKLM.getG11() / 1000, CKLM.getB11() / 1000, CKLM.getG12() / 1000, CKLM.getB12() / 1000,
                CKLM.getG21() / 1000, CKLM.getB21() / 1000, CKLM.getG22() / 1000, CKLM.getB22() / 1000);
            Console.WriteLine($"Matching network: m = {bp[0]:0.####}, |reflection at load| = {bp[1]:0.####}");
            double[] u = CGauss.getU(0.1, 50, -30, 100, 40);
            Console.WriteLine($"Voltages: u1 = {u[0]:0.##}, u2 = {u[1]:0.##}");
        }
    }
}
