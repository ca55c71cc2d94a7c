/*
 * Checks CAntenne's dipole impedance lookup. Each call to setZant returns whether an impedance was
 * found and stores it; getRs and getXs then read its resistance and reactance from the static
 * state. The inline comments treat the first and third arguments as frequency and wire length.
 */
using System.Windows.Forms;
using WindowsFormsApplication1;
using Xunit;

namespace Tests {
    public class AntenneTests {
        [Fact]
        public void InterpolatesDipoleTable() {
            // 30 m at 7.25 MHz is 0.725 wavelengths, between the rows 0.70 and 0.74.
            Assert.True(CAntenne.setZant(7.25, 10, 30, 2.5));
            Assert.Equal(51.5125, CAntenne.getRs(), 9);
            Assert.Equal(-50.925625, CAntenne.getXs(), 9);
            // With the second argument at 20 instead of 10, both parts double; at 30, both read
            // zero, and the return value is not checked.
            Assert.True(CAntenne.setZant(7.25, 20, 30, 2.5));
            Assert.Equal(2 * 51.5125, CAntenne.getRs(), 9);
            Assert.Equal(2 * -50.925625, CAntenne.getXs(), 9);
            CAntenne.setZant(7.25, 30, 30, 2.5);
            Assert.Equal(0.0, CAntenne.getRs());
            Assert.Equal(0.0, CAntenne.getXs());
        }

        [Fact]
        public void FoldsLongWiresBackIntoTable() {
            // 1.225 wavelengths yields the same Rs as 0.725 does in the first test, so a wire
            // longer than the table is brought back into it by half a wavelength.
            Assert.True(CAntenne.setZant(10, 10, 36.75, 2.5)); // 1.225 wavelengths
            Assert.Equal(51.5125, CAntenne.getRs(), 9);
            Assert.True(CAntenne.setZant(10, 10, 120, 2.5)); // 4.0 wavelengths, the last fold
            Assert.Equal(1951.0, CAntenne.getRs(), 9);
            Assert.Equal(198.4, CAntenne.getXs(), 9);
        }

        [Fact]
        public void ShortWiresUseFormulas() {
            // A quarter wavelength: a quarter-wave monopole's 36.5 Ω, within the rectangle sum's error.
            Assert.True(CAntenne.setZant(7.5, 10, 10, 2.5));
            double rs = CAntenne.getRs(), xs = CAntenne.getXs();
            Assert.InRange(rs, 36.5, 37.0);
            // A second argument of 11 returns exactly the values of 10, while 20 doubles them, as
            // in the table case.
            Assert.True(CAntenne.setZant(7.5, 11, 10, 2.5));
            Assert.Equal(rs, CAntenne.getRs());
            Assert.Equal(xs, CAntenne.getXs());
            Assert.True(CAntenne.setZant(7.5, 20, 10, 2.5));
            Assert.Equal(2 * rs, CAntenne.getRs());
            Assert.False(CAntenne.setZant(7.5, 11, 24, 2.5)); // 0.6 wavelengths is outside the formulas
        }

        [Fact]
        public void RejectsWireLongerThanTableWithMessageBox() {
            string caption = null;
            // A Forms timer ticks only while a message loop runs, so the handler fires inside the
            // modal box that setZant shows, records its caption and closes it; without this the
            // call would block the test.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) => {
                // Ticks that come before the box opens find no form and wait for the next tick.
                if(Application.OpenForms.Count == 0) return;
                Form box = Application.OpenForms[0];
                caption = box.Text;
                timer.Stop();
                box.Close();
            };
            timer.Start();
            bool ok = CAntenne.setZant(30, 10, 200, 50); // 20 wavelengths
            timer.Dispose();
            Assert.Equal("Fehler bei der Ermittlung der Fußpunktimpedanz des Dipols", caption);
            Assert.False(ok);
            // 40.5 m at 30 MHz still succeeds, so the rejection limit lies between 4.05 and 20
            // wavelengths.
            Assert.True(CAntenne.setZant(30, 10, 40.5, 50)); // 4.05 wavelengths is still folded
        }
    }
}
