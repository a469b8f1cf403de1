/*
 * Pans and zooms a given container by rewriting its RenderTransform as a MatrixTransform, driven
 * either by touch manipulation on plManipulation or by a mouse drag over this control. SetParam
 * stores the container and the width and scale limits, and shows the current percentage in
 * lblScale. Each touch delta clamps the scale step so the implied width stays within limits,
 * updates DblScale, then scales and translates the matrix and copies it to the container. Unless
 * infinite is set, a translation is applied only if CanMove accepts it against the children's
 * bounds from InitItemBounds. Both paths end by raising GestureCompleted with a matrix and
 * DblScale, while GestureStart is raised only by touch.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using BribeRex.Common;
using TalmeRen.Utilities;

namespace BribeRex.UserControls.GestureZoom
{
    /// <summary>
    /// GestureZoomController.xaml 的交互逻辑
    /// </summary>
    public partial class GestureZoomController : UserControl
    {
        /// <summary>
        /// Set on mouse down and cleared on mouse up; move handling does nothing while it is false.
        /// </summary>
        private bool isDown;
        /// <summary>
        /// Pointer position relative to this control at the previous move, so each move translates
        /// by the step since then rather than from the press point.
        /// </summary>
        private Point lastPoint;

        /// <summary>
        /// 被膨胀或缩小的控件【父容器】
        /// </summary>
        private FrameworkElement zoomControl;
        /// <summary>
        /// 尺寸缩放控件最大允许放大的宽度
        /// </summary>
        private double dblMaxWidth;
        /// <summary>
        /// 尺寸缩放控件最大允许缩小的宽度
        /// </summary>
        private double dblMinWidth;
        /// <summary>
        /// 初始化宽度
        /// </summary>
        private double dblOriginalWidth;
        /// <summary>
        /// 最大放大比例
        /// </summary>
        private double dblMaxScale;
        /// <summary>
        /// 最大缩小比例
        /// </summary>
        private double dblMinScale;

        /// <summary>
        /// 当前比例
        /// </summary>
        public double DblScale { get; set; }//页面初次加载为1，表示为100%，否则为其他比率

        /// <summary>
        /// 子元素在容器中的区域限制
        /// </summary>
        private Rect itemBounds;

        /// <summary>
        /// Raised when a touch manipulation starts, before the bounds are computed; a mouse press
        /// does not raise it.
        /// </summary>
        public event GestureStartEventHandler GestureStart;

        public delegate void GestureStartEventHandler();

        public void OnGestureStart()
        {
            if (GestureStart != null)
            {
                GestureStart();
            }
        }

        /// <summary>
        /// Raised at the end of a touch gesture with the manipulation source's matrix, and on mouse
        /// up with the container's own matrix.
        /// </summary>
        public event GestureCompletedEventHandler GestureCompleted;

        public delegate void GestureCompletedEventHandler(System.Windows.Media.Matrix gestureMatrix, double dblScale);

        public void OnGestureCompleted(Matrix gestureMatrix, double dblScale)
        {
            if (GestureCompleted != null)
            {
                GestureCompleted(gestureMatrix, dblScale);
            }
        }

        /// <summary>
        /// 手势膨胀或缩小控件初始化
        /// </summary>
        /// <param name="zoomControl">可手势膨胀或缩小的控件父容器</param>
        /// <param name="dblOriginalWidth">代缩放的控件的初始化宽度</param>
        /// <param name="dblMaxScale">最大放大比例</param>
        /// <param name="dblMinScale">最大缩小比例</param>
        /// <param name="infinite">是否无限制移动</param>
        public GestureZoomController(FrameworkElement zoomControl, double dblOriginalWidth, double dblCurrentScale, double dblMaxScale = 3.0, double dblMinScale = 0.3, bool infinite = false)
        {
            this.InitializeComponent();
            this.infinite = infinite;
            SetParam(zoomControl, dblOriginalWidth, dblCurrentScale, dblMaxScale, dblMinScale);
        }

        /// <summary>
        /// 手势膨胀或缩小控件初始化
        /// </summary>
        /// <param name="zoomControl">可手势膨胀或缩小的控件父容器</param>
        /// <param name="dblOriginalWidth">代缩放的控件的初始化宽度</param>
        /// <param name="dblCurrentScale">当前手势膨胀或缩小控件所在的比例</param>
        /// <param name="dblMaxScale">最大放大比例</param>
        /// <param name="dblMinScale">最大缩小比例</param>
        public void SetParam(FrameworkElement zoomControl, double dblOriginalWidth, double dblCurrentScale, double dblMaxScale = 3.0, double dblMinScale = 0.3)
        {
            this.zoomControl = zoomControl;
            this.DblScale = dblCurrentScale;
            // Width limits come from the original width, e.g. 800 with scales 3.0 and 0.3 gives
            // 2400 and 240.
            this.dblMaxWidth = dblOriginalWidth * dblMaxScale;
            this.dblMinWidth = dblOriginalWidth * dblMinScale;

            this.dblMaxScale = dblMaxScale;
            this.dblMinScale = dblMinScale;

            this.dblOriginalWidth = dblOriginalWidth;

            // The cast truncates, so a scale of 1.256 shows as 125%.
            this.lblScale.Text = ((int)(DblScale * 100)) + "%";
        }

        /// <summary>
        /// Adjust the scale of movement to prevent over zooming while moving items at the boundaries
        /// </summary>
        /// <param name="scaleValue">The scale value before adjustment</param>
        /// <returns>The adjusted scale value</returns>
        private double GetAdjustedScale(double scaleValue)
        {
            double result;
            double scaleAmount = 0.002;

            // Pushes a step factor 0.2% further from 1: 1.10 becomes 1.1022 and 0.90 becomes about
            // 0.8982; exactly 1 is returned unchanged.
            if (scaleValue == 1) { result = scaleValue; }
            else if (scaleValue > 1) { result = scaleValue * (1 + scaleAmount); }
            else { result = scaleValue / (1 + scaleAmount); }

            return result;
        }

        /// <summary>
        /// When true, translation is never bounded and InitItemBounds is skipped.
        /// </summary>
        private bool infinite;

        /// <summary>
        /// Calculates the boundaries in which the panel can be moved
        /// </summary>
        private void InitItemBounds()
        {
            // Stays Rect.Empty unless the container is a Panel with children; with Empty bounds
            // Left is positive infinity, so CanMove refuses moves at positive scale.
            itemBounds = Rect.Empty;
            if (zoomControl is Panel && (zoomControl as Panel).Children.Count > 0)
            {
                double dblminLeft = double.MaxValue;
                double dblminTop = double.MaxValue;
                double dblmaxRight = Double.MinValue;
                double dblmaxBottom = Double.MinValue;

                // Every child is cast to Control, and its extent is read from Canvas.Left/Top plus
                // its set Width/Height, not its rendered size.
                foreach (Control childControl in (zoomControl as Panel).Children)
                {
                    dblminLeft = Math.Min(Canvas.GetLeft(childControl), dblminLeft);
                    dblminTop = Math.Min(Canvas.GetTop(childControl), dblminTop);
                    dblmaxRight = Math.Max(Canvas.GetLeft(childControl) + childControl.Width, dblmaxRight);
                    dblmaxBottom = Math.Max(Canvas.GetTop(childControl) + childControl.Height, dblmaxBottom);
                }

                // E.g. children at (10,20) sized 100x50 and at (200,40) sized 80x80 give a rect at
                // (10,20) sized 270x100.
                itemBounds = new Rect(new Point(dblminLeft, dblminTop), new Size(dblmaxRight - dblminLeft, dblmaxBottom - dblminTop));
            }
        }

        /// <summary>
        /// 移动的时候判断是否可以继续移动
        /// </summary>
        /// <param name="offsetX">XOffset</param>
        /// <param name="offsetY">YOffset</param>
        /// <param name="elementMatrix">TranslateTransform当前矩阵</param>
        /// <returns></returns>
        private bool CanMove(double offsetX, double offsetY, Matrix elementMatrix)
        {
            bool canMove = true;

            // M11 scales both axes, which holds because the zoom always uses equal X and Y
            // factors.
            double width = itemBounds.Width * elementMatrix.M11;
            double height = itemBounds.Height * elementMatrix.M11;
            double left = itemBounds.Left * elementMatrix.M11 + elementMatrix.OffsetX + offsetX;
            double top = itemBounds.Top * elementMatrix.M11 + elementMatrix.OffsetY + offsetY;

            // At least 90 units of the content must stay inside the container on every side; e.g.
            // in a 1000-wide container a left edge moved to 950 is refused because 950 + 90 >
            // 1000. A refused move is dropped whole, not clamped.
            double dblDefaultDet = 90;

            if (left + width < dblDefaultDet || top + height < dblDefaultDet ||
                left + dblDefaultDet > zoomControl.ActualWidth || top + dblDefaultDet > zoomControl.ActualHeight)
            {
                canMove = false;
            }


            return canMove;
        }

        private void plManipulation_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            try
            {
                ServiceRegistry.WinBase.CloseAllPopup();
                OnGestureStart();

                if (!infinite)
                {
                    InitItemBounds();
                }
                // The scale label fades in over 200 ms and fades out again when the gesture
                // completes.
                DoubleAnimation da = new DoubleAnimation(1, new Duration(TimeSpan.FromMilliseconds(200)));
                plScale.BeginAnimation(OpacityProperty, da);
                // The container stops taking hits during the gesture; the finally block in
                // ManipulationCompleted turns it back on.
                zoomControl.IsHitTestVisible = false;

                // Origins and deltas are reported in plManipulation's coordinates, and rotation is
                // left out of the allowed modes.
                e.ManipulationContainer = plManipulation;
                e.Mode = ManipulationModes.TranslateX | ManipulationModes.TranslateY | ManipulationModes.Scale;
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        private void plManipulation_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            try
            {
                // The source's RenderTransform must be a MatrixTransform; otherwise the cast
                // throws and the error is shown.
                FrameworkElement element = (FrameworkElement)e.Source;
                ManipulationDelta md = e.DeltaManipulation;
                Matrix m = ((MatrixTransform)element.RenderTransform).Matrix;

                Point pt = e.ManipulationOrigin;

                // The step is rounded to two places, so pinch changes that round to 1.00 leave the
                // scale untouched.
                double dblScale = md.Scale.X.Round(2);
                if (dblScale != 1.0)
                {
                    // Example: original 800 at DblScale 2.9 gives 2320; a step of 1.1 would make
                    // 2552, which is above 2400, so the step becomes 2400/2320, rounded to 1.03.
                    double dblCurrentWidth = dblOriginalWidth * DblScale;

                    if (dblCurrentWidth * dblScale > dblMaxWidth)
                    {
                        dblScale = (dblMaxWidth / dblCurrentWidth).Round(2);
                    }
                    else if (dblCurrentWidth * dblScale < dblMinWidth)
                    {
                        dblScale = (dblMinWidth / dblCurrentWidth).Round(2);
                    }
                    // The new scale is derived from the clamped width: 2320 × 1.03 / 800 = 2.987,
                    // which rounds to 2.99 and is then kept within the scale bounds.
                    DblScale = (dblCurrentWidth * dblScale / dblOriginalWidth).Round(2);
                    DblScale = DblScale > dblMaxScale ? dblMaxScale : DblScale;
                    DblScale = DblScale < dblMinScale ? dblMinScale : DblScale;
                    lblScale.Text = ((int)(DblScale * 100)) + "%";

                    // The matrix receives the adjusted step, not the one DblScale was computed
                    // from.
                    dblScale = GetAdjustedScale(dblScale).Round(2);
                    // Scaling about the manipulation origin keeps the point under the fingers in
                    // place.
                    m.ScaleAt(dblScale, dblScale, pt.X, pt.Y);
                }

                if (infinite == true)
                {
                    m.Translate(e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y);
                }
                else if (infinite == false)
                {
                    // CanMove sees the matrix that already includes this delta's scale.
                    if (CanMove(e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y, m))
                    {
                        m.Translate(e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y);
                    }
                }

                ((MatrixTransform)element.RenderTransform).Matrix = m;
                // The source keeps the running matrix so the next delta builds on it, while the
                // container gets its own MatrixTransform holding the same values.
                zoomControl.RenderTransform = new MatrixTransform(m);

                zoomControl.InvalidateMeasure();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        private void plManipulation_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            try
            {
                DoubleAnimation da = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(200)));
                plScale.BeginAnimation(OpacityProperty, da);

                FrameworkElement element = (FrameworkElement)e.Source;
                // The accumulated matrix is read before the source is reset to identity, so the
                // next gesture starts from no transform while the container keeps its own.
                Matrix m = ((MatrixTransform)element.RenderTransform).Matrix;
                ((MatrixTransform)element.RenderTransform).Matrix = Matrix.Identity;

                // The return still runs the finally block, as an exception would.
                OnGestureCompleted(m, DblScale);
                return;
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
            finally
            {
                zoomControl.IsHitTestVisible = true;
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            isDown = true;
            // Any mouse button starts a drag. Capturing the mouse keeps move and up events coming
            // here when the pointer leaves the control.
            lastPoint = Mouse.GetPosition(this);
            if (!infinite)
            {
                InitItemBounds();
            }

            this.CaptureMouse();
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            try
            {
                if (isDown)
                {
                    Point currentPoint = Mouse.GetPosition(this);
                    double dblOffsetX = currentPoint.X - lastPoint.X;
                    double dblOffsetY = currentPoint.Y - lastPoint.Y;

                    // The container's RenderTransform must already be a MatrixTransform, or the
                    // cast throws and the error is shown.
                    Matrix m = ((MatrixTransform)zoomControl.RenderTransform).Matrix;

                    if (infinite == true)
                    {
                        m.Translate(dblOffsetX, dblOffsetY);
                    }
                    else
                    {
                        if (CanMove(dblOffsetX, dblOffsetY, m))
                        {
                            m.Translate(dblOffsetX, dblOffsetY);
                        }
                    }

                    zoomControl.RenderTransform = new MatrixTransform(m);
                    zoomControl.InvalidateMeasure();
                    // Updated even when CanMove refused the step, so a refused step is dropped
                    // rather than carried into the next move.
                    lastPoint = currentPoint;
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);

            try
            {
                // A mouse up with no matching down does nothing.
                if (isDown)
                {
                    isDown = false;
                    this.ReleaseMouseCapture();
                    Matrix m = ((MatrixTransform)zoomControl.RenderTransform).Matrix;

                    // DblScale is passed unchanged because a mouse drag only translates.
                    OnGestureCompleted(m, DblScale);
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
    }
}
