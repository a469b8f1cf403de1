using System.Windows;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Bezier;
using Xunit;

namespace TalmeRen.Tests.Utilities
{
    public class GeometryHelperTests
    {
        // A space after a curve run, before the next L, must not be read as a point.
        [Fact]
        public void GetKeyPointsFromData_CurveRunFollowedBySpace_ReadsAllPoints()
        {
            BezierData bezierData;
            var points = GeometryHelper.GetKeyPointsFromData("M0,0 L10,0 Q20,10 30,0 L40,0", out bezierData);

            Assert.Equal(new[] { new Point(0, 0), new Point(10, 0), new Point(20, 10), new Point(30, 0), new Point(40, 0) }, points);
        }
    }
}
