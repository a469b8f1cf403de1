/*
 * Lets the user drag the clipping rectangle around its parent Grid by rewriting the ClippingArea's
 * Margin. DragStarted takes the ClippingArea from DataContext, records SwClippingImage's clip
 * ratios as the old bounds, finds the parent Grid and captures the mouse. DragDelta shifts the
 * margins inside the Grid and asks the editor to update the clipping area. DragCompleted reports
 * old and new bounds through OnClippingChanged, and each handler shows exceptions with
 * ShowMessageBox.ShowError instead of letting them escape.
 */
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TalmeRen.ImageEditor.Thumbs
{
    public class MoveThumb : Thumb
    {
        /// <summary>
        /// Set from DataContext on mouse enter and drag start; when DataContext is not a
        /// ClippingArea the drag handlers skip their work.
        /// </summary>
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
        public MoveThumb()
        {
            this.DragStarted += new DragStartedEventHandler(this.MoveThumb_DragStarted);
            this.DragDelta += new DragDeltaEventHandler(this.MoveThumb_DragDelta);
            this.DragCompleted += new DragCompletedEventHandler(this.MoveThumb_DragCompleted);
            this.MouseEnter += new MouseEventHandler(MoveThumb_MouseEnter);
        }

        private void MoveThumb_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                this.clippingArea = this.DataContext as ClippingArea;
                if (this.clippingArea != null)
                {
                    // The cursor is replaced only when this .cur file exists under the
                    // application's base directory; otherwise it stays as it was.
                    string path = AppDomain.CurrentDomain.BaseDirectory + "Images\\Cursors\\c_move.cur";
                    if (File.Exists(path))
                    {
                        this.Cursor = new Cursor(path);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        private void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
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
                    // The parent Grid's Width and Height bound the move in DragDelta.
                    this.areaRoot = VisualTreeHelper.GetParent(this.clippingArea) as Grid;
                    this.CaptureMouse();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                if (this.clippingArea != null)
                {
                    double l = this.clippingArea.Margin.Left;
                    double t = this.clippingArea.Margin.Top;
                    double r = this.clippingArea.Margin.Right;
                    double b = this.clippingArea.Margin.Bottom;
                    double width = this.clippingArea.ActualWidth;
                    double height = this.clippingArea.ActualHeight;
                    // Largest left and top margins that keep the whole rectangle inside the Grid.
                    double maxLeftValue = this.areaRoot.Width - width;
                    double maxTopValue = this.areaRoot.Height - height;
                    // Left and right margins change together, keeping the width. With Grid width
                    // 500, width 200, left 100, right 200, a move of +50 gives 150 and 150. A move
                    // of +250 gives 350, over the maximum 300, so left becomes 300 and right 0. At
                    // the left edge the right margin takes all the free space.
                    l = Math.Max(l + e.HorizontalChange, 0);
                    if (l == 0)
                    {
                        r = this.areaRoot.Width - width;
                    }
                    else if (l > maxLeftValue)
                    {
                        l = maxLeftValue;
                        r = 0;
                    }
                    else
                    {
                        r -= e.HorizontalChange;
                    }
                    // Top and bottom follow the same rule with VerticalChange and the Grid's
                    // height.
                    t = Math.Max(t + e.VerticalChange, 0);
                    if (t == 0)
                    {
                        b = this.areaRoot.Height - height;
                    }
                    else if (t > maxTopValue)
                    {
                        t = maxTopValue;
                        b = 0;
                    }
                    else
                    {
                        b -= e.VerticalChange;
                    }
                    this.clippingArea.Margin = new Thickness(l, t, r, b);
                    this.clippingArea.Editor.UpdateClippingArea();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        private void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                // A click without movement raises no change, but mouse capture is still released
                // below.
                if (e.HorizontalChange != 0 || e.VerticalChange != 0)
                {
                    if (this.clippingArea != null)
                    {
                        // Read after DragDelta's UpdateClippingArea calls; together with
                        // oldClipBounds from DragStarted these describe the move.
                        this.newClipBounds = new Rect()
                        {
                            X = this.clippingArea.SwClippingImage.DblClipXRatio,
                            Y = this.clippingArea.SwClippingImage.DblClipYRatio,
                            Width = this.clippingArea.SwClippingImage.DblClipWidthRatio,
                            Height = this.clippingArea.SwClippingImage.DblClipHeightRatio
                        };

                        // Layout: old bounds, new bounds, then SwClippingShape twice.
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
