/*
 * Loads a document's pages on a background thread, starting with the requested page and working
 * outward from it. The constructor sorts the page list by page number and attaches the page
 * controller's handlers to the three events. BeginInit then runs Init on its own thread. Init gets
 * the page view models from the controller and orders them with SortPage. For each page other than
 * the requested one, it sends the background, each element and the redraw to that page's
 * dispatcher, one small step at a time. Game pages are also laid out on the application
 * dispatcher, and an error on one page is shown without stopping the loop.
 */
using BribeRex.Common.Game;
using BribeRex.Designer.DesignerItems;
using BribeRex.UI.MainWindows;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Pages;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace BribeRex.Common
{
    /// <summary>
    /// 文档初始化引擎，集管控制加载、资源创建等逻辑
    /// </summary>
    public class DocInitEngine
    {
        #region 变量
        /// <summary>
        /// 页面View Model集合
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<PageVM> lstPageVM;

        /// <summary>
        /// 文档的页面集合
        /// </summary>
        private List<SWPage> lstPage;

        /// <summary>
        /// 指定打开的页码
        /// </summary>
        private int intPageNumber;

        /// <summary>
        /// 初始化的WinTeaching窗体
        /// </summary>
        private System.WeakReference<WinBase> wrOriginalResource = new System.WeakReference<WinBase>(null);

        /// <summary>
        /// 页面控制器VM
        /// </summary>
        private PageControllerVM pageControllerVM;
        #endregion 变量

        #region 事件
        /// <summary>
        /// 开始初始化
        /// </summary>
        public event EventHandler<ProgressHandleEventArgs> InitStarted;
        /// <summary>
        /// 开始初始化
        /// </summary>
        public void OnInitStarted(ProgressHandleEventArgs e)
        {
            InitStarted?.Invoke(this, e);
        }

        /// <summary>
        /// 完成初始化
        /// </summary>
        public event EventHandler<ProgressHandleEventArgs> InitComplete;
        /// <summary>
        /// 完成初始化
        /// </summary>
        /// <param name="e"></param>
        public void OnInitComplete(ProgressHandleEventArgs e)
        {
            InitComplete?.Invoke(this, e);
        }

        /// <summary>
        /// 初始化过程中发生错误
        /// </summary>
        public event EventHandler<ProgressHandleEventArgs> InitError;
        /// <summary>
        /// 初始化过程中发生错误
        /// </summary>
        /// <param name="e"></param>
        public void OnInitError(ProgressHandleEventArgs e)
        {
            InitError?.Invoke(this, e);
        }
        #endregion 事件

        /// <summary>
        /// 文档初始化构造
        /// </summary>
        /// <param name="pageControllerVM"></param>
        /// <param name="lstPage"></param>
        /// <param name="intPageNumber"></param>
        public DocInitEngine(PageControllerVM pageControllerVM, List<SWPage> lstPage, int intPageNumber)
        {
            // Makes a new list ordered by IntPageNumber, so the caller's own list keeps its order.
            this.lstPage = lstPage.OrderBy((SWPage i) => { return i.IntPageNumber; }).ToList();
            this.intPageNumber = intPageNumber;
            //更新指向的PageControllerVM
            this.pageControllerVM = pageControllerVM;
            // These events are raised from the thread that BeginInit starts, not from the UI
            // thread, so the controller's handlers run on that thread.
            InitStarted += pageControllerVM.OnInitStarted;
            InitComplete += pageControllerVM.OnInitComplete;
            InitError += pageControllerVM.OnInitError;
        }

        /// <summary>
        /// 开始初始化
        /// </summary>
        public void BeginInit()
        {
            // Init runs on a separate thread so that the Dispatcher.Invoke calls below can block
            // it while the UI thread stays free.
            System.Threading.Thread thInit = new System.Threading.Thread(new ThreadStart(Init));
            // A background thread does not keep the process alive, so closing the application
            // stops loading part-way.
            thInit.IsBackground = true;
            thInit.Start();
        }


        /// <summary>
        /// 初始化操作
        /// </summary>
        private async void Init()
        {
            try
            {
                // Start is raised before any work. Complete is raised only if Init(w) returns
                // normally. Any exception that escapes Init(w), for example from SortPage or the
                // window lookup, raises InitError instead, with the exception attached.
                OnInitStarted(new ProgressHandleEventArgs());

                Init(ServiceRegistry.WinBase.GetWinTeaching());

                OnInitComplete(new ProgressHandleEventArgs());
            }
            catch (Exception e)
            {
                OnInitError(new ProgressHandleEventArgs(e));
            }
        }

        /// <summary>
        /// Task内使用的初始化过程
        /// </summary>
        /// <param name="w"></param>
        private void Init(WinBase w)
        {
            w.OnProgressStarted(null, new ProgressHandleEventArgs(AnimationType.ProgressBarTwo, "正在初始化课件，请稍等！"));
            // SortPage indexes this collection by page number, so it needs one entry for each
            // page, in page order.
            lstPageVM = pageControllerVM.AsyncLoadPage(lstPage, intPageNumber);

            List<PageVM> lstSorted = new List<PageVM>();
            SortPage(lstSorted);
            // The progress bar is reset to the total page count and is then stepped once for each
            // page built in the block below.
            int intPageCount = lstPage.Count;
            int intPageIndex = 1;
            w.OnProgressing(null, new ProgressHandleEventArgs(AnimationOperaterType.Reset, intPageCount));
            foreach (var item in lstSorted)
            {
                try
                {
                    // The requested page is skipped here, so only the other pages get their
                    // background, elements and redraw in this loop.
                    if (item.SwPage.IntPageNumber != intPageNumber)
                    {
                        w.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.Reseting, string.Empty));

                        // Each Invoke blocks this thread until the UI thread has run the action at
                        // Background priority. Because the work is split into many small calls,
                        // input and rendering can run between steps.
                        item.PageContent.Dispatcher.Invoke(() =>
                        {
                            item.PageContent.SetBackground();
                        }, DispatcherPriority.Background);
                        Sleep();

                        //添加上元素
                        foreach (var element in item.SwPage.LstSwElement)
                        {
                            // Each element gets its own dispatch, which keeps every UI-thread step
                            // short. The inner try/catch shows an error for an element that fails
                            // and still adds the rest. When the factory returns null, that element
                            // is skipped.
                            item.PageContent.Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    var newItem = DesignerItemFactory.Create(element);
                                    if (newItem == null) return;
                                    newItem.SetDynamicAssignment();
                                    item.PageContent.AddDesignerItem(newItem);
                                }
                                catch (Exception ex)
                                {
                                    ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
                                }
                            }, DispatcherPriority.Background);
                            Sleep();
                        }

                        //界面重绘
                        item.PageContent.Dispatcher.Invoke(() =>
                        {
                            // InitialFinished is set only after every element of the page has been
                            // added, and the redraw happens in the same step.
                            item.InitialFinished = true;
                            item.PageContent.InvalidateVisual();
                        }, DispatcherPriority.Background);
                        Sleep();
                    }

                    //如果是游戏页，初始化游戏页
                    if (item.SwPage.IsGamePage())
                    {
                        // Game layout runs for every game page, including the requested one, and
                        // uses the application dispatcher at Invoke's default priority rather than
                        // Background.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            ServiceRegistry.GameService.InitialGameLayout(item.SwPage.GameData, item.PageContent);
                        }));
                    }
                }
                catch (Exception ex)
                {
                    // An error on one page is shown to the user, and the loop goes on to the next
                    // page.
                    ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
                }
                finally
                {
                    intPageIndex++;
                }
            }
            // Ends the progress display once every page has been visited, even if some of them
            // failed.
            w.OnProgressEnd(null, null);
        }

        /// <summary>
        /// 步骤延时
        /// </summary>
        private async void Sleep()
        {
            await Task.Run(() => { System.Threading.Thread.Sleep(10); });
        }

        /// <summary>
        /// Builds the load order so that pages near the requested page come first. Page 1 gives
        /// plain order and the last page gives reverse order. Otherwise the loop alternates one
        /// page after, then one page before, and drops a side once it runs out. For example, with 5
        /// pages and page 3 the indices are 2, 3, 1, 4, 0, which are pages 3, 4, 2, 5, 1. A page
        /// number outside 1 to Count throws at the first index, except when the list is empty.
        /// </summary>
        private void SortPage(List<PageVM> lstSorted)
        {
            if (intPageNumber == 1)
            {
                for (int i = 0; i < lstPageVM.Count; i++)
                {
                    lstSorted.Add(lstPageVM[i]);
                }
                return;
            }
            if (intPageNumber == lstPageVM.Count)
            {
                for (int i = lstPageVM.Count - 1; i >= 0; i--)
                {
                    lstSorted.Add(lstPageVM[i]);
                }
                return;
            }

            int intCurrentIndex = intPageNumber - 1;
            int intPrevIndex = intCurrentIndex - 1;
            int intNextIndex = intCurrentIndex + 1;
            lstSorted.Add(lstPageVM[intCurrentIndex]);
            // Each pass adds at least one view model while an index is still in range, and the
            // loop stops once all of them have been added.
            while (lstSorted.Count != lstPageVM.Count)
            {
                if (intNextIndex < lstPageVM.Count)
                {
                    lstSorted.Add(lstPageVM[intNextIndex]);
                    intNextIndex++;
                }
                if (intPrevIndex >= 0)
                {
                    lstSorted.Add(lstPageVM[intPrevIndex]);
                    intPrevIndex--;
                }
            }
        }
    }

}
