/*
 * A rectangle in whole pixels, used for the screen area to record.
 */
namespace ScreenRecorder.Models
{
    public class IntRect
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
    }
}
