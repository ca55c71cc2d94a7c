/*
 * Builds small circuits from CDevice records, each with a type code, node numbers J, K and L, and
 * ordered parameter values. CKLM.Start reduces each circuit to a two-port admittance matrix, and
 * CBP computes input impedance, reflection, gain and formatted text from it. Because both classes
 * hold results in statics, every check reads what the most recent Run left behind. The expected
 * numbers are traced by hand from the resistor values.
 */
using System;
using WindowsFormsApplication1;
using Xunit;

// CKLM, CBP, CAntenne and CGauss keep their state in static fields.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
    public class CircuitTests {
        /// <summary>
        /// Parameters are added in argument order, so a device's second value becomes its second
        /// parameter; L is passed as 0 wherever the device uses only two nodes.
        /// </summary>
        internal static CDevice Dev(string typ, int j, int k, int l, params double[] values) {
            CDevice d = new CDevice { Typ = typ, J = j, K = k, L = l };
            foreach(double v in values) d.Parameters.Add(new CParameter { PValue = v });
            return d;
        }

        /// <summary>Runs CKLM and hands its two-port to CBP, as a caller does.</summary>
        internal static void Run(double f, int nodes, params CDevice[] devices) {
            CCircuit c = new CCircuit();
            foreach(CDevice d in devices) c.Devices.Add(d);
            CKLM.Start(f, c, nodes);
            // Each matrix entry is passed as a real part then an imaginary part, and CBP sees only
            // these eight numbers, so CKLM.Start must run first.
            CBP.setYParameter(CKLM.getG11(), CKLM.getB11(), CKLM.getG12(), CKLM.getB12(), CKLM.getG21(), CKLM.getB21(), CKLM.getG22(), CKLM.getB22());
            // With U0 = 2√50 from a 50 Ω source, the available power is U0²/200 = 1, so Pmax = 1
            // makes Vpp equal Pout.
            CBP.Pmax = 1.0;
        }

        // 50 Ω source, 10 Ω in series, 50 Ω load; node 3 is common to both ports.
        private static void seriesResistor() => Run(1, 3, Dev("RG", 1, 3, 0, 50), Dev("R", 1, 2, 0, 10, 0), Dev("VZA", 2, 3, 0, 50, 0));

        [Fact]
        public void ReducesCircuitToTwoPort() {
            seriesResistor();
            // The series 10 Ω has admittance 0.1 S, which is 100 in these units, so 50 Ω reads as
            // the 20 of GG and GL.
            Assert.Equal(new[] { 100.0, 0, -100, 0, -100, 0, 100, 0 },
                new[] { CKLM.getG11(), CKLM.getB11(), CKLM.getG12(), CKLM.getB12(), CKLM.getG21(), CKLM.getB21(), CKLM.getG22(), CKLM.getB22() });
            Assert.Equal(20.0, CBP.GG);
            Assert.Equal(20.0, CBP.GL);
        }

        [Fact]
        public void EvaluatesTwoPort() {
            seriesResistor();
            // RE = 10 + 50 = 60; against the 50 Ω source RFE = 10/110 = 1/11, SWR =
            // (12/11)/(10/11) = 1.2 and return loss = 20·log10(11) = 20.828 dB.
            Assert.Equal(60.0, CBP.getRE(), 9);
            Assert.Equal(0.0, CBP.getXE());
            Assert.Equal(1.0 / 11, CBP.getRFEre(), 9);
            Assert.Equal(0.0, CBP.getRFEim(), 9);
            Assert.Equal(1.0 / 11, CBP.getRFE(), 9);
            Assert.Equal(1.2, CBP.getSWR(), 9);
            Assert.Equal(20.828, CBP.getRloss(), 3);
            // The magnitude 5/11 is the 50 Ω load's share of the 110 Ω loop.
            Assert.Equal(-5.0 / 11, CBP.getVuRe(), 9);
            Assert.Equal(0.0, CBP.getVuIm(), 9);
            Assert.Equal(100.0 / 121, CBP.getVpp(), 9);
            Assert.Equal(-0.828, CBP.getVp(), 3);
            // Load power is (2√50/110)²·50 = 100/121, and 10·log10(100/121) = -0.828 dB.
            Assert.Equal(100.0 / 121, CBP.getPout(), 9);
            Assert.Equal(2 * Math.Sqrt(50), CBP.getU0(), 9);
            Assert.Equal(Math.Sqrt(50) * 100 / 110, CBP.getU(), 9); // U0 across 50 of 110 Ω
        }

        [Fact]
        public void WritesImpedanceAndReflectionAsText() {
            double f = 1 / (2 * Math.PI);
            // At f = 1/(2π), ω is 1, so Ls = 20/ω reads as 20 µH and Cs = 1/(100ω) as 10000 pF; at
            // f = 0 the element line stays empty.
            Assert.Equal("50 + j20\n  (Ls = 20µH)", CBP.getZs(50, 20, f));
            Assert.Equal("50 - j100\n  (Cs = 10000pF)", CBP.getZs(50, -100, f));
            Assert.Equal("50 + j20\n", CBP.getZs(50, 20, 0));
            // In parallel form, 50 + j50 becomes Rp = Xp = (50² + 50²)/50 = 100.
            Assert.Equal("100 | | j100\n  (Lp = 100µH)", CBP.getZp(50, 50, f));
            Assert.Equal("100 | | - j100\n  (Cp = 10000pF)", CBP.getZp(50, -50, f));
            Assert.Equal("100 | | - j100\n", CBP.getZp(50, -50, 0));
            Assert.Equal("-45 Grad", CBP.getPh(1, -1));
            Assert.Equal("0.3 + j0.4\n  |RFE| = 0.5", CBP.getRF(0.3, 0.4));
            Assert.Equal("0.6 - j0.8\n  |RFE| = 1", CBP.getRF(0.6, -0.8));
        }

        [Fact]
        public void PhaseCorrectsQuadrantForNegativeRealPart() {
            // The signs of both parts decide the quadrant, so (-1, 1) gives 135 degrees and not
            // the -45 that y/x alone would give.
            Assert.Equal(135.0, CBP.getPhi(-1, 1), 9);
            Assert.Equal(-135.0, CBP.getPhi(-1, -1), 9);
            Assert.Equal(90.0, CBP.getPhi(0, 1), 9);
            Assert.Equal("135 Grad", CBP.getPh(-1, 1));
            Assert.Equal("-135 Grad", CBP.getPh(-1, -1));
        }

        [Fact]
        public void FoldsSeparateOutputTerminalsOntoInputReference() {
            // Four terminals: the 20 Ω return path lies between the two minus terminals.
            Run(1, 4, Dev("RG", 1, 2, 0, 50), Dev("R", 1, 3, 0, 10, 0), Dev("R", 2, 4, 0, 20, 0), Dev("VZA", 3, 4, 0, 50, 0));
            // The loop through the load has 10 + 50 + 20 = 80 Ω; load power is (2√50/130)²·50 =
            // 10000/16900.
            Assert.Equal(80.0, CBP.getRE(), 6);
            Assert.Equal(50.0 * 200 / (130 * 130), CBP.getVpp(), 6);
        }

        [Fact]
        public void EliminatesInnerNodes() {
            // Ladder 10 | 100 | 20 | 1000 | 10 into 50 Ω, inner nodes 2 and 3.
            Run(1, 5, Dev("RG", 1, 5, 0, 50), Dev("R", 1, 2, 0, 10, 0), Dev("R", 2, 5, 0, 100, 0), Dev("R", 2, 3, 0, 20, 0),
                Dev("R", 3, 5, 0, 1000, 0), Dev("R", 3, 4, 0, 10, 0), Dev("VZA", 4, 5, 0, 50, 0));
            // Seen from node 2, the load side is 1000 Ω parallel to 10 + 50 Ω, plus 20 Ω; that
            // result in parallel with 100 Ω, plus the first 10 Ω, gives RE.
            double z3 = 1000.0 * 60 / 1060 + 20;
            Assert.Equal(10 + 100 * z3 / (100 + z3), CBP.getRE(), 6);
            Assert.Equal(0.0, CBP.getXE());
        }

        [Fact]
        public void UnusedNodeStopsEliminationEarly() {
            Run(1, 4, Dev("RG", 1, 4, 0, 50), Dev("R", 1, 2, 0, 10, 0), Dev("VZA", 2, 4, 0, 50, 0));
            // Node 3 carries no device, yet the result matches the three-node series case.
            Assert.Equal(60.0, CBP.getRE(), 9);
        }

        [Fact]
        public void OpenCircuitReflectsFullyAndClampsGain() {
            Run(1, 3, Dev("RG", 1, 3, 0, 50), Dev("R", 1, 2, 0, 1e30, 0), Dev("VZA", 2, 3, 0, 50, 0));
            // 1e30 Ω acts as an open circuit: RFE is 1, SWR is infinite, and the gain reads
            // exactly -120 dB.
            Assert.Equal(1.0, CBP.getRFE(), 9);
            Assert.True(double.IsPositiveInfinity(CBP.getSWR()));
            Assert.Equal(-120.0, CBP.getVp());
        }

        [Theory]
        [InlineData("R", 30, 40, 12, -16)]   // 1000 / (30 + j40) mS
        [InlineData("C", 5, 50, 0.1, 5)]     // B = ωC, G = B/Q
        [InlineData("L", 0.2, 1, 2.5, -2.5)] // ωL = 0.2, R = ωL/Q
        public void StampsSeriesDevice(string typ, double value, double second, double g, double b) {
            Run(1 / (2 * Math.PI), 3, Dev("RG", 1, 3, 0, 50), Dev(typ, 1, 2, 0, value, second), Dev("VZA", 2, 3, 0, 50, 0));
            // The resistor entry is 1000·(30 - j40)/2500 = 12 - j16.
            Assert.Equal(g, CKLM.getG11(), 9);
            Assert.Equal(b, CKLM.getB11(), 9);
        }

        [Fact]
        public void LosslessQuarterWaveCableTransformsLoad() {
            // 7.5 m at 0.01 with velocity factor 1 is a quarter wavelength: 50²/100 = 25 Ω.
            Run(0.01, 3, Dev("RG", 1, 3, 0, 50), Dev("KK", 1, 2, 3, 50, 7.5, 1, 0), Dev("VZA", 2, 3, 0, 100, 0));
            // A 25 Ω input against the 50 Ω source gives SWR 50/25 = 2.
            Assert.Equal(25.0, CBP.getRE(), 6);
            Assert.Equal(0.0, CBP.getXE(), 6);
            Assert.Equal(2.0, CBP.getSWR(), 6);
        }

        [Fact]
        public void CableLossGrowsWithRootOfFrequency() {
            // 100 m of matched cable with 10 dB/100m at 0.01, four times that frequency doubles it.
            void cable(double f, double length) => Run(f, 3, Dev("RG", 1, 3, 0, 50), Dev("KK", 1, 2, 3, 50, length, 0.66, 10), Dev("VZA", 2, 3, 0, 50, 0));
            // A matched cable reflects nothing, so Vp equals the cable loss alone.
            cable(0.01, 100);
            Assert.Equal(-10.0, CBP.getVp(), 1);
            cable(0.04, 100);
            Assert.Equal(-20.0, CBP.getVp(), 1);
            cable(0.04, 0);
            Assert.Equal(0.0, CBP.getVp(), 4); // zero length is a through connection
        }

        [Fact]
        public void StampsLoadDevices() {
            // ZA: 30 + j40 Ω across 2-3, with node 4 joined to node 2.
            Run(1, 4, Dev("RG", 1, 3, 0, 50), Dev("R", 1, 4, 0, 10, 0), Dev("ZA", 2, 3, 4, 30, 40));
            // The 10 Ω series resistor adds to 30 + j40, giving 40 + j40.
            Assert.Equal(40.0, CBP.getRE(), 3);
            Assert.Equal(40.0, CBP.getXE(), 3);
            // ANT: 100 Ω parallel to j100 Ω, i.e. 50 + j50 Ω.
            Run(1, 3, Dev("RG", 1, 3, 0, 50), Dev("R", 1, 2, 0, 10, 0), Dev("ANT", 2, 3, 3, 100, 100));
            // j100·100/(100 + j100) = 50 + j50, and the series 10 Ω raises the real part to 60.
            Assert.Equal(60.0, CBP.getRE(), 6);
            Assert.Equal(50.0, CBP.getXE(), 6);
        }
    }
}
