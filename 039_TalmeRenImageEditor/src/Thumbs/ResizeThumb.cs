/*
 * Resizes the clipping rectangle from one handle whose HorizontalAlignment and VerticalAlignment
 * name the edges it moves. On mouse enter it builds a cursor from a resize image and an angle made
 * of the image rotation plus one for the handle's position. DragStarted records the clip ratios as
 * old bounds, finds the parent Grid and captures the mouse. DragDelta moves the matching margins
 * while keeping the rectangle at least 80 wide and high, and DragCompleted reports old and new
 * bounds to the editor. Exceptions are shown through ShowMessageBox.ShowError.
 */
using TalmeRen.Entity.Cursors;
using TalmeRen.Entity.Elements;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TalmeRen.ImageEditor.Thumbs
{
    public class ResizeThumb : Thumb
    {
        private ClippingArea clippingArea = null;
        private Grid areaRoot = null;
        /// <summary>
        /// 裁剪改变前
        /// </summary>
        private Rect oldClipBounds;
        /// <summary>
        /// 裁剪改变后
        /// </summary>
        private Rect newClipBounds;
        /// <summary>
        /// 构造函数
        /// </summary>
        public ResizeThumb()
        {
            this.DragStarted += new DragStartedEventHandler(this.ResizeThumb_DragStarted);
            this.DragDelta += new DragDeltaEventHandler(this.ResizeThumb_DragDelta);
            this.DragCompleted += new DragCompletedEventHandler(this.ResizeThumb_DragCompleted);
            this.MouseEnter += new MouseEventHandler(this.ResizeThumb_MouseEnter);
        }

        private void ResizeThumb_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                this.clippingArea = this.DataContext as ClippingArea;
                if (this.clippingArea != null)
                {
                    double angle = 0;
                    angle = clippingArea.SwClippingImage.DblRotate;

                    // Image rotation plus handle angle, reduced by % 360; e.g. rotation 90 on a
                    // bottom-right handle gives 405 % 360 = 45.
                    angle += GetCurrentLocation();
                    angle %= 360;

                    // Loaded from the application's resources, then turned into a cursor together
                    // with the computed angle.
                    var bitmap = BitmapFrame.Create(new Uri("pack://application:,,,/Images/Cursors/resizecur.png"), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);

                    this.Cursor = BitmapCursor.CreateBmpCursor(ImageHelper.Instance.BitmapSourceToBitmap(bitmap, angle));
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// 当前位置
        /// </summary>
        /// <returns></returns>
        private double GetCurrentLocation()
        {
            // Corner pairs are tested before the single-edge cases, so a Top-Left handle gets 135
            // instead of the Top value 0. Top and bottom edges give 0 and left and right give 90.
            // Any other alignment keeps 0.
            var cursorLocation = 0.0;
            if (this.VerticalAlignment == VerticalAlignment.Top && this.HorizontalAlignment == HorizontalAlignment.Left)//左上角
            {
                cursorLocation = 135;
            }
            else if (this.VerticalAlignment == VerticalAlignment.Top && this.HorizontalAlignment == HorizontalAlignment.Right)//右上角
            {
                cursorLocation = 225;
            }
            else if (this.VerticalAlignment == VerticalAlignment.Bottom && this.HorizontalAlignment == HorizontalAlignment.Left)//左下角
            {
                cursorLocation = 45;
            }
            else if (this.VerticalAlignment == VerticalAlignment.Bottom && this.HorizontalAlignment == HorizontalAlignment.Right)//右下角
            {
                cursorLocation = 315;
            }
            else if (this.VerticalAlignment == VerticalAlignment.Top)//上方
            {
                cursorLocation = 0;
            }
            else if (this.VerticalAlignment == VerticalAlignment.Bottom)//下方
            {
                cursorLocation = 0;
            }
            else if (this.HorizontalAlignment == HorizontalAlignment.Left)//左边
            {
                cursorLocation = 90;
            }
            else if (this.HorizontalAlignment == HorizontalAlignment.Right)//右边
            {
                cursorLocation = 90;
            }

            return cursorLocation;
        }

        private void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                this.clippingArea = this.DataContext as ClippingArea;
                if (this.clippingArea != null)
                {
                    this.oldClipBounds = new Rect()
                    {
                        X = this.clippingArea.SwClippingImage.DblClipXRatio,
                        Y = this.clippingArea.SwClippingImage.DblClipYRatio,
                        Width = this.clippingArea.SwClippingImage.DblClipWidthRatio,
                        Height = this.clippingArea.SwClippingImage.DblClipHeightRatio
                    };
                    // Its Width and Height are the bounds used by DragDelta.
                    this.areaRoot = VisualTreeHelper.GetParent(this.clippingArea) as Grid;
                    this.CaptureMouse();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                if (this.clippingArea != null)
                {
                    // Smallest width and height allowed, in the same units as the Grid and the
                    // margins.
                    double MinWH = 80;
                    double aw = this.areaRoot.Width;
                    double ah = this.areaRoot.Height;
                    double l = this.clippingArea.Margin.Left;
                    double t = this.clippingArea.Margin.Top;
                    double r = this.clippingArea.Margin.Right;
                    double b = this.clippingArea.Margin.Bottom;
                    // A Left handle moves only the left margin, never below 0. If the width aw -
                    // (l + r) would fall under MinWH, l is set back so the width equals MinWH.
                    // E.g. aw 500, r 100, l 300, dragged +50: l becomes 350 and the width 50, so l
                    // is reset to 320, giving width 80.
                    if (this.HorizontalAlignment == HorizontalAlignment.Left)
                    {
                        l = Math.Max(l + e.HorizontalChange, 0);
                        if ((aw - (l + r)) < MinWH)
                        {
                            l = aw - r - MinWH;
                        }
                    }
                    else if (this.HorizontalAlignment == HorizontalAlignment.Right)
                    {
                        // Dragging right shrinks the right margin, so the change is subtracted;
                        // the same minimum-width rule then applies.
                        r = Math.Max(r - e.HorizontalChange, 0);
                        if ((aw - (l + r)) < MinWH)
                        {
                            r = aw - l - MinWH;
                        }
                    }
                    // Top and Bottom handles apply the same rules vertically; any other
                    // VerticalAlignment leaves top and bottom unchanged.
                    if (this.VerticalAlignment == VerticalAlignment.Top)
                    {
                        t = Math.Max(t + e.VerticalChange, 0);
                        if ((ah - (t + b)) < MinWH)
                        {
                            t = ah - b - MinWH;
                        }
                    }
                    else if (this.VerticalAlignment == VerticalAlignment.Bottom)
                    {
                        b = Math.Max(b - e.VerticalChange, 0);
                        if ((ah - (t + b)) < MinWH)
                        {
                            b = ah - t - MinWH;
                        }
                    }
                    // Only the Margin is rewritten here; Handled stops the routed DragDelta from
                    // reaching later handlers that do not ask for handled events.
                    this.clippingArea.Margin = new Thickness(l, t, r, b);
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        private void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                // No change is raised for a click without movement; capture is released either
                // way.
                if (e.HorizontalChange != 0 || e.VerticalChange != 0)
                {
                    if (this.clippingArea != null)
                    {
                        // Read at drag end and paired with oldClipBounds from DragStarted to
                        // describe the resize.
                        this.newClipBounds = new Rect()
                        {
                            X = this.clippingArea.SwClippingImage.DblClipXRatio,
                            Y = this.clippingArea.SwClippingImage.DblClipYRatio,
                            Width = this.clippingArea.SwClippingImage.DblClipWidthRatio,
                            Height = this.clippingArea.SwClippingImage.DblClipHeightRatio
                        };

                        // Same layout as the move handle: old bounds, new bounds, then
                        // SwClippingShape twice.
                        object[] oldAndNewObjects = new object[] {
                            this.oldClipBounds,
                            this.newClipBounds,
                            this.clippingArea.SwClippingImage.SwClippingShape,
                            this.clippingArea.SwClippingImage.SwClippingShape
                        };
                        this.clippingArea.Editor.OnClippingChanged(this.clippingArea.Editor, new CommonEventArgs(oldAndNewObjects, ""));
                    }
                }
                this.ReleaseMouseCapture();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }
    }
}
