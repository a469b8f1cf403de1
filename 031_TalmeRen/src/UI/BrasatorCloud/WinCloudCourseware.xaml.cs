/*
 * Runs a cloud courseware window. The constructor builds a CloudCoursewareViewModel, hands it the
 * load-start, load-end and list-refresh callbacks, and gives it a drag-drop manager for the
 * courseware list. The window switches between the list grid, an add-courseware panel and a
 * user-info panel by changing their visibility. The two search boxes filter the
 * CollectionViewSource resources "CoursewareFilter" and "WebCoursewareFilter", and clickable
 * headers re-sort them; the filter handlers count rejected items so they can show a no-result
 * panel. Creating a courseware from a theme, or opening a local one, first offers to save unsaved
 * work through SaveCurrentCourse, then hands off to the host through NewFileByTheme or
 * OpenLocalCourseware and sets DialogResult to false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.Entity;
using TalmeRen.Entity.Cloud;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.ViewModels.Cloud;
using TalmeRen.Cloud.ViewModels.Cloud;
using System.Security.Cryptography;
using System.Text;
using TalmeRen.Enumerates;
using TalmeRen.Cloud.Common;
using TalmeRen.Cloud;
using Newtonsoft.Json;
using System.Windows.Controls;
using TalmeRen.Cloud.Converters;

namespace TalmeRen.UI.BrasatorCloud
{
    /// <summary>
    /// WinCloudCourseware.xaml 的交互逻辑
    /// </summary>
    public partial class WinCloudCourseware : Window
    {
        #region 属性
        /// <summary>
        /// Starts true in the constructor. When the host sets it to false, CreateCoursewareHandle
        /// and BtnOpenLocalCourseware_Click ask whether to save before they go on.
        /// </summary>
        public bool IsSaved
        {
            get;
            set;
        }
        public System.Windows.Threading.Dispatcher CallerDispatcher
        {
            get;
            set;
        }
        /// <summary>
        /// Created in the constructor with this window as its owner and used as the DataContext. It
        /// calls back into LoadCloudFileStart, LoadCloudFileEnd and CollectionViewSourceRefresh,
        /// which are assigned to it right after it is built.
        /// </summary>
        private readonly CloudCoursewareViewModel cloudCourswareVM;
        #endregion

        #region 事件
        #region NewFile
        /// <summary>
        /// 点击新建
        /// </summary>
        public event EventHandler NewFile;
        /// <summary>
        /// 按主题新建课件的回调
        /// </summary>
        public Action<string, string> NewFileByTheme;
        /// <summary>
        /// 新建课件时要保存的回调
        /// </summary>
        public Action SaveCurrentCourse;
        /// <summary>
        /// 打开本地课件回调
        /// </summary>
        public Func<bool> OpenLocalCourseware;
        /// <summary>
        /// 激发当前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void OnNewFile(EventArgs e)
        {
            if (NewFile != null)
            {
                NewFile(this, e);
            }
        }
        #endregion
        #region DeleteFile
        /// <summary>
        /// 删除文件
        /// </summary>
        public event EventHandler DeleteFile;
        /// <summary>
        /// 激发当前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public void OnDeleteFile(CommonEventArgs e)
        {
            if (DeleteFile != null)
            {
                DeleteFile(this, e);
            }
        }
        #endregion
        #region 切换当前加载科目
        /// <summary>
        /// 切换当前加载科目
        /// </summary>
        public Action<string, List<int>, List<int>> ChangeCurrentSubject;
        /// <summary>
        /// Forwards subUserInfo's ChangedCurrentSubjectEvent to the host's ChangeCurrentSubject
        /// action, and does nothing when the host has not assigned one.
        /// </summary>
        private void ChangedCurrentSubject_Handle(string subjectName, List<int> lstPrepareTool, List<int> lstTeachingTool)
        {
            if (this.ChangeCurrentSubject != null)
            {
                this.ChangeCurrentSubject(subjectName, lstPrepareTool, lstTeachingTool);
            }
        }
        #endregion

        #endregion

        #region 字段
        /// <summary>
        /// Counts down during a courseware search pass: TxtSearch_TextChanged resets it to
        /// totalCount, each rejected item takes one off, and reaching 0 means every item was
        /// rejected. A value of -1 turns the countdown off.
        /// </summary>
        private int filterCount;
        private int LessonfilterCount;
        /// <summary>
        /// Size of LstSWCloudFile at the last load. While it is 0, the filter never counts
        /// rejections.
        /// </summary>
        private int totalCount;
        /// <summary>
        /// Lesson-list counterpart of totalCount, taken from LstSWCloudWebFile. LessonfilterCount
        /// counts down from it in the same way for spSearchNull2.
        /// </summary>
        private int LessontotalCount;
        /// <summary>
        /// True from construction until the dispatcher reaches ApplicationIdle, and true again once
        /// a close has started. CanClosedCommand disables CloseCommand while it is set.
        /// </summary>
        private bool isBusy;
        #endregion
        #region 目标模式
        /// <summary>
        /// Set to IsTeachingExecuted in the constructor. Invoking it with true hides the
        /// new-courseware button.
        /// </summary>
        public Action<bool> IsTeachingCallback;
        /// <summary>
        /// Copied into the view model only in WinCloudCourseware_Loaded, so a value set after
        /// Loaded does not reach it there.
        /// </summary>
        public static DependencyProperty AppStartupModeProperty = DependencyProperty.Register("AppStartupMode", typeof(AppStartupMode), typeof(WinCloudCourseware));
        public AppStartupMode AppStartupMode
        {
            get { return (AppStartupMode)GetValue(AppStartupModeProperty); }
            set { SetValue(AppStartupModeProperty, value); }
        }
        #endregion
        #region 主题设置
        public Guid CurrentDocumentId { get; set; }
        /// <summary>
        /// When true before the window loads, WinCloudCourseware_Loaded opens the add-courseware
        /// panel straight away instead of the list.
        /// </summary>
        public bool OpenTheme { get; set; }
        #endregion
        #region 构造函数
        public WinCloudCourseware()
        {
            InitializeComponent();
            // Stays true until the ApplicationIdle callback queued at the end of the constructor
            // runs.
            this.isBusy = true;
            IsSaved = true;
            // Shows the wait animation before the view model starts loading. It has to come after
            // InitializeComponent because it sets grdWait and spNull.
            LoadCloudFileStart();
            //注册有关云课件的ViewModel
            cloudCourswareVM = new CloudCoursewareViewModel(this);
            cloudCourswareVM.LoadCloudFileEnd = LoadCloudFileEnd;
            cloudCourswareVM.LoadCloudFileStart = LoadCloudFileStart;
            cloudCourswareVM.CollectionViewSourceRefresh = CollectionViewSourceRefresh;
            // Drags in lstCourseware are handed to the view model's MoveItemGroupAction through
            // SetterToAction.
            cloudCourswareVM.DragManager = new ListBoxDragDropManager<SWCloudFile>(lstCourseware);
            cloudCourswareVM.DragManager.ShowDragAdorner = true;
            cloudCourswareVM.DragManager.DragAdornerOpacity = 0.8;
            cloudCourswareVM.DragManager.SetterToAction = cloudCourswareVM.MoveItemGroupAction;
            DataContext = cloudCourswareVM;
            //控件事件
            this.Loaded += WinCloudCourseware_Loaded;
            this.Closed += WinCloudCourseware_Closed;
            this.IsTeachingCallback = IsTeachingExecuted;
            //子控件
            subAddCloudCourseware.Owner = this;
            subAddCloudCourseware.btnClose.Click += btnClose_Click;
            subAddCloudCourseware.btnReturn.Click += SubReturn_Click;
            subAddCloudCourseware.btnOk.Click += CreateCourseware_Click;
            subUserInfo.CloseEvent += CloseUserInfo;
            subUserInfo.ChangedCurrentSubjectEvent += ChangedCurrentSubject_Handle;
            // Queued at ApplicationIdle, so the close command stays disabled until the dispatcher
            // has finished the higher-priority startup work.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, 
                new Action(() => 
            {
                this.isBusy = false;
            }));
        }
        #endregion
        #region 快捷键命令

        public static RoutedCommand CloseCommand = new RoutedCommand();
        /// <summary>
        /// Reports CanExecute false while isBusy is set, that is during startup and after a close
        /// has begun.
        /// </summary>
        private void CanClosedCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.isBusy;
        }
        private void OnClosedCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (!this.isBusy)
            {
                // Setting the flag before Close means a repeated invocation skips the if block
                // instead of calling Close again.
                this.isBusy = true;
                this.Close();
            }
        }
        #endregion
        #region 加载文件夹和课件
        /// <summary>
        /// 加载文件夹和课件完成
        /// </summary>
        /// <param name="isGoTop">是否置顶</param>
        private void LoadCloudFileEnd(bool isGoTop)
        {
            //隐藏加载动画
            grdWait.Dispatcher.Invoke(new Action(() => {
                // Dispatcher.Invoke runs these changes on the UI thread, whichever thread the view
                // model calls LoadCloudFileEnd from.
                grdWait.Visibility = Visibility.Collapsed;
            }));
            //课件数量为空处理
            this.Dispatcher.Invoke(new Action(() =>
            {
                // A null list leaves spNull and both counters as they were; an empty list shows
                // the spNull placeholder.
                if (cloudCourswareVM.LstSWCloudFile != null)
                {
                    if (cloudCourswareVM.LstSWCloudFile.Count <= 0)
                    {
                        spNull.Dispatcher.Invoke(new Action(() =>
                        {
                            spNull.Visibility = Visibility.Visible;
                        }));
                    }
                    else
                    {
                        // Scrolls to the top only when the caller asks for it and the list has at
                        // least one item, because Items[0] needs one.
                        if (isGoTop && lstCourseware.Items.Count > 0)
                        {
                            //滚动到第一个选项内容
                            lstCourseware.ScrollIntoView(lstCourseware.Items[0]);
                        }

                        spNull.Dispatcher.Invoke(new Action(() =>
                        {
                            spNull.Visibility = Visibility.Collapsed;
                        }));
                    }
                    // Both counters start at the list size; for example, 12 items give totalCount
                    // = filterCount = 12, so a later search needs 12 rejections before
                    // spSearchNull appears.
                    this.totalCount = cloudCourswareVM.LstSWCloudFile.Count;
                    this.filterCount = cloudCourswareVM.LstSWCloudFile.Count;
                }
                // Same handling for the lesson list, using spNull2 and the Lesson counters.
                if (cloudCourswareVM.LstSWCloudWebFile != null)
                {
                    if (cloudCourswareVM.LstSWCloudWebFile.Count <= 0)
                    {
                        spNull2.Dispatcher.Invoke(new Action(() =>
                        {
                            spNull2.Visibility = Visibility.Visible;
                        }));
                    }
                    else
                    {
                        spNull2.Dispatcher.Invoke(new Action(() =>
                        {
                            spNull2.Visibility = Visibility.Collapsed;
                        }));
                    }
                    this.LessontotalCount = cloudCourswareVM.LstSWCloudWebFile.Count;
                    this.LessonfilterCount = cloudCourswareVM.LstSWCloudWebFile.Count;
                }
            }));
        }
        /// <summary>
        /// 加载文件开始
        /// </summary>
        private void LoadCloudFileStart()
        {
            //显示加载动画
            grdWait.Visibility = Visibility.Visible;
            // Hides only spNull; spNull2 keeps its state until LoadCloudFileEnd sets it.
            spNull.Visibility = Visibility.Collapsed;
        }
        #endregion

        private void WinCloudCourseware_Closed(object sender, EventArgs e)
        {
            // Closing the window cancels the add panel view model's pending task through its
            // token, if it has one.
            if (subAddCloudCourseware.VM.CancellTaskToken != null)
            {
                subAddCloudCourseware.VM.CancellTaskToken.Cancel();
            }
        }

        private void WinCloudCourseware_Loaded(object sender, RoutedEventArgs e)
        {
            // Calls the new-courseware handler with null arguments so the window opens on the
            // theme panel.
            if (this.OpenTheme)
            {
                //新建课件
                BtnNewCourseware_Click(null, null);
            }
            if (cloudCourswareVM != null)
            {
                cloudCourswareVM.AppStartupMode = this.AppStartupMode;
            }
            // The add panel's view model gets this window as Owner once the window has loaded.
            subAddCloudCourseware.VM.Owner = this;
        }
        private void IsTeachingExecuted(bool IsTeaching)
        {
            // Only hides the button; passing false does not show it again.
            if (IsTeaching)
            {
                btnNewCourseware.Visibility = Visibility.Collapsed;
            }

        }
        /// <summary>
        /// 获取XBD文件路径
        /// </summary>
        /// <returns></returns>
        public string GetXBDPath()
        {
            // Returns whatever path the view model last stored.
            return cloudCourswareVM.StrXBDPath;
        }
        /// <summary>
        /// 获取云课件文件夹实体类
        /// </summary>
        /// <returns></returns>
        public SWCloudFile GetCloudFile()
        {
            return cloudCourswareVM.CurrentCloudFile;
        }

        #region

        /// <summary>
        /// 拖拽界面        
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // 拖动界面
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is called only while the left button is down, since it throws
                // InvalidOperationException otherwise.
                this.DragMove();
            }
            // Any mouse-down on the title area also ends name editing, which runs after DragMove
            // returns.
            cloudCourswareVM?.EditCoursewareNameLostFocusCommand.Execute();
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The close is deferred to ApplicationIdle so the click handler finishes before the
            // window closes.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                this.Close();
            }));
            
        }
        /// <summary>
        /// 新建课件主题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnNewCourseware_Click(object sender, RoutedEventArgs e)
        {
            // The theme data is reset every time the panel opens, so an earlier selection or title
            // does not carry over.
            subAddCloudCourseware.VM.InitailData();
            //当前状态
            gridList.Visibility = Visibility.Collapsed;
            brdAddCourseware.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 子体返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SubReturn_Click(object sender, RoutedEventArgs e)
        {
            gridList.Visibility = Visibility.Visible;
            //当前状态
            brdAddCourseware.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 创建云课件主题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreateCourseware_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Titles of 96 or more characters are refused before any theme is used.
                // TbxCoursewareName_TextChanged turns a name red at the same length.
                if (subAddCloudCourseware.VM.ThemeTitleName.Length > 95)
                {
                    ShowMessageBox.Show("课件名称不能超过100个字符!", "系统提示", ExMessageBoxButton.OK, ExMessageBoxImage.Warning);
                    return;
                }
                // Takes the first selected theme; if none is selected, CreateCoursewareHandle gets
                // null and returns without doing anything.
                SWCloudTheme sel = subAddCloudCourseware.VM.CoursewareItemList.FirstOrDefault(p => p.IsSelect);
                CreateCoursewareHandle(sel);
            }
            catch (Exception exp)
            {
                ShowMessageBox.ShowError(exp.Message, exp);
            }
        }
        /// <summary>
        /// 切换主题方法
        /// </summary>
        /// <param name="sel"></param>
        public void CreateCoursewareHandle(SWCloudTheme sel)
        {
            try
            {
                // A missing theme, or one whose IsLoaded is still false, is ignored without any
                // message.
                if (sel == null) { return; }
                if (!sel.IsLoaded) { return; }
                //判断当前课件是否已经修改
                if (!IsSaved)
                {
                    //弹出保存对话框
                    ExMessageBoxResult result = ShowMessageBox.Show("是否保存课件后再关闭？", ExMessageBoxButton.YesNoCancel, ExMessageBoxImage.Question);
                    // Yes saves and then continues, No continues without saving, and Cancel or a
                    // closed box (None) stops here.
                    if (result == ExMessageBoxResult.Yes)
                    {
                        if (SaveCurrentCourse != null)
                        {
                            SaveCurrentCourse();
                        }
                    }
                    else if (result == ExMessageBoxResult.Cancel || result == ExMessageBoxResult.None)
                    {
                        return;
                    }
                }

                // The theme named "默认" sends a null path, so the host gets only the title. Any
                // other theme's content.xbdx is copied to a new temp file, and the host receives
                // that copy instead of the theme file itself.
                if (sel.StrThemeName == "默认")
                {
                    if (NewFileByTheme != null)
                    {
                        this.NewFileByTheme(null, subAddCloudCourseware.VM.ThemeTitleName);
                    }
                    // Setting DialogResult to false ends a ShowDialog call with false, whichever
                    // theme was used.
                    this.DialogResult = false;
                }
                else
                {
                    string tempFilePath = IOHelper.Instance.CreateTempFileName(GlobalVariables.SWAppPath.TempFilesPath, ".xbdx");
                    // Builds ThemeOfCoursewarePath/<StrThemeId>/content.xbdx.
                    string xbdFilePath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.ThemeOfCoursewarePath, sel.StrThemeId + "/" + "content.xbdx");
                    IOHelper.Instance.CopyFile(xbdFilePath, tempFilePath);
                    if (NewFileByTheme != null)
                    {
                        this.NewFileByTheme(tempFilePath, subAddCloudCourseware.VM.ThemeTitleName);
                    }
                    this.DialogResult = false;
                }
            }
            catch (Exception exp)
            {
                ShowMessageBox.ShowError(exp.Message, exp);
            }
        }


        /// <summary>
        /// 查询文本框发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Non-empty text swaps the search icon for the clear icon and hides the view model's
            // back button; empty text restores both.
            if (txtSearch.Text.Length > 0)
            {
                imgSousuo.Visibility = Visibility.Collapsed;
                imgSousuoDel.Visibility = Visibility.Visible;
                cloudCourswareVM.BackButtomVisibility = Visibility.Collapsed;
            }
            else
            {
                imgSousuo.Visibility = Visibility.Visible;
                imgSousuoDel.Visibility = Visibility.Collapsed;
                cloudCourswareVM.BackButtomVisibility = Visibility.Visible;
            }
            // Hides the no-result panel and resets the countdown to the full total before the
            // refresh re-runs the filter over every item.
            spSearchNull.Visibility = Visibility.Collapsed;
            this.filterCount = totalCount;
            //刷新ListBox数据源
            CollectionViewSourceRefresh();
        }
        private void TxtSearchLesson_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtSearchLesson.Text.Length > 0)
            {
                imgSousuoLesson.Visibility = Visibility.Collapsed;
                imgSousuoDelLesson.Visibility = Visibility.Visible;
                cloudCourswareVM.BackButtomVisibility = Visibility.Collapsed;
            }
            else
            {
                imgSousuoLesson.Visibility = Visibility.Visible;
                imgSousuoDelLesson.Visibility = Visibility.Collapsed;
                cloudCourswareVM.BackButtomVisibility = Visibility.Visible;
            }
            spSearchNull2.Visibility = Visibility.Collapsed;
            this.LessonfilterCount = LessontotalCount;
            //刷新ListBox数据源
            var view = (CollectionViewSource)(base.FindResource("WebCoursewareFilter"));
            view.View.Refresh();
        }
        /// <summary>
        /// 刷新ListBox数据源
        /// </summary>
        public void CollectionViewSourceRefresh()
        {
            //刷新ListBox数据源
            var view = (CollectionViewSource)(base.FindResource("CoursewareFilter"));
            // Re-runs CoursewareCollectionViewSource_Filter and the current sort over the list.
            view.View.Refresh();
        }
        /// <summary>
        /// 按指定属性设置排序方式并刷新
        /// </summary>
        /// <param name="propertyName">指定的属性名称</param>
        /// <param name="sortDirection">正序/倒序</param>
        /// <param name="coursewareFilter">指定筛选类型的优先排序的CollectionViewSource</param>
        public void SortDescriptions(string propertyName, ListSortDirection sortDirection, CollectionViewSource coursewareFilter, params string[] paramSortKeys)
        {
            // Uses the current culture for string comparisons while sorting.
            coursewareFilter.Culture = System.Globalization.CultureInfo.CurrentCulture;
            // Rebuilds the sort from scratch: each extra key is added descending first, then the
            // chosen property. For example, with keys IntState and IntCoursewareType the list
            // sorts by IntState descending, then IntCoursewareType descending, then the clicked
            // property. The chosen property is always added last because SortListByPropertyName
            // reads the last key to decide the direction.
            coursewareFilter.SortDescriptions.Clear();
            foreach (var arg in paramSortKeys)
            {
                coursewareFilter.SortDescriptions.Add(
                    new SortDescription(arg, ListSortDirection.Descending));
            }
            coursewareFilter.SortDescriptions.Add(
                new SortDescription(propertyName, sortDirection));
            //刷新ListBox数据源(触发Filter方法，进行筛选)
            coursewareFilter.View.Refresh();
        }

        /// <summary>
        /// 根据条件筛选ListBox的数据源的显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CoursewareCollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            //获取查询文本
            string strText = txtSearch.Text;
            //如果查询文本为空
            if (string.IsNullOrEmpty(strText))
            {
                // Items that are not SWCloudFile leave Accepted at its default.
                if (!(e.Item is SWCloudFile coursewareItem))
                {
                    return;
                }
                //只显示当前文件夹下的项(IntParentId是父文件夹ID)
                e.Accepted = string.Equals(coursewareItem.IntParentId, cloudCourswareVM.GetGroupID, StringComparison.CurrentCultureIgnoreCase);
            }
            else
            {
                // With search text, items are matched across every folder, not just the current
                // one.
                if (!(e.Item is SWCloudFile coursewareItem))
                {
                    return;
                }
                //名称匹配的课件(非文件夹)
                e.Accepted = coursewareItem.StrCoursewareName.Contains(strText) &&
                             coursewareItem.IntCoursewareType == 0 && string.Equals(coursewareItem.IntState, "1", StringComparison.CurrentCultureIgnoreCase);
                //如果不匹配则剩余数量减一
                if (e.Accepted == false && this.totalCount > 0)
                {
                    if (this.filterCount > 0)
                    {
                        this.filterCount -= 1;
                    }
                    if (this.filterCount == 0)
                    {
                        spSearchNull.Dispatcher.Invoke(new Action(() =>
                        {
                            spSearchNull.Visibility = Visibility.Visible;
                        }));
                    }
                }
            }

        }
        #endregion

        #region 处理本地课件
        /// <summary>
        /// 打开本地课件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOpenLocalCourseware_Click(object sender, RoutedEventArgs e)
        {
            //判断当前课件是否已经修改
            if (!IsSaved)
            {
                //弹出保存对话框
                ExMessageBoxResult result = ShowMessageBox.Show("是否保存课件后再关闭？", ExMessageBoxButton.YesNoCancel, ExMessageBoxImage.Question);
                // Same save prompt as CreateCoursewareHandle: Cancel or None stops before the
                // local open.
                if (result == ExMessageBoxResult.Yes)
                {
                    if (this.SaveCurrentCourse != null)
                    {
                        this.SaveCurrentCourse();
                    }
                }
                else if (result == ExMessageBoxResult.Cancel || result == ExMessageBoxResult.None)
                {
                    return;
                }
            }

            if (this.OpenLocalCourseware != null)
            {
                // The window is dismissed only when the host reports true; on false it stays open
                // on the list.
                if (this.OpenLocalCourseware())
                {
                    this.DialogResult = false;
                }
            }
        }
        #endregion
        /// <summary>
        /// 课件名称长度检查
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbxCoursewareName_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txtName = sender as TextBox;
            if (txtName != null)
            {
                // Turns the name red from 96 characters on, the same limit that
                // CreateCourseware_Click enforces.
                if (txtName.Text.Length > 95)
                {
                    txtName.Foreground = Brushes.Red;
                }
                else
                {
                    txtName.Foreground = this.FindResource("ListBoxItemFontColorBrush") as Brush;
                }
            }
        }
        /// <summary>
        /// 课件名称编辑结束时保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbxCoursewareName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only the box being edited saves. The rename hides it, so a second LostFocus does
            // nothing.
            TextBox txtName = sender as TextBox;
            if (txtName == null || txtName != cloudCourswareVM.TbxCoursewareName || txtName.Visibility != Visibility.Visible)
            {
                return;
            }
            // The item type picks the rename command: SWCloudFile uses RenameCommand,
            // SWWebCloudFile uses RenameLessonCommand, and any other type does nothing.
            if (txtName.DataContext is SWCloudFile)
            {
                cloudCourswareVM.RenameCommand.Execute(txtName.DataContext as SWCloudFile);
            }
            else if (txtName.DataContext is SWWebCloudFile)
            {
                cloudCourswareVM.RenameLessonCommand.Execute(txtName.DataContext as SWWebCloudFile);
            }
        }
        /// <summary>
        /// 清空课件搜索状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgSousuoDel_Click(object sender, RoutedEventArgs e)
        {
            txtSearch.Text = string.Empty;
        }
        /// <summary>
        /// 清空课程搜索状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgSousuoDelLesson_Click(object sender, RoutedEventArgs e)
        {
            txtSearchLesson.Text = string.Empty;
        }
        /// <summary>
        /// 如果在编辑文档名称列表中设置了当前按钮，设置可编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Initialized(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                // When the button's Tag string matches an ID in IDForEditList (ignoring case), the
                // item's TextBox is put into edit mode as soon as its button is created. A null
                // list makes the ?. expression null, which is not true, so nothing happens.
                if (cloudCourswareVM.IDForEditList?.Any(s => string.Equals((sender as Button).Tag as String, s, StringComparison.CurrentCultureIgnoreCase)) == true)
                {
                    cloudCourswareVM.EditCoursewareNameCommand.Execute((sender as Button).CommandParameter as TextBox);
                }
            }
        }

        /// <summary>
        /// 隐藏课件列表右键菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxContextMenuHide(object sender, RoutedEventArgs e)
        {
            // Closes the courseware list's context menu.
            this.lstCourseware.ContextMenu.IsOpen = false;
        }
        /// <summary>
        /// 课件列表右键菜单打开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewBrushMenuButton(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            // Before the menu shows, selected items that are not SWCloudFile or whose IntState is
            // not "1" are deselected. They are gathered into a separate list first, because
            // removing from SelectedItems while enumerating it would break the loop.
            var removeItemList = new List<Object>();
            foreach (var item in this.lstCourseware.SelectedItems)
            {
                if (!(item is SWCloudFile) || !string.Equals("1", ((SWCloudFile)item).IntState))
                {
                    removeItemList.Add(item);
                }
            }
            foreach (var item in removeItemList)
            {
                this.lstCourseware.SelectedItems.Remove(item);
            }
            // Each menu entry's visibility comes from the converter, given the remaining selection
            // and the entry's Tag; with nothing selected every entry is hidden.
            if (this.lstCourseware.SelectedItems.Count > 0)
            {
                foreach (var item in this.lstCourseware.ContextMenu.Items)
                {
                    //根据多选SelectedItems集合中课件类型IntCoursewareType是否相同和是否有锁状态LockState来确定菜单的隐藏/显示
                    (item as FrameworkElement).Visibility = (Visibility)(new IntCoursewareSelectItemsToVisibilityConverter()).Convert(this.lstCourseware.SelectedItems, null, (item as FrameworkElement).Tag, null);
                }
            }
            else
            {
                foreach (var item in this.lstCourseware.ContextMenu.Items)
                {
                    (item as FrameworkElement).Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// 课程列表右键菜单打开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewBrushWebMenuButton(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            // Same as the courseware menu, but without trimming the selection first.
            if (this.lstWebCourseware.SelectedItems.Count > 0)
            {
                foreach (var item in this.lstWebCourseware.ContextMenu.Items)
                {
                    //根据多选SelectedItems集合中课件类型IntCoursewareType是否相同和是否有锁状态LockState来确定菜单的隐藏/显示
                    (item as FrameworkElement).Visibility = (Visibility)(new IntCoursewareSelectItemsToVisibilityConverter()).Convert(this.lstWebCourseware.SelectedItems, null, (item as FrameworkElement).Tag, null);
                }
            }
            else
            {
                foreach (var item in this.lstWebCourseware.ContextMenu.Items)
                {
                    (item as FrameworkElement).Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// 课件界面的排序点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CoursewareSortClick(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement)
            {
                // Turns off the search countdown so the filter pass triggered by re-sorting cannot
                // show spSearchNull.
                this.filterCount = -1;
                var obj = sender as FrameworkElement;
                // Courseware always sorts by IntState and then IntCoursewareType descending before
                // the clicked header's property.
                SortListByPropertyName(obj.Tag as string, this.FindResource("CoursewareFilter") as CollectionViewSource, "IntState", "IntCoursewareType");
                //更新服务器中排序键
                cloudCourswareVM.UpdataValueFromOwner();
            }
        }
        /// <summary>
        /// 课程界面的排序点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LessonsSortClick(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement)
            {
                // Same as the courseware sort, with no leading keys.
                this.LessonfilterCount = -1;
                var obj = sender as FrameworkElement;
                SortListByPropertyName(obj.Tag as string, this.FindResource("WebCoursewareFilter") as CollectionViewSource);
                //更新服务器中排序键
                cloudCourswareVM.UpdataValueFromOwner();
            }
        }
        /// <summary>
        /// 根据指定属性名称进行排序方法
        /// </summary>
        /// <param name="paramPropertyName">指定属性名称</param>
        /// <param name="paramCollectionViewSource">指定CollectionViewSource对象</param>
        private void SortListByPropertyName(string paramPropertyName, CollectionViewSource paramCollectionViewSource, params string[] paramSortKeys)
        {
            //读取当前CollectionViewSource的排序键集合中最后一个
            var sd = paramCollectionViewSource.SortDescriptions.Last();
            //再次点击同一属性时切换排序方向
            if (string.Equals(sd.PropertyName, paramPropertyName, StringComparison.CurrentCultureIgnoreCase))
            {
                // Reading the last key above needs at least one existing SortDescription, because
                // Last() throws on an empty collection. A click on the property that is already
                // last flips its direction (Ascending to Descending and back); a different
                // property starts Ascending. So three clicks on one new header give Ascending,
                // Descending, Ascending.
                switch (sd.Direction)
                {
                    case ListSortDirection.Ascending:
                        //设置为降序
                        SortDescriptions(paramPropertyName, ListSortDirection.Descending, paramCollectionViewSource, paramSortKeys);
                        break;

                    case ListSortDirection.Descending:
                        //设置为升序
                        SortDescriptions(paramPropertyName, ListSortDirection.Ascending, paramCollectionViewSource, paramSortKeys);
                        break;
                }
            }
            //否则，设置为升序
            else
            {
                SortDescriptions(paramPropertyName, ListSortDirection.Ascending, paramCollectionViewSource, paramSortKeys);
            }
        }

        /// <summary>
        /// 根据文件名筛选课程列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LessonsCollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            //获取查询文本
            string strText = txtSearchLesson.Text;
            //过滤课程webCourseware，只显示文件名匹配的
            if (!(e.Item is SWWebCloudFile coursewareItem))
            {
                return;
            }
            // There is no separate empty-text branch: Contains with an empty string is true, so
            // every lesson shows when the box is empty. Matching is case-sensitive.
            e.Accepted = coursewareItem.File_name.Contains(strText);
            // Same countdown as the courseware filter, using the Lesson counters and
            // spSearchNull2; -1 from LessonsSortClick turns it off.
            if (e.Accepted == false && LessontotalCount > 0)
            {
                if (LessonfilterCount > 0)
                {
                    LessonfilterCount -= 1;
                }
                if (LessonfilterCount == 0)
                {
                    spSearchNull2.Dispatcher.Invoke(new Action(() =>
                    {
                        spSearchNull2.Visibility = Visibility.Visible;
                    }));

                }
            }
        }
        #region 用户信息
        /// <summary>
        /// 显示当前用户信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbtnUser_Click(object sender, RoutedEventArgs e)
        {
            //初始化用户信息UserControl
            var model = UserInfoViewModel.GetFromUserBase(CloudCenter.Instance.SwUserInfo);
            // The model is built from CloudCenter.Instance.SwUserInfo and bound to the panel
            // before GetUsetDetailInfo is called on that bound instance.
            subUserInfo.DataContext = model;
            model.GetUsetDetailInfo();

            //当前状态
            gridList.Visibility = Visibility.Collapsed;
            // Hides the list while the user info is shown; CloseUserInfo reverses this.
            brdUserInfo.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 关闭当前用户信息展示
        /// </summary>
        private void CloseUserInfo()
        {
            //当前状态
            brdUserInfo.Visibility = Visibility.Collapsed;
            // Called from subUserInfo's CloseEvent; restores the list and hides the user info
            // panel.
            gridList.Visibility = Visibility.Visible;
        }

        #endregion
    }
}
