using Kabelrechner;
using WindowsFormsApplication1;
using Xunit;

namespace Tests {
    public class GaussTests {
        // A cable and reactances of 1e-6 Ω are a through connection (Y in S).
        private static double[] through(double re, double ra) => CGauss.getBP(re, 1e-6, ra, 1e-6, 1e6, 0, -1e6, 0, -1e6, 0, 1e6, 0);

        [Fact]
        public void RatesMatchingNetwork() {
            double[] bp = through(50, 200);
            Assert.Equal(0.64, bp[0], 6);
            Assert.Equal(0.6, bp[1], 6);
        }

        [Fact]
        public void ComputesVoltagesAfterGetBP() {
            // The "cable" is a 50 Ω series resistor; getU loads its node with a 1000 Ω probe.
            CGauss.getBP(50, 1e-6, 200, 1e-6, 0.02, 0, -0.02, 0, -0.02, 0, 0.02, 0);
            double[] u = CGauss.getU(0.001, 50, 1e-6, 200, 1e-6);
            double u0 = 2 * System.Math.Sqrt(50.0);
            Assert.Equal(u0 * 200 / 250, u[0], 5); // node 2: 1000 || (50 + 200)
            Assert.Equal(u0 * 500 / 3 / (100 + 500.0 / 3), u[1], 5); // node 3: 1000 || 200
        }

        [Fact]
        public void QuarterWaveCableFromCKLMMatches() {
            // A lossless 100 Ω quarter-wave cable from CKLM (mS) turns 200 Ω into 50 Ω.
            CircuitTests.Run(0.01, 3, CircuitTests.Dev("VRG", 1, 3, 0), CircuitTests.Dev("KK", 1, 2, 3, 100, 7.5, 1, 0), CircuitTests.Dev("VZA", 2, 3, 0, 200, 0));
            double[] bp = CGauss.getBP(50, 1e-6, 200, 1e-6, CKLM.getG11() / 1000, CKLM.getB11() / 1000, CKLM.getG12() / 1000, CKLM.getB12() / 1000,
                CKLM.getG21() / 1000, CKLM.getB21() / 1000, CKLM.getG22() / 1000, CKLM.getB22() / 1000);
            Assert.Equal(1.0, bp[0], 6);
            Assert.Equal(0.0, bp[1], 6);
        }

        [Fact]
        public void OpenLineStopsEliminationEarly() {
            // No cable and no parallel branch leave node 3 with a zero diagonal.
            double[] bp = CGauss.getBP(50, 1e-6, 200, double.PositiveInfinity, 0, 0, 0, 0, 0, 0, 0, 0);
            Assert.Equal(0.0, bp[0]);
            Assert.Equal(1.0, bp[1], 9);
        }
    }
}
