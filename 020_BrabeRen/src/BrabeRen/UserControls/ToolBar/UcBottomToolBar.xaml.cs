/*
 * Code-behind for a bottom toolbar that floats over a PowerPoint slide show. Its radio buttons
 * switch the shared designer (reached through ServiceRegistry) between move, pen, highlighter and
 * eraser modes, raise WritingModeChanged, and apply the same mode to the scratch pad when it is
 * open. Clicking the pencil again after it is already selected opens the pen-settings popup. Exit
 * checks every page for pen strokes and can ask whether to keep them. If kept, it exports them,
 * places each one on its slide in slide coordinates and saves, while a local socket service is
 * told to start and stop a wait animation.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Brasator.Controls.CustomButton;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.UI.MainWindows;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.Entity.Annotation;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.ExMessageBox.ViewModels;
using TalmeRen.Utilities;
using TalmeRen.WritingPaper.UserControls;
using BrasatorServiceLib.Common;
using BrasatorServiceLib.Sockets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using BrasatorLog;
using BrabeRen.QrCode;

namespace BrabeRen.UserControls.ToolBar
{
    /// <summary>
    /// UcBottomToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class UcBottomToolBar
    {
        #region 变量

        /// <summary>
        /// Default offsets of -5 (horizontal) and -12 (vertical) stay in place until PopupPlacement
        /// first moves the popup to a new mode.
        /// </summary>
        public static readonly DependencyProperty PopupHorizontalOffsetProperty = DependencyProperty.Register("PopupHorizontalOffset", typeof(double), typeof(UcBottomToolBar), new PropertyMetadata(-5d));

        public static readonly DependencyProperty PopupVerticalOffsetProperty = DependencyProperty.Register("PopupVerticalOffset", typeof(double), typeof(UcBottomToolBar), new PropertyMetadata(-12d));

        /// <summary>
        /// Stored as a bool, not a Visibility, with a default of false.
        /// </summary>
        public static readonly DependencyProperty BottomToolBarVisibilityProperty = DependencyProperty.Register("BottomToolBarVisibility", typeof(bool), typeof(UcBottomToolBar), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to 1.
        /// </summary>
        public static readonly DependencyProperty ScreenCountProperty = DependencyProperty.Register("ScreenCount", typeof(int), typeof(UcBottomToolBar), new PropertyMetadata(1));

        /// <summary>
        /// Counts qualifying releases on the pencil button since it was last unchecked. Only values
        /// 0, 1 and 2 occur, and reaching 2 opens the pen-settings popup.
        /// </summary>
        private int penClickCount;
        /// <summary>
        /// Set on press and cleared after release, so that a release counts only when the press
        /// began on the pencil button.
        /// </summary>
        private bool isPenSettingDown;
        /// <summary>
        /// Soft-pen counterparts of the two pencil fields; unchecking the soft pen resets the count
        /// to 0.
        /// </summary>
        private int softpenClickCount;
        private bool isSoftPenSettingDown;

        /// <summary>
        /// 写字模式改变
        /// </summary>
        public event Action<bool> WritingModeChanged;

        #endregion

        #region 属性


        //PopupUp的水平偏移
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

        //PopupUp的垂直偏移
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
        /// Requires the control to sit directly in a Canvas; otherwise the as-cast yields null and
        /// reading Height throws.
        /// </summary>
        public double ScreenHeight
        {
            get { return (this.Parent as Canvas).Height; }
        }

        public double ScreenWidth
        {
            get { return (this.Parent as Canvas).Width; }
        }

        private UniformGrid ToolBarUniformGrid => this.ucToolBarUniformGrid;

        //自定义工具栏的宽度
        private double CustomizedToolWidth
        {
            // The toolbar's custom-tool size follows the pencil button's declared size.
            get { return this.rdoPencil.Width; }
        }

        private ToolBarVM toolBarVM
        {
            get
            {
                // Resolved from ServiceRegistry on every access, so it always reflects the current
                // DocumentVM.
                return ServiceRegistry.DocumentVM.ToolBarVM;
            }
        }

        //自定义工具栏的高度
        private double CustomizedToolHeight
        {
            get { return this.rdoPencil.Height; }
        }

        //tool bar的可见性
        public bool BottomToolBarVisibility
        {
            get { return (bool)GetValue(BottomToolBarVisibilityProperty); }
            set { SetValue(BottomToolBarVisibilityProperty, value); }
        }

        //是否使用原笔
        public bool IsUsePen { get; set; }

        public int ScreenCount
        {
            get { return (int)GetValue(ScreenCountProperty); }
            set { SetValue(ScreenCountProperty, value); }
        }
        #endregion

        #region 构造函数
        public UcBottomToolBar()
        {
            this.InitializeComponent();
            // Starting at 1 means the first qualifying release on the pencil after load brings the
            // count to 2 and opens the settings popup immediately.
            penClickCount = 1;
            IsUsePen = false;
            // Positioning waits for Loaded because ActualWidth and ActualHeight are zero before
            // the first layout pass.
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var screen = Util.GetPPTScreen();
            // Centres the toolbar horizontally on the PowerPoint screen. For example, a screen at
            // X 1920 that is 1920 wide, with a 600-wide toolbar, gives (1920-600)*0.5+1920 = 2580.
            Canvas.SetLeft(this, (screen.Bounds.Width - this.ActualWidth) * 0.5 + screen.Bounds.X);
            // Places the bottom edge 10 units above the screen bottom. For example, a height of
            // 1080, Y of 0 and toolbar height of 60 give 1080-60-10 = 1010.
            Canvas.SetTop(this, screen.Bounds.Height + screen.Bounds.Y - this.ActualHeight - 10);
        }

        #endregion

        /// <summary>
        /// Switching to move mode hooks the gesture board so that swipes turn pages. The handlers
        /// are removed again on its ReleaseEvent. Checking Select again before a release keeps a
        /// single set of handlers.
        /// </summary>
        private void rdoSelect_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both the main window and the designer mode must exist; without them the mode
                // switch and the gesture hooks are skipped.
                if (ServiceRegistry.WinBase != null && ServiceRegistry.DesignerMode != null)
                {
                    ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.Move);
                    // Passing false tells listeners that writing mode has ended.
                    WritingModeChanged?.Invoke(false);
                    ServiceRegistry.DesignerMode.Gestureboard.ReleaseEvent -= Gestureboard_ReleaseEvent;
                    ServiceRegistry.DesignerMode.Gestureboard.NextEvent -= Gestureboard_NextEvent;
                    ServiceRegistry.DesignerMode.Gestureboard.PreviousEvent -= Gestureboard_PreviousEvent;
                    ServiceRegistry.DesignerMode.Gestureboard.ReleaseEvent += Gestureboard_ReleaseEvent;
                    ServiceRegistry.DesignerMode.Gestureboard.NextEvent += Gestureboard_NextEvent;
                    ServiceRegistry.DesignerMode.Gestureboard.PreviousEvent += Gestureboard_PreviousEvent;
                    // Keeps an open scratch pad in step with the toolbar's select mode.
                    var pad = ServiceRegistry.Get<ElementManager>().Get<UcScratchPaper>();
                    if (pad != null && pad.Opened)
                    {
                        pad.SelectMode();
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Removes itself together with the paging handlers, so swipes stop turning pages until
        /// Select is checked again.
        /// </summary>
        private void Gestureboard_ReleaseEvent()
        {
            ServiceRegistry.DesignerMode.Gestureboard.ReleaseEvent -= Gestureboard_ReleaseEvent;
            ServiceRegistry.DesignerMode.Gestureboard.NextEvent -= Gestureboard_NextEvent;
            ServiceRegistry.DesignerMode.Gestureboard.PreviousEvent -= Gestureboard_PreviousEvent;
        }

        /// <summary>
        /// Errors from the slide-show controller are shown in a dialog rather than passed back into
        /// the gesture board.
        /// </summary>
        private void Gestureboard_PreviousEvent()
        {
            try
            {
                App.PPTController.PreviousPage();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        private void Gestureboard_NextEvent()
        {
            try
            {
                App.PPTController.NextPage();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// The eraser counts as writing mode for listeners, but this handler does not change the
        /// designer's operation type.
        /// </summary>
        private void RdoEraser_OnChecked(object sender, RoutedEventArgs e)
        {
            WritingModeChanged?.Invoke(true);
        }

        private void EraserPage_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The value is truncated to int before the comparison, so 5.9 still counts as below
            // the threshold of 6. The tag switches between two prompt texts.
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
        /// Releasing the slider at 6 or above clears the screen, and ClearScreen then resets it
        /// to 0. A release below that only resets the slider.
        /// </summary>
        private void EraserPage_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if ((int)EraserPage.Value >= 6)
            {
                ClearScreen();
            }
            else
            {
                EraserPage.Value = 0;
            }
        }

        /// <summary>
        /// Touch counterpart of the mouse release above, with the same threshold of 6.
        /// </summary>
        private void EraserPage_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            if ((int)EraserPage.Value >= 6)
            {
                ClearScreen();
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
                // Ignores releases whose press did not start on this button.
                if (!isPenSettingDown) return;

                var rdo = sender as RadioButton;
                var rect = new Rect(0, 0, rdo.ActualWidth, rdo.ActualHeight);
                // The rectangle covers the button's own bounds, so a press that is dragged off the
                // button and released outside it is ignored.
                if (!rect.Contains(e.GetPosition(rdo))) return;

                // Count 0 becomes 1 with no popup, count 1 becomes 2 and opens the popup, and once
                // at 2 each later release toggles the popup.
                if (penClickCount < 2)
                {
                    penClickCount++;
                    if (penClickCount == 2)
                    {
                        PenSettingPopup.PlacementTarget = rdoPencil;
                        PenSettingPopup.IsOpen = true;
                    }
                }
                else if (penClickCount == 2)
                {
                    PenSettingPopup.PlacementTarget = rdoPencil;
                    PenSettingPopup.IsOpen = !PenSettingPopup.IsOpen;
                }
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                // Clears the pressed flag on every exit path, including the early returns.
                isPenSettingDown = false;
            }
        }

        private void rdoPencil_Unchecked(object sender, RoutedEventArgs e)
        {
            // Resetting to 0 makes the first release after the pencil is reselected only select
            // it; the popup appears on the following release.
            penClickCount = 0;
            PenSettingPopup.IsOpen = false;
        }

        /// <summary>
        /// Public so other code can apply pencil mode directly. IsUsePen chooses the plain DrawLine
        /// type over the classic line.
        /// </summary>
        public void rdoPencil_Checked(object sender, RoutedEventArgs e)
        {
            ServiceRegistry.WinBase?.DesignerMode?.SetOperationType(IsUsePen ? SWOperationType.DrawLine : SWOperationType.DrawClassicLine);

            WritingModeChanged?.Invoke(true);
            var pad = ServiceRegistry.Get<ElementManager>().Get<UcScratchPaper>();
            if (pad != null && pad.Opened)
            {
                // The scratch pad takes its pen size and colour from the shared ToolBarVM at the
                // moment of switching.
                pad.PencilMode(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize, ServiceRegistry.DocumentVM.ToolBarVM.PenColor);
            }
        }

        private void rdoSoftPen_Checked(object sender, RoutedEventArgs e)
        {
            // Like the pencil, but falls back to the highlight-line type when IsUsePen is false.
            ServiceRegistry.WinBase?.DesignerMode?.SetOperationType(IsUsePen ? SWOperationType.DrawLine : SWOperationType.DrawHightlightLine);

            WritingModeChanged?.Invoke(true);
            var pad = ServiceRegistry.Get<ElementManager>().Get<UcScratchPaper>();
            if (pad != null && pad.Opened)
            {
                // The soft pen uses the same size and colour settings as the pencil.
                pad.SoftPenMode(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize, ServiceRegistry.DocumentVM.ToolBarVM.PenColor);
            }
        }

        private void rdoSoftPen_Unchecked(object sender, RoutedEventArgs e)
        {
            softpenClickCount = 0;
            // The pencil and the soft pen share PenSettingPopup, so leaving either one closes it.
            PenSettingPopup.IsOpen = false;
        }

        private void rdoSoftPen_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!isSoftPenSettingDown) return;

                var rdo = sender as RadioButton;
                var rect = new Rect(0, 0, rdo.ActualWidth, rdo.ActualHeight);
                rect.Contains(e.GetPosition(rdo));
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                // Clears the soft-pen pressed flag on every exit path.
                isSoftPenSettingDown = false;
            }
        }

        private void rdoSoftPen_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            isSoftPenSettingDown = true;
        }

        #region Popup操作

        private void Popup_Opened(object sender, EventArgs e)
        {
            // Every opening requests Bottom placement. This changes the offsets only if the view
            // model records a different placement.
            PopupPlacement(PlacementMode.Bottom);
            ServiceRegistry.DocumentVM.ToolBarVM.ToolBarOpacitySetting(true);
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
        }

        #endregion

        #region 按钮事件

        private void btnExitSliderShow_Click(object sender, RoutedEventArgs e)
        {
            // Uses the default, so Exit asks the user before keeping any strokes.
            Exit();
        }

        private void btnScratchPaper_Click(object sender, RoutedEventArgs e)
        {
            toolBarVM.ScratchCommand.Execute();
        }

        private void btnOpenMagnifier_Click(object sender, RoutedEventArgs e)
        {
            toolBarVM.OpenPPTHelperMagnifierCommand.Execute(null);
        }

        #endregion
        /// <summary>
        /// Only sets IsChecked; the Checked handlers of the chosen button perform the actual mode
        /// change.
        /// </summary>
        public void SwitchPenAndSelectionMode(bool isPen)
        {
            if (isPen)
            {
                rdoPencil.IsChecked = true;
            }
            else
            {
                rdoSelect.IsChecked = true;
            }
        }

        public void Exit(bool needToShowQuestion = true)
        {
            // Becomes true only when the dialog is cancelled or dismissed, which keeps the window
            // open.
            var finished = false;
            var sep = "$xx$";
            // Records whether the start-animation message was sent, so that the finally block
            // sends the matching close message.
            var isAnimationSync = false;

            try
            {
                // Checking Select runs rdoSelect_Checked, which leaves drawing mode before the
                // strokes are gathered.
                rdoSelect.IsChecked = true;

                var isHaveExportAnnotationTags = false;
                // Stops scanning at the first page whose designer canvas holds any PenStrokeItem.
                foreach (var pageVM in ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM)
                {
                    if (pageVM.PageContent.DesignerCanvas.Children.OfType<PenStrokeItem>().Any())
                    {
                        isHaveExportAnnotationTags = true;
                        break;
                    }
                }

                if (isHaveExportAnnotationTags)
                {
                    // When needToShowQuestion is false, the dialog is skipped and the strokes are
                    // always kept.
                    if (needToShowQuestion)
                    {
                        // Divides the toolbar's canvas bounds by the DPI ratio before looking up
                        // its monitor. For example, a left of 1500 at ratio 1.5 becomes 1000.
                        var dpiRatio = ScreenHelper.GetDpiRatio();
                        var imgRect = new System.Drawing.Rectangle(
                                (int)((Canvas.GetLeft(this) / dpiRatio)),
                                (int)(Canvas.GetTop(this) / dpiRatio), (int)(this.ActualWidth / dpiRatio),
                                (int)(this.ActualHeight / dpiRatio));

                        var screen = System.Windows.Forms.Screen.FromRectangle(imgRect);
                        var messageResult = ExMessageBoxResult.None;
                        // With two screens, the dialog is given the bounds of the monitor that
                        // holds the toolbar.
                        if (ScreenHelper.Instance.IsDoubleScreen)
                        {
                            messageResult = ShowMessageBox.Show(ServiceRegistry.WinBase,
                                "是否要保留墨迹注释？",
                                App.PPTController.GetTitle(), ExMessageBoxButton.YesNo,
                                ExMessageBoxImage.Question, new Rect(screen.Bounds.X, screen.Bounds.Y, screen.Bounds.Width, screen.Bounds.Height));
                        }
                        else
                        {
                            messageResult = ShowMessageBox.Show(ServiceRegistry.WinBase, "是否要保留墨迹注释？",
                                App.PPTController.GetTitle(), ExMessageBoxButton.YesNo,
                                ExMessageBoxImage.Question);
                        }

                        if (messageResult == ExMessageBoxResult.No)
                        {
                            // Answering No exits without exporting. The window still closes in
                            // finally, because finished stays false.
                            App.PPTController.Exit();
                            return;
                        }

                        if (messageResult == ExMessageBoxResult.Cancel || messageResult == ExMessageBoxResult.None)
                        {
                            // Cancel or None leaves the slide show and the window open.
                            finished = true;
                            return;
                        }
                    }

                    var exportHelper = new ExportPenStrokeHelper();
                    // The slide-show window's bounds identify the screen it runs on, and Util
                    // supplies the related presenter-side screen.
                    var slideWindow = App.PPTController.GetActivePresentation().SlideShowWindow;
                    var ssRect = new System.Drawing.Rectangle((int)slideWindow.Left, (int)slideWindow.Top,
                        (int)slideWindow.Width, (int)slideWindow.Height);
                    var ssScreen = System.Windows.Forms.Screen.FromRectangle(ssRect);
                    var pptPreviousScreen = Util.GetPPTPreviousScreen(ssScreen);

                    List<AnnotationInfo> lstAnnotations = null;
                    if (ScreenHelper.Instance.IsDoubleScreen)
                    {
                        // In dual-screen mode the export receives both screens' bounds; otherwise
                        // it uses its own defaults.
                        lstAnnotations = exportHelper.Export(new System.Windows.Rect(ssScreen.Bounds.X, ssScreen.Bounds.Y, ssScreen.Bounds.Width, ssScreen.Bounds.Height), new System.Windows.Rect(pptPreviousScreen.Bounds.X, pptPreviousScreen.Bounds.Y, pptPreviousScreen.Bounds.Width, pptPreviousScreen.Bounds.Height));
                    }
                    else
                    {
                        lstAnnotations = exportHelper.Export();
                    }


                    var toolbarScreen = ServiceRegistry.DocumentVM.ToolBarVM.GetToolbarScreen();
                    if (lstAnnotations.Count > 0)
                    {
                        // The wait animation is requested only when the presentation has a
                        // non-empty saved path.
                        if (!string.IsNullOrEmpty(App.PPTController.GetActivePresentation().Path))
                        {
                            isAnimationSync = true;
                            // Fields are joined by sep in this order: command, helper port, then
                            // the toolbar screen's X, Y, width and height.
                            SentMsgToServiceApp(
                                $"02StartSavePPTWaitAnimation{sep}{App.PPTHelperPort}{sep}{toolbarScreen.X}{sep}{toolbarScreen.Y}{sep}{toolbarScreen.Width}{sep}{toolbarScreen.Height}");
                        }

                        // Each insertion also saves the presentation, so the strokes are stored
                        // one at a time.
                        foreach (var annotationInfo in lstAnnotations)
                        {
                            InsertAnnotation(annotationInfo);
                        }
                    }
                }

                // Reached after insertion, or directly when no page has strokes.
                App.PPTController.Exit();
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.ToString(), e);
            }
            finally
            {
                if (isAnimationSync)
                {
                    // Sent whenever the start message was sent, even if an insertion or the exit
                    // threw.
                    SentMsgToServiceApp($"02ClosePPTSlideAnimation{sep}{App.PPTHelperPort}");
                }

                if (!finished)
                {
                    // Closes the hosting window on every path except a cancelled or dismissed
                    // dialog.
                    Window.GetWindow(this)?.Close();
                }
            }
        }

        private void btnSharePPT_Click(object sender, RoutedEventArgs e)
        {
            // Applies the view model's opacity setting before showing the QR share.
            ServiceRegistry.DocumentVM.ToolBarVM.ToolBarOpacitySetting(true);
            var qrCodeHelper = new QrCodeHelper();
            qrCodeHelper.ShareQrCode();
        }

        private void ClearScreen()
        {
            try
            {
                // Selecting everything first lets DeleteCurrentSelection remove every item on the
                // current designer page in one call.
                ServiceRegistry.SelectionService.SelectAll();
                ServiceRegistry.DesignerPage.DeleteCurrentSelection();
                // Resets the slider, which also returns its tag prompt to the below-threshold
                // text.
                EraserPage.Value = 0;
                if (ServiceRegistry.SelectorView != null)
                {
                    ServiceRegistry.SelectorView.Close();
                    // The eraser-settings flag is cleared only when a selector view existed and
                    // was closed.
                    this.toolBarVM.IsShowEraserSettingView = false;
                }
                var pad = ServiceRegistry.Get<ElementManager>().Get<UcScratchPaper>();
                if (pad != null && pad.Opened)
                {
                    // Also wipes an open scratch pad.
                    pad.Clean();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        public void CloseAllPopup()
        {
            // Only the pen-settings popup is closed here.
            PenSettingPopup.IsOpen = false;
        }

        private void PopupPlacement(PlacementMode mode)
        {
            // The comparison with the mode stored in the view model means offsets change only when
            // the placement actually changes.
            if (this.toolBarVM.PopupPlacement != mode)
            {
                switch (mode)
                {
                    // Bottom and Top both shift 78 units left, and differ only in the sign of the
                    // vertical offset.
                    case PlacementMode.Bottom:
                        PopupHorizontalOffset = -78;
                        PopupVerticalOffset = 12;
                        break;
                    case PlacementMode.Right:
                        PopupHorizontalOffset = 12;
                        PopupVerticalOffset = -5;
                        break;
                    case PlacementMode.Left:
                        PopupHorizontalOffset = -12;
                        PopupVerticalOffset = -5;
                        break;
                    case PlacementMode.Top:
                        PopupHorizontalOffset = -78;
                        PopupVerticalOffset = -12;
                        break;
                }
                // Any other PlacementMode value is still recorded here, but leaves the offsets
                // unchanged.
                this.toolBarVM.PopupPlacement = mode;
            }
        }

        private void InsertAnnotation(AnnotationInfo model)
        {
            try
            {
                // Without an active presentation's page setup, the annotation is silently skipped.
                if (App.PPTController?.ActivePresentation?.PageSetup == null)
                {
                    return;
                }
                var width = App.PPTController.GetActivePresentation().PageSetup.SlideWidth;
                var height = App.PPTController.GetActivePresentation().PageSetup.SlideHeight;
                var screenWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
                var screenHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
                // Rescales stored coordinates by the ratio of the primary screen's height to 1080.
                // On a 1080-high screen, scale is 1.
                var scale = System.Windows.SystemParameters.PrimaryScreenHeight / 1080d;
                double ratio;
                double adjustedLeft;
                double adjustedTop;
                //如果等比之后的宽度不变，需要调整TOP
                if (width / height > screenWidth / screenHeight)
                {
                    ratio = screenWidth / width;
                    adjustedLeft = 0;
                    adjustedTop = (screenHeight - height * ratio) / 2;
                }
                else
                {
                    // Trace on a 1920x1080 screen with a 720x540 slide: ratio = 1080/540 = 2 and
                    // adjustedLeft = (1920-1440)/2 = 240.
                    ratio = screenHeight / height;
                    adjustedLeft = (screenWidth - width * ratio) / 2;
                    adjustedTop = 0;
                }
                // Continuing that trace, an X of 400 maps to (400-240)/2 = 80 in slide
                // coordinates, and sizes are divided by the same ratio.
                model.LocationX = ((model.LocationX * scale - adjustedLeft) / ratio).ToFloat();
                model.LocationY = ((model.LocationY * scale - adjustedTop) / ratio).ToFloat();
                model.ImageWidth = ((model.ImageWidth * scale) / ratio).ToFloat();
                model.ImageHeight = ((model.ImageHeight * scale) / ratio).ToFloat();
                // PageNum indexes PowerPoint's Slides collection, which is 1-based. The picture is
                // embedded in the document rather than linked to the file.
                App.PPTController.GetActivePresentation().Slides[model.PageNum].Shapes.AddPicture(model.FilePath, MsoTriState.msoFalse, MsoTriState.msoTrue, model.LocationX, model.LocationY,
                                           model.ImageWidth, model.ImageHeight);
                App.PPTController.GetActivePresentation().Save();
            }
            catch (Exception exc)
            {
                // Failures are logged rather than shown, so one failed annotation does not stop
                // the rest of Exit's loop.
                LogManager.WriteLog("BrabeRen", "UcBottomToolBar", "InsertAnnotation", exc.Message);
            }
        }

        private void SentMsgToServiceApp(string msg)
        {
            // Opens a new client to a fixed local endpoint for every message, without waiting for
            // a reply.
            var socketClient = new AsynchronousClient(IPAddress.Parse("127.0.0.1"), 9092);
            socketClient.Send(msg);
        }

        private void ucToolBar_TouchDown(object sender, TouchEventArgs e)
        {

        }

        private void ucToolBar_PreviewTouchMove(object sender, TouchEventArgs e)
        {

        }
    }
}
