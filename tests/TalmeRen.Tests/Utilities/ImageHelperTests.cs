/*
 * Rotates a 20x10 blue bitmap whose top-left 4x4 block is red by 450 degrees. It checks that the
 * turned image is taller than it is wide and that the red block lands in the top-right corner.
 */
using System.Drawing;
using TalmeRen.Utilities;
using Xunit;

namespace TalmeRen.Tests.Utilities
{
    public class ImageHelperTests
    {
        // A turn of 450 degrees is a turn of 90: the red top-left corner ends up top-right.
        [Fact]
        public void RotateImage_AngleAbove360_TurnsLikeTheReducedAngle()
        {
            using (var source = new Bitmap(20, 10))
            {
                using (var g = Graphics.FromImage(source))
                {
                    g.Clear(Color.Blue);
                    g.FillRectangle(Brushes.Red, 0, 0, 4, 4);
                }

                using (var rotated = ImageHelper.Instance.RotateImage(source, 450))
                {
                    // A quarter turn swaps width and height, so the 20x10 source must come out
                    // narrower than it is tall.
                    Assert.True(rotated.Width < rotated.Height);
                    // The pixel sampled is two in from the right edge and one down, which is
                    // inside where the 4x4 red block should land.
                    Color topRight = rotated.GetPixel(rotated.Width - 2, 1);
                    Assert.True(topRight.R > 200 && topRight.B < 50, "top-right pixel is " + topRight);
                }
            }
        }
    }
}
