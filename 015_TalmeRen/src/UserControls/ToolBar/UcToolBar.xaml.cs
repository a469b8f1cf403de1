/*
 * Code-behind for a WPF toolbar control. In preparation mode, on Loaded it asks the view model to
 * build the prepare-tool dictionary, then reads the current subject's XML setting to insert the
 * user's customized tools as buttons into splTools. It also hands the CustomizedToolBar callback
 * to the view model, so toggling a tool later rewrites and saves that XML and resyncs the buttons.
 * DicCustomizedToolBar is the state shared by these steps, mapping tool ids to the inserted
 * controls. The rest handles dragging shape buttons out as SWElementType data, arrow buttons for
 * an overflowing tool strip, hiding the right panel on narrow windows, and starting teaching mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using BribeRex;
using BribeRex.Common;
using BribeRex.Controls.ExShapes;
using BribeRex.Designer;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using BribeRex.UserControls.PageList;
using TalmeRen.Cloud;
using TalmeRen.Common;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Entity.ToolBar;

namespace TalmeRen.UserControls.ToolBar
{
    public partial class UcToolBar : UserControl
    {
        #region Properties

        /// <summary>
        /// Guards against a second DoDragDrop starting while one is running; it is set just before
        /// the blocking call and cleared after it.
        /// </summary>
        protected bool isDraging = false;
        /// <summary>
        /// Recorded on mouse down, relative to the window because GetPosition is given null, so
        /// PreviewMouseMove can measure how far the pointer has travelled.
        /// </summary>
        protected Point dragStartPoint;

        /// <summary>
        /// Resolved from ServiceRegistry on every access rather than cached, so it always follows
        /// the current document's view model.
        /// </summary>
        private ToolBarVM toolBarVM
        {
            get { return ServiceRegistry.DocumentVM.ToolBarVM; }
        }

        private Popup subjectPopup
        {
            get { return SubjectPopup; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Tool id to the control inserted into splTools; CustomizedToolBarSetting uses it to skip
        /// ids already shown and to find controls to remove.
        /// </summary>
        private Dictionary<int, ContentControl> DicCustomizedToolBar = new Dictionary<int, ContentControl>();
        private double SubjectToolWidth;

        /// <summary>
        /// Which end of an overflowing tool strip is visible; the arrow buttons flip it, and
        /// ScrollViewer_SizeChanged applies it.
        /// </summary>
        private bool toolIsLeft = true;

        #endregion

        public UcToolBar()
        {
            this.InitializeComponent();

            /*传入工具箱绘制表格后关闭表格工具的对应方法*/
            tableCell.AddTableAction = () => { btnTable.IsChecked = false; };
            // Runs after InitializeComponent because the named buttons it subscribes to must
            // already exist.
            InitEvent();
        }
        #region Events

        /// <summary>
        /// 工具箱loaded事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Only preparation mode builds the prepare tools and loads subject pictures; in other
            // modes the toolbar stays as declared.
            if (StartupManager.Instance.Mode == AppStartupMode.Preparation)
            {
                LoadPrepareToolBar();
                toolBarVM.GetAllSubjectPicture();
            }
        }

        private void ShapeItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragStartPoint = e.GetPosition(null);
        }

        private void ShapeItem_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Reacts only while the left button is held and no drag is already running; the
            // selector tool is activated before the drag threshold is checked.
            if (e.LeftButton == MouseButtonState.Pressed && isDraging == false)
            {
                DesignerMode.ExecuteSelector();
                Point mousePos = e.GetPosition(null);
                Vector diff = mousePos - dragStartPoint;
                // A drag starts once either axis passes the system minimum; with both minimums at
                // 4, a move of 3 px right and 5 px down starts it because Y exceeds 4.
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    isDraging = true;
                    var button = sender as Button;
                    // The button's CommandParameter text must be a SWElementType member name,
                    // since Enum.Parse throws for any other text.
                    SWElementType type = (SWElementType)Enum.Parse(typeof(SWElementType), button.CommandParameter.ToString());
                    DataObject data = new DataObject(typeof(SWElementType), type);
                    // DoDragDrop blocks until the drop finishes, which is why isDraging can be
                    // cleared on the next line.
                    DragDrop.DoDragDrop(sender as Visual, data, System.Windows.DragDropEffects.Copy);
                    isDraging = false;
                }
            }
        }

        private void ScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The strip overflows when the viewer is narrower than the panel it holds; only then
            // is one arrow shown, pointing to the hidden side.
            if (scrollViewerTools.ActualWidth < splTools.ActualWidth)
            {
                btnLeft.Visibility = toolIsLeft ? Visibility.Collapsed : Visibility.Visible;
                btnRight.Visibility = toolIsLeft ? Visibility.Visible : Visibility.Collapsed;

                if (toolIsLeft)
                    scrollViewerTools.ScrollToHorizontalOffset(0);
                else
                    scrollViewerTools.ScrollToHorizontalOffset(splTools.ActualWidth - scrollViewerTools.ActualWidth);
            }
            else
                btnLeft.Visibility = btnRight.Visibility = Visibility.Collapsed;
        }

        private void BtnLeft_Click(object sender, RoutedEventArgs e)
        {
            // The scroll offset is not changed here; only ScrollViewer_SizeChanged scrolls,
            // reading toolIsLeft.
            toolIsLeft = true;
            btnLeft.Visibility = Visibility.Collapsed;
        }

        private void BtnRight_Click(object sender, RoutedEventArgs e)
        {
            toolIsLeft = false;
            btnRight.Visibility = Visibility.Collapsed;
        }

        private void btnShowTeaching_Click(object sender, RoutedEventArgs e)
        {
            // The selection is cleared before switching to teaching mode.
            ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();

            App.ShowTeachingModeByPrepare();
        }

        private void btnShowTeachingMenu_Click(object sender, RoutedEventArgs e)
        {
            PageVM startPage;
            // One handler serves three buttons, wired in InitEvent, and tells them apart by their
            // XAML Name.
            switch (((Button)sender).Name)
            {
                case "btnShowTeachingMenu":
                    ShowTeachingMenuPopup.IsOpen = !ShowTeachingMenuPopup.IsOpen;
                    break;
                case "btnHeadStart":
                    // Starting from the head takes the first page, selects it in the page
                    // controller, then opens teaching at that page's number.
                    startPage = StartupManager.Instance.CurrentWin.DocumentVM.PageControllerVM.LstPageVM.FirstOrDefault();
                    ServiceRegistry.Get<ElementManager>().Get<UcPageController>().UpdateSelected(startPage);
                    ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();
                    App.ShowTeachingModeByPrepare(startPage.SwPage.IntPageNumber);
                    break;
                case "btnCurrentStart":
                    ServiceRegistry.SelectionService.ClearAndCallSelectionChanged();
                    App.ShowTeachingModeByPrepare();
                    break;
                
                default:
                    break;
            }
        }

        private void UcToolBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Uses the right panel's set Width, not ActualWidth; with tools 800 and right panel
            // 300 in a 1000-wide window, 1100 > 1000 collapses the panel.
            var pTools = splTools.ActualWidth;
            var pRight = splRight.Width;
            var window = Window.GetWindow(this);
            if ((pTools + pRight) > window.ActualWidth)
            {
                splRight.Visibility = Visibility.Collapsed;
            }
            else
            {
                splRight.Visibility = Visibility.Visible;
            }
        }

        #endregion

        #region Methods

        private void InitEvent()
        {
            this.Loaded += UcToolBar_Loaded;
            btnShowTeachingMenu.Click += btnShowTeachingMenu_Click;
            btnHeadStart.Click += btnShowTeachingMenu_Click;
            btnCurrentStart.Click += btnShowTeachingMenu_Click;
            this.SizeChanged += UcToolBar_SizeChanged;
        }

        /// <summary>
        /// 加载备课工具箱数据
        /// </summary>
        private void LoadPrepareToolBar()
        {
            //加载所有备课相关的工具箱数据
            toolBarVM.GetPrepareToolBar();

            //将用户已经自定义过的功能添加到工具箱
            CustomizedToolBarSetting();

            //将已经添加过的自定义功能设为“不显示在工具箱” 
            foreach (var item in toolBarVM.DicPrepareToolBar.Where(a => DicCustomizedToolBar.Select(b => b.Key).Contains(a.Key)))
            {
                // Tools already in the customized set are flagged Custom, so the subject tool list
                // knows they are already added.
                item.Value.Custom = true;
            }

            //显示备课的学科工具条
            SubjectPopupSetting();

            // The view model calls this back with a tool to toggle, or with null to only resync
            // the buttons.
            toolBarVM.PrepareCustomizedToolBar = CustomizedToolBar;
        }

        /// <summary>
        /// 加载自定义备课功能
        /// </summary>
        private void CustomizedToolBarSetting()
        {
            var dic = GetCustomizedToolBar();
            // Only ids without a control yet get one, so calling this again after a change adds no
            // duplicates.
            var customizedToolBar = dic.Where(a => !DicCustomizedToolBar.Select(b => b.Key).Contains(a.Key));
            if (customizedToolBar.Count() > 0)
            {
                foreach (var item in customizedToolBar)
                {
                    // For any other ControlType this empty ContentControl is still inserted and
                    // tracked, with no style, DataContext or command.
                    ContentControl control = new ContentControl();
                    switch (item.Value.ControlType)
                    {
                        case "Button":
                            control = new Button { Style = (Style)this.TryFindResource("CustomizedButton.Style"), DataContext = item.Value };
                            break;
                        case "ToggleButton":
                            control = new ToggleButton { Style = (Style)this.TryFindResource("CustomizedToggleButton.Style"), DataContext = item.Value };
                            break;
                        default:
                            break;
                    }
                    if (control is ButtonBase)
                    {
                        TalmeRen.Converters.ToolBarCommandConverter.SetCommand((ButtonBase)control);
                    }
                    // Inserts before the last two children so those two stay at the end of the
                    // strip; with five children the new control goes at index 3.
                    splTools.Children.Insert(splTools.Children.Count - 2, control);
                    DicCustomizedToolBar.Add(item.Key, control);
                }
            }

            //将用户去掉的现有功能去掉
            var removeToolBar = DicCustomizedToolBar.Where(a => !dic.Select(b => b.Key).Contains(a.Key));
            // Keys are copied into a list first because the Where query reads DicCustomizedToolBar
            // lazily, and removing entries while it enumerates would throw.
            var lstRemove = new List<int>();
            foreach (var item in removeToolBar)
            {
                lstRemove.Add(item.Key);
            }
            foreach (var item in lstRemove)
            {
                splTools.Children.Remove(DicCustomizedToolBar[item]);
                DicCustomizedToolBar.Remove(item);
            }
        }

        /// <summary>
        /// 获取自定义备课功能
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, PrepareCustomizedToolBar> GetCustomizedToolBar()
        {
            var dic = new Dictionary<int, PrepareCustomizedToolBar>();
            try
            {
                // The customized tools live as an XML string on the current subject toolbar; a
                // null document means nothing is read and an empty dictionary returns.
                var doc = XmlHelper.Instance.LoadXml(CloudCenter.Instance.CurrentSubjectToolBar.StrPrepareTool);
                if (doc != null)
                {
                    var nodes = XmlHelper.Instance.ReadXDocument(doc, "PrepareCustomizedToolBar").Elements("ToolBar");
                    foreach (var item in nodes)
                    {
                        var entity = new PrepareCustomizedToolBar();
                        entity.Id = XmlHelper.Instance.XElementToString(item, "Id").ToInt32();

                        // Ids that are not known prepare tools are skipped, so a stale id in the
                        // XML never produces a button.
                        if (!toolBarVM.DicPrepareToolBar.ContainsKey(entity.Id)) continue;
                        var temp = toolBarVM.DicPrepareToolBar[entity.Id];

                        entity.Title = temp.Title;
                        entity.GadgetType = temp.GadgetType;
                        entity.Icon = temp.Icon;
                        entity.CurrentImage = temp.CurrentImage;
                        entity.MouseOverImage = temp.MouseOverImage;
                        entity.PressedImage = temp.PressedImage;
                        entity.DisableImage = temp.DisableImage;
                        entity.ObjParameter = temp.ObjParameter;
                        entity.StrToolTipTitle = temp.StrToolTipTitle;
                        entity.StrToolTipText = temp.StrToolTipText;
                        entity.Command = temp.Command;
                        entity.IsRadio = temp.IsRadio;
                        entity.Custom = temp.Custom;
                        entity.DicChildToolBar = temp.DicChildToolBar;
                        entity.ControlType = temp.ControlType;

                        // Apart from Id, OrderIndex is the only value read from the XML; every
                        // other property is copied from the matching prepare tool.
                        entity.OrderIndex = XmlHelper.Instance.XElementToString(item, "OrderIndex").ToInt32();
                        entity.StrSubjectName = temp.StrSubjectName;

                        // If an id appears twice in the XML, the later element replaces the
                        // earlier one.
                        if (dic.ContainsKey(entity.Id))
                        {
                            dic[entity.Id] = entity;
                        }
                        else
                        {
                            dic.Add(entity.Id, entity);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any exception the error is shown and whatever entries were collected so far
                // are returned.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            return dic;
        }

        /// <summary>
        /// 自定义备课工具箱
        /// </summary>
        /// <param name="toolBar"></param>
        private void CustomizedToolBar(PrepareToolBar toolBar)
        {
            // A null tool means only resync the buttons with the saved XML and reset the selected
            // subject name.
            if (toolBar == null)
            {
                CustomizedToolBarSetting();
                /*将当前选中的学科名称重置*/
                StaticSession.CurrentSelSubjectName = null;
                return;
            }

            var doc = XmlHelper.Instance.LoadXml(CloudCenter.Instance.CurrentSubjectToolBar.StrPrepareTool);
            if (doc != null)
            {
                // UpdateXml returns true on success and null on failure; only success flips the
                // flag and refreshes the buttons.
                var result = UpdateXml(toolBar, doc);
                if (result != null)
                {
                    // The flip comes after saving because UpdateXml reads the current Custom value
                    // to decide between adding and removing.
                    toolBar.Custom = !toolBar.Custom;
                    CustomizedToolBarSetting();
                    SubjectPopupSetting();
                }
            }
        }

        /// <summary>
        /// 学科选项的显示和隐藏时设置
        /// </summary>
        private void SubjectPopupSetting()
        {
            // Offsets the subject popup 185 units to the left of its placement target.
            subjectPopup.HorizontalOffset = -185;
        }

        /// <summary>
        /// 更新学科工具条的数据
        /// </summary>
        /// <param name="toolBar"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        private object UpdateXml(PrepareToolBar toolBar, XDocument doc)
        {
            try
            {
                var nodes = XmlHelper.Instance.ReadXDocument(doc, "PrepareCustomizedToolBar");
                // A tool not yet Custom is appended with OrderIndex 0 under the first
                // PrepareCustomizedToolBar node; if there is no such node nothing is added, but
                // the document is still saved.
                if (!toolBar.Custom)
                {
                    if (nodes.Count() > 0)
                    {
                        nodes.ElementAt(0).Add(new XElement("ToolBar", new XAttribute("Id", toolBar.Id), new XAttribute("OrderIndex", "0")));
                    }
                }
                else
                {
                    // For a Custom tool only the first ToolBar element with a matching Id is
                    // removed.
                    nodes = XmlHelper.Instance.ReadXDocument(doc, "PrepareCustomizedToolBar").Elements("ToolBar");
                    foreach (var item in nodes)
                    {
                        if (XmlHelper.Instance.XElementToString(item, "Id").ToInt32() == toolBar.Id)
                        {
                            item.Remove();
                            break;
                        }
                    }
                }
                // Saved even when no element was added or removed.
                CloudCenter.Instance.SavePrepareToolBar(doc);
                return true;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// 关闭所有弹出框
        /// </summary>
        public void CloseAllPopup()
        {
            // Closes the shape, subject and teaching-menu popups together.
            ShapePopup.IsOpen = false;
            subjectPopup.IsOpen = false;
            ShowTeachingMenuPopup.IsOpen = false;
        }

        private void SubjectPopup_Opened(object sender, EventArgs e)
        {
            // The subject tool list is rebuilt each time the popup opens and receives
            // CloseAllPopup so it can close the popups itself.
            subSubjectTool.Initial(toolBarVM.DicPrepareToolBar, toolBarVM.DicSubjectPicture, CloseAllPopup);
        }

        #endregion
    }
}
