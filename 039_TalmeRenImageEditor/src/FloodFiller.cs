/*
 * Selects a region of similar colour around a seed pixel with a scanline flood fill and builds two
 * buffers from the original pixels: a preview mask, and a result in which the selected pixels are
 * made transparent. FloodFill resets the buffers and samples the seed's colour. It fills the seed
 * row with LinearFill, then drains the shared range queue, scanning the rows above and below each
 * queued span for unfilled matching pixels. fillArea records every filled pixel, so no pixel is
 * filled twice, and ExpandCorrode later uses it to clear pixels mostly surrounded by filled ones.
 * FloodFillResult runs that pass, so it depends on an earlier FloodFill.
 */
using TalmeRen.Entity.Common;
using TalmeRen.Utilities;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Point = System.Drawing.Point;

namespace TalmeRen.ImageEditor
{
    public class FloodFiller
    {
        /// <summary>
        /// tolerance, oldtolerance and oldPoint decide whether FloodFill can return the cached
        /// floodFillBitmap instead of filling again.
        /// </summary>
        private byte tolerance;
        private byte oldtolerance;
        private Point oldPoint;
        private readonly double DpiX;
        private readonly double DpiY;
        private readonly int pixelWidth;
        private readonly int pixelHeight;
        private readonly int bytesPerLine;
        /// <summary>
        /// Preview buffer: zeroed (fully transparent) at each fill, after which filled pixels get
        /// the inverted seed colour with alpha 255. ExpandCorrode later overwrites it with a
        /// snapshot of ResultPixels.
        /// </summary>
        private byte[] selectedPixels;
        private byte[] checkColor;
        private byte[] fillColor;
        /// <summary>
        /// One flag per pixel in row-major order, index y * pixelWidth + x, set once a pixel is
        /// filled; it stops both rescanning and refilling.
        /// </summary>
        private bool[] fillArea;
        private readonly byte bytesPerPixel;
        /// <summary>
        /// 填充之前的图像
        /// </summary>
        public byte[] OriginalPixels { get; set; }

        /// <summary>
        /// 填充后的图像
        /// </summary>
        public byte[] ResultPixels { get; set; }

        /// <summary>
        /// Shared by LinearFill, which enqueues each filled span, and the FloodFill loop, which
        /// drains it to empty before returning.
        /// </summary>
        private readonly FloodFillRangeQueue rangeQueue = new FloodFillRangeQueue();

        private BitmapSource floodFillBitmap;
        private Rect floodFillRegion;
        public Rect FloodFillRegion
        {
            get { return floodFillRegion; }
            set
            {
                // Clamps to the image and truncates to whole pixels; e.g. on a 40-pixel-wide
                // image, Rect(-5, 10, 50.7, 20) gives Left 0 and Right min(45.7, 40) = 40, so
                // width 40, top 10, height 20.
                double x = value.Left < 0 ? 0 : value.Left;
                double y = value.Top < 0 ? 0 : value.Top;
                double right = value.Right > pixelWidth ? pixelWidth : value.Right;
                double bottom = value.Bottom > pixelHeight ? pixelHeight : value.Bottom;
                floodFillRegion = new Rect((int)x, (int)y, (int)right - (int)x, (int)bottom - (int)y);
            }
        }
        public FloodFiller(BitmapSource bitmap)
        {
            var bpp = bitmap.Format.BitsPerPixel;

            DpiX = bitmap.DpiX;
            DpiY = bitmap.DpiY;
            pixelWidth = bitmap.PixelWidth;
            pixelHeight = bitmap.PixelHeight;
            // Rounds bits up to whole bytes: at 32 bits per pixel and width 100, (3200 + 7) / 8 =
            // 400.
            bytesPerLine = (pixelWidth * bpp + 7) / 8;
            bytesPerPixel = (byte)(bpp / 8);
            fillArea = new bool[pixelWidth * pixelHeight];
            selectedPixels = new byte[bytesPerLine * pixelHeight];
            ResultPixels = new byte[bytesPerLine * pixelHeight];
            OriginalPixels = new byte[bytesPerLine * pixelHeight];


            // Int32Rect.Empty copies the whole bitmap; ResultPixels starts identical and is reset
            // from OriginalPixels at each fill.
            bitmap.CopyPixels(Int32Rect.Empty, OriginalPixels, bytesPerLine, 0);
            bitmap.CopyPixels(Int32Rect.Empty, ResultPixels, bytesPerLine, 0);

            FloodFillRegion = new Rect(0, 0, pixelWidth, pixelHeight);
        }

        /// <summary>
        /// 泛洪填充
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public BitmapSource FloodFill(Point pt, byte tolerance)
        {
            int x = pt.X;
            int y = pt.Y;
            this.tolerance = tolerance;

            // 需要判断原来的颜色变化容差和新变化措施是否一致; the last bitmap is only reused for
            // the same seed.
            if (!IsChangeTolerance() && pt == this.oldPoint && this.floodFillBitmap != null) { return floodFillBitmap; }

            // New buffers, so an earlier fill leaves no filled flags or preview pixels behind.
            this.selectedPixels = new byte[this.bytesPerLine * this.pixelHeight];
            this.fillArea = new bool[this.pixelWidth * this.pixelHeight];

            Array.Copy(this.OriginalPixels, this.ResultPixels, this.OriginalPixels.Length);
            // PointToByteIndex clamps x and y in place, so an off-image seed is moved onto the
            // image before its colour is sampled and the first row is filled.
            this.SetCheckColor(this.PointToByteIndex(ref x, ref y));

            
            this.LinearFill(ref x, ref y);

            while (this.rangeQueue.Count > 0)
            {
                var range = this.rangeQueue.Dequeue();

                // upPxIdx points at row Y - 1 and downPxIdx at row Y + 1.
                // Each is paired with the byte index of the same row below.
                var upPxIdx = (this.pixelWidth * (range.Y - 1)) + range.StartX;
                var downPxIdx = (this.pixelWidth * (range.Y + 1)) + range.StartX;
                var upY = range.Y - 1;
                var downY = range.Y + 1;

                for (int i = range.StartX; i <= range.EndX; i++)
                {
                    // PointToByteIndex also clamps upY and downY in place; on the top or bottom
                    // image row they then name the span's own row, and the range.Y checks against
                    // FloodFillRegion keep that side from being filled.
                    var bytePxIdx = this.PointToByteIndex(ref i, ref upY);
                    // ValidateIndex keeps the fillArea index inside the array.
                    upPxIdx = ValidateIndex(upPxIdx, this.fillArea.Length);
                    // A neighbour starts a new span only inside the region, when it is not yet
                    // filled and its original colour matches. LinearFill marks the whole span, so
                    // later i values in it fail the fillArea test.
                    if (range.Y > this.FloodFillRegion.Top && !this.fillArea[upPxIdx] && this.CheckPixel(ref bytePxIdx))
                        this.LinearFill(ref i, ref upY);
                    downPxIdx = ValidateIndex(downPxIdx,this.fillArea.Length);
                    bytePxIdx = this.PointToByteIndex(ref i, ref downY);
                    if (range.Y < (FloodFillRegion.Bottom - 1) && !this.fillArea[downPxIdx] && this.CheckPixel(ref bytePxIdx))
                        this.LinearFill(ref i, ref downY);
                    upPxIdx++;
                    downPxIdx++;
                }
            }

            this.oldtolerance = tolerance;
            this.oldPoint = pt;

            // Wrapped as Bgra32 with the original stride; pixels outside the fill stay fully
            // transparent.
            this.floodFillBitmap = BitmapSource.Create(this.pixelWidth, this.pixelHeight, this.DpiX, this.DpiY, PixelFormats.Bgra32, null, this.selectedPixels, this.bytesPerLine);
            return this.floodFillBitmap;
        }


        #region 完成后执行膨胀与腐蚀操作
        public BitmapSource FloodFillResult()
        {
            // ExpandCorrode changes ResultPixels in place, so the returned bitmap includes the
            // pixels it clears.
            ExpandCorrode();
            return BitmapSource.Create(this.pixelWidth, this.pixelHeight, this.DpiX, this.DpiY, PixelFormats.Bgra32, null, this.ResultPixels, this.bytesPerLine);
        }
        #endregion

        #region 线性填充
        private void LinearFill(ref int x, ref int y)
        {
            var left = x;
            var pxIdx = this.PointToByteIndex(ref x, ref y);
            var fillAreaIdx = (this.pixelWidth * y) + x;

            while (true)
            {
                // Each filled pixel is opaque inverted seed colour in the preview and gets alpha 0
                // in the result.
                this.selectedPixels[pxIdx] = this.fillColor[0];
                this.selectedPixels[pxIdx + 1] = this.fillColor[1];
                this.selectedPixels[pxIdx + 2] = this.fillColor[2];
                this.selectedPixels[pxIdx + 3] = 255;
                this.ResultPixels[pxIdx + 3] = 0;

                this.fillArea[fillAreaIdx] = true;
                left--; fillAreaIdx = fillAreaIdx - 1;
                pxIdx -= this.bytesPerPixel;
                // The region test comes first, so fillArea and CheckPixel are only reached for
                // columns inside FloodFillRegion.
                if (left < this.FloodFillRegion.Left || this.fillArea[fillAreaIdx] || !this.CheckPixel(ref pxIdx)) break;
            }

            // left always ends one column past the last filled pixel, so it is stepped back.
            left++;

            // The right scan starts again at the seed column and writes it a second time. E.g.
            // matches in columns 3 to 7 from seed 5 leave left at 3 and right at 7 after the step
            // backs, queued as (3, 7, y).
            var right = x;
            pxIdx = this.PointToByteIndex(ref x, ref y);
            fillAreaIdx = (this.pixelWidth * y) + x;
            while (true)
            {
                this.selectedPixels[pxIdx] = this.fillColor[0];
                this.selectedPixels[pxIdx + 1] = this.fillColor[1];
                this.selectedPixels[pxIdx + 2] = this.fillColor[2];
                this.selectedPixels[pxIdx + 3] = 255;
                this.ResultPixels[pxIdx + 3] = 0;
                this.fillArea[fillAreaIdx] = true;
                right++; fillAreaIdx = fillAreaIdx + 1;
                pxIdx += this.bytesPerPixel;
                // 超出右侧去掉该值
                if (!(right < this.FloodFillRegion.Right) || this.fillArea[fillAreaIdx] || !this.CheckPixel(ref pxIdx)) break;
            }
            right--;
            var range = new FloodFillRange(left, right, y);
            this.rangeQueue.Enqueue(ref range);
        }
        #endregion

        #region 检查指定颜色值
        protected bool CheckPixel(ref int px)
        {
            // Bytes are promoted to int, so bounds below 0 or above 255 do not wrap: check value
            // 10 with tolerance 20 accepts 0 to 30. B, G and R must all pass; alpha is not
            // compared.
            return (this.OriginalPixels[px] >= this.checkColor[0] - this.tolerance) && (this.OriginalPixels[px] <= this.checkColor[0] + this.tolerance)
                && (this.OriginalPixels[px + 1] >= this.checkColor[1] - this.tolerance) && (this.OriginalPixels[px + 1] <= this.checkColor[1] + this.tolerance)
                && (this.OriginalPixels[px + 2] >= this.checkColor[2] - this.tolerance) && (this.OriginalPixels[px + 2] <= this.checkColor[2] + this.tolerance);
        }
        #endregion

        #region 坐标点坐标和位图坐标转化
        /// <summary>
        /// Clamps x and y into [0, pixelWidth - 1] and [0, pixelHeight - 1] and writes the clamped
        /// values back through ref, so callers see the adjusted coordinates.
        /// </summary>
        protected int PointToByteIndex(ref int x, ref int y)
        {
            if (x < 0) { x = 0; }
            if (x > pixelWidth - 1) { x = pixelWidth - 1; }
            if (y < 0) { y = 0; }
            if (y > pixelHeight - 1) { y = pixelHeight - 1; }

            // E.g. stride 400 and 4 bytes per pixel: point (3, 2) gives 800 + 12 = 812.
            return (this.bytesPerLine * y) + (x * this.bytesPerPixel);
        }
        #endregion

        #region 比较容差值是否改变
        private bool IsChangeTolerance()
        {
            // Any difference from the last tolerance forces a refill, and a tolerance of exactly 1
            // always does, so the cache is never used at that value.
            return (Math.Abs(this.oldtolerance - this.tolerance) >= 1) || this.tolerance == 1;
        }
        #endregion

        #region  设置检查色
        private void SetCheckColor(int checkPixelIdx)
        {
            var cB = this.OriginalPixels[checkPixelIdx];
            var cG = this.OriginalPixels[checkPixelIdx + 1];
            var cR = this.OriginalPixels[checkPixelIdx + 2];

            // 设置选区色
            this.checkColor = new byte[] { cB, cG, cR };

            // fillColor is each seed channel inverted, e.g. B,G,R (10, 200, 255) gives (245, 55,
            // 0); only the preview uses it.
            var b = (byte)(255 - cB);
            var g = (byte)(255 - cG);
            var r = (byte)(255 - cR);

            // 设置补充色
            this.fillColor = new[] { b, g, r };
        }
        #endregion

        #region 膨胀与腐蚀
        public void ExpandCorrode()
        {
            // selectedPixels becomes a snapshot of ResultPixels, so each parallel iteration tests
            // neighbours against the state before this pass and writes only to ResultPixels.
            Array.Copy(this.ResultPixels, this.selectedPixels, this.ResultPixels.Length);
            var start = (int)(FloodFillRegion.Left < 1 ? 1 : FloodFillRegion.Left);
            var startY = (int)(FloodFillRegion.Top < 1 ? 1 : FloodFillRegion.Top);
            // Parallel.For excludes its upper bound and start and startY are at least 1, so the
            // outermost rows and columns are skipped; region width 100 scans columns 1 to 98.
            var end = (int)(FloodFillRegion.Right - 1);
            var endY = (int)(FloodFillRegion.Bottom - 1);

            Action<int> processColumn = (f =>
            {
                Action<int> processPixel = (g =>
                {
                    var x = f;
                    var y = g;
                    var idx = this.PointToByteIndex(ref x, ref y);
                    // A still-opaque pixel is cleared when more than two of its eight neighbours
                    // are both transparent and filled; three such neighbours clear it, two leave
                    // it.
                    if (this.selectedPixels[idx + 3] == 255 && this.GetRoundPixel(ref this.selectedPixels, f, g).Count(c => c == true) > 2)
                    {
                        this.ResultPixels[this.PointToByteIndex(ref x, ref y) + 3] = 0;
                    }
                });
                Parallel.For(startY, endY, processPixel);
            });
            Parallel.For(start, end, processColumn);

        }

        public bool[] GetRoundPixel(ref byte[] pixels, int x, int y)
        {
            // Flags ordered by x offset, then y offset, centre skipped: (-1,-1), (-1,0), (-1,1),
            // (0,-1), (0,1), (1,-1), (1,0), (1,1).
            var roundPixel = new bool[8];
            var idx = 0;

            for (int i = -1; i < 2; i++)
            {
                for (int j = -1; j < 2; j++)
                {
                    if (i == 0 && j == 0) continue;

                    var pointX = x + i;
                    var pointY = y + j;
                    // The clamp is written back, so an edge neighbour resolves to an in-image
                    // pixel, and the fillArea lookup uses the same clamped coordinates.
                    var pxIdx = this.PointToByteIndex(ref pointX, ref pointY);

                    var alp = pixels[pxIdx + 3];
                    var area = this.fillArea[(pixelWidth) * pointY + pointX];

                    if (alp == 0 && area)
                    {
                        roundPixel[idx] = true;
                        idx++;
                    }
                    else
                    {
                        roundPixel[idx] = false;
                        idx++;
                    }
                }
            }

            return roundPixel;
        }

        private int ValidateIndex(int index, int length)
        {
            // Clamps to 0 .. length - 1; e.g. -5 gives 0 and length gives length - 1.
            if (index < 0)
            {
                return 0;
            }
            else if (index >= length)
            {
                return (length - 1);
            }
            else
            {
                return index;
            }
        }
        #endregion
    }
}
