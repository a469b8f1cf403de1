namespace TalmeRen.Entity.Common
{
    /// <summary>
    /// One horizontal run of a scan-line flood fill: pixels StartX to EndX (both inclusive) on
    /// row Y.
    /// </summary>
    public struct FloodFillRange
    {
        public int StartX;
        public int EndX;
        public int Y;

        public FloodFillRange(int startX, int endX, int y)
        {
            StartX = startX;
            EndX = endX;
            Y = y;
        }
    }
}
