/*
 * Runs a draggable bottom tool bar for the workbench. A mouse or touch press records a start point
 * through HandleMoveToolBar, PreviewMouseMove moves the bar inside its parent panel once the
 * pointer has travelled more than 5 units, and PreviewMouseUp lays the bar out as one vertical
 * column at the left or right edge or as one row elsewhere, then picks which side the popups open
 * on. User-chosen tool buttons are added and removed from an XML string held by CloudCenter, which
 * keeps DicCustomizedToolBar, the grid's children, ColumnsCount and Rows in step, and ToolBarVM
 * gets callbacks so its commands can rebuild or recenter the bar. The pen, eraser and select
 * buttons count clicks, so a second click on the tool that is already chosen opens its settings.
 * The pen type list, color picker and slide-to-clear eraser pass each choice on to ToolBarVM and
 * ServiceRegistry.DesignerMode.
 */
using Microsoft.Practices.Prism.Commands;
using Brasator.Controls.CustomButton;
using BribeRex;
using BribeRex.Common;
using BribeRex.Converters;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using TalmeRen.Cloud;
using TalmeRen.Common;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.FlashPlayer;
using TalmeRen.UI.ToolBar;
using TalmeRen.Utilities;
using TalmeRen.WritingPaper.UserControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml.Linq;

namespace TalmeRen.UserControls.ToolBar
{
    public partial class UcBottomToolBar
    {
        /// <summary>
        /// Counts releases on the pen button and stops at 2. The release that brings it to 2 opens
        /// MarkSettingPopup, and later releases toggle the popup. rdoPencil_Unchecked resets it to
        /// 0.
        /// </summary>
        private int penClickCount;
        /// <summary>
        /// Set on a press over the pen button and cleared in the finally of its release handler, so
        /// a release only counts when the press also began on that button.
        /// </summary>
        private bool isPenSettingDown;
        /// <summary>
        /// True from a press that HandleMoveToolBar accepts until ClearMove runs. Movement only
        /// drags the bar while this is set.
        /// </summary>
        private bool isStarted;
        /// <summary>
        /// Becomes true once a press has moved more than 5 units on either axis. From then on every
        /// move drags the bar, and PreviewMouseUp re-lays out the grid.
        /// </summary>
        private bool isMove;
        /// <summary>
        /// Position of the press in parent-panel coordinates. It is used only to test the 5-unit
        /// drag threshold.
        /// </summary>
        private Point startPoint;
        /// <summary>
        /// Pointer position at the previous drag step, in parent-panel coordinates. It turns each
        /// move into a relative offset.
        /// </summary>
        private Point lastPoint;
        /// <summary>
        /// Number of grid children that were collapsed when the bar loaded. It is subtracted from
        /// the child count to get the number of visible tools when rows or columns are recomputed.
        /// </summary>
        public int CollapsedTooCount;
        /// <summary>
        /// Same click-count scheme as penClickCount but starts at 0, so it takes two releases
        /// before the eraser settings view is shown.
        /// </summary>
        private int eraserClickCount;
        private bool isEraserDown;
        /// <summary>
        /// Same click-count scheme for the select button. It drives ToolBarVM.IsShowSelectorView.
        /// </summary>
        private int selClickCount;
        private bool isSelDown;

        #region Properties
        /// <summary>
        /// Usable height is the parent panel's Height less the number stored in its Tag. This is
        /// the bottom limit for dragging and centering.
        /// </summary>
        public double ScreenHeight => (Parent as Panel).Height - (Parent as Panel).Tag.ToDouble();

        public double ScreenWidth => (Parent as Panel).Width;
        private UniformGrid ToolBarUniformGrid => ucToolBarUniformGrid;

        private double CustomizedToolWidth => rdoPencil.Width;

        #region 工具栏、特殊工具栏

        private ToolBarVM toolBarVM => ServiceRegistry.DocumentVM.ToolBarVM;
        private double CustomizedToolHeight => rdoPencil.Height;
        /// <summary>
        /// Maps a teaching tool Id to the button built for it in the tool bar grid. Presence of a
        /// key is what marks a tool as shown on the bar.
        /// </summary>
        private Dictionary<int, ContentControl> DicCustomizedToolBar = new Dictionary<int, ContentControl>();

        #endregion

        #region 特殊工具栏弹出窗口

        /// <summary>
        /// 菜单栏
        /// </summary>
        private StackPanel StackPanelMore => splMore;
        /// <summary>
        /// 菜单栏自定义特殊工具区域数据
        /// </summary>
        private UniformGrid UniformGridChildToolPanel => uniformGridChildToolPanel;
        /// <summary>
        /// 菜单栏自定义特殊工具数据
        /// </summary>
        private TeachingToolBar UniformGridChildToolPanelDeta { get; set; }
        /// <summary>
        /// 菜单栏自定义特殊工具窗口
        /// </summary>
        public WinFigure WinChildToolPanel { get; set; }

        /// <summary>
        /// 仅对子控件为Grid的时有效
        /// </summary>
        public int ColumnsCount
        {
            // Defaults to 6. The code sets it to 1 while the bar is a vertical column and to the
            // visible tool count while it is a row, and CustomizedToolBarSetting checks for 1 to
            // tell which layout is active.
            get => (int)GetValue(ColumnsCountProperty);
            set => SetValue(ColumnsCountProperty, value);
        }
        /// <summary>
        /// 仅对子控件为Grid的时有效
        /// </summary>
        public static readonly DependencyProperty ColumnsCountProperty = DependencyProperty.Register("ColumnsCount", typeof(int), typeof(UcBottomToolBar), new PropertyMetadata(6));

        #endregion
        #endregion
        /// <summary>
        /// penClickCount starts at 1, not 0, so a single release on the pen button after load
        /// already opens its settings popup. After an uncheck it takes two releases.
        /// </summary>
        public UcBottomToolBar()
        {
            InitializeComponent();
            penClickCount = 1;
        }

        /// <summary>
        /// 设置工具条初始状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ucToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Outside Workbench startup mode nothing is wired: no handlers, no custom buttons and
            // no drag support.
            if (BribeRex.StartupManager.Instance.Mode != Enumerates.AppStartupMode.Workbench) return;
            // Both dictionaries must be filled before CustomizedToolBarSetting runs, because
            // GetCustomizedToolBar only accepts Ids already present in DicTeachingToolBar.
            toolBarVM.GetAllSubjectPicture();
            toolBarVM.GetTeachingToolBar();
            //自定义工具栏设置
            CustomizedToolBarSetting();

            //特殊工具栏设置
            foreach (var item in toolBarVM.DicTeachingToolBar.Where(a => DicCustomizedToolBar.Select(b => b.Key).Contains(a.Key)))
            {
                // Flags every teaching tool that now has a button on the bar as Custom.
                // MoreToolTitleSettng then hides headings whose tools are all on the bar, and
                // UpdateXml uses the flag to choose between add and remove.
                toolBarVM.DicTeachingToolBar[item.Key].Custom = true;
            }
            //字母菜单栏标题显示
            MoreToolTitleSettng();
            
            // These callbacks let ToolBarVM commands toggle a tool on the bar, reset the
            // customisation, recenter, and open a tool's child panel without holding a reference
            // to this control.
            toolBarVM.CustomizedToolBar = CustomizedToolBar;
            toolBarVM.ResetCustomizedToolBar = ResetCustomizedToolBar;
            toolBarVM.CustomizedToolBarWindow = CustomizedToolBarWindow;
            toolBarVM.OpenChildToolBarPanelCallback = OpenChildToolBarPanelExecuted;
            
            // Drag handlers are attached in code at load. Touch only starts a drag here; the moves
            // themselves come through the mouse preview events.
            PreviewMouseDown += UserControl_PreviewMouseDown;
            PreviewMouseMove += UserControl_PreviewMouseMove;
            PreviewMouseUp += UcTools_PreviewMouseUp;
            PreviewTouchDown += UcBottomToolBar_PreviewTouchDown;

            (Parent as Panel).SizeChanged += (obj, param) =>
            {
                // On every parent resize the bar is put back bottom-centred with its current
                // ActualWidth and ActualHeight. Any position the user dragged it to is lost.
                Canvas.SetTop(this, ScreenHeight - ActualHeight);
                Canvas.SetLeft(this, (ScreenWidth - ActualWidth) / 2);
            };

            // Counted only here at load. A tool collapsed or shown later is not reflected in
            // CollapsedTooCount.
            foreach (var item in ToolBarUniformGrid.Children)
            {
                if (((UIElement)item).Visibility == Visibility.Collapsed)
                {
                    CollapsedTooCount++;
                }
            }

            // Subscribed here so that changing the pen type list re-applies the operation type and
            // icons through rdoPencil_SelectionChanged.
            markTypeList.SelectionChanged += rdoPencil_SelectionChanged;
        }

        /// <summary>
        /// Touch presses go through the same HandleMoveToolBar as mouse presses, using the position
        /// relative to the parent panel.
        /// </summary>
        private void UcBottomToolBar_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            var point = e.GetTouchPoint((Parent as Panel)).Position;
            HandleMoveToolBar(point);
        }

        /// <summary>
        /// 字母菜单栏标题显示
        /// </summary>
        private void MoreToolTitleSettng()
        {
            // A TextBlock heading in splMore stays visible only while at least one teaching tool
            // with that HeadTitle is not already on the bar.
            foreach (var item in StackPanelMore.Children)
            {
                if (item is TextBlock)
                {
                    TextBlock tb = (TextBlock)item;
                    var query = toolBarVM.DicTeachingToolBar.Where(a => a.Value.HeadTitle == tb.Text.ToString() && !a.Value.Custom);

                    //获取标题对应的分割线
                    int index = StackPanelMore.Children.IndexOf(tb);
                    Line line = null;
                    // The separator line for a heading is expected two children after it. It is
                    // toggled with the heading only when that slot exists and holds a Line.
                    var lineIndex = index + 2;
                    if (StackPanelMore.Children.Count > lineIndex && StackPanelMore.Children[lineIndex] is Line)
                    {
                        line = (Line)StackPanelMore.Children[lineIndex];
                    }

                    // query is a lazy LINQ filter, so Count() scans DicTeachingToolBar on each
                    // check.
                    if (query.Count() > 0)
                    {
                        tb.Visibility = Visibility.Visible;
                        if (line != null)
                        {
                            line.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        tb.Visibility = Visibility.Collapsed;
                        if (line != null)
                        {
                            line.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A slider value of 6 or more means the slide has gone far enough, and the Tag text
        /// changes to tell the user to let go. ClearScreen applies the same threshold of 6.
        /// </summary>
        private void EraserPage_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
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
        /// Both mouse and touch release end the slide by calling ClearScreen, which either snaps
        /// the slider back or clears the page.
        /// </summary>
        private void EraserPage_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            ClearScreen();
        }

        private void EraserPage_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            ClearScreen();
        }

        /// <summary>
        /// Closing the more menu here keeps its popup from staying open over the pen settings.
        /// </summary>
        private void rdoPencil_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            isPenSettingDown = true;
            tbMore.IsChecked = false;
        }

        /// <summary>
        /// Opens or toggles MarkSettingPopup on release. For example, after an uncheck the count is
        /// 0: the first release (which checks the pen) makes it 1, the second makes it 2 and opens
        /// the popup, and every later release flips it. Any exception is swallowed.
        /// </summary>
        private void rdoPencil_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!isPenSettingDown) return;
                var radioButton = sender as RadioButton;
                Rect rect = new Rect(0, 0, radioButton.ActualWidth, radioButton.ActualHeight);
                //判断鼠标是否在rdoPencil区域内
                if (!rect.Contains(e.GetPosition(radioButton))) return;

                // A release outside the button's own bounds returns above, so dragging off the
                // button does not count as a click.
                if (penClickCount < 2)
                {
                    penClickCount++;
                    if (penClickCount == 2)
                    {
                        MarkSettingPopup.PlacementTarget = rdoPencil;
                        MarkSettingPopup.IsOpen = true;
                    }
                }
                else if (penClickCount == 2)
                {
                    MarkSettingPopup.PlacementTarget = rdoPencil;
                    MarkSettingPopup.IsOpen = !MarkSettingPopup.IsOpen;
                }
            }
            catch (Exception) {}
            finally { isPenSettingDown = false; }
        }

        /// <summary>
        /// Leaving the pen tool resets the count and closes the popup, so returning to it needs two
        /// releases again.
        /// </summary>
        private void rdoPencil_Unchecked(object sender, RoutedEventArgs e)
        {
            penClickCount = 0;
            MarkSettingPopup.IsOpen = false;
        }

        /// <summary>
        /// Re-applies the current pen type and refreshes the pen size. It then passes the size and
        /// color to the first CurtainPaper on the PageExtendPanel, if any, and to the flash player
        /// window tool when one exists.
        /// </summary>
        public void rdoPencil_Checked(object sender, RoutedEventArgs e)
        {
            rdoPencil_SelectionChanged(markTypeList, null);
            toolBarVM.NewBrushDblPenSize();
            //铺主元素大小随画笔大小变化
            var train = ServiceRegistry.Get<ElementManager>().Get<PageExtendPanel>().Children.OfType<CurtainPaper>().ToList();
            if (train != null && train.Any())
            {
                train.First().PencilMode(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize,ServiceRegistry.DocumentVM.ToolBarVM.PenColor);
            }

            //白板
            WinFlashPlayer.FlashPlayerViewModelData?.WondowsTool?.PencilMode(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize, ServiceRegistry.DocumentVM.ToolBarVM.PenColor);
        }

        /// <summary>
        /// 选择笔列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void rdoPencil_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Maps the selected pen type index to a designer operation type and swaps the pen
            // button's three images. After that it maps the index to a color list slot and applies
            // the matching pen data. Any Selector is accepted as sender, and the method is also
            // called with e null.
            if (sender is Selector)
            {
                var select = sender as Selector;
                switch (select.SelectedIndex)
                {
                    // Index -1 (nothing chosen) falls back to plain Mark mode.
                    case -1:
                        ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.Mark);
                        rdoPencil.MouseOverImage = Application.Current.Resources["drawingImage_sk_bottom_mark_nor"] as DrawingImage;
                        rdoPencil.CurrentImage = Application.Current.Resources["drawingImage_sk_bottom_mark_nor"] as DrawingImage;
                        rdoPencil.SelectImage = Application.Current.Resources["drawingImage_sk_bottom_mark_on"] as DrawingImage;
                        break;
                    case 0:
                        ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.ExtensionZhinengbi);
                        rdoPencil.MouseOverImage = Application.Current.Resources["drawingImage_icon_bi_nor"] as DrawingImage;
                        rdoPencil.CurrentImage = Application.Current.Resources["drawingImage_icon_bi_nor"] as DrawingImage;
                        rdoPencil.SelectImage = Application.Current.Resources["drawingImage_icon_bi_on"] as DrawingImage;
                        break;
                    case 1:
                        ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.FingerIdentification);
                        rdoPencil.MouseOverImage = Application.Current.Resources["drawingImage_zhinengbi_up"] as DrawingImage;
                        rdoPencil.CurrentImage = Application.Current.Resources["drawingImage_zhinengbi_up"] as DrawingImage;
                        rdoPencil.SelectImage = Application.Current.Resources["drawingImage_zhinengbi_down"] as DrawingImage;
                        break;
                    case 2:
                        ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.LebelMode);
                        rdoPencil.MouseOverImage = Application.Current.Resources["drawingImage_icon_jiguagnbi"] as DrawingImage;
                        rdoPencil.CurrentImage = Application.Current.Resources["drawingImage_icon_jiguagnbi"] as DrawingImage;
                        rdoPencil.SelectImage = Application.Current.Resources["drawingImage_icon_jiguagnbiy"] as DrawingImage;
                        break;
                    case 3:
                        ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.Highlight);
                        rdoPencil.MouseOverImage = Application.Current.Resources["drawingImage_icon_qianbi_"] as DrawingImage;
                        rdoPencil.CurrentImage = Application.Current.Resources["drawingImage_icon_qianbi_"] as DrawingImage;
                        rdoPencil.SelectImage = Application.Current.Resources["drawingImage_icon_qianbim"] as DrawingImage;
                        break;
                    case 4:
                        // The texture and object pen types only switch the operation type once
                        // their item list has a selection. The second switch below selects item 0
                        // when the list is empty.
                        if (listTextureSelection.SelectedIndex > -1)
                        {
                            ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.TextrueBrush);
                        }
                        rdoPencil.MouseOverImage = Application.Current.Resources["drawingImage_icon_wenlibi1"] as DrawingImage;
                        rdoPencil.CurrentImage = Application.Current.Resources["drawingImage_icon_wenlibi1"] as DrawingImage;
                        rdoPencil.SelectImage = Application.Current.Resources["drawingImage_icon_wenlibiy"] as DrawingImage;
                        break;
                    case 5:
                        if (listObjectSelection.SelectedIndex > -1)
                        {
                            ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.ObjectBrush);
                        }
                        rdoPencil.MouseOverImage = Application.Current.Resources["drawingImage_icon_duixiangbi1"] as DrawingImage;
                        rdoPencil.CurrentImage = Application.Current.Resources["drawingImage_icon_duixiangbi1"] as DrawingImage;
                        rdoPencil.SelectImage = Application.Current.Resources["drawingImage_icon_duixiangbiy"] as DrawingImage;
                        break;
                    case 6:
                        ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.Shadow);
                        rdoPencil.MouseOverImage = Application.Current.Resources["drawingImage_icon_caihongbi1"] as DrawingImage;
                        rdoPencil.CurrentImage = Application.Current.Resources["drawingImage_icon_caihongbi1"] as DrawingImage;
                        rdoPencil.SelectImage = Application.Current.Resources["drawingImage_icon_caihongbiy"] as DrawingImage;
                        break;
                    case 7:
                        ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.Scratch);
                        rdoPencil.MouseOverImage = Application.Current.Resources["drawingImage_icon_yinggbi1"] as DrawingImage;
                        rdoPencil.CurrentImage = Application.Current.Resources["drawingImage_icon_yinggbi1"] as DrawingImage;
                        rdoPencil.SelectImage = Application.Current.Resources["drawingImage_icon_yinggbiy"] as DrawingImage;
                        break;
                    case 8:
                        ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.GestureRecognition);
                        rdoPencil.MouseOverImage = Application.Current.Resources["drawingImage_shoushishibieup"] as DrawingImage;
                        rdoPencil.CurrentImage = Application.Current.Resources["drawingImage_shoushishibieup"] as DrawingImage;
                        rdoPencil.SelectImage = Application.Current.Resources["drawingImage_shoushishibiedown"] as DrawingImage;
                        break;
                    // Any other index resets the list to 0. For markTypeList, whose
                    // SelectionChanged calls this method, that re-enters the method with index 0.
                    default:
                        select.SelectedIndex = 0;
                        break;
                }
                //应用当前选中的笔
                int id = MarkListBoxIndexConvertersColorLostboxIndex.MarkIndexConvertersColorIndex(select.SelectedIndex);
                switch (id)
                {
                    case 0:
                        // DesignerMode is dereferenced without the null check used in the first
                        // switch.
                        ServiceRegistry.DesignerMode.UpdateRenderAttributes(ServiceRegistry.DocumentVM.ToolBarVM.DblPenSize, ServiceRegistry.DocumentVM.ToolBarVM.PenColor);
                        break;
                    case 1:
                        if (listTextureSelection.SelectedIndex == -1)
                            listTextureSelection.SelectedIndex = 0;
                        break;
                    case 2:
                        if (listObjectSelection.SelectedIndex == -1)
                            listObjectSelection.SelectedIndex = 0;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 工具条Popup打开后事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Popup_Opened(object sender, EventArgs e)
        {
            // Runs for each tool bar popup as it opens. It rebuilds the letter menu with
            // CloseAllPopup as its close callback, unchecks the ToggleButton owners of any other
            // open popups, and sets the popup offset for the current placement side.
            var popup = (Popup)sender;
            //popup功能扩展
            if (popup != null)
            {
                //设置字母菜单
                subSubjectTool.Initial(toolBarVM.DicTeachingToolBar, toolBarVM.DicSubjectPicture, CloseAllPopup);

                //设置Popup位置
                var placementTarget = popup.PlacementTarget as FrameworkElement;
                //关闭其他正在打开的popup,RadioButton特殊处理
                var otherPopups = PopupIsOpen().Where(a => a != popup);
                // A ToggleButton with the same Name as this popup's target is left checked, so the
                // button that opened the popup stays on.
                if (otherPopups.Any())
                {
                    foreach (var _popup in otherPopups)
                    {
                        if (_popup.PlacementTarget is ToggleButton)
                        {
                            var toggleButton = _popup.PlacementTarget as ToggleButton;
                            if (placementTarget.Name != toggleButton.Name)
                            {
                                toggleButton.IsChecked = false;
                            }
                        }
                    }
                }
                var child = popup.Child as FrameworkElement;
                if (placementTarget != null && child != null)
                {
                    // The bar's top-left corner in parent coordinates. If placement is Top and
                    // there is less room above the bar than the popup's height, placement is
                    // switched to Bottom and stays Bottom until the next drop.
                    var positon = TransformToAncestor(Parent as Panel).Transform(new Point(0, 0));
                    //弹块显示转变
                    if (toolBarVM.PopupPlacement == PlacementMode.Top && positon.Y <= child.ActualHeight)
                    {
                        toolBarVM.PopupPlacement = PlacementMode.Bottom;
                    }
                    switch (toolBarVM.PopupPlacement)
                    {
                        case PlacementMode.Bottom:
                        case PlacementMode.Top:
                            // Centres the popup under or over its target. For example, a target 60
                            // wide and a popup 300 wide give (-300 + 60) / 2 = -120.
                            popup.HorizontalOffset = (-child.Width + placementTarget.ActualWidth) / 2;
                            popup.VerticalOffset = -5;
                            break;
                        case PlacementMode.Left:
                            // Side placements get a small fixed gap of 2 units toward the bar,
                            // with the same 5-unit upward nudge.
                            popup.HorizontalOffset = -2;
                            popup.VerticalOffset = -5;
                            break;
                        case PlacementMode.Right:
                            popup.HorizontalOffset = 2;
                            popup.VerticalOffset = -5;
                            break;
                        default:
                            break;
                    }
                }
            };
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            // Closing a popup cancels any drag in progress and releases mouse capture.
            ClearMove();
        }

        private void BtnMoreChildToolPanelReturn_Click(object sender, RoutedEventArgs e)
        {
            // Switches the more panel back from the child tool view to the main tool list.
            brdMore.Visibility = Visibility.Visible;
            brdChildToolPanel.Visibility = Visibility.Collapsed;
        }

        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Presses from a stylus are ignored here, so pen input on the bar does not start a
            // drag through the mouse path.
            if (e.StylusDevice != null)
            {
                return;
            }

            // Coordinates are taken relative to the parent panel, the same space that
            // Canvas.SetLeft and Canvas.SetTop use for this bar.
            var point = e.GetPosition((Parent as Panel));
            HandleMoveToolBar(point);
        }

        private void UserControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Does nothing unless HandleMoveToolBar has set isStarted.
            Point bar = e.GetPosition(Parent as Panel);
            if (isStarted)
            {
                // A drag only begins after the pointer has moved more than 5 units on X or Y from
                // the press, so small jitters on a click still reach the buttons.
                if (isMove || Math.Abs(startPoint.X - bar.X) > 5 || Math.Abs(startPoint.Y - bar.Y) > 5)
                {
                    if (!isMove)
                    {
                        isMove = true;
                        // Mouse capture keeps move and up events coming to the bar even when the
                        // pointer leaves it during a fast drag.
                        CaptureMouse();
                    }

                    var canvasWidth = (ScreenWidth - ActualWidth);
                    // The new left edge is the old left edge plus the pointer's step. For example,
                    // left 100, lastPoint.X 150 and pointer X 170 give 170 - (150 - 100) = 120.
                    // The result is clamped to 0 and ScreenWidth - ActualWidth.
                    var moveX = bar.X - (lastPoint.X - Canvas.GetLeft(this));
                    if (moveX < 0)
                    {
                        Canvas.SetLeft(this, 0);
                    }
                    else if (moveX > canvasWidth)
                    {
                        Canvas.SetLeft(this, canvasWidth);
                    }
                    else
                    {
                        Canvas.SetLeft(this, moveX);
                    }

                    var maxTop = ScreenHeight - ActualHeight;
                    var moveY = bar.Y - (lastPoint.Y - Canvas.GetTop(this));
                    // Above the top the bar is pinned to 0 only when maxTop is positive. If the
                    // bar is taller than the usable height it keeps its previous top.
                    if (moveY < 0)
                    {
                        if (maxTop > 0)
                        {
                            Canvas.SetTop(this, 0);
                        }
                    }
                    else if (moveY > maxTop)
                    {
                        Canvas.SetTop(this, maxTop);
                    }
                    else
                    {
                        Canvas.SetTop(this, moveY);
                    }
                    // Updated only while dragging, so each step moves the bar by the pointer's
                    // change since the last step.
                    lastPoint = bar;
                }
            }
        }

        private void UcTools_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a real drag re-lays out the bar. A plain click just resets state through
            // ClearMove.
            if (isMove)
            {
                double canvasWidth = (ScreenWidth - ActualWidth);
                Point postion = TransformToAncestor(Parent as Panel).Transform(new Point(0, 0));

                // Number of visible tools, for example 10 children with 2 collapsed give 8. It
                // becomes the row count of a vertical bar or the column count of a horizontal one.
                int newRows = ToolBarUniformGrid.Children.Count - CollapsedTooCount;
                //重新对位置布局
                if (postion.X <= 0 || postion.X >= canvasWidth)
                {
                    // Dropped on the left or right edge: the bar turns into one column of newRows
                    // cells. This happens only if it is not already in that layout.
                    if (ToolBarUniformGrid.Rows != newRows)
                    {
                        ToolBarUniformGrid.Rows = newRows;
                        ColumnsCount = 1;
                        if (postion.X >= canvasWidth)
                        {
                            // On the right edge the bar is moved so that a single tool's width
                            // fits against the right side.
                            Canvas.SetLeft(this, ScreenWidth - CustomizedToolWidth);
                        }

                        // ActualHeight still holds the one-row height before the next layout pass,
                        // so Rows times it estimates the column's height. If the drop point is
                        // lower than that allows, the bar is pulled up.
                        var maxTop = ScreenHeight - ToolBarUniformGrid.Rows * ActualHeight;
                        if (postion.Y >= maxTop)
                        {
                            Canvas.SetTop(this, maxTop);
                        }
                    }
                    if (postion.X >= canvasWidth)
                    {
                        // Popups open away from the edge: leftward when the bar is on the right
                        // edge and rightward when it is on the left.
                        toolBarVM.PopupPlacement = PlacementMode.Left;
                    }
                    if (postion.X <= 0)
                    {
                        toolBarVM.PopupPlacement = PlacementMode.Right;
                    }
                }
                else
                {
                    // Away from the side edges, popups open below when the bar is at the top and
                    // above otherwise.
                    if (postion.Y <= 0)
                    {
                        toolBarVM.PopupPlacement = PlacementMode.Bottom;
                    }
                    else
                    {
                        toolBarVM.PopupPlacement = PlacementMode.Top;
                    }

                    // Rows still has the column layout's value here, so Rows times ActualWidth
                    // estimates the row's width. If the bar would overflow the right side it is
                    // pulled in.
                    if (postion.X >= ScreenWidth - ToolBarUniformGrid.Rows * ActualWidth)
                    {
                        Canvas.SetLeft(this, ScreenWidth - ToolBarUniformGrid.Rows * ActualWidth);
                    }
                    // Turns a column back into a single row of newRows columns.
                    if (ToolBarUniformGrid.Rows != 1)
                    {
                        ColumnsCount = newRows;
                        ToolBarUniformGrid.Rows = 1;
                    }
                }
            }
            // Runs for every release, moved or not, to end the press.
            ClearMove();
        }

        /// <summary>
        /// 移除当前对象
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjectDeleteButtonClicked(object sender, RoutedEventArgs e)
        {
            // Deletes a user image pen item: it is removed from the texture or object list for the
            // current pen type, that list falls back to item 0, and the view-model refreshes its
            // data.
            if (sender is FrameworkElement && (sender as FrameworkElement).DataContext is ImagePenToolBarBase)
            {
                ImagePenToolBarBase toolBar = (sender as FrameworkElement).DataContext as ImagePenToolBarBase;
                // The same index-to-id mapping as rdoPencil_SelectionChanged: 1 is the texture
                // list and 2 is the object list.
                switch (MarkListBoxIndexConvertersColorLostboxIndex.MarkIndexConvertersColorIndex(markTypeList.SelectedIndex))
                {
                    case 1:
                        if (toolBarVM.TextureSelectionItems.Contains(toolBar))
                        {
                            toolBarVM.TextureSelectionItems.Remove(toolBar);
                            listTextureSelection.SelectedIndex = 0;
                            toolBarVM.CheckedTextureData();
                        }

                        break;
                    case 2:
                        if (toolBarVM.ObjectSelectionItems.Contains(toolBar))
                        {
                            toolBarVM.ObjectSelectionItems.Remove(toolBar);
                            listObjectSelection.SelectedIndex = 0;
                            toolBarVM.CheckedObjectData();
                        }

                        break;
                    default:
                        break;
                }
                // The image file is deleted whenever it exists, even when the item was not found
                // in either list.
                if (File.Exists(toolBar.ImagePath))
                {
                    File.Delete(toolBar.ImagePath);
                }
            }
        }

        /// <summary>
        /// 选择笔粗细（序号0-3）
        /// </summary>
        private void listSelectPenSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected index itself is passed as the size argument to the command.
            toolBarVM.ChangedPenSizeBySizeCommand.Execute(listSelectPenSize.SelectedIndex);
        }

        private void listTextureSelection_Loaded(object sender, RoutedEventArgs e)
        {
            toolBarVM.LoadedTextureSelectionCommand.Execute();
        }

        private void listTextureSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            toolBarVM.ChangedTextureSelectionCommand.Execute();
        }

        private void listObjectSelection_Loaded(object sender, RoutedEventArgs e)
        {
            toolBarVM.LoadedObjectSelectionCommand.Execute();
        }

        private void listObjectSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            toolBarVM.ChangedObjectSelectionCommand.Execute();
        }

        #region 功能页面UI操作

        /// <summary>
        /// 入场标记类型列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AdmissionMarkType_Click(object sender, RoutedEventArgs e)
        {
            // Width 256 is taken to mean the list is open, so the close storyboard runs. Any other
            // width runs the open one. A missing storyboard resource does nothing.
            if (canvasAdmissionMarkTypeList.Width == 256)
            {
                var storyboard = (Resources["AdmissionMarkTypeListClose"] as Storyboard);
                storyboard?.Begin();
            }
            else
            {
                var storyboard = (Resources["AdmissionMarkTypeListOpen"] as Storyboard);
                storyboard?.Begin();
            }
        }

        private void CanvasImage_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging with the left button held samples a new color at each move.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                UpdateColor();
            }
        }

        private void CanvasImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            UpdateColor();
        }

        private void canvasImage_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void ToWindiws_Click(object sender, RoutedEventArgs e)
        {
            // Only one detached child tool window exists at a time. Its Closed handler clears
            // WinChildToolPanel so a new one can be opened.
            if (WinChildToolPanel == null)
            {
                CloseAllPopup();
                BtnMoreChildToolPanelReturn_Click(null, null);
                // Uses UniformGridChildToolPanelDeta, which OpenChildToolBarPanelExecuted stores,
                // so that method must have run first.
                WinChildToolPanel = new WinFigure { Owner = ServiceRegistry.WinBase };
                //窗口显示数据
                if (UniformGridChildToolPanelDeta.Id != WinChildToolPanel.UniformGridChildToolPanel.Tag.ToInt32())
                {
                    //清空原有元素
                    WinChildToolPanel.UniformGridChildToolPanel.Children.Clear();
                    // The tool with Id 1 gets a 7-column grid and the in-bar child panel border is
                    // widened to 546.
                    if (UniformGridChildToolPanelDeta.Id == 1)
                    {
                        WinChildToolPanel.UniformGridChildToolPanel.Columns = 7;
                        brdChildToolPanel.Width = 546;
                    }
                    // One styled Button per child tool, with its command set from the tool data
                    // through ToolBarCommandConverter.
                    foreach (var dic in UniformGridChildToolPanelDeta.DicChildToolBar)
                    {
                        Button bt = new Button();
                        Style style = (Style)this.TryFindResource("ButtonChildToolStyle");
                        bt.Style = style;
                        bt.DataContext = dic.Value;
                        TalmeRen.Converters.ToolBarCommandConverter.SetCommand(bt);
                        WinChildToolPanel.UniformGridChildToolPanel.Children.Add(bt);
                    }
                    //设置标题
                    WinChildToolPanel.tbkCustomizedChildToolPanel.Text = UniformGridChildToolPanelDeta.Title;
                    WinChildToolPanel.UniformGridChildToolPanel.Tag = UniformGridChildToolPanelDeta.Id;
                }
                WinChildToolPanel.brdChildToolPanel.Visibility = Visibility.Visible;
                //是否自定义按钮进入窗口显示
                if (DicCustomizedToolBar.ContainsKey(UniformGridChildToolPanelDeta.Id))
                {
                    WinChildToolPanel.brdChildToolPanel.Visibility = Visibility.Visible;
                    WinChildToolPanel.grdCustomizedChildToolPanel.Visibility = Visibility.Visible;
                    WinChildToolPanel.grdMoreChildToolPanel.Visibility = Visibility.Collapsed;
                }
                // Clearing the field on close lets ToWindiws_Click and
                // OpenChildToolBarPanelExecuted act again.
                WinChildToolPanel.Closed += (_s, _e) => WinChildToolPanel = null;
                WinChildToolPanel.Show();
            }
        }
        #endregion

        /// <summary>
        /// 处理拖动工具条
        /// </summary>
        /// <param name="point"></param>
        private void HandleMoveToolBar(Point point)
        {
            //关闭批注菜单栏
            ServiceRegistry.Get<ElementManager>().Get<UcTeachingMenu>().CloseMenuPopup();
            // Starting a press on the bar closes the teaching menu popup and ends any geometry
            // circle being drawn, even when no drag follows.
            ServiceRegistry.DesignerMode.CheckToEndDrawGeometryCircle();
            // No drag starts while any tool bar popup is open.
            if (PopupIsOpen().Count > 0) return;
            // Both points start at the press position, so the first move step is measured from
            // there.
            startPoint = point;
            lastPoint = point;
            isStarted = true;
        }
        /// <summary>
        /// 切换笔输入和选择模式
        /// </summary>
        public void SwitchPenAndSelectionMode(bool isPen)
        {
            // Only sets a view-model flag. Whatever happens when pen or selection mode is checked
            // is left to bindings on those properties.
            if (isPen)
            {
                toolBarVM.IsCheckedPenMode = true;
            }
            else
            {
                toolBarVM.IsCheckedSelector = true;
            }
        }

        /// <summary>
        /// 清屏功能
        /// </summary>
        private void ClearScreen()
        {
            try
            {
                // Below the threshold of 6 the slide did not go far enough. The slider just snaps
                // back and nothing is cleared.
                if (EraserPage.Value < 6) EraserPage.Value = 0;
                else
                {
                    ServiceRegistry.SelectionService.ClearSelection();
                    // Outside teaching mode every designer item is selected. In teaching mode,
                    // locked items, items hidden in teaching and animation-hidden items are left
                    // out and survive the clear.
                    ServiceRegistry.Selection.AddRange(ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().Where(o =>
                        (!o.SwElement.IsLock || !StartupManager.Instance.IsTeaching)
                        && (!o.IsHiddenInTeaching || !StartupManager.Instance.IsTeaching)
                        && (!o.IsAnimationHidden || !StartupManager.Instance.IsTeaching)));

                    // Items are marked selected before DeleteCurrentSelection, which removes the
                    // current selection.
                    ServiceRegistry.Selection.ForEach(item => { item.IsSelected = true; });

                    ServiceRegistry.DesignerPage.DeleteCurrentSelection();

                    // Resetting the slider also returns its Tag text through
                    // EraserPage_ValueChanged.
                    EraserPage.Value = 0;
                    //关闭橡皮擦二级工具条
                    if (ServiceRegistry.SelectorView != null)
                    {
                        ServiceRegistry.SelectorView.Close();
                        toolBarVM.IsShowEraserSettingView = false;
                    }
                    // After clearing, the designer goes back to pen mode and the secondary board
                    // images are cleared. Any exception is shown in an error box.
                    ServiceRegistry.DesignerMode?.SwitchToPenMode();//切换回画笔模式
                    //清白板图片
                    ServiceRegistry.WinBase.MinorClearScreen();//清除白板图片
                }
            }
            catch (Exception ex)
            { ShowMessageBox.ShowError(ex.ToString(), ex); }
        }

        /// <summary>
        /// 关闭所有Popup
        /// </summary>
        public void CloseAllPopup()
        {
            // Closes every popup this bar owns and hides the eraser settings view. Popup_Opened
            // passes it to the letter menu as its close callback.
            MarkSettingPopup.IsOpen = false;
            tbMore.IsChecked = false;
            ChildToolPanelPopup.IsOpen = false;
            toolBarVM.IsShowEraserSettingView = false;
        }

        public void SelectedPen()
        {
            toolBarVM.IsCheckedPenMode = true;
        }

        private Dictionary<int, TeachingCustomizedToolBar> GetCustomizedToolBar()
        {
            Dictionary<int, TeachingCustomizedToolBar> dic = new Dictionary<int, TeachingCustomizedToolBar>();
            try
            {
                // The customised tool list lives as an XML string on the current subject's tool
                // bar settings held by CloudCenter.
                XDocument doc = XmlHelper.Instance.LoadXml(CloudCenter.Instance.CurrentSubjectToolBar.StrTeachingTool);
                if (doc != null)
                {
                    //获取节点
                    var customizedToolBar = XmlHelper.Instance.ReadXDocument(doc, "TeachingCustomizedToolBar").Elements("ToolBar");
                    // Each ToolBar element under TeachingCustomizedToolBar names one tool by Id,
                    // with an OrderIndex.
                    foreach (var node in customizedToolBar)
                    {
                        TeachingCustomizedToolBar customized = new TeachingCustomizedToolBar();
                        // ToInt32 turns the Id text into a number, and that number must match a
                        // key in DicTeachingToolBar.
                        customized.Id = XmlHelper.Instance.XElementToString(node, "Id").ToInt32();

                        // Ids with no matching teaching tool are skipped. Display, command and
                        // child data are copied from the teaching tool, and only OrderIndex comes
                        // from the XML.
                        if (toolBarVM.DicTeachingToolBar.ContainsKey(customized.Id))
                        {
                            TeachingToolBar newToolBar = toolBarVM.DicTeachingToolBar[customized.Id];
                            customized.Title = newToolBar.Title;
                            customized.GadgetType = newToolBar.GadgetType;
                            customized.Icon = newToolBar.Icon;
                            customized.CurrentImage = newToolBar.CurrentImage;
                            customized.MouseOverImage = newToolBar.MouseOverImage;
                            customized.PressedImage = newToolBar.PressedImage;
                            customized.DisableImage = newToolBar.DisableImage;
                            customized.ObjParameter = newToolBar.ObjParameter;
                            customized.Command = newToolBar.Command;
                            customized.IsRadio = newToolBar.IsRadio;
                            customized.Custom = newToolBar.Custom;
                            customized.DicChildToolBar = newToolBar.DicChildToolBar;
                            customized.ControlType = newToolBar.ControlType;

                            customized.OrderIndex = XmlHelper.Instance.XElementToString(node, "OrderIndex").ToInt32();
                            customized.StrSubjectName = newToolBar.StrSubjectName;

                            // A repeated Id overwrites the earlier entry, so the last element
                            // wins.
                            if (dic.ContainsKey(customized.Id))
                            {
                                dic[customized.Id] = customized;
                            }
                            else
                            {
                                dic.Add(customized.Id, customized);
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { ShowMessageBox.ShowError(ex.ToString(), ex); }
            // On a parse or read error, the entries built so far are returned after the error box.
            return dic;
        }

        private void CustomizedToolBarSetting()
        {
            // Brings the bar's buttons in line with the stored list: Ids in the list but without a
            // button are added, and buttons whose Id is no longer listed are removed.
            Dictionary<int, TeachingCustomizedToolBar> dic = GetCustomizedToolBar();
            // Start from the current size and add each new button's size, to test later whether
            // the grown bar would run past the screen.
            double width = this.ActualWidth;
            double height = this.ActualHeight;

            // Lazy query, but it enumerates dic, so adding to DicCustomizedToolBar inside the loop
            // does not disturb it. count is taken before the loop.
            var query = dic.Where(a => !DicCustomizedToolBar.Select(b => b.Key).Contains(a.Key));
            var count = query.Count();
            if (query.Any())
            {
                //移除线条
                var line = ToolBarUniformGrid.Children[ToolBarUniformGrid.Children.Count - 1];
                // The last grid child is taken out so the new buttons go before it, and it is
                // added back afterwards so it stays last. It is cast to ToggleButton below.
                ToolBarUniformGrid.Children.RemoveAt(ToolBarUniformGrid.Children.Count - 1);

                foreach (var item in query)
                {
                    // The ControlType text picks the control and style. An unrecognised type
                    // leaves a plain ContentControl with no style or data.
                    ContentControl buttonCustomized = new ContentControl();
                    //控件选择
                    switch (item.Value.ControlType)
                    {
                        case "Button":
                            buttonCustomized = new ImageButton { Style = (Style)this.TryFindResource("ButtonToolStyle"), DataContext = item.Value };
                            break;
                        case "ImageButton":
                            buttonCustomized = new ImageButton { Style = (Style)this.TryFindResource("CustomizedImageButtonStyle"), DataContext = item.Value };
                            break;
                        case "ToggleButton":
                            buttonCustomized = new ToggleButton { Style = (Style)this.TryFindResource("CustomizedToggleButtonStyle"), DataContext = item.Value };
                            break;
                        case "ImageRadioButton":
                            buttonCustomized = new ImageRadioButton { Style = (Style)this.TryFindResource("CustomizedImageRadioButton"), DataContext = item.Value };
                            break;
                        default:
                            break;
                    }
                    // Commands are only attached when the created control derives from ButtonBase.
                    if (buttonCustomized is ButtonBase)
                    {
                        TalmeRen.Converters.ToolBarCommandConverter.SetCommand((ButtonBase)buttonCustomized);
                    }
                    // Undo and redo follow ToolBarVM's UndoState and RedoState. Camera and easy
                    // board are enabled only while DocumentVM reports a loaded document.
                    Binding binding = new Binding();
                    //绑定可用属性
                    switch (item.Value.Command)
                    {
                        case "UndoCommand":
                            binding.Source = toolBarVM;
                            binding.Path = new PropertyPath("UndoState");
                            BindingOperations.SetBinding(buttonCustomized, IsEnabledProperty, binding);
                            break;
                        case "RedoCommand":
                            binding.Source = toolBarVM;
                            binding.Path = new PropertyPath("RedoState");
                            BindingOperations.SetBinding(buttonCustomized, IsEnabledProperty, binding);
                            break;
                        case "OpenCameraCommand":
                        case "ShowEasyBoardCommand":
                            binding.Source = ServiceRegistry.DocumentVM;
                            binding.Path = new PropertyPath("IsDocumentLoaded");
                            BindingOperations.SetBinding(buttonCustomized, IsEnabledProperty, binding);
                            break;
                        default:
                            break;
                    }
                    // The grid child and the dictionary entry are added together. The removal loop
                    // below relies on the two staying paired.
                    ToolBarUniformGrid.Children.Add(buttonCustomized);
                    DicCustomizedToolBar.Add(item.Key, buttonCustomized);

                    width += buttonCustomized.Width;
                    height += buttonCustomized.Height;
                }
                //盛放线条
                var toggleButton = (ToggleButton)line;
                ToolBarUniformGrid.Children.Add(line);

                // With one column the bar is vertical, so new buttons add rows; otherwise they add
                // columns. If the grown bar would pass the bottom or right edge, it is moved back
                // by its size plus the last child's size.
                if (ColumnsCount == 1)
                {
                    // Rows grows by the number of buttons added, keeping one button per row.
                    ToolBarUniformGrid.Rows += count;
                    //超过屏幕的下方
                    if (height + Canvas.GetTop(this) >= ScreenHeight)
                    {
                        //放置不超过底部
                        Canvas.SetTop(this, ScreenHeight - ActualHeight - toggleButton.ActualHeight);
                    }
                }
                else
                {
                    // The horizontal bar widens by one column per added button.
                    ColumnsCount += count;
                    //超过屏幕的右方
                    if (width + Canvas.GetLeft(this) >= ScreenWidth)
                    {
                        //放置不超过右侧
                        Canvas.SetLeft(this, ScreenWidth - ActualWidth - toggleButton.ActualWidth);
                    }
                }
            }

            //查找需要移除的控件
            var find = DicCustomizedToolBar.Where(a => !dic.Select(b => b.Key).Contains(a.Key));

            // Keys are copied to a list first, because removing from DicCustomizedToolBar while
            // enumerating a query over it would throw.
            var removeKey = new List<int>();
            foreach (var item in find)
            {
                removeKey.Add(item.Key);
            }

            var removeCount = removeKey.Count;
            foreach (var key in removeKey)
            {
                ToolBarUniformGrid.Children.Remove(DicCustomizedToolBar[key]);
                DicCustomizedToolBar.Remove(key);
            }
            // The row or column count shrinks by one per removed button, matching the additions
            // above.
            if (ColumnsCount == 1)
            {
                if (removeCount > 0)
                {
                    ToolBarUniformGrid.Rows -= removeCount;
                }
            }
            else
            {
                ColumnsCount -= removeCount;
            }
        }

        /// <summary>
        /// A null tool means rebuild from the stored list, recenter and clear the selected subject
        /// name. Otherwise the tool is toggled on or off the bar in the XML, and the bar is rebuilt
        /// only when the save succeeded.
        /// </summary>
        private void CustomizedToolBar(TeachingToolBar toolBar)
        {
            //重置工具条样式
            if (toolBar == null)
            {
                CustomizedToolBarSetting();
                PositionCenter();

                MoreToolTitleSettng();
                StaticSession.CurrentSelSubjectName = null;
                return;
            }
            // The document is reloaded from the stored string so UpdateXml edits and saves the
            // current configuration.
            XDocument doc = XmlHelper.Instance.LoadXml(CloudCenter.Instance.CurrentSubjectToolBar.StrTeachingTool);
            if (doc != null)
            {
                var node = UpdateXml(toolBar, doc);

                if (node != null)
                {
                    // Custom is flipped only after UpdateXml returns non-null, so the flag matches
                    // what was saved.
                    toolBar.Custom = !toolBar.Custom;
                    CustomizedToolBarSetting();
                    PositionCenter();
                    MoreToolTitleSettng();
                }
            }
        }

        private void ResetCustomizedToolBar()
        {
            // Empties the stored customisation and saves the document loaded from it. The rebuild
            // then removes every button whose Id is no longer listed.
            CloudCenter.Instance.CurrentSubjectToolBar.StrTeachingTool = "";
            XDocument doc = XmlHelper.Instance.LoadXml(CloudCenter.Instance.CurrentSubjectToolBar.StrTeachingTool);
            if (doc != null)
            {

                // Save, rebuild, recenter and heading refresh only run when LoadXml returns a
                // document.
                CloudCenter.Instance.SaveTeachingToolBar(doc);
                CustomizedToolBarSetting();
                PositionCenter();
                MoreToolTitleSettng();
            }
        }

        private void CustomizedToolBarWindow(Window window)
        {
            // Recentering only happens while at least one custom button is on the bar.
            if (DicCustomizedToolBar.Count > 0)
            {
                PositionCenter();
            }
        }

        private void OpenChildToolBarPanelExecuted(TeachingToolBar toolBar)
        {
            // Acts as a toggle: if the detached window is open it is closed, otherwise the in-bar
            // child panel is filled and its popup is bound to the right button.
            if (WinChildToolPanel == null)
            {
                // Stored so ToWindiws_Click can later rebuild the same panel in a window.
                UniformGridChildToolPanelDeta = toolBar;
                //窗口显示数据
                if (toolBar.Id != UniformGridChildToolPanel.Tag.ToInt32())
                {
                    //清空原有元素
                    UniformGridChildToolPanel.Children.Clear();
                    // The panel Tag holds the Id last built, so reopening the same tool reuses the
                    // existing buttons. Id 1 gets 7 columns and a 546-wide border.
                    if (toolBar.Id == 1)
                    {
                        UniformGridChildToolPanel.Columns = 7;
                        brdChildToolPanel.Width = 546;
                    }
                    foreach (var dic in toolBar.DicChildToolBar)
                    {
                        Button bt = new Button();
                        Style style = (Style)this.TryFindResource("ButtonChildToolStyle");
                        bt.Style = style;
                        bt.DataContext = dic.Value;
                        TalmeRen.Converters.ToolBarCommandConverter.SetCommand(bt);
                        UniformGridChildToolPanel.Children.Add(bt);
                    }
                    //设置标题
                    tbkCustomizedChildToolPanel.Text = toolBar.Title;
                    UniformGridChildToolPanel.Tag = toolBar.Id;
                }
                //绑定Popup
                Binding binding = new Binding();
                // The popup opens with the child panel visible. The branches below choose where it
                // anchors.
                brdChildToolPanel.Visibility = Visibility.Visible;
                //是否自定义按钮进入popup显示
                if (DicCustomizedToolBar.ContainsKey(toolBar.Id))
                {
                    // For a tool on the bar, the popup anchors to that tool's button and opens or
                    // closes with that button's IsChecked.
                    brdMore.Visibility = Visibility.Visible;
                    brdChildToolPanel.Visibility = Visibility.Visible;
                    grdCustomizedChildToolPanel.Visibility = Visibility.Visible;
                    grdMoreChildToolPanel.Visibility = Visibility.Collapsed;
                    ChildToolPanelPopup.PlacementTarget = DicCustomizedToolBar[toolBar.Id];
                    binding.Source = DicCustomizedToolBar[toolBar.Id];
                }
                else
                {
                    // Otherwise the child panel replaces the more list inside the more popup and
                    // follows tbMore's IsChecked.
                    grdCustomizedChildToolPanel.Visibility = Visibility.Collapsed;
                    grdMoreChildToolPanel.Visibility = Visibility.Visible;
                    ChildToolPanelPopup.PlacementTarget = tbMore;
                    brdMore.Visibility = Visibility.Collapsed;
                    binding.Source = tbMore;
                }
                // Binding IsOpen means the popup opens and closes with the chosen button's check
                // state instead of being set directly.
                binding.Path = new PropertyPath("IsChecked");
                BindingOperations.SetBinding(ChildToolPanelPopup, Popup.IsOpenProperty, binding);
            }
            else
            {
                // Closes the window; its Closed handler sets WinChildToolPanel back to null.
                WinChildToolPanel.Close();
            }
        }

        private object UpdateXml(TeachingToolBar toolBar, XDocument doc)
        {
            try
            {
                //添加到个性化栏
                var customizedToolBar = XmlHelper.Instance.ReadXDocument(doc, "TeachingCustomizedToolBar");
                // A tool not yet Custom is appended to the first TeachingCustomizedToolBar element
                // with OrderIndex 0. If that element is missing, nothing is added, but the
                // document is still saved and true returned.
                if (!toolBar.Custom)
                {
                    if (customizedToolBar.Count() > 0)
                    {
                        customizedToolBar.ElementAt(0).Add(new XElement("ToolBar",
                            new XAttribute("Id", toolBar.Id), new XAttribute("OrderIndex", "0")));
                    }
                }
                else
                {
                    // Removes only the first ToolBar element whose Id matches. Any later
                    // duplicates stay.
                    customizedToolBar = XmlHelper.Instance.ReadXDocument(doc, "TeachingCustomizedToolBar").Elements("ToolBar");
                    foreach (var node in customizedToolBar)
                    {
                        if (XmlHelper.Instance.XElementToString(node, "Id").ToInt32() == toolBar.Id)
                        {
                            node.Remove();
                            break;
                        }
                    }
                }
                // Returns true on success and null on any exception. CustomizedToolBar tests for
                // non-null.
                CloudCenter.Instance.SaveTeachingToolBar(doc);
                return true;
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Looks only at Popups that are direct children of the root Grid. Popups nested deeper are
        /// not reported.
        /// </summary>
        private List<Popup> PopupIsOpen()
        {
            var grid = (Grid)this.Content;
            var popups = new List<Popup>();
            if (grid != null)
                foreach (var item in grid.Children)
                {
                    if (item is Popup)
                    {
                        var popup = (Popup)item;
                        if (popup != null && popup.IsOpen)
                        {
                            popups.Add(popup);
                        }
                    }
                }
            return popups;
        }

        /// <summary>
        /// Ends the press: drag flags are cleared and mouse capture is released. It is called on
        /// every mouse up and whenever a popup closes.
        /// </summary>
        private void ClearMove()
        {
            isStarted = false;
            isMove = false;
            ReleaseMouseCapture();
        }

        /// <summary>
        /// 放置居中
        /// </summary>
        private void PositionCenter()
        {
            // Lays the bar out as one row, one column per visible tool, and puts it at the bottom,
            // horizontally centred.
            var count = ToolBarUniformGrid.Children.Count - CollapsedTooCount;
            ColumnsCount = count;
            // Rows 0 lets the UniformGrid work out the row count from the columns.
            ToolBarUniformGrid.Rows = 0;

            Canvas.SetTop(this, ScreenHeight - CustomizedToolHeight);
            // Width is estimated as visible tools times one tool's width. For example, a screen
            // 1920 wide with 12 tools 60 wide gives a left edge of (1920 - 720) / 2 = 600.
            Canvas.SetLeft(this, (ScreenWidth - (ToolBarUniformGrid.Children.Count - CollapsedTooCount) * CustomizedToolWidth) / 2);
        }

        /// <summary>
        /// 更新点击的颜色值
        /// </summary>
        private void UpdateColor()
        {
            try
            {
                // Coordinates are truncated to whole units and used directly as pixel coordinates
                // into the color image.
                int x = (int)Mouse.GetPosition(canvasImage).X;
                int y = (int)Mouse.GetPosition(canvasImage).Y;
                // Only points inside the image's Width and Height are sampled. Points outside
                // leave the color and marker unchanged.
                if (x >= 0 && y >= 0 && x <= ColorImage.Width - 1 && y <= ColorImage.Height - 1)
                {
                    // A 1 by 1 crop at the point, copied into 4 bytes with a stride of 4.
                    var cb = new CroppedBitmap(ColorImage.Source as BitmapSource, new Int32Rect(x, y, 1, 1));
                    var pixels = new Byte[4];

                    cb.CopyPixels(pixels, 4, 0);
                    
                    // The marker ellipse is centred on the pointer. Its Width is used for both
                    // offsets.
                    ellipsePixel.SetValue(Canvas.LeftProperty, (Mouse.GetPosition(canvasImage).X - ellipsePixel.Width / 2));
                    ellipsePixel.SetValue(Canvas.TopProperty, (Mouse.GetPosition(canvasImage).Y - ellipsePixel.Width / 2));

                    this.canvasImage.InvalidateVisual();
                    // The bytes are read as blue, green, red, alpha, the order of the standard
                    // 32-bit BGRA pixel formats.
                    var newColor = Color.FromArgb(pixels[3], pixels[2], pixels[1], pixels[0]);
                    // The view-model and pen color command are only updated when the sampled color
                    // differs, so repeated samples during a drag do not re-send the same color.
                    // Any exception is swallowed.
                    if (!newColor.Equals(ServiceRegistry.DocumentVM.ToolBarVM.SelectedColor))
                    {
                        ServiceRegistry.DocumentVM.ToolBarVM.SelectedColor = newColor;
                        ServiceRegistry.DocumentVM.ToolBarVM.ChangedPenColorCommand?.Execute(newColor.ToString());
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// 需要使用 Mousedown 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RdoEraser_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks that the press began on the eraser button and closes the more menu.
            isEraserDown = true;
            tbMore.IsChecked = false;
        }

        /// <summary>
        /// Same two-release scheme as the pen button, starting from 0. The second release shows the
        /// eraser settings view and later releases toggle it. Exceptions are swallowed.
        /// </summary>
        private void RdoEraser_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!isEraserDown) return;
                var radioButton = sender as RadioButton;
                Rect rect = new Rect(0, 0, radioButton.ActualWidth, radioButton.ActualHeight);
                //判断鼠标是否在rdoEraser区域内
                if (!rect.Contains(e.GetPosition(radioButton))) return;
                // Releases outside the button's bounds have already returned, so only clicks
                // completed on the button count.
                if (eraserClickCount < 2)
                {
                    eraserClickCount++;
                    if (eraserClickCount == 2)
                    {
                        // Shown through the view-model flag, not by opening EraserSettingPopup
                        // directly.
                        toolBarVM.IsShowEraserSettingView = true;
                    }
                }
                else if (eraserClickCount == 2)
                {
                    toolBarVM.IsShowEraserSettingView = !toolBarVM.IsShowEraserSettingView;
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                isEraserDown = false;
            }
        }

        /// <summary>
        /// Leaving the eraser resets its count and closes its popup, so two releases are needed
        /// again.
        /// </summary>
        private void RdoEraser_Unchecked(object sender, RoutedEventArgs e)
        {
            eraserClickCount = 0;
            EraserSettingPopup.IsOpen = false;
        }


        /// <summary>
        /// Marks that the press began on the select button and closes the more menu.
        /// </summary>
        private void RdoSelect_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isSelDown = true;
            tbMore.IsChecked = false;
        }

        private void RdoSelect_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!isSelDown) return;
                var radioButton = sender as RadioButton;
                Rect rect = new Rect(0, 0, radioButton.ActualWidth, radioButton.ActualHeight);
                //判断鼠标是否在rdoSelect区域内
                if (!rect.Contains(e.GetPosition(radioButton))) { return; }
                // Second counted release shows the selector view, and later ones toggle it.
                if (selClickCount < 2)
                {
                    selClickCount++;
                    if (selClickCount == 2)
                    {
                        toolBarVM.IsShowSelectorView = true;
                    }
                }
                else if (selClickCount == 2)
                {
                    toolBarVM.IsShowSelectorView = !toolBarVM.IsShowSelectorView;
                }
            }
            catch (System.Exception)
            {

            }
            finally
            {
                isSelDown = false;
            }
        }

        /// <summary>
        /// Leaving select resets its count and hides the selector view.
        /// </summary>
        private void RdoSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            selClickCount = 0;
            toolBarVM.IsShowSelectorView = false;
        }
        /// <summary>
        /// 激光笔随鼠标或手指跟随
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LaserPen_Click(object sender, RoutedEventArgs e)
        {
            // Puts the designer into LebelMode, the same operation type as pen type index 2.
            ServiceRegistry.DesignerMode?.SetOperationType(SWOperationType.LebelMode);
        }
        /// <summary>
        /// EBook
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RdoEBook_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing this button only closes the more menu.
            tbMore.IsChecked = false;
        }
    }
}
