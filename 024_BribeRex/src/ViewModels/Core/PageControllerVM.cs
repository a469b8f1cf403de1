/*
 * Keeps the ordered list of page view models for a document, tracks the selected page and its
 * 1-based page number, and provides commands to add, delete, clone and step between pages. Page
 * edits are recorded as history parameters through ServiceRegistry.HistoryHelper. The page list
 * control, fetched from ServiceRegistry, reports selection, focus and finished reorders back
 * through events that InitEvent subscribes. Loading runs as OnInitStarted, then AsyncLoadPage,
 * then OnInitComplete or OnInitError, with isChangePageEnabled blocking reorder handling in
 * between. Previous/next first step through animations and change page only when none remain.
 * Their enabled state also waits for neighbouring pages to finish loading.
 */
using Dragablz;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using BribeRex.Common;
using BribeRex.Common.Game;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using BribeRex.UserControls.PageList;
using BribeRex.ViewModels.Page;
using TalmeRen.Animation.Entity;
using TalmeRen.Enumerates;
using TalmeRen.Entity.Elements.WritingPaper;
using TalmeRen.ExMessageBox;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using TalmeRen.Entity.Pages;
using TalmeRen.Utilities;
using Newtonsoft.Json.Linq;
using TalmeRen.Entity.Elements;
using TalmeRen.Utilities.ExEventArgs;

namespace BribeRex.ViewModels.Core
{
    /// <summary>
    /// 页管理页面数据操作
    /// </summary>
    public class PageControllerVM : NotificationObject
    {
        public DelegateCommand AddNewPageCommand { get; set; }

        public DelegateCommand DeleteCommand { get; set; }

        public DelegateCommand CloneCommand { get; set; }

        public DelegateCommand PreviousPageCommand { get; set; }

        public DelegateCommand NextPageCommand { get; set; }

        /// <summary>
        /// Cleared by OnInitStarted and set again by OnInitComplete or OnInitError. While it is
        /// false, PageMonitor_OrderChanged ignores order changes, so page numbers are not rewritten
        /// while pages are still being built.
        /// </summary>
        private bool isChangePageEnabled = true;

        /// <summary>
        /// Set on the dispatcher in OnInitStarted and nulled in the finally blocks of
        /// OnInitComplete and OnInitError. Those two handlers return early when it is null, so a
        /// complete or error event without a preceding start does nothing.
        /// </summary>
        private DocumentVM _loadingDocumentVm;

        /// <summary>
        /// Captured together with _loadingDocumentVm and used only through null-conditional calls,
        /// so StartInitialPageContainer and CompleteInitialPageContainer do nothing outside a load.
        /// </summary>
        private UcPageController _loadingPageController;

        /// <summary>
        /// 1-based number of the selected page. It is copied from SwPage.IntPageNumber when a page
        /// is selected and rewritten by PageMonitor_OrderChanged. SelectPageByIdx expects a 0-based
        /// index, so on page 3 Previous passes 1 (page number 2) and Next passes 3 (page number 4).
        /// </summary>
        private int intPageIndex;

        /// <summary>
        /// 当前页号
        /// </summary>
        public int IntPageIndex
        {
            get
            {
                return this.intPageIndex;
            }
            set
            {
                this.intPageIndex = value;
                this.RaisePropertyChanged(() => this.IntPageIndex);
            }
        }

        private PageVM selectedPageVM;

        /// <summary>
        /// 当前选择页
        /// </summary>
        public PageVM SelectedPageVM
        {
            get
            {
                return this.selectedPageVM;
            }
            set
            {
                // Assigning the page that is already selected returns here without notifying or
                // touching shortcuts.
                if (this.selectedPageVM == value)
                {
                    return;
                }

                this.selectedPageVM = value;
                // The new value is dereferenced at once, so assigning null throws. Other pages
                // keep their IsSelected flag; UpdateSelected clears them before it assigns.
                this.selectedPageVM.IsSelected = true;

                // Selecting a page turns keyboard shortcuts back on, even if they were disabled by
                // a lost-focus event.
                this.ShortcutEnable = true;
                this.IntPageIndex = this.selectedPageVM.SwPage.IntPageNumber;
                this.RaisePropertyChanged(() => this.SelectedPageVM);
            }
        }

        public bool ShortcutEnable { get; private set; }

        private ObservableCollection<PageVM> lstPageVM;

        /// <summary>
        /// 当前页列表
        /// </summary>
        public ObservableCollection<PageVM> LstPageVM
        {
            get
            {
                return this.lstPageVM;
            }
            set
            {
                this.lstPageVM = value;
                this.RaisePropertyChanged(() => this.LstPageVM);
            }
        }

        /// <summary>
        /// Created in InitEvent and exposed as the base PositionMonitor type. Its OrderChanged
        /// event is the only source of page renumbering in this class.
        /// </summary>
        private VerticalPositionMonitor pageMonitor;

        /// <summary>
        /// 页监听对象
        /// </summary>
        public PositionMonitor PageMonitor
        {
            get
            {
                return this.pageMonitor;
            }
        }

        /// <summary>
        /// Neighbour of the selected page whose LoadCompleted is watched, so the previous command
        /// can be re-queried once it finishes loading. It is set by AsyncLoadPage and
        /// CheckChangDisplayPage.
        /// </summary>
        private PageVM PrePage;

        /// <summary>
        /// Counterpart of PrePage for the page after the selected one, consulted by
        /// NextPage_Enable.
        /// </summary>
        private PageVM NextPage;

        #region 页大小

        /// <summary>
        /// Default 1920x1080, used when AddNewPage creates pages and replaced by ConvertRatio or
        /// UpdatePageSize. The setters only store the value: they raise no notification and do not
        /// resize existing pages.
        /// </summary>
        private double pageWidth = 1920;

        public double PageWidth
        {
            get
            {
                return this.pageWidth;
            }
            set
            {
                this.pageWidth = value;
            }
        }

        private double pageHeight = 1080;
        public double PageHeight
        {
            get
            {
                return this.pageHeight;
            }
            set
            {
                this.pageHeight = value;
            }
        }
        #endregion 页大小

        #region 扩展功能
        public delegate void SelectedEventHandler(PageVM page);

        /// <summary>
        /// Raised by UpdateSelected before the selection changes, and by RefreshSelected with the
        /// current page.
        /// </summary>
        public virtual event SelectedEventHandler SelectionChanged;

        public delegate void RatioEventHandler(Size size, bool reset);

        /// <summary>
        /// ConvertRatio raises this with reset false; UpdatePageSize raises it with reset true.
        /// </summary>
        public virtual event RatioEventHandler RatioChanged;
        public delegate void PageRemovedEventHandler(PageVM page);

        /// <summary>
        /// Raised by RemovePageVM after the page is taken out of the list.
        /// </summary>
        public virtual event PageRemovedEventHandler PageRemoved;

        public delegate void ClearEventHandler();

        /// <summary>
        /// Raised by ClearPageHandle after the list has been emptied.
        /// </summary>
        public virtual event ClearEventHandler PageClear;
        #endregion 扩展功能

        /// <summary>
        /// The list must exist before LoadData appends the first page. Commands are created
        /// afterwards, which works because the SelectedPageVM setter never touches them. InitEvent
        /// then hooks the page list control.
        /// </summary>
        public PageControllerVM()
        {
            this.LstPageVM = new ObservableCollection<PageVM>();
            this.LoadData();
            this.InitCommand();
            this.InitEvent();
        }

        /// <summary>
        /// In this class LoadData(object) ignores its argument and behaves like the parameterless
        /// constructor; a derived class can override it to use args.
        /// </summary>
        public PageControllerVM(object args)
        {
            this.LstPageVM = new ObservableCollection<PageVM>();
            this.LoadData(args);
            this.InitCommand();
            this.InitEvent();
        }

        #region 事件

        #region 数据初始化

        /// <summary>
        /// 处理文档创建开始事件
        /// </summary>
        public void OnInitStarted(object sender, ProgressHandleEventArgs e)
        {
            try
            {
                // 获取文档VM
                ServiceRegistry.WinBase.Dispatcher.Invoke((Action)(() =>
                {
                    // Dispatcher.Invoke is synchronous, so both fields are set before
                    // StartInitialPageContainer below reads the controller.
                    this._loadingDocumentVm = ServiceRegistry.DocumentVM;
                    this._loadingDocumentVm.IsDocumentLoaded = false;
                    this._loadingPageController = ServiceRegistry.Get<ElementManager>().Get<UcPageController>();
                }));
                // Clearing the flag stops reorder handling while pages are built. The move
                // commands are then re-queried, and the list control enters its loading state
                // through the controller captured above.
                this.isChangePageEnabled = false;
                this.RefreshMovePageCommand();
                this.StartInitialPageContainer();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 处理文档创建完成事件
        /// </summary>
        public void OnInitComplete(object sender, ProgressHandleEventArgs e)
        {
            try
            {
                // Without a matching OnInitStarted there is no loading state to end.
                if (this._loadingDocumentVm == null)
                {
                    return;
                }
                ServiceRegistry.WinBase.Dispatcher.Invoke((Action)(() =>
                {
                    this._loadingDocumentVm.IsDocumentLoaded = true;
                }));
                this.isChangePageEnabled = true;
                this.RefreshMovePageCommand();
                // This must run before the finally block nulls _loadingPageController; otherwise
                // the null-conditional call would silently skip it.
                this.CompleteInitialPageContainer();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            finally
            {
                // Clearing both fields ends the load even if the steps above threw. A later
                // complete or error event is then ignored.
                this._loadingDocumentVm = null;
                this._loadingPageController = null;
            }
        }

        /// <summary>
        /// 处理文档创建异常事件
        /// </summary>
        public void OnInitError(object sender, ProgressHandleEventArgs e)
        {
            // Unlike OnInitComplete, this guard sits outside the try, so an error event without a
            // start returns before the finally block runs.
            if (this._loadingDocumentVm == null)
            {
                return;
            }
            try
            {
                ServiceRegistry.WinBase.Dispatcher.Invoke((Action)(() =>
                {
                    this._loadingDocumentVm.IsDocumentLoaded = true;
                }));
                // Reordering and navigation are enabled again and the page container leaves its
                // loading state before the error is shown.
                this.isChangePageEnabled = true;
                this.RefreshMovePageCommand();
                this.CompleteInitialPageContainer();
                // The loading error is reported only after the document is marked loaded and the
                // container has left its loading state.
                ShowMessageBox.ShowError(e.Error.ToString(), e.Error);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            finally
            {
                this._loadingDocumentVm = null;
                this._loadingPageController = null;
            }
        }
        #endregion 数据初始化

        #endregion 事件

        #region 公共方法

        #region 初始化

        /// <summary>
        /// 数据初始化
        /// </summary>
        protected virtual void LoadData()
        {
            // Every controller starts with one selected page. The new page takes a cloned
            // background only if a selected page is reachable through ServiceRegistry.DocumentVM;
            // otherwise it uses the default.
            var page = this.AddNewPage();
            this.SelectedPageVM = page;
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        protected virtual void LoadData(object obj)
        {
            var page = this.AddNewPage();
            this.SelectedPageVM = page;
        }

        /// <summary>
        /// 初始化命令
        /// </summary>
        void InitCommand()
        {
            // 添加新页
            this.AddNewPageCommand = new DelegateCommand(this.AddNewPageExecuted);
            // 删除页
            this.DeleteCommand = new DelegateCommand(this.DeleteExecuted);
            // 克隆页
            this.CloneCommand = new DelegateCommand(this.CloneExecuted);
            // CanExecute is evaluated again only when RefreshMovePageCommand raises
            // CanExecuteChanged, so changes in animation or loading state must be followed by that
            // call.
            this.PreviousPageCommand = new DelegateCommand(this.PreviousPageExecuted, this.PreviousPage_Enable);
            this.NextPageCommand = new DelegateCommand(this.NextPageExecuted, this.NextPage_Enable);
        }

        protected virtual void InitEvent()
        {
            // The monitor and the four list-control events are the inputs through which the view
            // changes page order, selection, history and shortcut state here.
            this.pageMonitor = new VerticalPositionMonitor();
            this.pageMonitor.OrderChanged += this.PageMonitor_OrderChanged;
            ServiceRegistry.Get<ElementManager>().Get<UcPageController>().SelectionChanged += this.PageControllerVM_SelectionChanged;
            ServiceRegistry.Get<ElementManager>().Get<UcPageController>().PageActionCompleted += this.PageControllerVM_PageActionCompleted;
            ServiceRegistry.Get<ElementManager>().Get<UcPageController>().PageGotFocus += this.PageControllerVM_PageGotFocus;
            ServiceRegistry.Get<ElementManager>().Get<UcPageController>().PageLostFocus += this.PageControllerVM_PageLostFocus;
        }

        /// <summary>
        /// 文档第一次初始化数据
        /// </summary>
        /// <param name="lstSWPage"></param>
        /// <returns></returns>
        public ObservableCollection<PageVM> AsyncLoadPage(List<SWPage> lstSWPage, int selectNum)
        {
            // Clearing the list drops every earlier page, including the one LoadData created. If
            // no page in lstSWPage has IntPageNumber equal to selectNum, SelectedPageVM still
            // points at that dropped page.
            ServiceRegistry.WinBase.Dispatcher.Invoke((Action)(() => { this.LstPageVM.Clear(); }));
            Thread.Sleep(10);
            foreach (var page in lstSWPage)
            {
                // Each page gets its own Invoke, with a 10 ms sleep between pages, so the
                // dispatcher can process other work while a long document loads. Pages are added
                // in the order of lstSWPage.
                ServiceRegistry.WinBase.Dispatcher.Invoke((Action)(() =>
                {
                    // 页初始化
                    var pageVM = new PageVM(page, blSetBackgound: false);
                    // Only the page numbered selectNum is fully built with InitBySwPage and marked
                    // finished. With pages 1..5 and selectNum 3, page 3 loads, 2 becomes PrePage
                    // and 4 becomes NextPage. The others stay unfinished here.
                    pageVM.InitialFinished = false;

                    // The page is selected before InitBySwPage runs, so the SelectedPageVM setter
                    // sees it before its content is built.
                    if (page.IntPageNumber == selectNum)
                    {
                        // 设置当前页
                        this.SelectedPageVM = pageVM;
                        // 加载当前页
                        pageVM.InitBySwPage();
                        pageVM.InitialFinished = true;
                    }
                    else if (page.IntPageNumber == selectNum - 1)
                    {
                        this.PrePage = pageVM;
                        // When the neighbour finishes loading, WaitSelectPageVM_InitialCompleted
                        // re-queries both move commands. The handler then unsubscribes itself.
                        this.PrePage.LoadCompleted += this.WaitSelectPageVM_InitialCompleted;
                    }
                    else if (page.IntPageNumber == selectNum + 1)
                    {
                        this.NextPage = pageVM;
                        this.NextPage.LoadCompleted += this.WaitSelectPageVM_InitialCompleted;
                    }
                    this.LstPageVM.Add(pageVM);
                }));
                Thread.Sleep(10);
            }
            ServiceRegistry.WinBase.Dispatcher.Invoke((Action)(() =>
            {
                // SelectionChanged is raised once, after all pages are in the list.
                this.RefreshSelected();
            }));
            // The same collection instance bound as LstPageVM is returned; it is not a copy.
            return this.LstPageVM;
        }

        /// <summary>
        /// 新建一个page，并添加至列表前端
        /// </summary>
        /// <returns></returns>
        public virtual PageVM AddNewPage()
        {
            // The background comes from the selected page of the controller registered on
            // ServiceRegistry.DocumentVM, not from this instance's own selection. The size always
            // comes from this instance's pageWidth and pageHeight.
            var page = ServiceRegistry.DocumentVM?.PageControllerVM?.SelectedPageVM != null ? new PageVM(ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.SwPage.SwBackground.Clone(), this.pageWidth, this.pageHeight) : new PageVM(pageWidth, pageHeight);

            // AddPageVM appends with ObservableCollection.Add, so the page lands at the end of the
            // list. The page is neither selected nor given history here.
            this.AddPageVM(page, false); // 此消息在下方已通知界面

            return page;
        }
        #region 按钮事件

        /// <summary>
        /// 添加page
        /// </summary>
        protected virtual void AddNewPageExecuted()
        {
            var page = this.AddNewPage();

            //关闭无关工具栏
            ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel?.Invoke();

            // The history entry for a new page has an empty OldAttribute and the page serialized
            // as JSON in NewAttribute.
            var param = new PageUpdateOperaterParam()
            {
                ID = page.SwPage.Guid,
                Type = SWElementType.Page,
                Action = SWOperationAction.Create,
                OldAttribute = string.Empty,
                NewAttribute = JsonHelper.ToJson<SWPage>(page.SwPage)
            };
            ServiceRegistry.HistoryHelper.AddHistory(param);
        }

        /// <summary>
        /// 删除page按钮触发事件
        /// </summary>
        protected virtual void DeleteExecuted()
        {
            // At least one page always remains; with a single page, delete does nothing.
            if (this.LstPageVM.Count < 2)
            {
                return;
            }

            // 当前正在编辑的Page
            var selectedPage = this.SelectedPageVM;
            // The page is serialized before anything is removed, so the history entry holds its
            // full state.
            var selectedPageData = JsonHelper.ToJson(selectedPage.SwPage);
            // 创建事务
            var paramList = new List<OperaterParamBase>();
            // 添加Page删除记录
            paramList.Add(new PageUpdateOperaterParam()
            {
                ID = this.SelectedPageVM.SwPage.Guid,
                Type = SWElementType.Page,
                Action = SWOperationAction.Create,
                OldAttribute = selectedPageData,
                NewAttribute = string.Empty
            });
            // 添加动画播放管理器删除记录
            var animPlayer = ServiceRegistry.Animation.RemovePlayer(this.SelectedPageVM.SwPage.Guid);
            // The removed animation player's parameter goes into the same list as the page record,
            // so one history entry covers both.
            if (animPlayer != null)
            {
                paramList.Add(animPlayer);
            }
            // 把历史记录添加进历史纪录管理器
            ServiceRegistry.HistoryHelper.AddHistory(paramList);

            (this.SelectedPageVM.PageVisual as DesignerPage).DeleteAllItem();
            // Removal raises PageRemoved, but SelectedPageVM still refers to the deleted page
            // afterwards.
            this.RemovePageVM(this.SelectedPageVM);
        }

        /// <summary>
        /// 克隆指定页前端
        /// </summary>
        private void CloneExecuted()
        {
            // The original page's Guid is read before cloning, because the animation player is
            // looked up by the source page.
            var currentID = this.SelectedPageVM.SwPage.Guid;
            var page = this.SelectedPageVM.CloneVM();
            var paramList = new List<OperaterParamBase>();
            paramList.Add(new PageUpdateOperaterParam()
            {
                ID = page.SwPage.Guid,
                Type = SWElementType.Page,
                Action = SWOperationAction.Create,
                OldAttribute = string.Empty,
                NewAttribute = JsonHelper.ToJson<SWPage>(page.SwPage)
            });
            // 处理克隆动画播放器
            var player = ServiceRegistry.Animation.PlayerList.FirstOrDefault(i => i.PageID == currentID);
            if (player != null)
            {
                // The player is copied under the clone's Guid, and its parameter is added to the
                // same history list as the page record.
                var cloneAnimParam = ServiceRegistry.Animation.ClonePlayer(page.SwPage.Guid, player);
                paramList.Add(cloneAnimParam);
            }

            // The clone is appended at the end of the list and is not selected. A game page's
            // layout is built only after the page is in the list.
            this.AddPageVM(page, false); // 此消息在下方已通知界面
            if (page.SwPage.IsGamePage())
            {
                ServiceRegistry.GameService.InitialGameLayout(page.SwPage.GameData, page.PageContent);
            }
            ServiceRegistry.HistoryHelper.AddHistory(paramList);
        }
        #endregion 按钮事件

        #endregion 初始化

        #region 页面切换

        /// <summary>
        /// 上一页
        /// </summary>
        protected virtual void PreviousPageExecuted()
        {
            // Animation steps take priority over page changes. The commands are refreshed because
            // stepping can change what HasPrevious and HasNext report.
            if (ServiceRegistry.Animation.HasPrevious())
            {
                ServiceRegistry.Animation.Previous();
                this.RefreshMovePageCommand();
            }
            else
            {
                // IntPageIndex is 1-based, but SelectPageByIdx is 0-based. On page 3 this passes
                // 1, which selects page number 2.
                this.SelectPageByIdx(IntPageIndex - 2);
            }
        }

        protected virtual bool PreviousPage_Enable()
        {
            // A pending animation step enables the command even on the first page. Otherwise it is
            // disabled on page 1 or while PrePage is still loading.
            if (ServiceRegistry.Animation.HasPrevious())
                return true;

            if (this.IntPageIndex == 1 ||
                (this.PrePage != null && !this.PrePage.InitialFinished))
                return false;

            return true;
        }

        /// <summary>
        /// 下一页
        /// </summary>
        protected virtual void NextPageExecuted()
        {
            if (ServiceRegistry.Animation.HasNext())
            {
                ServiceRegistry.Animation.Next();
                this.RefreshMovePageCommand();
            }
            else
            {
                // Passing the 1-based IntPageIndex as a 0-based index targets the next page. On
                // page 3 it passes 3, which matches page number 4.
                this.SelectPageByIdx(IntPageIndex);
            }
        }

        protected virtual bool NextPage_Enable()
        {
            if (ServiceRegistry.Animation.HasNext())
                return true;

            // Page numbers run from 1 to Count, so IntPageIndex >= Count means the last page. With
            // 5 pages and IntPageIndex 5 the command is disabled unless an animation step remains.
            if (this.IntPageIndex >= this.LstPageVM.Count ||
                (this.NextPage != null && !this.NextPage.InitialFinished))
                return false;

            return true;
        }

        /// <summary>
        /// 检查上一页/下一页状态是否改变，并订阅初始化完成状态
        /// </summary>
        /// <param name="pageNum">当前页码</param>
        private void CheckChangDisplayPage(int pageNum)
        {
            // 获取下一页vm
            var nextPage = this.LstPageVM.FirstOrDefault(o => o.SwPage.IntPageNumber == pageNum + 1);
            // A new neighbour replaces the tracked one, and the old one's subscription is removed
            // first. When no neighbour exists, as on the last page, the previous NextPage is kept.
            if (nextPage != null && !nextPage.Equals(this.NextPage))
            {
                if (this.NextPage != null)
                    this.NextPage.LoadCompleted -= this.WaitSelectPageVM_InitialCompleted;
                this.NextPage = nextPage;
            }
            // 初始化完成
            if (nextPage != null && !nextPage.InitialFinished)
                nextPage.LoadCompleted += this.WaitSelectPageVM_InitialCompleted;

            // 上一页可见情况
            var prePage = this.LstPageVM.FirstOrDefault(o => o.SwPage.IntPageNumber == pageNum - 1);
            // Same replacement rule as for the next page, applied to the page numbered pageNum -
            // 1.
            if (prePage != null && !prePage.Equals(this.PrePage))
            {
                if (this.PrePage != null)
                    this.PrePage.LoadCompleted -= this.WaitSelectPageVM_InitialCompleted;
                this.PrePage = prePage;
            }

            // 初始化完成
            if (prePage != null && !prePage.InitialFinished)
                prePage.LoadCompleted += this.WaitSelectPageVM_InitialCompleted;
        }

        /// <summary>
        /// 当上一页 / 下一页初始化完成时，刷新上下页按钮
        /// </summary>
        private void WaitSelectPageVM_InitialCompleted(object sender, object e)
        {
            (sender as PageVM).LoadCompleted -= this.WaitSelectPageVM_InitialCompleted;
            // The handler removes itself above, so each subscription re-queries the move commands
            // only once.
            this.RefreshMovePageCommand();
        }

        private void RefreshMovePageCommand()
        {
            this.PreviousPageCommand.RaiseCanExecuteChanged();
            this.NextPageCommand.RaiseCanExecuteChanged();
        }
        #endregion 页面切换

        private void UpdateSelected(PageVM pageVM)
        {
            // Listeners receive the new page before the selection flags are reset and
            // SelectedPageVM is assigned.
            this.SelectionChanged?.Invoke(pageVM);
            foreach (var pVm in this.LstPageVM)
            {
                // All flags are cleared, so after the setter marks the new page, exactly one page
                // in the list is flagged.
                pVm.IsSelected = false;
            }
            this.SelectedPageVM = pageVM;
            this.RefreshMovePageCommand();
        }

        #region 页面事件

        /// <summary>
        /// 动态调整页面位置
        /// </summary>
        private void PageMonitor_OrderChanged(object sender, OrderChangedEventArgs e)
        {
            if (!this.isChangePageEnabled)
            {
                return;
            }

            // Items that are not PageVM are dropped, and the rest are renumbered 1..n in their new
            // order. Dragging selected page B in front of A turns [A, B, C] into [B, A, C]: B gets
            // 1 and IntPageIndex goes from 2 to 1.
            var newOrder = e.NewOrder.OfType<PageVM>().ToList();
            for (var i = 0; i < newOrder.Count; i++)
            {
                newOrder[i].SwPage.IntPageNumber = i + 1;
                if (newOrder[i].IsSelected && this.IntPageIndex != i + 1)
                {
                    this.IntPageIndex = i + 1;
                    this.SelectedPageVM.SwPage.IntPageNumber = i + 1;
                    this.RefreshMovePageCommand();
                }
            }
        }

        /// <summary>
        /// 页面SelectionChanged事件
        /// </summary>
        private void PageControllerVM_SelectionChanged(object page)
        {
            var pageVM = page as PageVM;
            // A selection that is already current is ignored, so the list control echoing back the
            // current page does not trigger UpdateSelected again.
            if (!pageVM.Equals(this.SelectedPageVM))
                this.UpdateSelected(pageVM);
        }

        /// <summary>
        /// 接受page控制reorder命令完成事件
        /// </summary>
        private void PageControllerVM_PageActionCompleted(int beforeNum, int afterNum)
        {
            // The sort is recorded against the selected page, with the before and after page
            // numbers stored as strings.
            var parama = new PageSortOperaterParam()
            {
                ID = this.SelectedPageVM.SwPage.Guid,
                Type = SWElementType.Page,
                Action = SWOperationAction.Sort,
                OldAttribute = beforeNum.ToString(),
                NewAttribute = afterNum.ToString()
            };
            ServiceRegistry.HistoryHelper.AddHistory(parama);
        }

        /// <summary>
        /// 页面得到焦点(允许响应快捷键)
        /// </summary>
        private void PageControllerVM_PageGotFocus(object sender, object e)
        {
            ConsoleHelper.WriteLine((e as PageVM).SwPage.IntPageNumber.ToString() + " got focus");
            // Any page gaining focus enables shortcuts, not only the selected page.
            this.ShortcutEnable = true;
        }

        /// <summary>
        /// 页面失去焦点(禁用快捷键)
        /// </summary>
        private void PageControllerVM_PageLostFocus(object sender, object e)
        {
            var lostFocusItem = e as PageVM;
            // Only the selected page losing focus disables shortcuts; other pages losing focus
            // leave the state unchanged.
            if (lostFocusItem == this.selectedPageVM)
            {
                ConsoleHelper.WriteLine($"{lostFocusItem.SwPage.IntPageNumber.ToString()} lost focus");
                this.ShortcutEnable = false;
            }
        }

        /// <summary>
        /// 禁用响应课件快捷键
        /// </summary>
        public void UpdateShortCutStatus(bool enable)
        {
            this.ShortcutEnable = enable;
        }

        #endregion 页面事件

        #region 快捷菜单回调

        /// <summary>
        /// 转换当前比例
        /// </summary>
        public void ConvertRatio(PageConvertRatioType type, bool record = true)
        {
            // Thumbnails default to 142x80. The 4x3 group switches to 1440x1080 and 107x80. A type
            // that matches neither case keeps the current page size and uses 142x80 thumbnails.
            int previewWidth = 142, previewHeight = 80;
            switch (type)
            {
                case PageConvertRatioType.Ratio_18x64:
                case PageConvertRatioType.Ratio_32x9:
                    this.pageWidth = 1920;
                    this.pageHeight = 1080;
                    break;
                case PageConvertRatioType.Ratio_4x3:
                case PageConvertRatioType.tofourchange:
                    this.pageWidth = 1440;
                    this.pageHeight = 1080;
                    previewWidth = 107;
                    previewHeight = 80;
                    break;
            }

            // 更改各页面比例
            foreach (var page in this.LstPageVM)
            {
                page.PageContent.SwPage.PreviewWidth = previewWidth;
                page.PageContent.SwPage.PreviewHeight = previewHeight;

                page.PageContent.SwPage.DblWidth = this.pageWidth;
                page.PageContent.SwPage.DblHeight = this.pageHeight;

                //转换控件比例
                page.PageContent.designerCanvas.Children.OfType<DesignerItem>().ToList().ForEach(
                    item =>
                    item.ConvertRatio(type)
                    );
                // Only the first SWCurtain found in the page's element list is converted.
                page.SwPage.LstSwElement.OfType<SWCurtain>().FirstOrDefault()?.ConvertRatio(type);

                if (page.PageContent.SwPage.IsGamePage())
                {
                    GameService.Instance.ConvertRatio(page.SwPage);
                }
            }

            //true 记录
            if (record)
            {
                var param = new PageRatioOperaterParam()
                {
                    ID = this.SelectedPageVM.SwPage.Guid,
                    Type = SWElementType.Page,
                    Action = SWOperationAction.ConvertRatio,
                    NewAttribute = type.ToString()
                };
                ServiceRegistry.HistoryHelper.AddHistory(param);
            }

            this.RatioChanged?.Invoke(new Size(this.pageWidth, this.pageHeight), false);
        }

        /// <summary>
        /// 设置当前比例
        /// </summary>
        public void UpdatePageSize(double width, double height)
        {
            // Unlike ConvertRatio, this sets only page sizes. Thumbnails, items, curtains and game
            // layouts are left unchanged, and no history is recorded.
            this.pageWidth = width;
            this.pageHeight = height;
            // 更改各页面比例
            foreach (var page in this.LstPageVM)
            {
                page.PageContent.SwPage.DblWidth = this.pageWidth;
                page.PageContent.SwPage.DblHeight = this.pageHeight;
            }

            this.RatioChanged?.Invoke(new Size(this.pageWidth, this.pageHeight), true);
        }
        #endregion

        #region 加载控制

        /// <summary>
        /// 上一页和当前页面在同一视角
        /// </summary>
        public virtual void StartInitialPageContainer()
        {
            // Outside a load _loadingPageController is null, so this call does nothing.
            this._loadingPageController?.StartInitialPages();
        }

        /// <summary>
        /// 最后全页面脱离视角
        /// </summary>
        public virtual void CompleteInitialPageContainer()
        {
            this._loadingPageController?.CompleteInitialPages();
        }

        /// <summary>
        /// 隐藏页面容器
        /// </summary>
        public virtual void HidePageContainer()
        {
            // Unlike the loading methods, this fetches the list control from ServiceRegistry each
            // time, so it works outside a load.
            ServiceRegistry.Get<ElementManager>().Get<UcPageController>().HidePageContainer();
        }

        /// <summary>
        /// Visuals are returned in list order, one per page.
        /// </summary>
        public List<Visual> GetAllPageVisual()
        {
            var canvases = new List<Visual>();

            foreach (var page in this.LstPageVM)
            {
                canvases.Add(page.PageVisual);
            }

            return canvases;
        }

        /// <summary>
        /// 刷新当前选中页缩略图
        /// </summary>
        public virtual void RefreshSelected()
        {
            // Raises SelectionChanged without changing the selection, which lets listeners refresh
            // for the current page.
            this.SelectionChanged?.Invoke(this.SelectedPageVM);
        }

        /// <summary>
        /// 通过页号选择指定页
        /// </summary>
        public virtual void SelectPageByIdx(int pageIndex)
        {
            // pageIndex is 0-based, compared against IntPageNumber - 1. An index with no matching
            // page is ignored. Selection goes through the list control rather than the
            // SelectedPageVM setter.
            var page = this.LstPageVM.FirstOrDefault(o => o.SwPage.IntPageNumber - 1 == pageIndex);
            if (page != null)
                ServiceRegistry.Get<ElementManager>().Get<UcPageController>().UpdateSelected(page);
        }

        /// <summary>
        /// 通过页id选择指定页
        /// </summary>
        public virtual void SelectPageByGuid(Guid pageGuid)
        {
            try
            {
                // First throws when no page has this Guid, and the empty catch swallows it, so an
                // unknown id does nothing.
                var page = this.LstPageVM.First(o => o.SwPage.Guid == pageGuid);
                ServiceRegistry.Get<ElementManager>().Get<UcPageController>().UpdateSelected(page);
            }
            catch (Exception)
            {
            }
        }
        #endregion 加载控制

        /// <summary>
        /// 添加PageVMs，考虑具体情况
        /// </summary>
        /// <param name="page"></param>
        public void AddPageVM(PageVM page, bool hashistory = false)
        {
            try
            {
                // Pages are always appended. When hashistory is true a Create entry is recorded.
                // Any exception is shown in a message box, not rethrown.
                this.LstPageVM.Add(page);
                if (hashistory)
                {
                    var param = new PageUpdateOperaterParam()
                    {
                        ID = page.SwPage.Guid,
                        Type = SWElementType.Page,
                        Action = SWOperationAction.Create,
                        OldAttribute = string.Empty,
                        NewAttribute = JsonHelper.ToJson<SWPage>(page.SwPage)
                    };
                    ServiceRegistry.HistoryHelper.AddHistory(param);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// UndoRedo线程删除操作
        /// </summary>
        /// <param name="page"></param>
        public void RemovePageVM(PageVM page)
        {
            try
            {
                // PageRemoved is raised even if the page was not in the list.
                this.LstPageVM.Remove(page);
                this.PageRemoved?.Invoke(page);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// UndoRedo线程清楚操作
        /// </summary>
        public void ClearPageHandle()
        {
            try
            {
                // The list is emptied before PageClear fires, so listeners see an empty
                // collection.
                this.LstPageVM.Clear();
                this.PageClear?.Invoke();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        public void DeletePageByGuid(Guid pageID)
        {
            try
            {
                // An unknown id makes First throw, and the error is shown instead of being ignored
                // as in SelectPageByGuid.
                var pageVM = this.LstPageVM.First(o => o.SwPage.Guid == pageID);
                RemovePageVM(pageVM);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        public void EasyBoardChoseColor(string Type)
        {
        }

        /// <summary>
        /// 插入一个页面在指定位置
        /// </summary>
        public void InsertPage(int location, PageVM page)
        {
            // 页码从1开始
            try
            {
                // location is a 1-based page number; the page is placed after the page holding
                // that number, and 0 means before page 1. With location 2 the page is appended,
                // then moved after page 2 so it becomes third, then selected.
                var ucPageList = Common.ServiceRegistry.Get<Common.ElementManager>().Get<UcPageController>();
                this.AddPageVM(page);

                if (location == 0)
                {
                    var beforeLocation = this.lstPageVM.First(p => p.SwPage.IntPageNumber == 1);
                    ucPageList.MoveLocationBeforeTarget(page, beforeLocation);
                }
                else
                {
                    var beforeLocation = this.lstPageVM.First(p => p.SwPage.IntPageNumber == location);
                    ucPageList.MoveLocationAfterTarget(page, beforeLocation);
                }

                this.SelectPageByGuid(page.SwPage.Guid);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 修改存储顺序
        /// </summary>
        public void UpdatePageSort(Guid pageID, int sourceLocation, int targetLocation)
        {
            try
            {
                var ucPageList = Common.ServiceRegistry.Get<Common.ElementManager>().Get<UcPageController>();
                var fromLoaction = this.LstPageVM.First(o => o.SwPage.Guid == pageID);
                // targetLocation is the page number currently at the destination. sourceLocation
                // is used only to choose direction: moving from 4 to 2 places the page before page
                // 2, and moving from 2 to 4 places it after page 4.
                var toLocation = this.LstPageVM.First(p => p.SwPage.IntPageNumber == targetLocation);

                // A page dropped onto its own position only triggers a layout refresh.
                if (fromLoaction == toLocation)
                {
                    ucPageList.UpdateLayout();
                    return;
                }

                if (targetLocation < sourceLocation)
                {
                    ucPageList.MoveLocationBeforeTarget(fromLoaction, toLocation);
                }
                else
                {
                    ucPageList.MoveLocationAfterTarget(fromLoaction, toLocation);
                }

                SelectPageByGuid(pageID);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 根据Guid获取页面vm
        /// </summary>
        /// <param name="pageID"></param>
        public PageVM GetPageVMByID(Guid pageID)
        {
            // Returns null for an unknown id. The two animation flag setters below rely on that
            // and ignore ids that match no page.
            return this.LstPageVM.FirstOrDefault(o => o.SwPage.Guid == pageID);
        }

        /// <summary>
        /// 页面动画状态改变
        /// </summary>
        /// <param name="hasAnimation"></param>
        /// <param name="pageID"></param>
        public void PageAnimationChanged(bool hasAnimation, Guid pageID)
        {
            var pageVm = this.GetPageVMByID(pageID);
            if (pageVm != null)
            {
                // Only the flag on the page model changes; no notification or history is produced
                // here.
                pageVm.SwPage.HasPageAnimation = hasAnimation;
            }
        }


        /// <summary>
        /// 元素动画状态改变
        /// </summary>
        /// <param name="hasAnimation"></param>
        /// <param name="pageID"></param>
        public void ItemAnimationCollectionChanged(bool hasAnimation, Guid pageID)
        {
            var pageVm = this.GetPageVMByID(pageID);
            if (pageVm != null)
            {
                pageVm.SwPage.HasItemAnimation = hasAnimation;
            }
        }
        #endregion 公共方法
    }
}
