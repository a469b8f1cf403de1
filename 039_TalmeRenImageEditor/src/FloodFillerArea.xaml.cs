/*
 * Hosts an interactive magic-wand fill over one image. Pressing on the image seeds a fill at that
 * pixel, and dragging away widens the tolerance with the drag distance while a preview is shown.
 * Releasing the button commits the result: the FloodFiller is rebuilt on it, the image file at
 * SwFloodFillerImage.StrPath is overwritten, and copies from before and after the fill are kept in
 * the temp folder. The constructor copies the original file aside so Cancel can restore it.
 * InitView must run before any mouse handler, because it creates the FloodFiller and the scaled
 * bitmap those handlers use.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

using TalmeRen.Entity;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.ImageEditor
{
    /// <summary>
    /// FloodFillerArea.xaml 的交互逻辑
    /// </summary>
    public partial class FloodFillerArea : UserControl
    {
        #region MemberVariable

        /// <summary>
        /// Works on the bitmap currently shown; it is replaced by a new instance after each commit
        /// so the next fill starts from the committed pixels.
        /// </summary>
        private FloodFiller floodFiller;
        /// <summary>
        /// Drag distances above this value jump straight to the full tolerance of 255 in
        /// FloodFillPic.
        /// </summary>
        private const int MaxThreshold = 200;
        /// <summary>
        /// Lower bound, in pixels, for each side of the scaled edit bitmap.
        /// </summary>
        private const int MinImageSize = 960;

        /// <summary>
        /// The four canvas properties describe the whole unclipped image in page coordinates,
        /// derived in the constructor; they are NaN until then.
        /// </summary>
        public static readonly DependencyProperty CanvasLeftProperty =
            DependencyProperty.Register("CanvasLeft", typeof(double), typeof(FloodFillerArea), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty CanvasTopProperty =
            DependencyProperty.Register("CanvasTop", typeof(double), typeof(FloodFillerArea), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty CanvasHeightProperty =
            DependencyProperty.Register("CanvasHeight", typeof(double), typeof(FloodFillerArea), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty CanvasWidthProperty =
            DependencyProperty.Register("CanvasWidth", typeof(double), typeof(FloodFillerArea), new PropertyMetadata(double.NaN));

        /// <summary>
        /// Clip outline built in InitView; it stays null for clip shapes other than rectangle and
        /// ellipse.
        /// </summary>
        public static readonly DependencyProperty InnerGeometryProperty =
            DependencyProperty.Register("InnerGeometry", typeof(Geometry), typeof(FloodFillerArea), new PropertyMetadata(null));

        public static readonly DependencyProperty RotateProperty =
            DependencyProperty.Register("Rotate", typeof(double), typeof(FloodFillerArea), new PropertyMetadata(double.NaN));

        /// <summary>
        /// True from a press on the canvas until the fill is committed; each commit path clears it
        /// before saving, so a second handler for the same release does not save again.
        /// </summary>
        public static readonly DependencyProperty IsMouseDownProperty =
            DependencyProperty.Register("IsMouseDown", typeof(bool), typeof(FloodFillerArea), new PropertyMetadata(false));

        /// <summary>
        /// Pointer position relative to uc, updated only while no drag is active; it centers the
        /// loupe and seeds OPoint at press time.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(Point), typeof(FloodFillerArea), new PropertyMetadata(new Point(0, 0)));

        /// <summary>
        /// Together with NumRect, gives the top-left corner and size of a square around OPoint
        /// whose half-side equals the current tolerance, set in FloodFillPic.
        /// </summary>
        public static readonly DependencyProperty NumPointProperty =
            DependencyProperty.Register("NumPoint", typeof(Point), typeof(FloodFillerArea), new PropertyMetadata(new Point(0, 0)));

        public static readonly DependencyProperty NumRectProperty =
            DependencyProperty.Register("NumRect", typeof(Point), typeof(FloodFillerArea), new PropertyMetadata(new Point(0, 0)));

        #endregion

        #region Property

        public double CanvasLeft
        {
            get { return (double)GetValue(FloodFillerArea.CanvasLeftProperty); }
            set { SetValue(FloodFillerArea.CanvasLeftProperty, value); }
        }

        public double CanvasTop
        {
            get { return (double)GetValue(FloodFillerArea.CanvasTopProperty); }
            set { SetValue(FloodFillerArea.CanvasTopProperty, value); }
        }

        public double CanvasHeight
        {
            get { return (double)GetValue(FloodFillerArea.CanvasHeightProperty); }
            set { SetValue(FloodFillerArea.CanvasHeightProperty, value); }
        }

        public double CanvasWidth
        {
            get { return (double)GetValue(FloodFillerArea.CanvasWidthProperty); }
            set { SetValue(FloodFillerArea.CanvasWidthProperty, value); }
        }

        public Geometry InnerGeometry
        {
            get { return (Geometry)GetValue(FloodFillerArea.InnerGeometryProperty); }
            set { SetValue(FloodFillerArea.InnerGeometryProperty, value); }
        }

        /// <summary>
        /// Set by any committed fill; BtnOK_Click uses it to choose between the completed and
        /// cancel events.
        /// </summary>
        public bool HasChenged { get; set; }

        public double Rotate
        {
            get { return (double)GetValue(FloodFillerArea.RotateProperty); }
            set { SetValue(FloodFillerArea.RotateProperty, value); }
        }

        public bool IsMouseDown
        {
            get { return (bool)GetValue(FloodFillerArea.IsMouseDownProperty); }
            set { SetValue(FloodFillerArea.IsMouseDownProperty, value); }
        }

        public Point Position
        {
            get { return (Point)GetValue(FloodFillerArea.PositionProperty); }
            set { SetValue(FloodFillerArea.PositionProperty, value); }
        }

        /// <summary>
        /// A 30 by 30 square centered on Position, used as the loupe brush Viewbox; for Position
        /// (100, 80) it starts at X 85, Y 65.
        /// </summary>
        public Rect LoupeRect
        {
            get
            {
                return new Rect(new Point(Position.X - 15, Position.Y - 15), new Size(30, 30));
            }
        }

        /// <summary>
        /// OldImagePath and NewImagePath are temp copies of the file just before and just after the
        /// latest commit, each under a new GUID name with the original extension.
        /// </summary>
        public string OldImagePath { get; set; }

        public string NewImagePath { get; set; }

        /// <summary>
        /// Backup made in the constructor; BtnCancel_Click copies it back over the image file.
        /// </summary>
        public string ImageSourcePath { get; set; }

        public Point NumPoint
        {
            get { return (Point)GetValue(FloodFillerArea.NumPointProperty); }
            set { SetValue(FloodFillerArea.NumPointProperty, value); }
        }

        /// <summary>
        /// Loupe center captured at press time; the tolerance square is laid out around it.
        /// </summary>
        public Point OPoint { get; set; }

        public Point NumRect
        {
            get { return (Point)GetValue(FloodFillerArea.NumRectProperty); }
            set { SetValue(FloodFillerArea.NumRectProperty, value); }
        }

        /// <summary>
        /// Press point on the canvas; every preview fill during the drag is seeded from it, and the
        /// distance from it sets the tolerance.
        /// </summary>
        public Point StartSlidePoint { get; set; }

        public SWImage SwFloodFillerImage { get; set; }

        public BitmapImage EditBitmapImage { get; set; }


        #endregion

        #region RoutedEvent
        public event EventHandler<CommonEventArgs> FloodFillerChanged;

        public event EventHandler<CommonEventArgs> FloodFillerCompleted;


        public event EventHandler<CommonEventArgs> EditCancel;

        public event EventHandler<CommonEventArgs> Exit;

        /// <summary>
        /// Each On method raises its event only when a handler is attached.
        /// </summary>
        public void OnFloodFillerChanged(object sender, CommonEventArgs e)
        {
            if (FloodFillerChanged != null)
            {
                FloodFillerChanged(sender, e);
            }
        }

        public void OnFloodFillerCompleted(object sender, CommonEventArgs e)
        {
            if (FloodFillerCompleted != null)
            {
                FloodFillerCompleted(sender, e);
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

        private readonly Ellipse _imageEllipse = new Ellipse();

        /// <summary>
        /// Reconstructs the full image box from the clip ratios. With DblWidth 300 and
        /// DblClipWidthRatio 0.5, CanvasWidth is 600; with DblX 100 and DblClipXRatio 0.25,
        /// CanvasLeft is 100 - 150 = -50. A zero ratio gives a size of 0 rather than a division by
        /// zero.
        /// </summary>
        public FloodFillerArea(SWImage swImage, double pageWidth, double pageHeight)
        {
            this.InitializeComponent();
            this.HasChenged = false;
            this.SwFloodFillerImage = swImage;
            this.Width = pageWidth;
            this.Height = pageHeight;
            this.CanvasWidth = swImage.DblClipWidthRatio == 0 ? 0 : swImage.DblWidth / swImage.DblClipWidthRatio;
            this.CanvasHeight = swImage.DblClipHeightRatio == 0 ? 0 : swImage.DblHeight / swImage.DblClipHeightRatio;
            this.CanvasLeft = swImage.DblX - this.CanvasWidth * swImage.DblClipXRatio;
            this.CanvasTop = swImage.DblY - this.CanvasHeight * swImage.DblClipYRatio;
            this.Rotate = swImage.DblRotate;
            // The backup keeps the source's file name inside the temp folder and overwrites any
            // earlier file of that name.
            ImageSourcePath = GlobalVariables.SWAppPath.TempFilesPath + "\\" + System.IO.Path.GetFileName(swImage.StrPath) + "";
            File.Copy(swImage.StrPath, ImageSourcePath, true);
        }

        #endregion

        #region Event Handler

        private void InitView(object sender, RoutedEventArgs e)
        {
            // The clip rectangle sits at the clip offset inside the full canvas and has the
            // visible image size.
            Rect rect = new Rect
              {
                  X = CanvasWidth * SwFloodFillerImage.DblClipXRatio,
                  Y = CanvasHeight * SwFloodFillerImage.DblClipYRatio,
                  Width = SwFloodFillerImage.DblWidth,
                  Height = SwFloodFillerImage.DblHeight
              };
            switch (SwFloodFillerImage.SwClippingShape)
            {
                case SWClippingShape.Rectangle:
                    InnerGeometry = new RectangleGeometry(rect);
                    break;
                case SWClippingShape.Ellipse:
                    InnerGeometry = new EllipseGeometry(rect);
                    break;
            }
            // Order matters: the FloodFiller is built on EditBitmapImage, which SetEditBitmapImage
            // assigns first.
            SetEditBitmapImage(SwFloodFillerImage.StrPath);
            floodFiller = new FloodFiller(EditBitmapImage);

            //设置编辑工具条的位置
            Rect bounds = GetBounds();
            // Centers the editor bar horizontally under the rotated image's bounding box and
            // places it 20 units below that box.
            Canvas.SetLeft(this.editorBar, bounds.Left + bounds.Width / 2 - this.editorBar.ActualWidth / 2);
            Canvas.SetTop(this.editorBar, bounds.Bottom + 20);
            // The loupe brush shows imgPicO, the committed image, not the live preview in imgPic.
            ellipseVisualBrush.Visual = imgPicO;
        }

        /// <summary>
        /// 设置编辑框显示的图像
        /// </summary>
        public void SetEditBitmapImage(string paramPath)
        {
            // Reads the file at SwFloodFillerImage.StrPath with each side at least MinImageSize: a
            // CanvasWidth of 600 scales to 960, while 1200 stays 1200. The same bitmap then feeds
            // both image elements.
            EditBitmapImage = ImageHelper.ScaleImage(SwFloodFillerImage.StrPath, CanvasWidth > MinImageSize ? CanvasWidth : MinImageSize, CanvasHeight > MinImageSize ? CanvasHeight : MinImageSize, null);
            imgPicO.Source = EditBitmapImage;
            imgPic.Source = EditBitmapImage;
        }

        /// <summary>
        /// 将控件上的点转换为本地显示的图像上的位置
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private Point ToImagePoint(Point point)
        {
            // Maps control coordinates to bitmap pixels by the ratio of pixel size to displayed
            // size; with imgPic 480 wide and a 960-pixel bitmap, X 100 becomes 200.
            double x = point.X / imgPic.ActualWidth * EditBitmapImage.PixelWidth;
            double y = point.Y / imgPic.ActualHeight * EditBitmapImage.PixelHeight;
            return new Point(x, y);
        }

        /// <summary>
        /// 鼠标按下，计算魔术棒容差值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Hides the loupe for the drag and shows a first preview, seeded at the pressed pixel
            // with tolerance 1.
            IsMouseDown = true;
            loupeView.Visibility = Visibility.Collapsed;
            Cursor = Cursors.Arrow;
            StartSlidePoint = e.GetPosition(sender as UIElement);
            NumPoint = new Point(Position.X, Position.Y); //跟随边框的中心坐标点
            OPoint = new Point(Position.X, Position.Y); //跟随边框的中心坐标点
            // Zero size collapses the tolerance square until the pointer moves.
            NumRect = new Point(0, 0);
            Point point = ToImagePoint(StartSlidePoint);
            imgPic.Source = floodFiller.FloodFill(new System.Drawing.Point((int)point.X, (int)point.Y), 1);
        }

        /// <summary>
        /// 鼠标移动，计算魔术棒容差值，进行拖动选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgPic_MouseMove(object sender, MouseEventArgs e)
        {
            Point position = e.GetPosition(sender as UIElement);
            // Without an active drag, a move only steers the loupe.
            if (!IsMouseDown)
            {
                //放大镜和鼠标一致
                Position = e.GetPosition(this.uc);
                ellipseVisualBrush.Viewbox = this.LoupeRect;
                return;
            }
            // A drag whose button was released without a mouse-up reaching this control is
            // committed here instead.
            if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed)
            {
                FloodFillPic(position);
            }
            else
            {
                if (IsMouseDown)
                {
                    IsMouseDown = false;
                    SaveFloodFillerImage();
                }
                loupeView.Visibility = Visibility.Visible;
                Cursor = Cursors.None;
            }

        }

        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Same rule as ImgPic_MouseMove for moves over the canvas: keep previewing while a
            // button is held, otherwise commit once.
            if (IsMouseDown && (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed))
            {
                Point position = e.GetPosition(sender as UIElement);
                FloodFillPic(position);
            }
            else
            {
                if (IsMouseDown)
                {
                    IsMouseDown = false;
                    SaveFloodFillerImage();
                    loupeView.Visibility = Visibility.Visible;
                    Cursor = Cursors.None;
                }
            }
        }

        private void FloodFillPic(Point position)
        {
            // The seed is always the press point, so only the tolerance changes during a drag.
            Point point = ToImagePoint(StartSlidePoint);
            // Tolerance is the straight-line drag distance from the press point. A move of 30 by
            // 40 gives 50; a move of 150 by 150 gives about 212, which exceeds MaxThreshold and
            // becomes 255. The clamp keeps the byte cast in range, and the cast drops the
            // fraction, so 50.9 becomes 50.
            double offsetX = Math.Abs(position.X - StartSlidePoint.X);
            double offsetY = Math.Abs(position.Y - StartSlidePoint.Y);
            double endOffset = Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
            if (endOffset > 255)
                endOffset = 255;
            if (endOffset > MaxThreshold)
                endOffset = 255;

            // Horizontal movement marks the image as changed here. Every committed fill is also
            // marked when it is saved.
            if (offsetX > 0 && !HasChenged)
            {
                HasChenged = true;
            }
            // With tolerance 50 and OPoint (300, 200), this gives corner (250, 150) and size 100
            // by 100.
            NumPoint = new Point(OPoint.X - endOffset, OPoint.Y - endOffset); //跟随边框的中心坐标点
            NumRect = new Point(endOffset * 2, endOffset * 2);
            imgPic.Source = floodFiller.FloodFill(new System.Drawing.Point((int)point.X, (int)point.Y), (byte)endOffset);
        }

        /// <summary>
        /// Leaving or entering the image toggles the loupe only outside a drag.
        /// </summary>
        private void ImgPic_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!IsMouseDown)
            {
                if (loupeView.Visibility == Visibility.Visible)
                {
                    loupeView.Visibility = Visibility.Collapsed;
                    Cursor = Cursors.Arrow;
                }
            }
        }

        private void ImgPic_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!IsMouseDown)
            {
                loupeView.Visibility = Visibility.Visible;
                Cursor = Cursors.None;
            }
        }

        /// <summary>
        /// A release over the image commits and brings the loupe back; Canvas_MouseUp commits
        /// without touching the loupe.
        /// </summary>
        private void ImgPic_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (IsMouseDown)
            {
                IsMouseDown = false;
                SaveFloodFillerImage();
            }
            loupeView.Visibility = Visibility.Visible;
            Cursor = Cursors.None;
        }

        private void Canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (IsMouseDown)
            {
                IsMouseDown = false;
                SaveFloodFillerImage();
            }
        }


        /// <summary>
        /// Commits the previewed fill. The result becomes the base image, the preview gets its own
        /// clone, and a fresh FloodFiller on the committed bitmap makes the next fill build on this
        /// one.
        /// </summary>
        private void SaveFloodFillerImage()
        {
            BitmapSource bitmapSource = floodFiller.FloodFillResult();
            imgPicO.Source = bitmapSource;
            imgPic.Source = bitmapSource.Clone();
            floodFiller = new FloodFiller(imgPicO.Source as BitmapSource);
            // This copy must be taken ahead of the overwrite below, so that OldImagePath holds the
            // file as it was before this fill.
            OldImagePath = string.Format("{0}\\{1}{2}", GlobalVariables.SWAppPath.TempFilesPath, Guid.NewGuid(), System.IO.Path.GetExtension(SwFloodFillerImage.StrPath));
            File.Copy(SwFloodFillerImage.StrPath, OldImagePath, true);
            HasChenged = true;
            // FileMode.Create truncates the image file; the bytes written are PNG whatever the
            // file's extension.
            using (FileStream fileStream = new FileStream(SwFloodFillerImage.StrPath, FileMode.Create, FileAccess.Write))
            {
                ImageHelper.Instance.GenerateImage(bitmapSource, ImageHelper.ImageFormat.png, fileStream);
                fileStream.Flush();
            }
            NewImagePath = string.Format("{0}\\{1}{2}", GlobalVariables.SWAppPath.TempFilesPath, Guid.NewGuid(), System.IO.Path.GetExtension(SwFloodFillerImage.StrPath));
            File.Copy(SwFloodFillerImage.StrPath, NewImagePath, true);
            // The host is notified only after the file and both temp copies are in place.
            OnFloodFillerChanged(this, new CommonEventArgs(SwFloodFillerImage, ""));
        }

        #endregion

        #region GetBounds
        /// <summary>
        /// Returns the axis-aligned box around the image rectangle rotated by Rotate degrees about
        /// its center. For a 100 by 50 image at (0, 0) rotated 90, the corners land at x 25 or 75
        /// and y -25 or 75, giving X 25, Y -25, width 50, height 100.
        /// </summary>
        public Rect GetBounds()
        {
            double left = SwFloodFillerImage.DblX;
            double top = SwFloodFillerImage.DblY;
            double right = SwFloodFillerImage.DblX + SwFloodFillerImage.DblWidth;
            double bottom = SwFloodFillerImage.DblY + SwFloodFillerImage.DblHeight;

            Point point1 = new Point(left, top);
            Point point2 = new Point(right, top);
            Point point3 = new Point(left, bottom);
            Point point4 = new Point(right, bottom);

            double angle = Rotate;
            double centerX = SwFloodFillerImage.DblX + SwFloodFillerImage.DblWidth / 2;
            double centerY = SwFloodFillerImage.DblY + SwFloodFillerImage.DblHeight / 2;

            CaculatePointAfterMatrixTransform(ref point1, angle, centerX, centerY);
            CaculatePointAfterMatrixTransform(ref point2, angle, centerX, centerY);
            CaculatePointAfterMatrixTransform(ref point3, angle, centerX, centerY);
            CaculatePointAfterMatrixTransform(ref point4, angle, centerX, centerY);

            double MinAxisX = Math.Min(Math.Min(Math.Min(point1.X, point2.X), point3.X), point4.X);
            double MinAxisY = Math.Min(Math.Min(Math.Min(point1.Y, point2.Y), point3.Y), point4.Y);
            double MaxAxisX = Math.Max(Math.Max(Math.Max(point1.X, point2.X), point3.X), point4.X);
            double MaxAxisY = Math.Max(Math.Max(Math.Max(point1.Y, point2.Y), point3.Y), point4.Y);

            return new Rect { X = MinAxisX, Y = MinAxisY, Width = (MaxAxisX - MinAxisX), Height = (MaxAxisY - MinAxisY) };
        }

        /// <summary>
        /// 计算旋转后的四个角的坐标
        /// </summary>
        /// <param name="newPoint"></param>
        /// <param name="angle"></param>
        /// <param name="centerX"></param>
        /// <param name="centerY"></param>
        /// <returns></returns>
        private void CaculatePointAfterMatrixTransform(ref Point newPoint, double angle, double centerX, double centerY)
        {
            // Rotates about the given center with the same matrix as WPF's RotateTransform, so
            // with y pointing down a positive angle turns clockwise on screen.
            double radian = angle * Math.PI / 180;
            double radianNewX = (newPoint.X - centerX) * Math.Cos(radian) - (newPoint.Y - centerY) * Math.Sin(radian) + centerX;
            double radianNewY = (newPoint.Y - centerY) * Math.Cos(radian) + (newPoint.X - centerX) * Math.Sin(radian) + centerY;
            newPoint.X = radianNewX;
            newPoint.Y = radianNewY;
        }
        #endregion

        #region 编辑条操作
        /// <summary>
        /// Restores the file from the constructor's backup, undoing every commit made in this
        /// session.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            //取消编辑，返回编辑前的图片，并关闭编辑界面
            File.Copy(ImageSourcePath, SwFloodFillerImage.StrPath, true);
            OnEditCancel(this, new CommonEventArgs(SwFloodFillerImage, ""));
        }

        /// <summary>
        /// 完成编辑,将编辑后的图片添加到历史图片中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Only a commit writes the image file within this control, and each commit sets
            // HasChenged; when it is false, the file is unchanged and the cancel event is raised
            // instead.
            if (HasChenged)
            {
                OnFloodFillerCompleted(this, new CommonEventArgs(SwFloodFillerImage, ""));
            }
            else
            {
                OnEditCancel(this, new CommonEventArgs(SwFloodFillerImage, ""));
            }
        }
        #endregion
    }
}
