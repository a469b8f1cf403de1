/*
 * Keeps a rescaled copy of an image sized to a WPF element and passes each finished bitmap to
 * ScaleImageFinished. Each size change of the element restarts a short timer. When the timer
 * fires, the new size is compared with the last requested size, and only a change of at least one
 * 200-unit step starts a reload. A reload re-encodes every frame of the file at the target scale
 * into a temporary file, reads it back into a frozen bitmap and deletes the file. A fresh Guid per
 * request lets only the newest result reach subscribers.
 */
using TalmeRen.Entity;

namespace TalmeRen.Common
{
    using TalmeRen.Utilities;
    using BrasatorLog;
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    /// <summary>
    ///     图片缩放管理器
    /// </summary>
    public class ScaleImageManager : IDisposable
    {
        /// <summary>
        /// Guards the raising of ScaleImageFinished after a load completes.
        /// </summary>
        private object _lockObj = new object(); 
        /// <summary>
        ///     宽度间隔
        /// </summary>
        private const double Interval = 200;

        /// <summary>
        ///     当前的尺寸
        /// </summary>
        private Size _currentSize;

        /// <summary>
        ///     唯一编号
        /// </summary>
        private Guid _guid;

        /// <summary>
        ///     原始的大小
        /// </summary>
        private Size _originalSize;

        /// <summary>
        ///     图片容器
        /// </summary>
        private FrameworkElement _frameworkElement;

        /// <summary>
        ///     原始路径
        /// </summary>
        private string _originalImagePath;

        /// <summary>
        ///     大小检查定时器
        /// </summary>
        private DispatcherTimer _sizeMonitorTimer;

        /// <summary>
        ///     是否禁用了大小监控
        /// </summary>
        private bool _isSizeMonitorDisabled;

        /// <summary>
        ///     缩放图片完成时发生
        /// </summary>
        public event Action<BitmapSource> ScaleImageFinished;

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="frameworkElement">用来显示图片的容器</param>
        /// <param name="originalImgPath">图片路径</param>
        public ScaleImageManager(FrameworkElement frameworkElement, string originalImgPath)
        {
            // The path and element are stored, and the original size is read, before any load,
            // because both the step logic and ScaleImage need the image's aspect ratio.
            _originalImagePath = originalImgPath;
            _frameworkElement = frameworkElement;
            _sizeMonitorTimer = new DispatcherTimer();
            // The 30 ms timer debounces resizes: each SizeChanged restarts it, so a burst of
            // changes produces a single check 30 ms after the last one.
            _sizeMonitorTimer.Interval = new TimeSpan(0, 0, 0, 0, 30);
            _sizeMonitorTimer.Tick += _sizeMonitorTimer_Tick;
            _frameworkElement.SizeChanged += FrameworkElement_SizeChanged;
            _originalSize = GetOriginalSize();
            // An element not yet laid out has zero actual size. Loading is then left to the first
            // SizeChanged, which always passes the step check because _currentSize starts at 0 x
            // 0.
            if (ExtensionMethods.Equal(_frameworkElement.ActualWidth, 0) || ExtensionMethods.Equal(_frameworkElement.ActualHeight, 0))
            {
                return;
            }
            // DynamicLoadImage is started without awaiting. It records _currentSize and the new
            // Guid before its first await, so later checks see them at once.
            DynamicLoadImage(_frameworkElement.ActualWidth, _frameworkElement.ActualHeight);
        }

        /// <summary>
        /// Stopping on each tick makes the timer single-shot; it fires again only after another
        /// SizeChanged restarts it.
        /// </summary>
        private void _sizeMonitorTimer_Tick(object sender, EventArgs e)
        {
            _sizeMonitorTimer.Stop();
            CheckToRefreshImage();
        }

        /// <summary>
        ///     冻结
        /// </summary>
        public void Frozen()
        {
            // Stops reacting to size changes. A load already in flight can still raise
            // ScaleImageFinished.
            _frameworkElement.SizeChanged -= FrameworkElement_SizeChanged;
            _isSizeMonitorDisabled = true;
        }

        /// <summary>
        ///     解除冻结
        /// </summary>
        public void Unfrozen()
        {
            // Reattaches the handler and reloads at the current element size straight away,
            // without the step check, since resizes during the frozen period were not tracked.
            _frameworkElement.SizeChanged += FrameworkElement_SizeChanged;
            _isSizeMonitorDisabled = false;
            if (ExtensionMethods.Equal(_frameworkElement.ActualWidth, 0) || ExtensionMethods.Equal(_frameworkElement.ActualHeight, 0))
            {
                return;
            }
            DynamicLoadImage(_frameworkElement.ActualWidth, _frameworkElement.ActualHeight);
        }

        /// <summary>
        ///     更新要检查的元素
        /// </summary>
        public void UpdateRelativeElement(FrameworkElement frameworkElement, string originalImgPath)
        {
            // The handler moves from the old element to the new one, so only the new element's
            // resizes trigger reloads. The original size is reread for the new path.
            _frameworkElement.SizeChanged -= FrameworkElement_SizeChanged;
            _originalImagePath = originalImgPath;
            _frameworkElement = frameworkElement;
            _frameworkElement.SizeChanged += FrameworkElement_SizeChanged;
            _originalSize = GetOriginalSize();
            if (ExtensionMethods.Equal(_frameworkElement.ActualWidth, 0) || ExtensionMethods.Equal(_frameworkElement.ActualHeight, 0))
            {
                return;
            }
            DynamicLoadImage(_frameworkElement.ActualWidth, _frameworkElement.ActualHeight);
        }

        /// <summary>
        ///     更新图片路径
        /// </summary>
        /// <param name="path">路径</param>
        public void UpdateImagePath(string path)
        {
            // Blocks the calling thread for 200 ms before the new path is used, including the
            // dispatcher thread if the call is made from there.
            Thread.Sleep(200);
            _originalImagePath = path;
            _originalSize = GetOriginalSize();
            if (ExtensionMethods.Equal(_frameworkElement.ActualWidth, 0) || ExtensionMethods.Equal(_frameworkElement.ActualHeight, 0))
            {
                return;
            }
            DynamicLoadImage(_frameworkElement.ActualWidth, _frameworkElement.ActualHeight);
        }

        /// <summary>
        ///     获取原始的图片大小
        /// </summary>
        /// <returns></returns>
        private Size GetOriginalSize()
        {
            // A null path gives Size.Empty, whose sides are negative infinity. DynamicLoadImage
            // returns early on a null path, so that size never reaches a scale.
            if (_originalImagePath == null)
            {
                return Size.Empty;
            }
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // OnLoad reads the whole file during EndInit, so the file is not held open afterwards.
            // A missing or undecodable file throws here, out of the constructor or update method
            // that called it. Width and Height are in device-independent units, and only their
            // ratio is used later.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.UriSource = new Uri(_originalImagePath);
            bitmapImage.EndInit();
            bitmapImage.Freeze();
            var originalSize = new Size(bitmapImage.Width, bitmapImage.Height);
            bitmapImage = null;
            return originalSize;
        }

        /// <summary>
        ///     改变元素高时触发
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void FrameworkElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_isSizeMonitorDisabled)
            {
                return;
            }
            // Restarting rather than just starting the timer is what pushes the check back to 30
            // ms after the last change.
            _sizeMonitorTimer.Stop();
            _sizeMonitorTimer.Start();
        }

        /// <summary>
        ///     检查重新读取图片
        /// </summary>
        private void CheckToRefreshImage()
        {
            // The actual size is read when the timer fires, so only the final size of a resize
            // burst is considered.
            var width = _frameworkElement.ActualWidth;
            var height = _frameworkElement.ActualHeight;
            //没有变化
            if (width == _currentSize.Width && height == _currentSize.Height)
            {
                return;
            }
            double targetWidth;
            double targetHeight;
            // The longer side of the element decides which dimension is stepped. The other side is
            // derived from the image's own aspect ratio, not the element's.
            if (width > height)
            {
                // Changes smaller than one 200-unit step from the last requested size are ignored,
                // which limits reloads during a drag.
                if (Math.Abs(width - _currentSize.Width) < Interval)
                {
                    return;
                }
                // Rounds to the nearest multiple of 200, with a remainder of exactly 100 rounding
                // down. Width 1150 gives 1200 and width 1050 gives 1000. For a 1920 x 1080 image,
                // a target of 1200 wide then yields a height of 675.
                if (width % Interval > 100)
                {
                    targetWidth = (((int) (width / Interval)) + 1)*Interval;
                }
                else
                {
                    targetWidth = ((int) (width/Interval))*Interval;
                }
                targetHeight = targetWidth*_originalSize.Height/_originalSize.Width;
                DynamicLoadImage(targetWidth, targetHeight);
            }
            else
            {
                // Portrait or square elements step the height the same way. For example, height
                // 730 has remainder 130 and rounds to 800, and a 1080 x 1920 image then gets a
                // width of 450.
                if (Math.Abs(height - _currentSize.Height) < Interval)
                {
                    return;
                }
                double newHeight;
                if (height % Interval > 100)
                {
                    newHeight = (((int) (height/Interval)) + 1)*Interval;
                }
                else
                {
                    newHeight = ((int) (height/Interval))*Interval;
                }
                var newWidth = newHeight*_originalSize.Width/_originalSize.Height;
                DynamicLoadImage(newWidth, newHeight);
            }
        }

        /// <summary>
        ///     动态加载图片
        /// </summary>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        private async Task DynamicLoadImage(double width, double height)
        {
            // Without a path, nothing is loaded and _currentSize stays unchanged.
            if (_originalImagePath == null)
            {
                return;
            }
            // The requested size is recorded before the load starts, so CheckToRefreshImage
            // compares against it even while the load is still running.
            _currentSize = new Size(width, height);
            // Each request gets a new Guid. A result carrying an older Guid belongs to a
            // superseded request and is dropped below, so a slower earlier load never replaces a
            // newer image.
            _guid = Guid.NewGuid();
            var tuple = await GetScaleBitmapSourceAsyn(width, height, _guid);
            lock (_lockObj) //用一个锁防止引发系统异常：调度程序处理失败：Message:Request for the permission of type 'System.Security.Permissions.MediaPermission, Windows
            {
                // A null tuple means ScaleImage failed or skipped the load; subscribers are not
                // told about failures.
                if ((tuple == null) || (tuple.Item1 == null) || (_guid != tuple.Item2))
                {
                    return;
                }
                // The await resumes on the captured synchronization context, so a load started
                // from the dispatcher thread raises the event there.
                ScaleImageFinished?.Invoke(tuple.Item1);
            }
         
        }

        /// <summary>
        ///     异步获取缩放后的图片资源
        /// </summary>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="guid">唯一id</param>
        /// <returns></returns>
        private Task<Tuple<BitmapImage, Guid>> GetScaleBitmapSourceAsyn(double width, double height, Guid guid)
        {
            // ScaleImage reads _originalImagePath and _originalSize when the task runs, not when
            // the request was made.
            return Task<Tuple<BitmapImage, Guid>>.Factory.StartNew(() => ScaleImage(width, height, guid));
        }

        /// <summary>
        ///     缩放图片
        /// </summary>
        /// <param name="targetWidth">参数宽度</param>
        /// <param name="targetHeight">参数高度</param>
        /// <param name="id">guid id</param>
        /// <returns></returns>
        private Tuple<BitmapImage, Guid> ScaleImage(double targetWidth, double targetHeight, Guid id)
        {
            try
            {
                // A missing file or an unknown original size ends the load with null rather than
                // an exception.
                if (!File.Exists(_originalImagePath))
                {
                    return null;
                }
                if (ExtensionMethods.Equal(_originalSize.Width, 0) || ExtensionMethods.Equal(_originalSize.Height, 0))
                {
                    return null;
                }
                // Enforces a minimum of 200 wide for landscape targets, or 160 high otherwise,
                // then recomputes the other side from the image's aspect ratio. The caller's
                // second dimension is therefore only a hint: for a 1920 x 1080 image, 150 x 84
                // becomes 200 x 112.5.
                if (targetWidth > targetHeight)
                {
                    if (targetWidth < Interval)
                    {
                        targetWidth = Interval;
                    }
                    targetHeight = targetWidth*_originalSize.Height/_originalSize.Width;
                }
                else
                {
                    if (targetHeight < 160)
                    {
                        targetHeight = 160;
                    }
                    targetWidth = targetHeight*_originalSize.Width/_originalSize.Height;
                }
                // A file name without a dot makes LastIndexOf return -1. Insert then throws, and
                // the load ends in the catch block with null.
                var fileName = new FileInfo(_originalImagePath).Name;
                //加上标记，防止写到一样的文件名文件
                var createFileName = fileName.Insert(fileName.LastIndexOf("."), UniqueIdGenerator.Instance.GetUniqueId());
                // The temporary directory is created on demand.
                var createDirectoryName = GlobalVariables.SWAppPath.TempFilesPath;
                if (!Directory.Exists(createDirectoryName))
                {
                    Directory.CreateDirectory(createDirectoryName);
                }
                var createCompletePath = Path.Combine(createDirectoryName, createFileName);
                using (var fileStream = File.OpenRead(_originalImagePath))
                {
                    // The encoder matches the source container format, so a JPEG stays a JPEG.
                    // Metadata and palette are copied where present; a metadata copy the encoder
                    // rejects is logged and skipped.
                    var decoder = BitmapDecoder.Create(fileStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
                    var encoder = BitmapEncoder.Create(decoder.CodecInfo.ContainerFormat);
                    ConfigureEncoder(encoder);
                    if (decoder.Metadata != null)
                    {
                        try
                        {
                            encoder.Metadata = decoder.Metadata;
                        }
                        catch (InvalidOperationException ex)
                        {
                            LogManager.WriteErrorLog("Common", "ScaleImageManager", "ScaleImage", ex);
                        }
                    }
                    if (decoder.Palette != null)
                    {
                        encoder.Palette = decoder.Palette;
                    }
                    foreach (var bitmapFrame in decoder.Frames)
                    {
                        // Each frame is scaled separately and keeps its own metadata, so a
                        // multi-frame file keeps all of its frames.
                        var frm = BitmapFrame.Create(TransformBitmapImage(bitmapFrame, targetWidth, targetHeight), null, (BitmapMetadata) bitmapFrame.Metadata, null);
                        encoder.Frames.Add(frm);
                    }

                    // CreateNew fails if the name already exists; the unique id in the name avoids
                    // that, and any failure lands in the catch block.
                    using (var stream = File.Open(createCompletePath, FileMode.CreateNew,FileAccess.Write))
                    {
                        encoder.Save(stream);
                    }
                }
                if (!File.Exists(createCompletePath))
                {
                    return null;
                }
                // OnLoad plus Freeze read the pixels fully and make the bitmap usable from other
                // threads. That allows the temporary file to be deleted and the result to be
                // handed across threads.
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.UriSource = new Uri(createCompletePath);
                bi.EndInit();
                bi.Freeze();

                File.Delete(createCompletePath);
                return new Tuple<BitmapImage, Guid>(bi, id);
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("Common", "ScaleImageManager", "ScaleImage", ex);
                return null;
            }
            finally
            {
                // A full collection and a finalizer wait run after every attempt, successful or
                // not.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        ///     设置encoder参数
        /// </summary>
        /// <param name="encoder">BitmapEncoder</param>
        private void ConfigureEncoder(BitmapEncoder encoder)
        {
            // Only JPEG output gets a setting: quality level 100, the highest the encoder accepts.
            var jpegEncoder = encoder as JpegBitmapEncoder;
            if (jpegEncoder != null)
            {
                jpegEncoder.QualityLevel = 100;
            }
        }

        /// <summary>
        ///     缩放算法
        /// </summary>
        /// <param name="source">图片源</param>
        /// <param name="targetWidth">宽度</param>
        /// <param name="targetHeight">高度</param>
        /// <returns>缩放后的结果</returns>
        private BitmapSource TransformBitmapImage(BitmapSource source, double targetWidth, double targetHeight)
        {
            var originalWidth = source.PixelWidth; //解决不同dpi下，缩放比例问题
            var originalHeight = source.PixelHeight;
            // The scale comes from the width unless the image is portrait, then from the height.
            // Both axes use the same factor, so the aspect ratio is kept. For example, a 4000 x
            // 3000 pixel frame with a target of 1200 wide gets scale 0.3, giving 1200 x 900.
            var scale = targetWidth/originalWidth;
            if (originalWidth < originalHeight)
            {
                scale = targetHeight/originalHeight;
            }
            return new TransformedBitmap(source, new System.Windows.Media.ScaleTransform(scale, scale));
        }

        /// <summary>
        ///     释放
        /// </summary>
        public void Dispose()
        {
            // A second call finds the element already null and does nothing.
            if (_frameworkElement == null)
            {
                return;
            }
            _frameworkElement.SizeChanged -= FrameworkElement_SizeChanged;
            _frameworkElement = null;
            // Stopping the timer keeps a pending tick from reading the cleared element.
            _sizeMonitorTimer.Stop();
        }
    }

    /// <summary>
    /// 当前临时会话
    /// </summary>
    public class StaticSession
    {
        /// <summary>
        /// CurrentSelSubjectName
        /// </summary>
        public static string CurrentSelSubjectName { get; set; }
    }
}
