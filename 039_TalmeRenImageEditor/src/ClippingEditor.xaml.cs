using System;
using System.Windows;
using System.Windows.Controls;

using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.ImageEditor
{
    /// <summary>
    /// Crops a picture element: the whole image is shown half transparent where the element lies,
    /// with the crop frame over it. The element handed in (a copy of the designer's) is changed as
    /// the frame moves: its clip ratios and shape, and its bounds, which are the cropped part.
    /// </summary>
    public partial class ClippingEditor : UserControl
    {
        #region MemberVariable

        public static readonly DependencyProperty CanvasLeftProperty =
            FloodFillerArea.CanvasLeftProperty.AddOwner(typeof(ClippingEditor));

        public static readonly DependencyProperty CanvasTopProperty =
            FloodFillerArea.CanvasTopProperty.AddOwner(typeof(ClippingEditor));

        public static readonly DependencyProperty CanvasHeightProperty =
            FloodFillerArea.CanvasHeightProperty.AddOwner(typeof(ClippingEditor));

        public static readonly DependencyProperty CanvasWidthProperty =
            FloodFillerArea.CanvasWidthProperty.AddOwner(typeof(ClippingEditor));

        #endregion

        #region Property

        public double CanvasLeft
        {
            get { return (double)GetValue(ClippingEditor.CanvasLeftProperty); }
            set { SetValue(ClippingEditor.CanvasLeftProperty, value); }
        }

        public double CanvasTop
        {
            get { return (double)GetValue(ClippingEditor.CanvasTopProperty); }
            set { SetValue(ClippingEditor.CanvasTopProperty, value); }
        }

        public double CanvasHeight
        {
            get { return (double)GetValue(ClippingEditor.CanvasHeightProperty); }
            set { SetValue(ClippingEditor.CanvasHeightProperty, value); }
        }

        public double CanvasWidth
        {
            get { return (double)GetValue(ClippingEditor.CanvasWidthProperty); }
            set { SetValue(ClippingEditor.CanvasWidthProperty, value); }
        }

        public SWImage SwClippingImage { get; set; }

        #endregion

        #region RoutedEvent
        public event EventHandler<CommonEventArgs> ClippingChanged;

        public event EventHandler<CommonEventArgs> EditCompleted;

        public event EventHandler<CommonEventArgs> EditCancel;

        public event EventHandler<CommonEventArgs> Exit;

        public void OnClippingChanged(object sender, CommonEventArgs e)
        {
            if (ClippingChanged != null)
            {
                ClippingChanged(sender, e);
            }
        }

        public void OnEditCompleted(object sender, CommonEventArgs e)
        {
            if (EditCompleted != null)
            {
                EditCompleted(sender, e);
            }
        }

        public void OnEditCancel(object sender, CommonEventArgs e)
        {
            if (EditCancel != null)
            {
                EditCancel(sender, e);
            }
        }

        public void OnExit(object sender, CommonEventArgs e)
        {
            if (Exit != null)
            {
                Exit(sender, e);
            }
        }
        #endregion

        #region InitializeComponent

        public ClippingEditor(SWImage swImage, double pageWidth, double pageHeight)
        {
            this.InitializeComponent();
            this.SwClippingImage = swImage;
            this.Width = pageWidth;
            this.Height = pageHeight;
            // The whole image is placed as FloodFillerArea places it: the element is its clipped
            // part, so the full size and position follow from the clip ratios.
            this.CanvasWidth = swImage.DblClipWidthRatio == 0 ? 0 : swImage.DblWidth / swImage.DblClipWidthRatio;
            this.CanvasHeight = swImage.DblClipHeightRatio == 0 ? 0 : swImage.DblHeight / swImage.DblClipHeightRatio;
            this.CanvasLeft = swImage.DblX - this.CanvasWidth * swImage.DblClipXRatio;
            this.CanvasTop = swImage.DblY - this.CanvasHeight * swImage.DblClipYRatio;
            this.imgPicO.Source = swImage.ImageSource;
            this.clippingArea.Editor = this;
            this.SetClippingAreaMargin();
        }

        #endregion

        #region Event Handler

        private void InitView(object sender, RoutedEventArgs e)
        {
            //设置编辑工具条的位置
            Canvas.SetLeft(this.editorBar, this.CanvasLeft + this.CanvasWidth / 2 - this.editorBar.ActualWidth / 2);
            Canvas.SetTop(this.editorBar, this.CanvasTop + this.CanvasHeight + 20);
        }

        /// <summary>
        /// The editor leaving the page ends the editing of its element.
        /// </summary>
        private void ClippingEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            OnExit(this, new CommonEventArgs(SwClippingImage, ""));
        }

        #endregion

        #region 裁剪区域
        /// <summary>
        /// Takes the clip from the frame's margins in the image grid, and the element's bounds from
        /// the cropped part: the ratios are fractions of the whole image.
        /// </summary>
        public void UpdateClippingArea()
        {
            if (this.CanvasWidth <= 0 || this.CanvasHeight <= 0)
            {
                return;
            }
            Thickness margin = this.clippingArea.Margin;
            double width = this.CanvasWidth - margin.Left - margin.Right;
            double height = this.CanvasHeight - margin.Top - margin.Bottom;
            this.SwClippingImage.DblClipXRatio = margin.Left / this.CanvasWidth;
            this.SwClippingImage.DblClipYRatio = margin.Top / this.CanvasHeight;
            this.SwClippingImage.DblClipWidthRatio = width / this.CanvasWidth;
            this.SwClippingImage.DblClipHeightRatio = height / this.CanvasHeight;
            this.SwClippingImage.DblX = this.CanvasLeft + margin.Left;
            this.SwClippingImage.DblY = this.CanvasTop + margin.Top;
            this.SwClippingImage.DblWidth = width;
            this.SwClippingImage.DblHeight = height;
        }

        /// <summary>
        /// Puts the frame back to a shape and clip from the history.
        /// </summary>
        public void RefreshClippingArea(SWClippingShape swClippingShape, Rect clipBounds)
        {
            this.SwClippingImage.SwClippingShape = swClippingShape;
            this.SwClippingImage.DblClipXRatio = clipBounds.X;
            this.SwClippingImage.DblClipYRatio = clipBounds.Y;
            this.SwClippingImage.DblClipWidthRatio = clipBounds.Width;
            this.SwClippingImage.DblClipHeightRatio = clipBounds.Height;
            this.SetClippingAreaMargin();
            this.UpdateClippingArea();
        }

        private void SetClippingAreaMargin()
        {
            SWImage swImage = this.SwClippingImage;
            this.clippingArea.Margin = new Thickness(
                this.CanvasWidth * swImage.DblClipXRatio,
                this.CanvasHeight * swImage.DblClipYRatio,
                this.CanvasWidth * (1 - swImage.DblClipXRatio - swImage.DblClipWidthRatio),
                this.CanvasHeight * (1 - swImage.DblClipYRatio - swImage.DblClipHeightRatio));
        }

        /// <summary>
        /// A change of shape is reported like a move of the frame: old and new bounds (the same
        /// here), then the old and new shape.
        /// </summary>
        private void ChangeClippingShape(SWClippingShape swClippingShape)
        {
            SWClippingShape oldShape = this.SwClippingImage.SwClippingShape;
            if (oldShape == swClippingShape)
            {
                return;
            }
            Rect clipBounds = new Rect(this.SwClippingImage.DblClipXRatio, this.SwClippingImage.DblClipYRatio, this.SwClippingImage.DblClipWidthRatio, this.SwClippingImage.DblClipHeightRatio);
            this.SwClippingImage.SwClippingShape = swClippingShape;
            OnClippingChanged(this, new CommonEventArgs(new object[] { clipBounds, clipBounds, oldShape, swClippingShape }, ""));
        }
        #endregion

        #region 编辑条操作
        private void BtnRectangle_Click(object sender, RoutedEventArgs e)
        {
            ChangeClippingShape(SWClippingShape.Rectangle);
        }

        private void BtnEllipse_Click(object sender, RoutedEventArgs e)
        {
            ChangeClippingShape(SWClippingShape.Ellipse);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            OnEditCancel(this, new CommonEventArgs(SwClippingImage, ""));
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            OnEditCompleted(this, new CommonEventArgs(SwClippingImage, ""));
        }
        #endregion
    }
}
