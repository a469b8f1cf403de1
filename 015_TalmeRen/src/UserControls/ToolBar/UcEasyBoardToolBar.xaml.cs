/*
 * Code-behind for a whiteboard toolbar that turns eraser-slider gestures and pen radio-button
 * clicks into calls on the shared services reached through ServiceRegistry. Releasing the eraser
 * slider at 6 or above clears the page; releasing it lower snaps it back to 0. The pencil and
 * soft-pen buttons each set the designer's operation type when checked, and they share one
 * PenSettingPopup. Each button counts completed clicks: the click that brings its count to 2 opens
 * the popup, and later clicks toggle it. When the popup opens it sets its offsets through
 * PopupPlacement, and when it closes ClearMove resets the drag flags and releases mouse capture.
 */
using Brasator.Controls.CustomButton;
using BribeRex.Common;
using BribeRex.ViewModels.Core;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace TalmeRen.UserControls.ToolBar
{
    /// <summary>
    /// 交互式白板工具栏
    /// </summary>
    public partial class UcEasyBoardToolBar : UserControl
    {
        /// <summary>
        /// Horizontal offset for the settings popup, starting at -5 until PopupPlacement writes a
        /// value for a placement mode.
        /// </summary>
        public static readonly DependencyProperty PopupHorizontalOffsetProperty =
            DependencyProperty.Register("PopupHorizontalOffset", typeof(double), typeof(UcEasyBoardToolBar), new PropertyMetadata((double)(-5)));

        public double PopupHorizontalOffset
        {
            get
            {
                return (double)GetValue(PopupHorizontalOffsetProperty);
            }

            set
            {
                SetValue(PopupHorizontalOffsetProperty, value);
            }
        }

        /// <summary>
        /// Vertical offset for the settings popup, starting at -12 until PopupPlacement overwrites
        /// it.
        /// </summary>
        public static readonly DependencyProperty PopupVerticalOffsetProperty =
            DependencyProperty.Register("PopupVerticalOffset", typeof(double), typeof(UcEasyBoardToolBar), new PropertyMetadata(-12d));

        public double PopupVerticalOffset
        {
            get
            {
                return (double)GetValue(PopupVerticalOffsetProperty);
            }

            set
            {
                SetValue(PopupVerticalOffsetProperty, value);
            }
        }

        /// <summary>
        /// Looked up through ServiceRegistry on every access, so it always reflects the current
        /// document's toolbar view model.
        /// </summary>
        private ToolBarVM toolBarVM
        {
            get { return ServiceRegistry.DocumentVM.ToolBarVM; }
        }

        /// <summary>
        /// Bool flag that defaults to false; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty BottomToolBarVisibilityProperty = DependencyProperty.Register(
            "BottomToolBarVisibility", typeof(bool), typeof(UcEasyBoardToolBar), new PropertyMetadata(false));

        public bool BottomToolBarVisibility
        {

            get
            {
                return (bool)GetValue(BottomToolBarVisibilityProperty);
            }

            set
            {
                SetValue(BottomToolBarVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Completed pencil clicks, which open the popup on reaching 2. The constructor starts it
        /// at 1, so the first click on the pencil opens settings at once; unchecking resets it to
        /// 0, so after switching away it takes two clicks again.
        /// </summary>
        private int penClickCount;
        /// <summary>
        /// Set on press and cleared in the finally of the release handler, so only a release that
        /// follows a press on this button is counted.
        /// </summary>
        private bool isPenSettingDown;

        public int SoftpenClickCount
        {
            get { return softpenClickCount; }
            set { softpenClickCount = value; }
        }
        /// <summary>
        /// Starts at 0, so the soft pen needs two completed clicks before its settings popup
        /// appears.
        /// </summary>
        private int softpenClickCount;
        private bool isSoftPenSettingDown;

        private bool isStarted;
        private bool isMove;
        private Point startPoint;
        private Point lastPoint;
        public int CollapsedTooCount = 0;

        private System.Collections.Generic.Dictionary<int, ContentControl> DicCustomizedToolBar = new System.Collections.Generic.Dictionary<int, ContentControl>();

        public UcEasyBoardToolBar()
        {
            InitializeComponent();
            // The pencil counts as already clicked once, which fits the pencil being the tool that
            // starts out checked.
            penClickCount = 1;
        }

        private void ucToolBar_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 橡皮值进度条滑动事件，更换值提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EraserPage_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is truncated to an int, so 5.9 still counts as 5 and shows the
            // "slide right to clear" prompt rather than the "release" prompt.
            if ((int)EraserPage.Value >= 6)
            {
                EraserPage.Tag = "         松开       ";
            }
            else
            {
                EraserPage.Tag = "         右滑清屏";
            }

        }

        /// <summary>
        /// 橡皮清屏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EraserPage_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The same 6 threshold as the prompt: releasing at or above it clears the page, and
            // releasing below it returns the slider to 0 so a partial drag does nothing.
            if ((int)EraserPage.Value >= 6)
            {
                this.ClearScreen();
            }
            else
            {
                EraserPage.Value = 0;
            }

        }
        /// <summary>
        /// Touch version of the mouse-up handler, with the same threshold and reset.
        /// </summary>
        private void EraserPage_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            if ((int)EraserPage.Value >= 6)
            {
                this.ClearScreen();
            }
            else
            {
                EraserPage.Value = 0;
            }
        }

        private void rdoPencil_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            isPenSettingDown = true;
        }

        private void rdoPencil_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (isPenSettingDown == false)
                {
                    return;
                }
                RadioButton rdoPencil = sender as RadioButton;
                // Hit test in the button's own coordinates, so a press that is dragged off the
                // button and released outside is ignored.
                Rect rect = new Rect(0, 0, rdoPencil.ActualWidth, rdoPencil.ActualHeight);
                if (rect.Contains(e.GetPosition(rdoPencil)) == false)
                {
                    return;
                }
                // Trace from a fresh pencil: the count is 1, the first click raises it to 2 and
                // opens the popup, and later clicks take the else branch and toggle it. A count
                // above 2 matches neither branch and does nothing.
                if (penClickCount < 2)
                {
                    penClickCount++;
                    if (penClickCount == 2)
                    {
                        // The pencil and soft pen share one popup, so the anchor is set again
                        // before each open to place it under the button that was clicked.
                        PenSettingPopup.PlacementTarget = this.rdoPencil;
                        PenSettingPopup.IsOpen = true;
                    }

                }
                else
                {
                    if (penClickCount == 2)
                    {
                        PenSettingPopup.PlacementTarget = this.rdoPencil;
                        PenSettingPopup.IsOpen = !PenSettingPopup.IsOpen;
                    }
                }

            }
            catch (Exception ex)
            {
            }
            finally
            {
                isPenSettingDown = false;
            }
        }

        private void rdoPencil_Unchecked(object sender, RoutedEventArgs e)
        {


            // Resetting to 0 means the next time the pencil is checked, it takes two clicks to
            // open its settings.
            penClickCount = 0;
            // Closes the shared popup so settings for the previous tool do not stay open.
            PenSettingPopup.IsOpen = false;

        }

        private void rdoPencil_Checked(object sender, RoutedEventArgs e)
        {


            ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.Pen);

        }

        private void rdoSoftPen_Checked(object sender, RoutedEventArgs e)
        {
            ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.SoftPen);
            // Unlike the pencil, the soft pen also pushes the current pen size and colour to the
            // designer at once.
            ServiceRegistry.DesignerMode?.UpdateRenderAttributes(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize, ServiceRegistry.DocumentVM.ToolBarVM.PenColor);
        }

        private void rdoSoftPen_Unchecked(object sender, RoutedEventArgs e)
        {
            SoftpenClickCount = 0;
            PenSettingPopup.IsOpen = false;
        }

        private void rdoSoftPen_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (isSoftPenSettingDown == false)
                {
                    return;
                }
                RadioButton rdoSoftPen = sender as RadioButton;
                Rect rect = new Rect(0, 0, rdoSoftPen.ActualWidth, rdoSoftPen.ActualHeight);
                if (rect.Contains(e.GetPosition(rdoSoftPen)) == false)
                {
                    return;
                }
                // Same counting rule as the pencil, except the count starts at 0, so the first
                // click only raises it to 1 and the second opens the popup.
                if (SoftpenClickCount < 2)
                {
                    SoftpenClickCount++;
                    if (SoftpenClickCount == 2)
                    {
                        PenSettingPopup.PlacementTarget = this.rdoSoftPen;
                        PenSettingPopup.IsOpen = true;
                    }

                }
                else
                {
                    if (SoftpenClickCount == 2)
                    {
                        PenSettingPopup.PlacementTarget = this.rdoSoftPen;
                        PenSettingPopup.IsOpen = !PenSettingPopup.IsOpen;
                    }
                }

            }
            catch (Exception ex)
            {
            }
            finally
            {
                isSoftPenSettingDown = false;
            }
        }

        private void rdoSoftPen_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            isSoftPenSettingDown = true;
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            // Only Bottom placement is requested, so after the first opening PopupPlacement finds
            // the mode unchanged and leaves the offsets alone.
            PopupPlacement(PlacementMode.Bottom);
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            ClearMove();
        }

        /// <summary>
        /// 清除屏幕
        /// </summary>
        private void ClearScreen()
        {
            try
            {
                // Clearing works by selecting every item and then deleting the current selection,
                // so the select call must come first.
                ServiceRegistry.SelectionService.SelectAll();
                ServiceRegistry.DesignerPage.DeleteCurrentSelection();
                // Puts the slider back to its start so the next drag begins from 0.
                EraserPage.Value = 0;
                if (ServiceRegistry.SelectorView != null)
                {
                    ServiceRegistry.SelectorView.Close();
                    // Hides the eraser settings view only when a selector view was present and has
                    // just been closed.
                    toolBarVM.IsShowEraserSettingView = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure during clearing is reported in an error message box with the full
                // exception text, not rethrown.
                ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        public void CloseAllPopup()
        {
            PenSettingPopup.IsOpen = false;
        }

        private void PopupPlacement(PlacementMode mode)
        {
            // The last mode applied is stored on the view model, and offsets are written only when
            // the mode changes. For example, Bottom sets -78 horizontal and 12 vertical once, and
            // repeated Bottom requests skip the switch.
            if (toolBarVM.PopupPlacement != mode)
            {
                switch (mode)
                {
                    case PlacementMode.Bottom:
                        PopupHorizontalOffset = -78d;
                        PopupVerticalOffset = 12d;
                        break;

                    case PlacementMode.Right:
                        PopupHorizontalOffset = 12d;
                        PopupVerticalOffset = -5d;
                        break;

                    case PlacementMode.Left:
                        PopupHorizontalOffset = -12d;
                        PopupVerticalOffset = -5d;
                        break;

                    case PlacementMode.Top:
                        PopupHorizontalOffset = -78d;
                        PopupVerticalOffset = -12d;
                        break;
                }
                toolBarVM.PopupPlacement = mode;
            }

        }

        private void ClearMove()
        {
            // Resets the drag flags and releases any mouse capture this control holds, so a closed
            // popup leaves no pending drag.
            isStarted = false;
            isMove = false;
            ReleaseMouseCapture();

        }
        private void UpdateRenderAttributes(object sender, RoutedEventArgs e)
        {
            // Waits 0.1 s through TimeHelper before sending pen size and colour to the designer,
            // so it sends the values held on the view model at that moment rather than at the time
            // of the event.
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.1), () =>
            {
                ServiceRegistry.DesignerMode.UpdateRenderAttributes(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize, ServiceRegistry.DocumentVM.ToolBarVM.PenColor);
            });
        }

    }

}
