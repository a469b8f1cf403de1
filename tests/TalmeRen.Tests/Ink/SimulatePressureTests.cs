using TalmeRen.Ink.Stylus;
using Xunit;

namespace TalmeRen.Tests.Ink
{
    public class SimulatePressureTests
    {
        [Fact]
        public void GetAdjustedPressure_MovesItsBoundsTowardRecentExtremes()
        {
            var pressure = new SimulatePressure();

            Assert.Equal(0.3f, pressure.GetAdjustedPressure(0.3f), 5);
            // The second sample updates the bounds: min 0.2 * 0.3 = 0.06, max 0.8 + 0.2 * 0.7 = 0.94.
            Assert.Equal((0.7f - 0.06f) / 0.88f, pressure.GetAdjustedPressure(0.7f), 5);
            Assert.Equal((0.9f - 0.06f) / 0.88f, pressure.GetAdjustedPressure(0.9f), 5);
        }

        [Fact]
        public void GetPressureFactor_StaysWithinZeroAndOne()
        {
            var pressure = new SimulatePressure();
            float small = pressure.GetPressureFactor(60);
            pressure.GetPressureFactor(120);

            // An area far over the largest nib, above the narrowed recent range, is capped at 1.
            Assert.Equal(1f, pressure.GetPressureFactor(100000));
            Assert.InRange(small, 0f, 1f);
            Assert.Equal((float)System.Math.Pow(0.1, 3.8), small, 5);
        }
    }
}
