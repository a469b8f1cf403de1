/*
 * Caches WPF image brushes and image sources loaded from disk, and builds gradient brushes from a
 * background description. Each lookup first checks an in-memory dictionary keyed by resource key
 * or file path. On a miss, the image is scaled through ImageHelper and stored, and its key is
 * recorded under the startup mode current at load time. RemoveImageResource later uses that record
 * to drop everything one mode loaded, while Clear empties all caches at once. Load failures are
 * shown in a message box and yield null rather than an exception.
 */
namespace TalmeRen.Common
{
    using ExMessageBox;
    using TalmeRen.Entity;
    using TalmeRen.Enumerates;
    using TalmeRen.Entity.Pages.Background;
    using TalmeRen.Utilities;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    ///     全局共有资源
    /// </summary>
    public class ImageResourceManager
    {
        /// <summary>
        /// Created lazily on the first read of Instance; the constructor is private, so this field
        /// holds the only instance.
        /// </summary>
        private static ImageResourceManager _instance;

        /// <summary>
        ///     实例
        /// </summary>
        public static ImageResourceManager Instance => _instance ?? (_instance = new ImageResourceManager());

        /// <summary>
        ///     图片刷集合
        /// </summary>
        private readonly Dictionary<string, ImageBrush> _dicImgBrushKeyAndObject = new Dictionary<string, ImageBrush>();

        /// <summary>
        ///     图片集合
        /// </summary>
        private readonly Dictionary<string, ImageSource> _dicImgSourceKeyAndObject = new Dictionary<string, ImageSource>();

        /// <summary>
        ///     移除无用资源
        /// </summary>
        private readonly Dictionary<AppStartupMode, List<string>> _dicModeAndKeys = new Dictionary<AppStartupMode, List<string>>();


        /// <summary>
        ///     构造函数
        /// </summary>
        private ImageResourceManager()
        {
        }

        /// <summary>
        /// Drops every cached brush and source together with the mode index, so no recorded key is
        /// left pointing at an entry that was removed.
        /// </summary>
        public void Clear()
        {
            _dicImgBrushKeyAndObject.Clear();
            _dicImgSourceKeyAndObject.Clear();
            _dicModeAndKeys.Clear();
        }

        /// <summary>
        ///     获取本地背景图片
        /// </summary>
        /// <param name="key">键</param>
        /// <returns></returns>
        public ImageBrush GetBackgroundImageResourceByKey(string key)
        {
            // A hit returns the cached brush. When the key is a file path, that brush may have
            // been stored by GetImageBrush or GetImageBrushForBackground, since all three methods
            // share one dictionary.
            if (_dicImgBrushKeyAndObject.ContainsKey(key))
            {
                return _dicImgBrushKeyAndObject[key];
            }
            // On a miss, the key names an application resource whose string value is a path
            // relative to the application domain directory. A missing resource yields null and
            // nothing is cached.
            var obj = Application.Current.TryFindResource(key);
            if (obj == null)
            {
                return null;
            }
            // Plain string concatenation: no separator is inserted between the base path and the
            // resource text.
            var filename = GlobalVariables.SWAppPath.AppDoaminPath + (obj?.ToString());
            if (File.Exists(filename))
            {
                // Keys containing "_Small" are scaled to a 92 x 60 thumbnail; all other keys are
                // scaled to the current screen size.
                var brush = LoadBackgroundImageBrush(filename, key.Contains("_Small"));
                // Only a successful load is cached and recorded, so a file that failed is tried
                // again on the next call.
                if (brush != null)
                {
                    _dicImgBrushKeyAndObject[key] = brush;
                    SaveKeyAndModeDictionaryData(key);
                }
                return brush;
            }
            return null;
        }

        /// <summary>
        /// Scales the file to the given bounds through ImageHelper and wraps it in a brush that
        /// fills its target, ignoring the aspect ratio.
        /// </summary>
        private ImageBrush LoadBackgroundImageBrush(string strSource, bool isSmall)
        {
            try
            {
                var info = new FileInfo(strSource);
                double screenWidth, screenHeight;
                if (isSmall)
                {
                    screenWidth = 92;
                    screenHeight = 60;
                }
                else
                {
                    screenWidth = ScreenHelper.Instance.ScreenWidth;
                    screenHeight = ScreenHelper.Instance.ScreenHeight;
                }
                var resultImageBrush = new ImageBrush(ImageHelper.Instance.GetScaleBitmapSource(info.FullName,screenWidth, screenHeight))
                {
                    Stretch = Stretch.Fill
                };
                return resultImageBrush;
            }
            catch (Exception ex)
            {
                // Failures such as an unreadable file are shown to the user and turned into null,
                // which the caller treats as nothing to cache.
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
            finally
            {
                // Runs after both success and failure: a full collection, a wait for finalizers,
                // then a second collection so that objects released by finalizers are reclaimed
                // too.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        /// <summary>
        ///     获取图片刷
        /// </summary>
        /// <param name="realFilePath">详细路径</param>
        /// <returns></returns>
        public ImageBrush GetImageBrushForBackground(string realFilePath)
        {
            // The empty check guards ContainsKey, which throws ArgumentNullException on a null
            // key. Null or empty paths fall through to the loader, which returns null for them.
            if (!string.IsNullOrEmpty(realFilePath) && _dicImgBrushKeyAndObject.ContainsKey(realFilePath))
            {
                return _dicImgBrushKeyAndObject[realFilePath];
            }
            return LoadImageBrushForBackground(realFilePath);
        }

        private ImageBrush LoadImageBrushForBackground(string realFilePath)
        {
            if (string.IsNullOrEmpty(realFilePath) || !File.Exists(realFilePath))
            {
                return null;
            }
            try
            {
                // Background previews use a fixed 240 x 135 box, a 16:9 shape, stretched to fill.
                var imgBrush = new ImageBrush(ImageHelper.ScaleImage(realFilePath, 240, 135))
                {
                    Stretch = Stretch.Fill
                };
                _dicImgBrushKeyAndObject[realFilePath] = imgBrush;
                SaveKeyAndModeDictionaryData(realFilePath);
                return imgBrush;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        ///     保存键
        /// </summary>
        /// <param name="key">键</param>
        private void SaveKeyAndModeDictionaryData(string key)
        {
            // Each key is filed under the startup mode active when it was loaded. The list is not
            // deduplicated: a path loaded both as a brush and as a source appears twice, which
            // RemoveImageResource tolerates because it checks before removing.
            var mode = EDUMode.Instance.StartupMode;
            if (_dicModeAndKeys.ContainsKey(mode))
            {
                _dicModeAndKeys[mode].Add(key);
            }
            else
            {
                _dicModeAndKeys[mode] = new List<string> {key};
            }
        }

        /// <summary>
        ///     获取图片刷
        /// </summary>
        /// <param name="realFileName">文件详细路径</param>
        /// <returns></returns>
        public ImageBrush GetImageBrush(string realFileName)
        {
            // There is no null check here, so a null path throws from ContainsKey before the try
            // block is reached.
            if (_dicImgBrushKeyAndObject.ContainsKey(realFileName))
            {
                return _dicImgBrushKeyAndObject[realFileName];
            }
            try
            {
                // The target size comes from ImageHelper.GetScaleSize for this file, not from the
                // screen or a fixed box.
                var size = ImageHelper.Instance.GetScaleSize(realFileName);
                var imgBrush = new ImageBrush(ImageHelper.Instance.GetScaleBitmapSource(realFileName, size.Width, size.Height))
                {
                    Stretch = Stretch.Fill
                };
                _dicImgBrushKeyAndObject[realFileName] = imgBrush;
                SaveKeyAndModeDictionaryData(realFileName);
                return imgBrush;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        ///     获取图片资源
        /// </summary>
        /// <param name="realFileName">文件详细路径</param>
        /// <returns></returns>
        public ImageSource GetImageSource(string realFileName)
        {
            // Sources live in their own dictionary, so the same path can be cached both as a brush
            // and as a source.
            if (_dicImgSourceKeyAndObject.ContainsKey(realFileName))
            {
                return _dicImgSourceKeyAndObject[realFileName];
            }
            try
            {
                var imgSource = ImageHelper.Instance.GetImageSource(realFileName);
                _dicImgSourceKeyAndObject[realFileName] = imgSource;
                SaveKeyAndModeDictionaryData(realFileName);
                return imgSource;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        ///     设置图片资源异步
        /// </summary>
        /// <param name="realFileName">文件详细路径</param>
        /// <returns></returns>
        public async Task<ImageSource> SetImageSourceAsync(string realFileName)
        {
            if (_dicImgSourceKeyAndObject.ContainsKey(realFileName))
            {
                return _dicImgSourceKeyAndObject[realFileName];
            }
            try
            {
                // The decode runs on a thread-pool task, and an exception from it is rethrown at
                // the await and caught below. Two overlapping calls for the same path both miss
                // the cache and both load; the later assignment wins.
                var imgSource = await Task.Factory.StartNew(() => ImageHelper.Instance.GetImageSource(realFileName));
                _dicImgSourceKeyAndObject[realFileName] = imgSource;
                SaveKeyAndModeDictionaryData(realFileName);
                return imgSource;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        ///     移除图片资源
        /// </summary>
        /// <param name="mode">启动模式</param>
        public void RemoveImageResource(AppStartupMode mode)
        {
            // A mode with nothing recorded is a no-op.
            if (!_dicModeAndKeys.ContainsKey(mode))
            {
                return;
            }
            // Each recorded key is removed from both caches, because the list does not say which
            // dictionary the key came from. Keys loaded under other modes stay cached.
            foreach (var key in _dicModeAndKeys[mode])
            {
                if (_dicImgBrushKeyAndObject.ContainsKey(key))
                {
                    _dicImgBrushKeyAndObject.Remove(key);
                }
                if (_dicImgSourceKeyAndObject.ContainsKey(key))
                {
                    _dicImgSourceKeyAndObject.Remove(key);
                }
            }
            // Forgetting the mode means a later load under it starts a fresh list.
            _dicModeAndKeys.Remove(mode);
        }

        /// <summary>
        /// 根据来源获取渐变背景
        /// </summary>
        /// <param name="gradientBrushBackground">渐变背景</param>
        /// <returns></returns>
        public Brush GetGradientBrushBySource(SWGradientBrushBackground gradientBrushBackground)
        {
            Brush backgroundBrush = null;
            // Gradient types other than the two handled here leave the result null. The argument
            // itself must not be null.
            switch (gradientBrushBackground.GradientType)
            {
                case SWGradientType.LinearGradient:
                    // The axis runs left to right through the vertical middle and is rotated by
                    // Angle about the centre, in relative coordinates. For example, Angle 0 keeps
                    // the gradient horizontal, and Angle 90 turns it into a top-to-bottom
                    // gradient.
                    backgroundBrush = new LinearGradientBrush
                    {
                        StartPoint = new Point(0, 0.5),
                        EndPoint = new Point(1, 0.5),
                        RelativeTransform = new RotateTransform(gradientBrushBackground.Angle, 0.5, 0.5),
                        GradientStops =
                        {
                            new GradientStop(gradientBrushBackground.StartColor,gradientBrushBackground.StartOffset),
                            new GradientStop(gradientBrushBackground.EndColor,gradientBrushBackground.EndOffset)
                        }
                    };
                    break;
                case SWGradientType.RadialGradient:
                    // The radial brush uses its default centre and radii; Angle is not applied
                    // here.
                    backgroundBrush = new RadialGradientBrush
                    {
                        GradientStops =
                        {
                            new GradientStop(gradientBrushBackground.StartColor,gradientBrushBackground.StartOffset),
                            new GradientStop(gradientBrushBackground.EndColor,gradientBrushBackground.EndOffset)
                        }
                    };
                    break;
            }
            return backgroundBrush;
        }
    }
}
