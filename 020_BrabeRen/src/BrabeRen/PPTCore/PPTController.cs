/*
 * Drives a running PowerPoint slide show over COM and keeps the app's page list in step with it.
 * InitCOM must run first: it attaches PPTApplication and subscribes to slide changes, whose
 * handler selects the matching page on the WPF dispatcher. Calls that touch the show get it
 * through GetActivePresentation, which retries failing COM calls and can return null. NextPage and
 * PreviousPage share one stopwatch that drops calls arriving within 30 ms, and they run the COM
 * move on the thread pool.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using BribeRex.Common;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using BrabeRen.ViewModel;
using BrasatorLog;

namespace BrabeRen.PPTCore
{
    /* 功能:负责加载PowerPoint相关API
     */

    public class PPTController
    {
        /// <summary>
        /// Null until InitCOM runs, and every COM call below goes through it, so InitCOM must come
        /// first.
        /// </summary>
        public Microsoft.Office.Interop.PowerPoint.Application PPTApplication { get; set; }
        /// <summary>
        /// Each read calls GetActivePresentation, so a single read can block for the whole retry
        /// time and can return null.
        /// </summary>
        public Microsoft.Office.Interop.PowerPoint.Presentation ActivePresentation
        {
            get
            {
                return GetActivePresentation();
            }
        }

        private const int time_max = 10;
        /// <summary>
        /// The counter runs from 0 to time_max, which gives 11 attempts. Every exception type is
        /// caught, not only COM ones. Each failure sleeps 3 s on the calling thread, so after 11
        /// failures (about 33 s) the method returns null.
        /// </summary>
        public Presentation GetActivePresentation()
        {
            var cnt = 0;
            while (cnt <= time_max)
            {
                try
                {
                    return PPTApplication.ActivePresentation;
                }
                catch
                {
                    // System.Runtime.InteropServices.COMException (0x80080005):
                    // The remote procedure call failed and did not execute. (Exception from HRESULT: 0x80010108 (RPC_E_DISCONNECTED))

                    //OR
                    // The message filter indicated that the application is busy. (Exception from HRESULT: 0x8001010A (RPC_E_SERVERCALL_RETRYLATER))
                    Thread.Sleep(3000);
                    LogManager.WriteLog("GetActivePresentation counter=" + cnt + "Thread.Sleep(3000)");
                    continue;
                }
                finally
                {
                    cnt++;
                }
            }
            return null;
        }
        public string StrPPTPath { get; set; }

        /// <summary>
        /// Started in the constructor, so the first Next or Previous call is already past the 30 ms
        /// gate.
        /// </summary>
        private Stopwatch _stopwatch;
        public PPTController()
        {
            LogManager.WriteLog("PPTController initialed");
            _stopwatch = new Stopwatch();
            _stopwatch.Start();
        }

        /// <summary>
        /// Attaches to the running PowerPoint whose slide show started this helper, and follows
        /// that show's slide changes from then on.
        /// </summary>
        public void InitCOM()
        {
            // GetActiveObject takes the PowerPoint instance already registered as running, and
            // throws if there is none.
            PPTApplication = (Microsoft.Office.Interop.PowerPoint.Application)Marshal.GetActiveObject("PowerPoint.Application");
            PPTApplication.SlideShowNextSlide += PPTApplication_SlideShowNextSlide;
            PPTApplication.SlideShowNextClick += PPTApplication_SlideShowNextClick;
        }

        #region PPA Events
        private void PPTApplication_SlideShowNextClick(SlideShowWindow Wn, Microsoft.Office.Interop.PowerPoint.Effect nEffect)
        {
        }

        /// <summary>
        /// Raised on a COM thread, so the work is posted to the WPF dispatcher. SlideIndex is
        /// 1-based: for slide 3, StringPreviousPageIndex becomes "2" and, with two screens, the big
        /// picture path ends in "2_big.jpg" inside the theMd5 folder under TempPPTPath. Errors,
        /// including failed COM reads of Wn, go to a message box.
        /// </summary>
        private void PPTApplication_SlideShowNextSlide(SlideShowWindow Wn)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                try
                {
                    ((PPTPageControllerVM)ServiceRegistry.DocumentVM.PageControllerVM).SelectPageByCOM(Wn.View.Slide.SlideIndex);

                    ((PPTPageControllerVM)ServiceRegistry.DocumentVM.PageControllerVM).StringPreviousPageIndex = (Wn.View.Slide.SlideIndex - 1).ToString();
                    int intPageIndex = Wn.View.Slide.SlideIndex - 1;

                    if (ScreenHelper.Instance.IsDoubleScreen)
                    {
                        var ppPageVM = (PPTPageControllerVM)(((DocumentVM)ServiceRegistry.WinBase.DataContext).PageControllerVM);

                        ((PPTPageControllerVM)ServiceRegistry.DocumentVM.PageControllerVM).PreviousSlideBigPicName = GlobalVariables.SWAppPath.TempPPTPath + "\\" + ppPageVM.theMd5 + "\\" + intPageIndex + "_big.jpg";
                    }
                }
                catch (Exception ex)
                {
                    ShowMessageBox.ShowError(ex.ToString(), ex);
                }
            }));
        }
        #endregion
        #region 公用方法
        /// <summary>
        /// 上一页
        /// </summary>
        public void PreviousPage()
        {
            LogManager.WriteLog("PreviousPage");
            try
            {
                if (_stopwatch.ElapsedMilliseconds < 30)//时间过短，无法响应PPT  command
                    return;
                // Restarting here drops any call within 30 ms of this one. The continuation
                // restarts it again, so the window also counts from when the move finished.
                _stopwatch.Restart();
                SetPPTMainWndFront();

                // The COM call runs on the thread pool so GetActivePresentation's retries do not
                // freeze the UI; a null presentation, window or view turns it into a no-op.
                Task.Factory.StartNew(() =>
                {
                    GetActivePresentation()?.SlideShowWindow?.View?.Previous();
                }).ContinueWith(a =>
                {
                    // Success restarts the stopwatch on the dispatcher, a fault is reported
                    // synchronously through Invoke, and a cancelled task does neither.
                    if (a.Status == TaskStatus.RanToCompletion)
                    {
                        System.Windows.Application.Current?.Dispatcher?.BeginInvoke(new System.Action(() =>
                        {
                            _stopwatch.Restart();
                        }));
                    }
                    else if (a.IsFaulted)
                    {
                        System.Windows.Application.Current?.Dispatcher?.Invoke(new System.Action(() =>
                        {
                            ShowMessageBox.ShowError(a.Exception?.Message, a.Exception);
                        }));
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches only synchronous errors from bringing PowerPoint forward or starting the
                // task; errors inside the task reach the continuation instead.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        public void NextPage()
        {
            LogManager.WriteLog("NextPage");
            try
            {
                if (_stopwatch.ElapsedMilliseconds < 30)//时间过短，无法响应PPT  command
                    return;
                _stopwatch.Restart();
                SetPPTMainWndFront();
                Task.Factory.StartNew(() =>
                {
                    GetActivePresentation()?.SlideShowWindow?.View?.Next();
                }).ContinueWith(a =>
                {
                    if (a.Status == TaskStatus.RanToCompletion)
                    {
                        System.Windows.Application.Current?.Dispatcher?.BeginInvoke(new System.Action(() =>
                        {
                            _stopwatch.Restart();
                        }));
                    }
                    else if (a.IsFaulted)
                    {
                        System.Windows.Application.Current?.Dispatcher?.Invoke(new System.Action(() =>
                        {
                            ShowMessageBox.ShowError(a.Exception?.Message, a.Exception);
                        }));
                    }
                });

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        public void SetPPTMainWndFront()
        {
            // Looks the process up by name, trying "POWERPNT" first and then "wpp"; if neither is
            // found, no window is brought forward.
            var pptProcess = ProcessHelper.Instance.GetProcess("POWERPNT");
            if (pptProcess == null)
            {
                pptProcess = ProcessHelper.Instance.GetProcess("wpp");
            }
            if (pptProcess != null)
            {
                Win32APIHelper.SetForegroundWindowX(pptProcess.MainWindowHandle);
            }
        }

        private void LogFrontWndData(bool isNext)
        {
            GetActivateProcessName();//打印进程名称
        }
        private Process GetActivateProcessName()
        {
            IntPtr pTopWindow = Win32APIHelper.GetForegroundWindow();
            Win32APIHelper.GetWindowThreadProcessId(pTopWindow, out uint wExeFileId);
            Process p = Process.GetProcessById(wExeFileId.ToInt32());
            return p;
        }

        /// <summary>
        /// 快速定位页面
        /// </summary>
        /// <param name="intPageIndex">左至右 0，1....</param>
        public void QuickPositioning(int intPageIndex)
        {
            try
            {
                // Unlike Next and Previous, this runs on the calling thread, skips the stopwatch
                // gate and does not bring PowerPoint forward; the index goes to GotoSlide
                // unchanged, with ResetSlide set to msoTrue.
                GetActivePresentation()?.SlideShowWindow?.View?.GotoSlide(intPageIndex, MsoTriState.msoTrue);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        /// <summary>
        /// 获取幻灯片总数
        /// </summary>
        /// <returns>幻灯片总数</returns>
        public int GetSlideCount()
        {
            try
            {
                // With no presentation, the null return throws a NullReferenceException that lands
                // in the catch, so the caller gets 0 after a message box.
                return GetActivePresentation().Slides.Count;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            return 0;
        }
        /// <summary>
        /// 获取当前幻灯片的总位置
        /// </summary>
        /// <returns>当前幻灯片在列表中的位置 0，1......</returns>
        public int GetCurrentIndex()
        {
            try
            {
                // Returns SlideIndex as is, without the minus one that the slide-change handler
                // applies; -1 after a shown error means the show could not be read.
                return (GetActivePresentation().SlideShowWindow.View.Slide.SlideIndex);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            return -1;
        }
        /// <summary>
        /// 结束放映
        /// </summary>
        public void Exit()
        {
            // Brings PowerPoint forward before ending the show; a missing presentation, window or
            // view makes the exit a no-op.
            SetPPTMainWndFront();
            try
            {
                GetActivePresentation()?.SlideShowWindow?.View?.Exit();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        public string GetTitle()
        {
            try
            {
                // Any null link in the chain gives an empty string; only an exception reaches the
                // fixed fallback title below.
                return (GetActivePresentation()?.SlideShowWindow?.Presentation?.Name) ?? "";
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            return "系统提示";
        }
        /// <summary>
        /// 进入幻灯片播放模式
        /// </summary>
        public void EnterSlideMode()
        {
            try
            {
                SetPPTMainWndFront();
                //执行可能会需要一段时间，所以开启多线程
                Task.Factory.StartNew(() =>
                {
                    // The returned window is ignored and the task has no continuation, so errors
                    // raised inside it reach neither this method's catch nor the log.
                    GetActivePresentation()?.SlideShowSettings?.Run();
                });
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("BrabeRen", nameof(PPTController), nameof(EnterSlideMode), ex);
            }
        }
        #endregion
    }
}
