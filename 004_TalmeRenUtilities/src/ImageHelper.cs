/*
 * Converts and edits images across WPF imaging (BitmapSource, BitmapImage, encoders) and GDI+
 * System.Drawing bitmaps, working on files, streams, byte arrays, base64 data URIs and rendered
 * visuals. One shared instance is reached through Instance, and several helpers are static.
 * Methods lean on each other: GetThumbnail falls back to GetScaleBitmapSource, GetImageBrush uses
 * GetImageSource, SaveVisualToImage runs RenderVisaulToBitmap and then GenerateImage, and Mirror
 * chains both GetImageFormat overloads to turn a file extension into a WPF encoder. Most file
 * loaders decode with OnLoad caching and then freeze, so the file is read in full before its
 * stream closes. No state is kept between calls apart from the lazily created instance.
 */
using BrasatorLog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 图片处理工具类
    /// </summary>
    public class ImageHelper
    {
        /// <summary>
        /// 实例
        /// </summary>
        private static ImageHelper instance;

        /// <summary>
        /// 构造
        /// </summary>
        private ImageHelper()
        { }

        /// <summary>
        /// 实例
        /// </summary>
        public static ImageHelper Instance
        {
            // Creates the single instance on first read and returns that same object afterwards;
            // with the constructor private, this getter is the only way to obtain an instance.
            get
            {
                if (instance == null)
                {
                    instance = new ImageHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// 获取缩放后的尺寸
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public System.Windows.Size GetScaleSize(string strPath)
        {
            // Caps large images for display. Only files over 1048576 bytes (1 MiB) are reduced:
            // landscape ones to at most 1920 wide, portrait ones to at most 1080 high, keeping the
            // aspect ratio. Example: a 2 MB 3840x2160 file gives ratio 1920/3840 = 0.5 and returns
            // 1920x1080, while a 500 KB file of the same pixel size comes back unchanged.
            long lSize = IOHelper.Instance.GetFileSize(strPath);
            System.Windows.Size size = ImageHelper.Instance.GetImageSize(strPath);
            double dblWidth = 1920;
            double dblHeight = 1080;
            if (lSize > 1048576)
            {
                // A square image passes neither strict comparison and keeps its pixel size, as
                // does a landscape image no wider than 1920.
                if (size.Width > size.Height && size.Width > dblWidth)
                {
                    double dblRatio = dblWidth / size.Width;
                    size.Width = dblWidth;
                    size.Height = dblRatio * size.Height;
                }
                else if (size.Height > size.Width && size.Height > dblHeight)
                {
                    double dblRatio = dblHeight / size.Height;
                    size.Height = dblHeight;
                    size.Width = dblRatio * size.Width;
                }
            }
            return size;
        }

        /// <summary>
        /// 位图源转位图
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public Bitmap BitmapSourceToBitmap(BitmapSource source, double dbl_Angle = 0)
        {
            // Round-trips the WPF image through PNG bytes in memory, which keeps the alpha
            // channel, and lets GDI+ decode those bytes.
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(source));
                enc.Save(outStream);
                Bitmap bitmap = new Bitmap(outStream);

                if (dbl_Angle != 0)
                {
                    return RotateImage(bitmap, dbl_Angle);
                }

                // A GDI+ Bitmap built from a stream keeps reading that stream, so the pixels are
                // copied into a stream-independent Bitmap before the using block disposes the
                // MemoryStream. The rotate branch likewise returns a new bitmap drawn by
                // RotateImage.
                Bitmap copy = new Bitmap(bitmap);
                bitmap.Dispose();
                return copy;
            }
        }

        /// <summary>
        /// 图片源转Bitmap
        /// </summary>
        /// <param name="imageSource"></param>
        /// <returns></returns>
        public static Bitmap ImageSourceToBitmap(ImageSource imageSource)
        {
            // The cast throws InvalidCastException for an ImageSource that is not a BitmapSource,
            // such as a DrawingImage.
            BitmapSource bitmapSource = (BitmapSource)imageSource;

            Bitmap bitmap = new Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            // Int32Rect.Empty copies the whole image into the locked GDI+ buffer of rows times
            // stride bytes, in the source's own pixel layout; no format conversion happens here.
            bitmapSource.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            // GDI+ sees the written pixels only after UnlockBits.
            bitmap.UnlockBits(data);

            return bitmap;
        }

        /// <summary>
        /// Bitmap 转 BitmapImage
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        private static BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Save to memory using the Png format
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

                // Save leaves the stream at its end, so it is rewound or BitmapImage would find no
                // data to read.
                ms.Position = 0;
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                // OnLoad decodes everything during EndInit, so the image stays valid after the
                // using block disposes the stream, and Freeze then lets it be used from other
                // threads.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = ms;
                bi.EndInit();
                bi.Freeze();

                return bi;
            }
        }

        /// <summary>
        /// 按角度旋转图片
        /// </summary>
        /// <param name="image"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public Bitmap RotateImage(System.Drawing.Image image, double angle)
        {
            // Rotates clockwise as seen on screen, where y grows downward, into a new canvas just
            // large enough for the turned rectangle. The corners outside the image stay
            // transparent.
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            double oldWidth = image.Width;
            double oldHeight = image.Height;

            // 角度转弧度
            double theta = angle * Math.PI / 180.0;
            // These loops bring any angle into [0, 2π).
            while (theta < 0.0)
            {
                theta += 2 * Math.PI;
            }
            while (theta >= 2 * Math.PI)
            {
                theta -= 2 * Math.PI;
            }

            double adjacentTop, oppositeTop, adjacentBottom, oppositeBottom;
            // A w x h rectangle turned by theta fits a box of (w|cos|+h|sin|) by (w|sin|+h|cos|).
            // In the first and third quadrants the four terms follow that formula directly. In the
            // second and fourth, sin and cos swap roles with width and height, so the same sums
            // newWidth = adjacentTop + oppositeBottom and newHeight = adjacentBottom + oppositeTop
            // still give the box.
            if ((theta >= 0.0 && theta < Math.PI / 2.0) || (theta >= Math.PI && theta < Math.PI * 1.5))
            {
                adjacentTop = Math.Abs(Math.Cos(theta)) * oldWidth;
                oppositeTop = Math.Abs(Math.Sin(theta)) * oldWidth;
                adjacentBottom = Math.Abs(Math.Cos(theta)) * oldHeight;
                oppositeBottom = Math.Abs(Math.Sin(theta)) * oldHeight;
            }
            else
            {
                adjacentTop = Math.Abs(Math.Sin(theta)) * oldHeight;
                oppositeTop = Math.Abs(Math.Cos(theta)) * oldHeight;
                adjacentBottom = Math.Abs(Math.Sin(theta)) * oldWidth;
                oppositeBottom = Math.Abs(Math.Cos(theta)) * oldWidth;
            }

            // Example: 100x50 at 30 degrees has cos 0.866 and sin 0.5, so adjacentTop is 86.6,
            // oppositeTop 50, adjacentBottom 43.3 and oppositeBottom 25. The box is 111.6 by 93.3,
            // rounded up to 112 by 94 so that no edge is clipped.
            double newWidth = adjacentTop + oppositeBottom;
            double newHeight = adjacentBottom + oppositeTop;
            int nWidth = (int)Math.Ceiling(newWidth);
            int nHeight = (int)Math.Ceiling(newHeight);

            Bitmap rotatedBmp = new Bitmap(nWidth, nHeight);
            using (Graphics graphics = Graphics.FromImage(rotatedBmp))
            {
                // 左上、右上、左下三个点
                System.Drawing.Point[] points;
                // DrawImage with three points maps the source's upper-left, upper-right and
                // lower-left corners onto them and infers the fourth, which produces the rotation.
                // In the 30 degree example these are (25,0), (112,50) and (0,43). Each quadrant
                // places the upper-left corner on a different edge of the box.
                if (theta >= 0.0 && theta < Math.PI / 2.0)
                {
                    points = new System.Drawing.Point[]
                    {
                        new System.Drawing.Point((int)oppositeBottom, 0),
                        new System.Drawing.Point(nWidth, (int)oppositeTop),
                        new System.Drawing.Point(0, (int)adjacentBottom)
                    };
                }
                else if (theta >= Math.PI / 2.0 && theta < Math.PI)
                {
                    points = new System.Drawing.Point[]
                    {
                        new System.Drawing.Point(nWidth, (int)oppositeTop),
                        new System.Drawing.Point((int)adjacentTop, nHeight),
                        new System.Drawing.Point((int)oppositeBottom, 0)
                    };
                }
                else if (theta >= Math.PI && theta < Math.PI * 1.5)
                {
                    points = new System.Drawing.Point[]
                    {
                        new System.Drawing.Point((int)adjacentTop, nHeight),
                        new System.Drawing.Point(0, (int)adjacentBottom),
                        new System.Drawing.Point(nWidth, (int)oppositeTop)
                    };
                }
                else
                {
                    points = new System.Drawing.Point[]
                    {
                        new System.Drawing.Point(0, (int)adjacentBottom),
                        new System.Drawing.Point((int)oppositeBottom, 0),
                        new System.Drawing.Point((int)adjacentTop, nHeight)
                    };
                }

                graphics.DrawImage(image, points);
            }

            return rotatedBmp;
        }

        /// <summary>
        /// 图片垂直镜像
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public string Mirror(string sourceFile, string targetDir)
        {
            // Writes a left-to-right flipped copy of the image to targetDir under a new GUID file
            // name with the source extension, and returns that path; the source file is not
            // changed.
            string strExtension = IOHelper.Instance.GetExtension(sourceFile);

            string strTargetFile = Path.Combine(targetDir, Guid.NewGuid().ToString() + strExtension);

            // Converting to Bgra32 fixes the layout at 4 bytes per pixel, whatever the source
            // format, and the inner loop over bytes 0 to 3 depends on that.
            BitmapSource bitmap = new FormatConvertedBitmap(new BitmapImage(new Uri(sourceFile)), PixelFormats.Bgra32, null, 0);

            // Get information from source image data
            int bitsPerPixel = bitmap.Format.BitsPerPixel;
            double dpiX = bitmap.DpiX;
            double dpiY = bitmap.DpiY;

            var pixelWidth = bitmap.PixelWidth;
            var pixelHeight = bitmap.PixelHeight;
            // With 32 bits per pixel the stride is exactly 4 bytes per pixel; a 5-pixel-wide image
            // gives (160+7)/8 = 20 bytes per row.
            var stride = (pixelWidth * bitsPerPixel + 7) / 8;
            var formatSize = (byte)(bitsPerPixel / 8);

            byte[] originalPixels = new byte[stride * pixelHeight];

            // Copy the source data
            bitmap.CopyPixels(Int32Rect.Empty, originalPixels, stride, 0);

            // Each row swaps pixel w with pixel pixelWidth-1-w for every w below pixelWidth/2. For
            // width 5 that swaps columns 0 and 4 and columns 1 and 3, and leaves the middle column
            // 2 in place. Every (row, w) pair touches its own bytes, so the parallel iterations
            // never write the same element.
            Parallel.For(0, pixelHeight, h =>
            {
                Parallel.For(0, pixelWidth / 2, w =>
                {
                    // Example with stride 20, row 1 and w 1: start = 20 + 4 = 24 and end = 20 +
                    // (5-1-1)*4 = 32, the first bytes of pixels 1 and 3 in that row.
                    var start = h * stride + w * formatSize;
                    var end = h * stride + (pixelWidth - w - 1) * formatSize;

                    for (var i = 0; i <= 3; i++)
                    {
                        var s = start + i;
                        var e = end + i;
                        if (originalPixels[s] == originalPixels[e])
                        {
                            continue;
                        }

                        var o = originalPixels[s];
                        originalPixels[s] = originalPixels[e];
                        originalPixels[e] = o;
                    }
                });
            });

            // Change the source data
            bitmap = BitmapSource.Create(pixelWidth, pixelHeight, dpiX, dpiY, System.Windows.Media.PixelFormats.Bgra32, null, originalPixels, stride);

            // Encode new image
            BitmapEncoder encoder = GetImageFormat(GetImageFormat(strExtension));
            // The line above passes the extension through both GetImageFormat overloads, first to
            // a System.Drawing format and then to a WPF encoder. Frames is replaced with a fresh
            // list before the one flipped frame is added.
            encoder.Frames = new List<BitmapFrame>();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (Stream ras = File.Create(strTargetFile))
            {
                encoder.Save(ras);
            }

            return strTargetFile;
        }

        /// <summary>
        /// 截图
        /// </summary>
        /// <param name="imagePath"></param>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        public bool CaptureImg(string imagePath, int startX, int startY, int width, int height, float dpi = 96F)
        {
            // Crops the width x height rectangle at (startX, startY) out of the file and writes
            // the result back over the same path. Failures inside the try return false. The output
            // bitmap is created before the try, so an invalid width or height throws out of the
            // method instead.
            Graphics graphic = null;
            Bitmap bitmap = null;
            Bitmap endBmp = new Bitmap(width, height);
            endBmp.SetResolution(dpi, dpi);
            try
            {
                // The source is decoded from the stream IOHelper returns, not opened directly by
                // path.
                bitmap = new Bitmap(IOHelper.Instance.GetMemoryStream(imagePath));
                graphic = Graphics.FromImage(endBmp);

                //进行截图
                graphic.DrawImage(bitmap, 0, 0, new Rectangle(startX, startY, width, height), GraphicsUnit.Pixel);
                graphic.Flush();

                //保存到文件
                endBmp.Save(imagePath);
            }
            catch (Exception)
            {
                //截图失败，返回false
                return false;
            }
            finally
            {
                // All three objects are handed to DisposeHepler.DisposeObject whether or not the
                // crop succeeded; bitmap and graphic are still null here when the failure came
                // before they were created.
                DisposeHepler.DisposeObject(bitmap);
                DisposeHepler.DisposeObject(graphic);
                DisposeHepler.DisposeObject(endBmp);
            }

            return true;
        }

        /// <summary>
        /// 图片合并
        /// </summary>
        /// <param name="strFile"></param>
        /// <param name="strFrame"></param>
        /// <param name="strPath"></param>
        public bool ImageMerge(string str_Frame, string str_Image, string str_Output, System.Windows.Size pageSize, Rect frameBounds, Rect imgBounds, System.Drawing.Imaging.ImageFormat format)
        {
            // Builds one page image: a canvas of pageSize pixels with a black background, the
            // frame drawn into frameBounds, then the picture drawn into imgBounds on top, so the
            // picture covers the frame where they overlap. Any exception is rethrown, so the
            // method either returns true or throws.
            bool blResult = false;
            try
            {
                if (File.Exists(str_Output))
                {
                    // The old output is deleted and a new file created before either input is
                    // opened, so if loading an input fails, an empty file is left at the output
                    // path.
                    File.Delete(str_Output);
                }

                using (FileStream fs = new FileStream(str_Output, FileMode.Create, FileAccess.Write))
                {
                    Bitmap bmpFrame = new Bitmap(str_Frame);
                    Bitmap bmpImage = new Bitmap(str_Image);
                    Bitmap bmp = new Bitmap((int)pageSize.Width, (int)pageSize.Height);
                    // The saved page carries the frame image's resolution.
                    bmp.SetResolution(bmpFrame.HorizontalResolution, bmpFrame.VerticalResolution);
                    Graphics g = Graphics.FromImage(bmp);

                    // 用黑色先进行底色处理，这样的话，图片的透明部分在截图的时候就能自动的保持透明
                    g.Clear(System.Drawing.Color.Black);

                    // 合并图框
                    g.DrawImage(bmpFrame, (frameBounds.X).ToFloat(), frameBounds.Y.ToFloat(), frameBounds.Width.ToFloat(), frameBounds.Height.ToFloat());

                    // 合并图片
                    g.DrawImage(bmpImage, imgBounds.X.ToFloat(), imgBounds.Y.ToFloat(), imgBounds.Width.ToFloat(), imgBounds.Height.ToFloat());

                    bmp.Save(fs, format);

                    fs.Flush();
                    fs.Close();
                    fs.Dispose();
                }

                blResult = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return blResult;
        }

        /// <summary>
        /// 根据指定的矩形裁剪图片
        /// </summary>
        /// <param name="bitmapSource">位图</param>
        /// <param name="bounds">矩形</param>
        /// <returns>裁剪后的图片</returns>
        public CroppedBitmap CutImage(BitmapSource bitmapSource, Rect bounds)
        {
            // Clamps the requested rectangle into the image before cropping. X and Y go into 0 to
            // PixelWidth or PixelHeight, sizes become at least 0, and the sizes are then trimmed
            // so the right and bottom edges stay inside. Example on a 100-pixel-wide image: X=80
            // with Width=50 gives Width = min(130,100) - 80 = 20; X=-10 with Width=50 gives X=0
            // with Width 50.
            Int32Rect imageBounds = new Int32Rect();
            imageBounds.X = Math.Min(Math.Max(bounds.X.ToInt32(), 0), bitmapSource.PixelWidth);
            imageBounds.Y = Math.Min(Math.Max(bounds.Y.ToInt32(), 0), bitmapSource.PixelHeight);
            imageBounds.Width = Math.Max(bounds.Width.ToInt32(), 0);
            imageBounds.Height = Math.Max(bounds.Height.ToInt32(), 0);

            imageBounds.Width = Math.Min(imageBounds.X + imageBounds.Width, bitmapSource.PixelWidth) - imageBounds.X;
            imageBounds.Height = Math.Min(imageBounds.Y + imageBounds.Height, bitmapSource.PixelHeight) - imageBounds.Y;

            CroppedBitmap result = new CroppedBitmap(bitmapSource, imageBounds);

            // Freezing lets the cropped image cross threads and be shared without further change.
            result.Freeze();

            return result;
        }

        /// <summary>
        /// 按百分比截图
        /// </summary>
        /// <param name="objPic">原始图片对象</param>
        /// <param name="xRatio">横坐标比</param>
        /// <param name="yRatio">纵坐标比</param>
        /// <param name="widthRatio">图片宽度比</param>
        /// <param name="heightRatio">图片高度比</param>
        /// <returns>处理后的图片形象</returns>
        public Bitmap CutImage(string srcImagePath, double xRatio, double yRatio, double widthRatio, double heightRatio)
        {
            //讀取原始圖件(要裁切之圖片)
            Bitmap source = new Bitmap(System.Drawing.Image.FromFile(srcImagePath));

            // Ratios are fractions of the source size, truncated to whole pixels. Example: a
            // 200x100 source with xRatio 0.25 and widthRatio 0.5 gives x = 50 and width = 100.
            int x = (int)(source.Width * xRatio);
            int y = (int)(source.Height * yRatio);

            int width = (int)(source.Width * widthRatio);
            int height = (int)(source.Height * heightRatio);

            // The output is allocated at the full requested size even if the region runs past the
            // source edge; the edge limits below only shorten the copy loops.
            Bitmap clonePicture = new Bitmap(width, height);

            //比較個寬與高間的大小，選取并決定需要裁切大小
            int reMarginWidth = width + x;
            // Continuing the example, reMarginWidth = min(50+100, 200) = 150.
            if (reMarginWidth > source.Width)
                reMarginWidth = source.Width;

            int reMarginHeight = height + y;
            if (reMarginHeight > source.Height)
                reMarginHeight = source.Height;

            //設定裁切圖件接收處
            int nextScW = 1;

            //for迴圈範圍需從原始偏移量開始
            for (int i = x + 1; i < reMarginWidth; i++)
            {
                // Copying goes pixel by pixel through GetPixel and SetPixel. With x = 50 and
                // reMarginWidth 150, i runs from 51 to 149 and writes output columns 1 to 99, and
                // rows follow the same pattern through nextScH.
                int nextScH = 1;

                for (int j = y + 1; j < reMarginHeight; j++)
                {
                    //取得像素
                    System.Drawing.Color getPixcel = source.GetPixel(i, j);

                    clonePicture.SetPixel(nextScW, nextScH, getPixcel);
                    nextScH++;
                }

                nextScW++;
            }

            return clonePicture;
        }

        /// <summary>
        /// 对剪切后的图片按实际大小进行处理
        /// </summary>
        /// <param name="image"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public Bitmap CutImageResize(Bitmap image, int width, int height)
        {
            // When the size already matches, the very same Bitmap object comes back, so disposing
            // the result also disposes the input.
            if ((image.Width == width) && (image.Height == height))
            {
                return image;
            }
            else
            {
                // Otherwise the image is stretched to exactly width x height with high-quality
                // bicubic sampling. The aspect ratio is not kept, and disposing the original
                // bitmap is left to the caller.
                Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, width, height));
                }

                return bitmap;
            }
        }

        /// <summary>
        /// 获取图片笔刷
        /// </summary>
        /// <param name="imgPath"></param>
        /// <returns></returns>
        public ImageBrush GetImageBrush(string imgPath)
        {
            // A missing file gives null rather than an exception; a file that exists but cannot be
            // read still throws from GetImageSource.
            if (File.Exists(imgPath))
            {
                return new ImageBrush() { ImageSource = GetImageSource(imgPath) };
            }

            return null;
        }

        /// <summary>
        /// 从资源中获取图片
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <returns></returns>
        public BitmapImage GetImageSourceFromResource(string sourcePath)
        {
            // sourcePath must be an absolute URI, such as a pack URI into the application's
            // resources, because the Uri is built with UriKind.Absolute.
            StreamResourceInfo resourceInfo = Application.GetResourceStream(new Uri(sourcePath, UriKind.Absolute));
            BitmapImage bitmapImage = new BitmapImage();

            using (Stream stream = resourceInfo.Stream)
            {
                bitmapImage.BeginInit();
                // OnLoad reads the whole resource before the using block closes the stream.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;//忽略颜色矩阵
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
            }

            bitmapImage.Freeze();//冻结
            return bitmapImage;
        }

        /// <summary>
        /// 转换到BitmapSource，避免被锁定。
        /// </summary>
        /// <returns></returns>
        public BitmapSource GetThumbnail(string str_Path, double dblZoomWidth)
        {
            // FileShare.ReadWrite lets other processes keep writing the file while it is read.
            // DelayCreation avoids decoding the full image just to look for an embedded thumbnail.
            using (FileStream stream = new FileStream(str_Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                BitmapFrame frame = BitmapFrame.Create(stream, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                if ((frame.Thumbnail != null))
                {
                    return frame.Thumbnail;
                }
                else
                {
                    // Without an embedded thumbnail the file is opened a second time and decoded
                    // dblZoomWidth pixels wide, with the aspect ratio kept.
                    return GetScaleBitmapSource(str_Path, dblZoomWidth);
                }
            }
        }

        /// <summary>
        /// 转换到BitmapSource ，避免被锁定。
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public System.Windows.Media.ImageSource GetImageSource(string strPath)
        {
            try
            {
                // OnLoad caching reads the whole file inside the using block, so the file is
                // closed and no longer locked when the image is returned, and the frozen image
                // works on any thread.
                BitmapImage bitmapImage = new BitmapImage();

                using (FileStream stream = new FileStream(strPath, FileMode.Open, FileAccess.Read))
                {
                    bitmapImage.BeginInit();
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;//忽略颜色矩阵
                    bitmapImage.StreamSource = stream;
                    bitmapImage.EndInit();
                }

                bitmapImage.Freeze();//冻结
                return bitmapImage;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 转换到BitmapImage
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public BitmapImage ConvertToBitmap(byte[] bytes)
        {
            // No cache option and no Freeze are set, so the image keeps reading from the
            // MemoryStream as needed and stays tied to the thread that created it.
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = new MemoryStream(bytes);
            bitmapImage.EndInit();
            return bitmapImage;
        }

        /// <summary>
        /// 转换到字节数组
        /// </summary>
        /// <param name="bitmapSource"></param>
        /// <returns></returns>
        public byte[] ConvertToBytes(BitmapSource bitmapSource)
        {
            // Encodes the bitmap as JPEG in memory and copies the encoded bytes out, returning
            // null if the encoder wrote nothing. JPEG has no alpha channel, so transparency is
            // lost.
            byte[] _data = null;

            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            MemoryStream ms = new MemoryStream();
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            encoder.Save(ms);
            // Save leaves the position at the end of the data, so it must be rewound before
            // reading.
            ms.Position = 0;

            if (ms.Length > 0)
            {
                // Disposing the BinaryReader also closes ms, so the later Close is a second close
                // of an already closed stream.
                using (BinaryReader br = new BinaryReader(ms))
                {
                    _data = br.ReadBytes(((int)ms.Length));
                }
            }

            //关闭流
            ms.Close();

            return _data;
        }

        /// <summary>
        /// 转换到BitmapSource
        /// </summary>
        /// <param name="str_Path"></param>
        /// <param name="dblZoomWidth"></param>
        /// <returns></returns>
        public BitmapSource GetScaleBitmapSource(string str_Path, double dblZoomWidth)
        {
            // Passing 0 as height means that for a positive dblZoomWidth the width branch of the
            // overload below always wins, so the image decodes to that width with its aspect ratio
            // kept.
            return GetScaleBitmapSource(str_Path, dblZoomWidth, 0);
        }

        /// <summary>
        /// 转换到BitmapSource
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public BitmapSource GetScaleBitmapSource(string str_Path, double width, double height)
        {
            try
            {
                // Only one decode dimension is set, so WPF scales the other to keep the aspect
                // ratio. Decoding straight to the smaller size needs less memory than decoding at
                // full size and scaling afterwards.
                BitmapImage bitmapImage = new BitmapImage();

                using (FileStream stream = new FileStream(str_Path, FileMode.Open, FileAccess.Read))
                {
                    bitmapImage.BeginInit();
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;//忽略颜色矩阵

                    //宽大于高时以宽为基础；反之，以高为基础
                    if (width > height)
                    {
                        // Example: width 200 with height 150 decodes 200 pixels wide. Equal
                        // values, or a width of 0, take the height branch.
                        bitmapImage.DecodePixelWidth = (int)width;
                    }
                    else
                    {
                        bitmapImage.DecodePixelHeight = (int)height;
                    }

                    bitmapImage.StreamSource = stream;
                    bitmapImage.EndInit();
                }

                bitmapImage.Freeze();//冻结
                return bitmapImage;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // A full garbage collection runs after every call, successful or not, and blocks
                // until pending finalizers finish, which makes each call comparatively slow.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// 转换到BitmapSource
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public BitmapSource GetScaleBitmapSource1(string str_Path, double width, double height)
        {
            try
            {
                // Unlike the overload above, both decode sizes are set together, so the result is
                // exactly width x height pixels and can be distorted. The colour profile is not
                // ignored here, and no collection is forced.
                BitmapImage bitmapImage = new BitmapImage();

                using (FileStream stream = new FileStream(str_Path, FileMode.Open, FileAccess.Read))
                {
                    bitmapImage.BeginInit();
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.DecodePixelWidth = (int)width;
                    bitmapImage.DecodePixelHeight = (int)height;
                    bitmapImage.StreamSource = stream;
                    bitmapImage.EndInit();
                }

                bitmapImage.Freeze();//冻结
                return bitmapImage;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取图片尺寸
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public System.Windows.Size GetImageSize(string strPath)
        {
            // The 300x300 start value is always replaced by the decoded pixel size. The Uri
            // constructor needs an absolute path or URI; a relative path throws
            // UriFormatException.
            System.Windows.Size size = new System.Windows.Size(300, 300);
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.UriSource = new Uri(strPath);
            bitmapImage.EndInit();
            bitmapImage.Freeze();//冻结
            size.Width = bitmapImage.PixelWidth;
            size.Height = bitmapImage.PixelHeight;

            bitmapImage = null;    //释放

            return size;
        }

        /// <summary>
        /// 保存符合当前图片比例的图片
        /// </summary>
        /// <param name="element"></param>
        /// <param name="strPath"></param>
        /// <param name="imgFormat"></param>
        /// <param name="scale"></param>
        public BitmapSource SaveVisualToImage(Visual visual, int width, int height, string strPath, ImageFormat imgFormat)
        {
            //渲染图片
            BitmapSource bitmapSource = RenderVisaulToBitmap(visual, width, height);
            // Inside this class ImageFormat names the nested ImageHelper.ImageFormat enum, which
            // hides the System.Drawing.Imaging type of the same name. FileMode.Create overwrites
            // an existing file, and the rendered bitmap is also returned so the caller can show
            // what was saved.
            using (FileStream ms = new FileStream(strPath, FileMode.Create, FileAccess.Write))
            {
                GenerateImage(bitmapSource, imgFormat, ms);
                ms.Flush();
            }

            return bitmapSource;
        }

        /// <summary>
        /// 将Visual的图形渲染到Bitmap。
        /// </summary>
        /// <param name="vsual"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public RenderTargetBitmap RenderVisaulToBitmap(Visual vsual, int width, int height)
        {
            // At 96 DPI one device-independent unit equals one pixel, so width and height serve as
            // both. The visual should already be measured and arranged, as ClipImage does, because
            // Render draws its current layout.
            RenderTargetBitmap renderBitmap = new RenderTargetBitmap(width, height, 96d, 96d, PixelFormats.Default);
            renderBitmap.Render(vsual);

            return renderBitmap;
        }

        /// <summary>
        /// 保存BASE64加密的图片数据
        /// </summary>
        /// <param name="strData"></param>
        public void SaveBase64ImageData(string strData)
        {
        }

        /// <summary>
        /// 保存BASE64加密的图片数据
        /// </summary>
        /// <param name="strData"></param>
        public string SaveBase64ImageData(string inputString, string directory, string fileNameWithoutExt)
        {
            string filePath = null;
            try
            {
                // Expects a data URI such as data:image/png;base64,AAAA. The text between the
                // first '/' and the first ';' names the format and also becomes the file
                // extension, and everything after the first ',' is decoded. Any error, malformed
                // base64 included, is logged and gives null.
                string imgFormat = GetImgFormatFromBase64Data(inputString);
                string filedata = GetRealBase64Data(inputString);
                byte[] arr = Convert.FromBase64String(filedata);
                MemoryStream ms = new MemoryStream(arr);
                Bitmap bmp = new Bitmap(ms);

                filePath = System.IO.Path.Combine(directory, fileNameWithoutExt + "." + imgFormat);
                // Only jpg, jpeg, bmp, gif and png are written. For any other format name the
                // switch saves nothing, and the path is still returned.
                switch (imgFormat)
                {
                    case "jpg":
                    case "jpeg":
                        bmp.Save(filePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                        break;
                    case "bmp":
                        bmp.Save(filePath, System.Drawing.Imaging.ImageFormat.Bmp);
                        break;
                    case "gif":
                        bmp.Save(filePath, System.Drawing.Imaging.ImageFormat.Gif);
                        break;
                    case "png":
                        bmp.Save(filePath, System.Drawing.Imaging.ImageFormat.Png);
                        break;
                }

                ms.Close();
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog(null, "ImageHelper", "SaveBase64ImageData", ex);
                return null;
            }

            return filePath;
        }

        /// <summary>
        /// 获取图片数据格式
        /// </summary>
        /// <param name="inputString"></param>
        public string GetImgFormatFromBase64Data(string inputString)
        {
            // For data:image/jpeg;base64,... start is 11 and the length runs up to the ';', which
            // gives jpeg. Without a '/', start becomes 0; without a ';', the length is negative
            // and Substring throws ArgumentOutOfRangeException.
            int start = inputString.IndexOf('/') + 1;
            string strFormat = inputString.Substring(start, inputString.IndexOf(';') - start);

            return strFormat;
        }

        /// <summary>
        /// 获取真实的图片数据
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string GetRealBase64Data(string str)
        {
            // With no ',' IndexOf returns -1, so the whole string is taken as bare base64 data.
            return str.Substring(str.IndexOf(',') + 1);
        }

        /// <summary>
        /// 将Base64转换成BitmapImage
        /// </summary>
        /// <param name="inputString"></param>
        public BitmapImage ConvertBase64ImgData(string inputString)
        {
            // Takes either a data URI or bare base64. The image is neither frozen nor cached on
            // load, so it keeps the MemoryStream and stays tied to the thread that created it.
            string filedata = GetRealBase64Data(inputString);
            byte[] arr = Convert.FromBase64String(filedata);

            BitmapImage bmpImg = new BitmapImage();
            bmpImg.BeginInit();
            bmpImg.StreamSource = new MemoryStream(arr);
            bmpImg.EndInit();

            return bmpImg;
        }

        /// <summary>
        /// 生成图片
        /// </summary>
        /// <param name="bitmap"></param> <param name="format"></param> <param name="destStream"></param>
        public void GenerateImage(BitmapSource bitmap, ImageHelper.ImageFormat format, System.IO.Stream destStream)
        {
            BitmapEncoder encoder = null;
            // Each enum alias shares its value with a base member (Jpeg and Jpg with JPG, Png and
            // png with PNG), so five cases cover every named member, and any other value cast to
            // the enum throws InvalidOperationException. The stream is written but neither flushed
            // nor closed; the caller handles both.
            switch (format)
            {
                case ImageHelper.ImageFormat.JPG:
                    encoder = new JpegBitmapEncoder();
                    break;
                case ImageHelper.ImageFormat.PNG:
                    encoder = new PngBitmapEncoder();
                    break;
                case ImageHelper.ImageFormat.BMP:
                    encoder = new BmpBitmapEncoder();
                    break;
                case ImageHelper.ImageFormat.GIF:
                    encoder = new GifBitmapEncoder();
                    break;
                case ImageHelper.ImageFormat.TIF:
                    encoder = new TiffBitmapEncoder();
                    break;
                default:
                    throw new InvalidOperationException();
            }
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(destStream);
        }

        /// <summary>
        /// 图像转码器
        /// </summary>
        /// <param name="imageFormat"></param>
        /// <returns></returns>
        public BitmapEncoder GetImageFormat(System.Drawing.Imaging.ImageFormat imageFormat)
        {
            // Maps the five System.Drawing formats that have a WPF encoder; any other format, such
            // as Icon or Emf, gives null.
            BitmapEncoder encoder = null;
            if (imageFormat == System.Drawing.Imaging.ImageFormat.Jpeg)
            {
                encoder = new JpegBitmapEncoder();
            }
            else if (imageFormat == System.Drawing.Imaging.ImageFormat.Png)
            {
                encoder = new PngBitmapEncoder();
            }
            else if (imageFormat == System.Drawing.Imaging.ImageFormat.Bmp)
            {
                encoder = new BmpBitmapEncoder();
            }
            else if (imageFormat == System.Drawing.Imaging.ImageFormat.Gif)
            {
                encoder = new GifBitmapEncoder();
            }
            else if (imageFormat == System.Drawing.Imaging.ImageFormat.Tiff)
            {
                encoder = new TiffBitmapEncoder();
            }

            return encoder;
        }

        /// <summary>
        /// 文件后缀名
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        public System.Drawing.Imaging.ImageFormat GetImageFormat(string @extension)
        {
            // Finds the first GDI+ encoder whose FilenameExtension list, a string like
            // *.BMP;*.DIB;*.RLE, contains the given text when both are lower-cased. It then finds
            // the ImageFormat static property whose name equals that codec's FormatDescription,
            // ignoring case. Example: .png matches the PNG encoder, whose description PNG selects
            // ImageFormat.Png. If either step finds nothing, the PNG default is returned.
            System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Png;
            // Contains is a substring test, so partial text such as .jp also matches, and the
            // first encoder in GetImageEncoders order wins.
            var imageEncoders = ImageCodecInfo.GetImageEncoders().Where(p => p.FilenameExtension.ToLower().Contains(extension.ToLower()));
            ImageCodecInfo imageCodecInfo = imageEncoders.FirstOrDefault();
            if (imageCodecInfo != null)
            {
                var imageFormats = typeof(System.Drawing.Imaging.ImageFormat).GetProperties().Where(p => p.Name.Equals(imageCodecInfo.FormatDescription, StringComparison.InvariantCultureIgnoreCase));
                PropertyInfo info = imageFormats.FirstOrDefault();
                if (info != null)
                {
                    // These properties are static, so the object passed to GetValue is ignored.
                    format = info.GetValue(info, null) as System.Drawing.Imaging.ImageFormat;
                }
            }
            return format;
        }

        /// <summary>
        /// 缩放图片
        /// </summary>
        /// <param name="originalImagePath"></param>
        /// <param name="targetWidth"></param>
        /// <param name="targetHeight"></param>
        /// <param name="tempFolder"></param>
        /// <returns></returns>
        public static BitmapImage ScaleImage(string originalImagePath, double targetWidth = 0, double targetHeight = 0, string tempFolder = null)
        {
            // Re-encodes every frame, scaled by TransformBitmapImage, into a uniquely named file
            // in tempFolder using the source's own container format, then loads that file as a
            // frozen BitmapImage. A missing source, a missing output or any logged exception gives
            // null. With both targets 0 the image is re-encoded at its original size.
            string tempImagePath = null;
            try
            {
                if (!File.Exists(originalImagePath))
                {
                    return null;
                }

                if (tempFolder == null)
                {
                    // With no folder given, the TEMP environment variable is used as it is; only a
                    // caller-supplied folder is created when missing.
                    tempFolder = Environment.GetEnvironmentVariable("TEMP");
                }
                else
                {
                    if (Directory.Exists(tempFolder) == false)
                    {
                        Directory.CreateDirectory(tempFolder);
                    }
                }
                var filename = new FileInfo(originalImagePath).Name;
                // A GUID goes just before the last dot, so photo.jpg becomes photo followed by the
                // GUID and then .jpg. A name without a dot makes LastIndexOf return -1, Insert
                // then throws, and the catch returns null.
                var newFile = filename.Insert(filename.LastIndexOf("."), Guid.NewGuid().ToString());

                tempImagePath = Path.Combine(tempFolder, newFile);

                using (var originalFileStream = File.OpenRead(originalImagePath))
                {
                    // decode the original image
                    BitmapDecoder decoder = BitmapDecoder.Create(
                        originalFileStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);

                    // create an encoder for the desired output format as the original image
                    BitmapEncoder encoder = BitmapEncoder.Create(decoder.CodecInfo.ContainerFormat);

                    // apply some encoder specific conversions, such as setting the output quality
                    ConfigureEncoder(encoder);

                    // transfer metadata
                    if (decoder.Metadata != null)
                    {
                        try
                        {
                            encoder.Metadata = decoder.Metadata;
                        }
                        catch (InvalidOperationException)
                        {
                            // some image data sources do not support writing of metadata,
                            // so an InvalidOperationException will be thrown when accessing encoder.Metadata
                        }
                    }

                    // keep the original color palette
                    if (decoder.Palette != null)
                    {
                        encoder.Palette = decoder.Palette;
                    }

                    // Each new frame keeps its source frame's metadata; the thumbnail and colour
                    // contexts are passed as null.
                    foreach (BitmapFrame frame in decoder.Frames)
                    {
                        // transform each frame into a new one that matches the desired pixel size
                        BitmapFrame transformedFrame = BitmapFrame.Create(
                            TransformBitmapImage(frame, targetWidth, targetHeight),
                            null,
                            (BitmapMetadata)frame.Metadata,
                            null);
                        encoder.Frames.Add(transformedFrame);
                    }

                    // save the scaled image to the desired path
                    using (var scaledFileStream = File.Open(tempImagePath, FileMode.CreateNew, FileAccess.Write))
                    {
                        // FileMode.CreateNew throws if the file already exists; the GUID in the
                        // name keeps it from matching an existing file, and such an exception
                        // would be logged and give null.
                        encoder.Save(scaledFileStream);
                    }
                }

                if (File.Exists(tempImagePath) == false)
                {
                    return null;
                }

                //加载2D图片
                BitmapImage bmp = new BitmapImage();
                bmp.BeginInit();
                // The temp file is left on disk, and the returned image refers to it through
                // UriSource.
                bmp.UriSource = new Uri(tempImagePath);
                bmp.EndInit();
                bmp.Freeze();

                return bmp;
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog(null, "ImageHelper", "ScaleImage", ex);

                return null;
            }
        }

        /// <summary>
        /// 配置编码器
        /// </summary>
        /// <param name="encoder"></param>
        private static void ConfigureEncoder(BitmapEncoder encoder)
        {
            // Adjusts only JPEG, PNG and TIFF encoders, one setting each: JPEG gets the top
            // quality level of 100, PNG and TIFF their default interlace or compression. Any other
            // encoder, such as BMP or GIF, passes through unchanged.
            var jpegEncoder = encoder as JpegBitmapEncoder;
            if (jpegEncoder != null)
            {
                jpegEncoder.QualityLevel = 100;
                return;
            }

            var pngEncoder = encoder as PngBitmapEncoder;
            if (pngEncoder != null)
            {
                pngEncoder.Interlace = PngInterlaceOption.Default;
                return;
            }

            var tiffEncoder = encoder as TiffBitmapEncoder;
            if (tiffEncoder != null)
            {
                tiffEncoder.Compression = TiffCompressOption.Default;
                return;
            }
        }

        /// <summary>
        /// 按目标尺寸缩放图片
        /// </summary>
        /// <param name="source"></param>
        /// <param name="targetWidth"></param>
        /// <param name="targetHeight"></param>
        /// <returns></returns>
        private static BitmapSource TransformBitmapImage(BitmapSource source, double targetWidth, double targetHeight)
        {
            // Produces one uniform scale for both axes. Examples on an 800x600 frame: a width
            // target of 400 alone gives 0.5, a height target of 300 alone gives 0.5, and both 0
            // give 1.
            var pixelWidth = source.PixelWidth;
            var pixelHeight = source.PixelHeight;

            double scale = 1;

            if (targetWidth == 0 && targetHeight == 0)
            {
                scale = 1;
            }
            else if (targetWidth != 0 && targetHeight == 0)
            {
                scale = targetWidth / pixelWidth;
            }
            else if (targetHeight != 0 && targetWidth == 0)
            {
                scale = targetHeight / pixelHeight;
            }
            else
            {
                // With both targets set, a landscape or square frame is fitted by width and a
                // portrait frame by height. Example: 600x800 with targets 300x300 is portrait, so
                // scale = 300/800 = 0.375, which gives 225x300.
                scale = targetWidth / pixelWidth;
                if (pixelWidth < pixelHeight)
                    scale = targetHeight / pixelHeight;
            }

            var transformedBitmap = new TransformedBitmap(source, new ScaleTransform(scale, scale));
            return transformedBitmap;
        }

        /// <summary>
        /// 创建笔刷
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static ImageBrush CreateBrushFromBitmap(System.Drawing.Bitmap bmp)
        {
            // GetHbitmap creates a GDI handle; CreateBitmapSourceFromHBitmap copies it, so it is
            // deleted afterwards.
            IntPtr hBitmap = bmp.GetHbitmap();
            try
            {
                // FromEmptyOptions keeps the HBITMAP's own pixel size; the brush is returned
                // unfrozen.
                return new ImageBrush(Imaging.CreateBitmapSourceFromHBitmap(
                      hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty,
                      BitmapSizeOptions.FromEmptyOptions()));
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        /// <summary>
        /// 裁剪图片
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static Bitmap ClipImage(Bitmap bitmap, System.Drawing.Rectangle rect)
        {
            // Normalizes the rectangle: a negative X or Y becomes 0, a zero or negative size
            // becomes 1, and a width or height larger than the whole bitmap is cut to the bitmap's
            // size. The offset is not counted in that limit. Example: (-5, -5, 0, 0) becomes (0,
            // 0, 1, 1), and (10, 0, 500, 20) on a 300-wide bitmap becomes (10, 0, 300, 20).
            if (rect.X < 0)
            {
                rect.X = 0;
            }

            if (rect.Y < 0)
            {
                rect.Y = 0;
            }

            if (rect.Width <= 0)
            {
                rect.Width = 1;
            }

            if (rect.Height <= 0)
            {
                rect.Height = 1;
            }

            if (rect.Width > bitmap.Width)
            {
                rect.Width = bitmap.Width;
            }

            if (rect.Height > bitmap.Height)
            {
                rect.Height = bitmap.Height;
            }

            Bitmap newBitmap = new Bitmap(rect.Width, rect.Height);

            using (Graphics graphics = Graphics.FromImage(newBitmap))
            {
                // The destination rectangle has the same size as the source rectangle, so the
                // region is copied 1:1 in pixel units to the top-left of the new bitmap.
                graphics.DrawImage(bitmap, new System.Drawing.Rectangle(0, 0, rect.Width, rect.Height), rect, System.Drawing.GraphicsUnit.Pixel);

                // Returning inside the using block disposes only the Graphics; the new bitmap goes
                // to the caller.
                return newBitmap;
            }
        }

        /// <summary>
        /// 裁剪图片
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="imageSource"></param>
        /// <returns></returns>
        public static BitmapSource ClipImage(System.Windows.Rect rect, BitmapSource imageSource, Geometry geometry)
        {
            // Masks the image with a geometry. A Path filled with the image as its brush and
            // stretched to rect's size is laid out on a canvas and rendered, so pixels outside the
            // geometry stay transparent. Only rect's Width and Height are read.
            ImageBrush b = new ImageBrush(imageSource);
            System.Windows.Shapes.Path path = new System.Windows.Shapes.Path()
            {
                Stroke = System.Windows.Media.Brushes.Transparent,
                StrokeThickness = 0,
                Data = geometry,
                Fill = b,
                Stretch = Stretch.Fill,
            };

            Canvas canvas = new Canvas() { Background = System.Windows.Media.Brushes.Transparent, Width = rect.Width, Height = rect.Height };
            path.Width = rect.Width;
            path.Height = rect.Height;
            canvas.Children.Add(path);
            // Measure and Arrange give the detached canvas and path a layout, which Render needs
            // in order to draw them at their size.
            canvas.Measure(new System.Windows.Size(rect.Width, rect.Height));
            canvas.Arrange(new Rect(0, 0, rect.Width, rect.Height));

            BitmapSource bitmapSource = null;
            // A width or height within 0.001 of zero returns null, since RenderTargetBitmap needs
            // positive pixel dimensions.
            if (Math.Abs(rect.Size.Width) > 0.001)
            {
                if (Math.Abs(rect.Size.Height) > 0.001)
                {
                    bitmapSource = ImageHelper.Instance.RenderVisaulToBitmap(canvas, (int)rect.Width, (int)rect.Height);
                }
            }

            return bitmapSource;
        }

        /// <summary>
        /// Frees a GDI object, such as the HBITMAP made by Bitmap.GetHbitmap.
        /// CreateBitmapSourceFromHBitmap copies the pixels, so the handle can be freed right after
        /// the conversion.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 通过BITMAPSOURCE方式处理图片
        /// </summary>
        /// <param name="strFile"></param>
        /// <returns></returns>
        public BitmapSource ScaleImageByBitmap(string strFile)
        {
            // Reads the whole file into memory first, so the file is closed when the outer using
            // ends and GDI+ decodes from the in-memory copy. The image is converted through a GDI
            // HBITMAP at its original pixel size with no scaling. A failure during the conversion
            // is swallowed and returns null, while a file or decode error still throws.
            BitmapSource icon = null;
            using (FileStream fs = new FileStream(strFile, FileMode.Open, FileAccess.Read))
            {
                using (MemoryStream ms = new MemoryStream(new BinaryReader(fs).ReadBytes((int)fs.Length)))
                {
                    System.Drawing.Bitmap iconBitmap = new System.Drawing.Bitmap(ms);
                    try
                    {
                        IntPtr ptr = iconBitmap.GetHbitmap();
                        icon = Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                        DeleteObject(ptr);
                    }
                    catch
                    { }
                }
            }

            return icon;
        }

        /// <summary>
        /// 图片格式
        /// </summary>
        public enum ImageFormat
        {
            /// <summary>
            /// JPG, BMP, PNG, GIF and TIF take the values 0 to 4. The aliases reuse those values,
            /// so they compare equal to their base members and need no switch cases of their own.
            /// </summary>
            JPG, BMP, PNG, GIF, TIF,
            // Names other parts use for the members above.
            Jpeg = JPG,
            Jpg = JPG,
            Png = PNG,
            png = PNG,
        }
    }
}
