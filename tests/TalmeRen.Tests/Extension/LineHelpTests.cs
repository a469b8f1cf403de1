/*
 * Checks the plane-geometry helpers: perpendicular foot and distance, the point-on-line tolerance,
 * direction angles, the angle at a vertex, and a point at a given distance along a line.
 */
using System.Windows;
using TalmeRen.Extension.Controls.SubLineSeg;
using Xunit;

namespace TalmeRen.Tests.Extension
{
    public class LineHelpTests
    {
        [Fact]
        public void FootAndDistanceOfAPerpendicular()
        {
            // The perpendicular from (1, 3) to the x-axis through (4, 0) and (0, 0) lands at (1,
            // 0), 3 units away; a point lying on the line is 0 away.
            var foot = LineHelp.GetVerticalPoint(new Point(1, 3), new Point(4, 0), new Point(0, 0));

            Assert.Equal(1, foot.X, 9);
            Assert.Equal(0, foot.Y, 9);
            Assert.Equal(3, LineHelp.GetVerticalLengthToLine(new Point(1, 3), new Point(0, 0), new Point(4, 0)), 9);
            Assert.Equal(0, LineHelp.GetVerticalLengthToLine(new Point(0, 0), new Point(0, 0), new Point(4, 0)));
        }

        [Fact]
        public void FootOfASegmentEndIsThatEnd()
        {
            Assert.Equal(new Point(1, 1), LineHelp.GetVerticalPoint(new Point(1, 1), new Point(5, 3), new Point(1, 1)));
        }

        [Fact]
        public void PointOnLineWithinTolerance()
        {
            // (2, 2.005) is 0.005 above y = x and counts as on it; (2, 2.1) is 0.1 above and does
            // not.
            Assert.True(LineHelp.CheckPointInLine(new Point(2, 2.005), new Point(0, 0), new Point(4, 4)));
            Assert.False(LineHelp.CheckPointInLine(new Point(2, 2.1), new Point(0, 0), new Point(4, 4)));
            // A line whose ends coincide has no direction.
            Assert.False(LineHelp.CheckPointInLine(new Point(1, 1), new Point(1, 1), new Point(1, 1.001)));
        }

        /// <summary>
        /// Screen y grows downward, so (1, −1) is up and right at 45°, angles grow anticlockwise as
        /// seen on screen, and straight down, (0, 1), is 270°.
        /// </summary>
        [Theory]
        [InlineData(1, -1, 45)]
        [InlineData(-1, -1, 135)]
        [InlineData(-1, 1, 225)]
        [InlineData(1, 1, 315)]
        [InlineData(0, 1, 270)]
        [InlineData(-1, 0, 180)]
        public void LineDegreeOnScreenCoordinates(double x, double y, double degree)
        {
            Assert.Equal(degree, LineHelp.CalculateLineDegree(new Point(0, 0), new Point(x, y)), 9);
        }

        [Fact]
        public void AngleAtTheTopPoint()
        {
            Assert.Equal(90, LineHelp.GetPointAngleDegree(new Point(4, 0), new Point(0, 0), new Point(0, 4)), 9);
            Assert.Equal(180, LineHelp.GetPointAngleDegree(new Point(-1, 0), new Point(0, 0), new Point(1, 0)), 9);
        }

        [Fact]
        public void PointAtALengthAlongTheLine()
        {
            // The direction (6, 8) has length 10, so a length of 5 gives its midpoint (3, 4), and
            // 15 goes past the end to (9, 12) with no clamping.
            Assert.Equal(new Point(3, 4), LineHelp.GetPointByLength(new Point(0, 0), new Point(6, 8), 5));
            Assert.Equal(new Point(9, 12), LineHelp.GetPointByLength(new Point(0, 0), new Point(6, 8), 15));
        }
    }
}
