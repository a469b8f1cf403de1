/*
 * Places a raster or GIF picture on the designer surface and keeps it tied to its SWImage element.
 * For non-GIF paths a ScaleImageManager produces the preview bitmap, which is copied into the
 * element's ImageSource; GIF paths are played through WpfAnimatedGif on the gifimg control.
 * Two-way bindings carry the clipping ratios and frame settings between the element and the named
 * child controls. Template parts, the frame's BorderThickness and the element's size and rotation
 * feed ReferInverted, which is re-run after template application, resizing, rotation, ratio
 * conversion, unfreezing and border changes so the reflection stays aligned. Mirroring clones the
 * item, flips its file and its clip rectangle, and adds the clone to the page.
 */
using BribeRex.Common;
using BribeRex.Controls.Inverted;
using TalmeRen.Common;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.ImageEditor;
using TalmeRen.Utilities;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Path = System.IO.Path;
using BrasatorLog;
using BribeRex.Controls.ExShapes;
using WpfAnimatedGif;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// ImageItem.xaml 的交互逻辑
    /// </summary>
    public partial class ImageItem : MaskableDesignerItem
    {
        /// <summary>
        /// 倒影控件
        /// </summary>
        private InvertedVisual Inverted { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        private SWImage _swImage;

        /// <summary>
        /// 图片放大预览
        /// </summary>
        private ScaleImageManager _scaleImgManager;

        /// <summary>
        /// 控件内部的内容
        /// </summary>
        private ContentPresenter ContentPresenter { get; set; }

        /// <summary>
        /// 控件是否加载完毕
        /// </summary>
        private bool isLoaded = false;
        public ImageItem(SWImage swImage)
        {
            // InitializeComponent has to run first so that the named children clippingImage, frame
            // and gifimg exist before SetBinding and the value-changed hook touch them.
            InitializeComponent();
            SwElement = swImage;
            _swImage = swImage;
            SetBinding();
            // The descriptor hook holds a strong reference from frame's property to this handler,
            // which is why OnRelease removes it again.
            DependencyPropertyDescriptor.FromProperty(ImageFrame.BorderThicknessProperty, typeof(ImageFrame)).AddValueChanged(frame, BorderThicknessChanged);

            this.Loaded += ImageItem_Loaded;

            try
            {
                //判断如果是gif图片则不生成放大预览图片
                if(!CheckIsGif(_swImage.StrPath))
                {
                    // The constructor's manager is disposed and replaced in ImageItem_Loaded, so
                    // it only serves until the control first loads.
                    _scaleImgManager = new ScaleImageManager(this, _swImage.StrPath);
                    _scaleImgManager.ScaleImageFinished += _scaleImgManager_ScaleImageFinished;
                }
            }
            catch (Exception ex)
            {
                // A failure here is only logged, so the item is still built, just without a
                // preview manager.
                LogManager.WriteErrorLog("BribeRex", "ImageItem", "ImageItem", ex);
            }
        }

        private void ImageItem_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag is set before the preview work, so it stays true even if that work
                // throws.
                isLoaded = true;
                //判断如果是gif图片则不生成放大预览图片
                if (!CheckIsGif(_swImage.StrPath))
                {
                    // Loaded can fire more than once, for example when the item is re-parented.
                    // Each time, the previous instance is disposed before _scaleImgManager is
                    // replaced.
                    _scaleImgManager?.Dispose();
                    _scaleImgManager = new ScaleImageManager(this, _swImage.StrPath);
                    _scaleImgManager.ScaleImageFinished += _scaleImgManager_ScaleImageFinished;
                }
                else
                {
                    //加载gif图片
                    BitmapImage imageGif = new BitmapImage();
                    imageGif.BeginInit();
                    // new Uri needs an absolute path; a relative or malformed StrPath throws
                    // UriFormatException, which the catch below logs instead of surfacing.
                    imageGif.UriSource = new Uri(_swImage.StrPath);
                    imageGif.EndInit();
                    // Animated frames come from ImageBehavior on gifimg, not from the clipping
                    // image, so GIFs get no scaled preview.
                    ImageBehavior.SetAnimatedSource(gifimg, imageGif);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("BribeRex", "ImageItem", "ImageItem_Loaded", ex);
            }
        }


        /// <summary>
        /// 根据图片路径判断图片是否是gif图片
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool CheckIsGif(string path)
        {
            // GetExtension gives an empty string for a path without an extension and null for a
            // null path; neither equals ".gif", so both count as non-GIF.
            string extension = Path.GetExtension(path);
            // The case-insensitive match makes ".GIF" and ".Gif" count as GIF as well.
            return string.Equals(extension, ".gif", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 图片放大预览生成完毕之后触发的事件
        /// </summary>
        /// <param name="bitmapSource"></param>
        private void _scaleImgManager_ScaleImageFinished(BitmapSource bitmapSource)
        {
            //需要备份到SwElement中
            _swImage.ImageSource = bitmapSource;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Inverted = GetTemplateChild("InvertedVisual") as InvertedVisual;
            if (Inverted == null)
            {
                // A custom template lacking the InvertedVisual part fails fast here instead of
                // later in ReferInverted.
                throw new Exception("Inverted template is missing!");
            }

            ContentPresenter = GetTemplateChild("contentPresenter") as ContentPresenter;
            if (ContentPresenter == null)
            {
                throw new Exception("Image.ContentPresenter template is missing!");
            }
            // Runs only after both parts are found, because ReferInverted passes ContentPresenter
            // to the reflection.
            ReferInverted();
        }

        /// <summary>
        /// 获取默认的大小（图片添加完显示时两个值相等）
        /// </summary>
        public override Size GetDefaultSize()
        {
            // The size comes from the file at StrPath, not from the element's stored width and
            // height.
            Size imageSize = ImageHelper.Instance.GetImageSize(_swImage.StrPath);
            double defaultThresholdValue = 600;

            //获取到的图片像素小于600则显示原大小，大于600则等比压缩到600
            if (imageSize.Width > defaultThresholdValue || imageSize.Height > defaultThresholdValue)
            {
                // The longer side is scaled to exactly 600 and the aspect kept; for 1200 x 800 the
                // ratio is 0.5, giving 600 x 400, while a 500 x 300 image is returned unchanged.
                double ratio = (defaultThresholdValue) / Math.Max(imageSize.Width, imageSize.Height);
                imageSize.Width *= ratio;
                imageSize.Height *= ratio;
            }

            return imageSize;
        }

        public override void SetBinding()
        {
            base.SetBinding();
            // The bindings set no Source, so they resolve against the DataContext in effect, and
            // the paths must match property names on that object.
            Binding bindingImage = new Binding();
            bindingImage.Path = new PropertyPath("SwClippingShape");
            bindingImage.Mode = BindingMode.TwoWay;
            // TwoWay lets clip edits made on clippingImage write back into the element, not only
            // read from it.
            clippingImage.SetBinding(ClippingImage.SwClippingShapeProperty, bindingImage);

            Binding bindingX = new Binding();
            bindingX.Path = new PropertyPath("DblClipXRatio");
            //此绑定模式是为了更新拉伸属性的值到elements中
            bindingX.Mode = BindingMode.TwoWay;
            clippingImage.SetBinding(ClippingImage.ClipXRatioProperty, bindingX);

            Binding bindingY = new Binding();
            bindingY.Path = new PropertyPath("DblClipYRatio");
            //此绑定模式是为了更新拉伸属性的值到elements中
            bindingY.Mode = BindingMode.TwoWay;
            clippingImage.SetBinding(ClippingImage.ClipYRatioProperty, bindingY);

            Binding bindingWidth = new Binding();
            bindingWidth.Path = new PropertyPath("DblClipWidthRatio");
            //此绑定模式是为了更新拉伸属性的值到elements中
            bindingWidth.Mode = BindingMode.TwoWay;
            clippingImage.SetBinding(ClippingImage.ClipWidthRatioProperty, bindingWidth);

            Binding bindingHeight = new Binding();
            bindingHeight.Path = new PropertyPath("DblClipHeightRatio");
            //此绑定模式是为了更新拉伸属性的值到elements中
            bindingHeight.Mode = BindingMode.TwoWay;
            clippingImage.SetBinding(ClippingImage.ClipHeightRatioProperty, bindingHeight);

            // 图片边框：颜色、粗细、样式与图片尺寸取自元素
            frame.SetBinding(ImageFrame.StrokeProperty, new Binding("StrStrokeColor") { Converter = new BribeRex.Converters.StringToBrushConverter() });
            frame.SetBinding(ImageFrame.StrokeThicknessProperty, new Binding("IntStrokeThickness"));
            frame.SetBinding(ImageFrame.FrameStyleProperty, new Binding("SwImageFrameStyle"));
            // Frame width and height follow the element's own size, so the frame redraws as the
            // item is resized.
            frame.SetBinding(ImageFrame.ImageWidthProperty, new Binding("DblWidth"));
            frame.SetBinding(ImageFrame.ImageHeightProperty, new Binding("DblHeight"));
        }

        /// <summary>
        /// 设置图片来源
        /// </summary>
        public override void SetSource(string strSource)
        {
            base.SetSource(strSource);

            // The bitmap is scaled to the element's current width and height, so calling this
            // before the element has its size gives a bitmap of the wrong size.
            _swImage.ImageSource = ImageHelper.Instance.GetScaleBitmapSource(strSource, SwElement.DblWidth, SwElement.DblHeight);
        }

        /// <summary>
        /// 设置源
        /// </summary>
        /// <param name="originalPath">原图片的绝对路径</param>
        /// <param name="path">要设置的图片的绝对路径</param>
        public void SetSource(string originalPath, string path)
        {
            //如果是gif图片则只生成一张图片
            if (CheckIsGif(path))
            {
                // The two controls are switched so exactly one of gifimg and clippingImage is
                // visible for the new file.
                gifimg.Visibility = Visibility.Visible;
                clippingImage.Visibility = Visibility.Collapsed;

                // A GIF gets one scaled still as its ImageSource, and no preview manager is
                // created or updated for it.
                _swImage.ImageSource = ImageHelper.Instance.GetScaleBitmapSource(path, SwElement.DblWidth, SwElement.DblHeight);
                _swImage.StrPath = path;
                _swImage.StrOriginalPath = originalPath;
                // The file name comes from originalPath, not from path, so it keeps the name the
                // user picked even when path is a working copy.
                _swImage.StrFileName = Path.GetFileName(originalPath);
                return;
            }
            else
            {
                gifimg.Visibility = Visibility.Collapsed;
                clippingImage.Visibility = Visibility.Visible;

                //非gif图片生成纯净图，内容图等
                _swImage.StrPath = path;
                _swImage.StrOriginalPath = originalPath;
                _swImage.StrFileName = Path.GetFileName(originalPath);

                //更改到要变更的图片的路径
                if (_scaleImgManager == null)
                {
                    _scaleImgManager = new ScaleImageManager(this, path);
                    _scaleImgManager.ScaleImageFinished += _scaleImgManager_ScaleImageFinished;
                }
                else
                {
                    // Reusing the existing manager avoids a second ScaleImageFinished
                    // subscription, which would run the handler twice.
                    _scaleImgManager.UpdateImagePath(path);
                }
            }
        }

        /// <summary>
        /// 设置源 （手动插入图片时用到）
        /// </summary>
        /// <param name="originalPath"></param>
        /// <param name="path"></param>
        /// <param name="imageSource"></param>
        public void SetSource(string originalPath, string path, BitmapSource imageSource)
        {
            try
            {
                // No bitmap is generated here; the caller's imageSource is stored as given and no
                // preview manager is involved.
                _swImage.StrPath = path;
                _swImage.StrOriginalPath = originalPath;
                _swImage.StrFileName = Path.GetFileName(originalPath);
                _swImage.ImageSource = imageSource;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            
        }

        /// <summary>
        /// 对遮罩和裁剪的图形区域也进行伸缩(控件大小改变的过程中触发此事件同样处理)
        /// </summary>
        public override void OnSizeChange(double widthScale, double heightScale)
        {
            base.OnSizeChange(widthScale, heightScale);
            // Mask and clip geometry are rescaled on every step of the resize, while the
            // reflection waits until OnSizeChangeEnd.
            UpdateMaskAndClipGeometry(widthScale, heightScale);
        }
        public override void OnSizeChangeEnd()
        {
            base.OnSizeChangeEnd();
            //此方法需要写在base方法之后
            ReferInverted();
        }

        public override void OnRelease()
        {
            base.OnRelease();
            // Unhooking here releases the strong reference taken in the constructor, so a released
            // item can be collected.
            DependencyPropertyDescriptor.FromProperty(ImageFrame.BorderThicknessProperty, typeof(ImageFrame)).RemoveValueChanged(frame, BorderThicknessChanged);
            _scaleImgManager?.Dispose();
        }

        public override void OnRotateEnd()
        {
            base.OnRotateEnd();
            ReferInverted();
        }

        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
            try
            {
                //判断是否是gif图片
                if (!CheckIsGif(_swImage.StrPath))
                {
                    if (_scaleImgManager == null)
                    {
                        // An existing manager is re-pointed at this item and the current path
                        // instead of being replaced.
                        _scaleImgManager = new ScaleImageManager(this, _swImage.StrPath);
                    }
                    else
                    {
                        _scaleImgManager.UpdateRelativeElement(this, _swImage.StrPath);
                    }
                }
                else
                {
                    //gif图片
                    SetSource(_swImage.StrOriginalPath, _swImage.StrPath);
                }

                // Mask and clip data are restored from the element after the image source, inside
                // the same try, so a failure above skips them.
                SetIsMaskedAndClipData(_swImage.IsMasked, _swImage.MaskClipGeometryData);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }


        public override DesignerItem MirrorHorizontal()
        {
            ImageItem newItem = GetMirrorImageItem();

            //添加到容器内
            ServiceRegistry.DesignerPage.AddDesignerItem(newItem);

            //设置子物件的WindowRotateDegreez
            (newItem.SwElement as SWImage).DblRotate = -SwElement.DblRotate;

            // The clone is added to the page before its rotation and offset are set.
            SetMirrorHorizontalOffset(newItem);

            return newItem;
        }

        public override DesignerItem MirrorVertically()
        {
            ImageItem newItem = GetMirrorImageItem();

            //添加到容器内
            ServiceRegistry.DesignerPage.AddDesignerItem(newItem);

            //设置子物件的WindowRotateDegreez
            (newItem.SwElement as SWImage).DblRotate =180- SwElement.DblRotate;

            SetMirrorVerticallyOffset(newItem);

            return newItem;
        }

        public override void ConvertRatio(PageConvertRatioType type)
        {
            base.ConvertRatio(type);
            ReferInverted();
        }


        private ImageItem GetMirrorImageItem()
        {
            ImageItem newItem = Clone() as ImageItem;

            //子物件镜像，裁剪向右偏移
            SWImage image = newItem.SwElement as SWImage;
            // The clip window is reflected inside the unit width: with X 0.2 and width 0.5 the
            // right edge sits at 0.7, so the new X is 1 - 0.7 = 0.3 and the width stays 0.5.
            image.DblClipXRatio = 1 - (image.DblClipXRatio + image.DblClipWidthRatio);

            // The mirrored bitmap is written as a new file under the temp files path, and the
            // clone is then pointed at it through the view model.
            string newImagePath = ImageHelper.Instance.Mirror(image.StrPath, GlobalVariables.SWAppPath.TempFilesPath);
            ServiceRegistry.DesignerVM.ChangeImageSource(newItem, newImagePath);

            //设置preview的相关属性，FrameworkElement中坐标的相关属性
            image.DblX = SwElement.DblX;
            image.DblY = SwElement.DblY;
            image.DblWidth = SwElement.DblWidth;
            image.DblHeight = SwElement.DblHeight;

            return newItem;
        }

        public override void Frozen()
        {
            base.Frozen();
            // The manager is frozen first, then ImageSource is replaced with a still bitmap scaled
            // to the element's current size.
            _scaleImgManager?.Frozen();
            //同时需要暂停循环播放gif图
            _swImage.ImageSource = ImageHelper.Instance.GetScaleBitmapSource(_swImage.StrPath, _swImage.DblWidth, _swImage.DblHeight);
        }
        public override void Unfrozen()
        {
            base.Unfrozen();
            // The reflection is rebuilt before the manager resumes, using the element's current
            // size and rotation.
            ReferInverted();
            _scaleImgManager?.Unfrozen();
        }

        public override PathGeometry GenerateWholeAreaGeometry()
        {
            // Forcing layout makes ActualWidth and ActualHeight current; before the first layout
            // pass they are zero, hence the fallbacks below.
            this.UpdateLayout();

            //真正的图形渲染元素的宽高
            double actualWidth = this.ActualWidth;
            double actualHeight = this.ActualHeight;
            if (double.IsNaN(actualWidth) || actualWidth == 0)
            {
                actualWidth = SwElement.DblWidth;
            }
            if (double.IsNaN(actualHeight) || actualHeight == 0)
            {
                actualHeight = SwElement.DblHeight;
            }

            RectangleGeometry rectGeometry = new RectangleGeometry(new Rect(new Point(0, 0), new System.Windows.Size(actualWidth, actualHeight)));

            // Widening by the pen adds half the stroke on each side; a 100 x 50 box with stroke 2
            // gives 102 x 52.
            Rect actualBounds = rectGeometry.GetRenderBounds(new Pen(TalmeRen.Utilities.ColorHelper.ConvertToSolidColorBrush(SwElement.StrStrokeColor), SwElement.IntStrokeThickness));
            // Only the pen-widened size is kept, and the origin is moved back to 0,0.
            Rect realBounds = new Rect(new Point(0, 0), new System.Windows.Size(actualBounds.Width, actualBounds.Height));


            //处理边框
            if ((SwElement as SWImage).SwImageFrameStyle !=SWImageFrameStyle.None)
            {
                double imageFrameThickness = frame.BorderThickness;
                // The frame grows the box by its thickness on every side: thickness 5 turns 102 x
                // 52 at 0,0 into 112 x 62 at -5,-5.
                realBounds = new Rect(new Point(-(imageFrameThickness), -(imageFrameThickness)), new System.Windows.Size(realBounds.Width + imageFrameThickness * 2, imageFrameThickness *2 + realBounds.Height));
            }  
            
            //处理阴影
            if (SwElement.BlHasEffect)
            {
                int shadowBlurRadius = SwElement.IntShadowBlurRadius;
                // The shadow pads twice the blur radius on each side: radius 3 turns 112 x 62 at
                // -5,-5 into 124 x 74 at -11,-11.
                realBounds = new Rect(new Point(realBounds.X - shadowBlurRadius * 2, realBounds.Y - shadowBlurRadius * 2), new System.Windows.Size(realBounds.Width + shadowBlurRadius * 4, realBounds.Height + shadowBlurRadius * 4));
            }

            RectangleGeometry geometry = new RectangleGeometry(realBounds);

            PathGeometry wholeGeometry = new PathGeometry();
            // The result is wrapped as a PathGeometry containing a single rectangle.
            wholeGeometry.AddGeometry(geometry);

            return wholeGeometry;
        }

        public void ReferInverted()
        {
            // Size comes from the element rather than ActualWidth and ActualHeight, so this works
            // before layout has run.
            var actualWidth = _swImage.DblWidth;
            var actualHeight = _swImage.DblHeight;

            // Both offsets equal the frame thickness, shifting the reflection past the frame on
            // both axes.
            double deltaX= frame.BorderThickness;
            double deltaY = frame.BorderThickness;
            // The null-conditional skips the call until OnApplyTemplate has found the template
            // part.
            Inverted?.SetInverted(ContentPresenter, _swImage.DblRotate, actualWidth, actualHeight, _swImage.EnumInvertedType, deltaX , deltaY);
        }

        private void BorderThicknessChanged(object sender, EventArgs e)
        {
            // A change in frame thickness moves the reflection offsets, so it is rebuilt at once.
            ReferInverted();
        }
    }
}
