/*
 * Watches for a running PowerPoint process, or in some cases the WPS presentation process "wpp",
 * attaches to its COM Application object, and starts one helper executable per slide show window,
 * each with its own local TCP port. Scan is a blocking polling loop that sets and clears
 * _pptApplication. The slide show begin and end handlers add and remove entries in two
 * dictionaries keyed by SlideShowWindow, and these are guarded by _lockObj. A 500 ms
 * DispatcherTimer compares each show window's Active state with the foreground process and sends
 * ShowWindow or HideWindow to that helper's port. HandleKeyDown forwards key presses to the
 * helpers in the same way. Loading-animation windows are kept per port and closed by
 * ClosePPTLoadingWindow or by a one-shot timer.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Win32;
using TalmeRen.ExProgressBars.UserControls;
using TalmeRen.Utilities;
using SolviVo.Common;
using SolviVo.Interface;
using SolviVo.Server.SocketMsgServer;
using SolviVo.Utils.PPT;
using BrasatorLog;
using BrasatorServiceLib.Sockets;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace SolviVo.Service
{
    public partial class PPTComService : IDisposable, IScanService
    {
        #region 字段
        /// <summary>
        /// Backing field for the singleton; Instance creates it on first access with a
        /// null-coalescing assignment that has no lock around it.
        /// </summary>
        private static PPTComService _instance;
        /// <summary>
        /// Attached COM Application; null means not attached. Scan sets it and also clears it on
        /// any failure, so a later pass attaches again.
        /// </summary>
        private Microsoft.Office.Interop.PowerPoint.Application _pptApplication;

        /// <summary>
        /// Prefix placed at the start of every message sent to a helper.
        /// </summary>
        private const string EDUServiceMessageId = "05";
        /// <summary>
        /// Separator between the fields of a helper message.
        /// </summary>
        private const string Split = "$xx$";
        private const string GlobalKeyDownTag = "TypeKey";

        /// <summary>
        /// First port tried; GetUsablePPTHelperPort scans upward from here to 9998.
        /// </summary>
        private const int PPTHelperStartPortNumber = 7010;

        /// <summary>
        /// Loading windows keyed by helper port, so each port has at most one entry and a later
        /// window replaces the earlier one.
        /// </summary>
        private Dictionary<int, WinJumpingAnimation> _dicWinJumpingAnimations = new Dictionary<int, WinJumpingAnimation>();
        /// <summary>
        /// One-shot auto-close timer; StartCloseJumpingWindowTimer stops any previous one first, so
        /// only the latest is pending.
        /// </summary>
        private DispatcherTimer closeWinTimer;

        /// <summary>
        /// Polls window visibility; it is started when the first helper is tracked and stopped by
        /// the slide show end handler once none remain.
        /// </summary>
        private DispatcherTimer _checkSliderVisibleTimer;

        /// <summary>
        /// For each slide show window, the helper process launched for it and the port it was
        /// given.
        /// </summary>
        private Dictionary<SlideShowWindow, Tuple<Process, int>> _dicSlideWndAndToolProcess = new Dictionary<SlideShowWindow, Tuple<Process, int>>();

        /// <summary>
        /// Whether each helper was last told to be visible; it starts as true when the helper is
        /// launched.
        /// </summary>
        private Dictionary<SlideShowWindow, bool> _dicSlideWndToolAndVisible = new Dictionary<SlideShowWindow, bool>();

        /// <summary>
        /// When set, CheckSlideWndVisible skips its pass or stops partway through it.
        /// </summary>
        private bool _isExit;
        private readonly object _lockObj = new object();
        /// <summary>
        /// True when Scan found a front "wpp" process rather than POWERPNT; the slide show begin
        /// handler uses it to skip WPS shows that PPTProcessCheck does not report.
        /// </summary>
        private bool isWps;

        /// <summary>
        /// Marks an Escape that arrived before the COM object was attached;
        /// _waitingEnterSlideModeTimer clears it after 2 s.
        /// </summary>
        private bool _isWaittingEnterSlideMode = false;
        private DispatcherTimer _waitingEnterSlideModeTimer;


        #endregion

        #region 属性
        public static PPTComService Instance => _instance ?? (_instance = new PPTComService());

        #endregion

        #region 构造函数 析构函数

        /// <summary>
        /// Registers the COM message filter before any COM call is made; Dispose revokes it. Both
        /// timers are created here but not started.
        /// </summary>
        private PPTComService()
        {
            ExceptionMessageFilter.Register();
            _checkSliderVisibleTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 500) };
            _checkSliderVisibleTimer.Tick += CheckSliderVisibleTimerTick;

            _waitingEnterSlideModeTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 2) };
            _waitingEnterSlideModeTimer.Tick += _waitingEnterSlideModeTimer_Tick;
        }

        #endregion

        #region PPT

        /// <summary>
        /// Polls forever and never returns, so it must run off the UI thread. Each pass, including
        /// the ones ended by continue, sleeps 500 ms in the finally block.
        /// </summary>
        public void Scan()
        {
            LogManager.WriteLog(null, "PPTComService", "Scan", "开始监测PPT Com");
            // Holds the last message logged, so a failure that repeats on every pass is logged
            // only once until the message changes.
            string originErrorMsg = "";
            while (true)
            {
                try
                {
                    Process pptProcess = null;

                    #region 判断是否启动了OFFICE
                    if (PPTProcessCheck.HasPPTFront())
                    {
                        //如果启动了WPS当前置进程，则释放掉智教通的com对象
                        if (PPTProcessCheck.HasWpsFront())
                        {
                            // While the WPS front process is present, drops the COM reference and
                            // waits for the next pass (500 ms here plus 500 ms in finally).
                            _pptApplication = null;
                            Thread.Sleep(500);
                            continue;
                        }
                        //如果启动了WPS，则关掉WPS后台进程
                        else if (PPTProcessCheck.HasWpsBack())
                        {
                            // Kills "wpp" processes that have no main window and then detaches, so
                            // the next attachment goes to PowerPoint. If one Kill throws, the
                            // remaining kills are skipped.
                            var wpsProcess = ProcessHelper.Instance.GetProcesses("wpp").Where(p => p.MainWindowHandle == IntPtr.Zero);
                            try
                            {
                                foreach (var p in wpsProcess)
                                {
                                    p.Kill();
                                }
                            }
                            catch (Exception ex)
                            {
                                LogManager.WriteErrorLog("", "", "", ex);
                            }
                            _pptApplication = null;
                        }
                        // The first POWERPNT process with a visible window; if none is found and
                        // the COM object is attached, the branch below detaches.
                        pptProcess = ProcessHelper.Instance.GetProcesses("POWERPNT").FirstOrDefault(p => p.MainWindowHandle != IntPtr.Zero);
                        LogManager.WriteLog("SolviVo", "PPTComService", "Scan", "pptProcess = ProcessHelper.Instance.GetProcesses(\"POWERPNT\").FirstOrDefault(p => p.MainWindowHandle != IntPtr.Zero);");
                        isWps = false;
                    }
                    else
                    {
                        if (PPTProcessCheck.HasWps())
                        {
                            // While WPS is detected, each pass waits 10 s plus the 500 ms in
                            // finally.
                            Thread.Sleep(10000);
                            string msg = "检测到WPS.Office进程，不支持PPT工具";
                            if (originErrorMsg != msg)
                            {
                                originErrorMsg = msg;
                                LogManager.WriteLog("", "", "", originErrorMsg);
                            }
                            continue;
                        }
                        else if (PPTProcessCheck.HasWpsFront())
                        {
                            // A front "wpp" process is attached through the same ProgID as
                            // PowerPoint below; isWps records which case applies.
                            pptProcess = ProcessHelper.Instance.GetProcesses("wpp").FirstOrDefault(p => p.MainWindowHandle != IntPtr.Zero);
                            isWps = true;
                        }
                    }
                    #endregion

                    #region 先处理监测到了ppt 进程
                    // Attaches only once: when a process was found and no COM object is held yet.
                    if (pptProcess != null && _pptApplication == null)
                    {

                        // Polls the Running Object Table up to 50 times, 20 ms apart, which is
                        // about 1 s.
                        var i = 0;
                        while (true)
                        {
                            i++;
                            if (i > 50) break;
                            if (ROTHelper.GetRunningComInstance("PowerPoint.Application") != null) break;
                            Thread.Sleep(20);
                        }

                        // i reaches 51 only after 50 failed lookups; this pass then gives up and
                        // the next one retries.
                        if (i > 50)
                            continue;

                        Thread.Sleep(50);

                        // The as-cast yields null for an object that is not an Application, and
                        // nothing is attached in that case.
                        _pptApplication = Marshal.GetActiveObject("PowerPoint.Application") as Microsoft.Office.Interop.PowerPoint.Application;
                        if (_pptApplication != null)
                        {
                            LogManager.WriteLog("SolviVo", "PPTComService", "Scan", "读取到PPT Com 对象");
                            // Shows the presentation window, then HandlePPTInstanceExists
                            // continues the setup on the attached object.
                            Win32APIHelper.ShowWindowAsyncX(pptProcess.MainWindowHandle);
                            HandlePPTInstanceExists();
                        }
                    }
                    #endregion

                    #region 然后处理已经监测过PPT进程的情况
                    else if (pptProcess == null && _pptApplication != null)
                    {
                        // The process is gone but the COM reference is still held, so monitoring
                        // stops before the reference is dropped.
                        LogManager.WriteLog("SolviVo", "PPTComService", "Scan", "PPT进程关闭，停止监视幻灯片打开");
                        StopMonitor();
                        _pptApplication = null;
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    if (originErrorMsg != ex.Message)
                    {
                        originErrorMsg = ex.Message;
                        LogManager.WriteErrorLog("SolviVo", "PPTComService", "Scan", ex);
                    }
                    // Any exception detaches, so the next pass re-acquires the COM object from
                    // scratch.
                    _pptApplication = null;
                }
                finally
                {
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// Escape pressed in POWERPNT or wpp while no slide window is tracked starts the slide
        /// show. If the COM object is not attached yet, it arms the 2 s waiting flag instead. Any
        /// other case forwards the key to each helper whose tool is visible.
        /// </summary>
        public void HandleKeyDown(string keyType)
        {
            try
            {
                var frontPro = Win32APIHelper.GetFrontProcess();
                if (frontPro == null) return;

                if ((frontPro.ProcessName == "POWERPNT" || frontPro.ProcessName == "wpp")
                    && _dicSlideWndToolAndVisible.Count == 0 && keyType == "Escape")
                {
                    if (_pptApplication != null)
                    {
                        // When the COM object is attached and a show is already running, the code
                        // falls through, and with no tracked windows it returns at the Any check
                        // below.
                        if (_pptApplication.SlideShowWindows == null || _pptApplication.SlideShowWindows.Count == 0)
                        {
                            EnterSlideMode();
                            return;
                        }
                    }
                    else
                    {
                        _isWaittingEnterSlideMode = true;
                        _waitingEnterSlideModeTimer.Start();
                        return;
                    }
                }

                //如果有幻灯片窗口，则显示最上层的一个可见ppt工具，隐藏其他
                var visibleSlideWnd = _dicSlideWndToolAndVisible.Where(a => a.Value).ToList();
                if (!visibleSlideWnd.Any()) return;

                for (var i = visibleSlideWnd.Count - 1; i >= 0; i--)
                {
                    var slideWnd = visibleSlideWnd[i].Key;
                    if (slideWnd != null && _dicSlideWndAndToolProcess.ContainsKey(slideWnd))
                    {
                        var pptHelperPort = _dicSlideWndAndToolProcess[slideWnd].Item2;
                        SendMsgToPPTHelper($"{EDUServiceMessageId}{GlobalKeyDownTag}{Split}{pptHelperPort}{Split}{keyType}", pptHelperPort);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("SolviVo", "PPTComService", "HandleKeyDown", ex);
            }
        }

        /// <summary>
        /// 在有PPTServer启动的情况下才启动程序
        /// </summary>
        private void CheckToStartPPTHelper()
        {
            // Launches a helper only when a slide show window exists and the active presentation
            // is in a show.
            if (_pptApplication.SlideShowWindows.Count <= 0) return;

            if (_pptApplication.ActivePresentation?.SlideShowWindow == null) return;

            StartPPTHelper(_pptApplication.ActivePresentation.SlideShowWindow);
        }

        /// <summary>
        /// 启动PPTHelper
        /// </summary>
        private void StartPPTHelper(SlideShowWindow slideWnd)
        {
            if (slideWnd == null) return;

            // The helper executable lives in the BrabeRen folder under the parent of the
            // application base directory.
            var path = Path.Combine(new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName,
                "BrabeRen", "BrabeRen.exe");

            var slidePath = slideWnd.Presentation.FullName;
            var usablePort = GetUsablePPTHelperPort();

            // Spaces in the presentation path become the literal "$Split$" so the path stays one
            // argument and the port is the second. Example: "C:\My Deck.pptx" with port 7010 gives
            // "C:\My$Split$Deck.pptx 7010". If no port is free, -1 is passed unchanged.
            var argument = $"{slidePath.Replace(" ", "$Split$")} {usablePort}";
            var process = Process.Start(path, argument);
            // Locked because the visibility timer and the slide show end handler read and change
            // these dictionaries. The indexer overwrites any existing entry for the same window.
            lock (_lockObj)
            {
                _dicSlideWndAndToolProcess[slideWnd] = new Tuple<Process, int>(process, usablePort);
                _dicSlideWndToolAndVisible[slideWnd] = true;
            }

            if (_checkSliderVisibleTimer.IsEnabled == false) _checkSliderVisibleTimer.Start();
            // The loading window is keyed by the same port, so ClosePPTLoadingWindow(port) can
            // find it once the helper reports in.
            StartPPTSlideWaitAnimation(usablePort, slideWnd);
        }


        private void StartPPTSlideWaitAnimation(int port, SlideShowWindow slideWnd)
        {
            try
            {
                // The window has to be created on the WPF UI thread. The catch only covers queuing
                // the work; exceptions inside the lambda surface on the dispatcher.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var window = new WinJumpingAnimation();
                    WinJumpingAnimationExt.SetPosition(window, slideWnd);
                    window.TipText = "正在载入PPT工具...";
                    _dicWinJumpingAnimations[port] = window;
                    window.ShowInTaskbar = false;
                    window.Show();
                }));
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("SolviVo", "PPTComService", "StartPPTSlideWaitAnimation", ex);
            }
        }

        /// <summary>
        /// Hides and closes the window synchronously on its own dispatcher, then removes the entry.
        /// An unknown port is only logged. Either way, any pending auto-close timer is cancelled.
        /// </summary>
        public void ClosePPTLoadingWindow(int port)
        {
            if (_dicWinJumpingAnimations.ContainsKey(port))
            {
                _dicWinJumpingAnimations[port].Dispatcher.Invoke(new Action(() =>
                {
                    _dicWinJumpingAnimations[port].Hide();
                    _dicWinJumpingAnimations[port].Close();
                }));
                _dicWinJumpingAnimations.Remove(port);
            }
            else
            {
                LogManager.WriteLog(null, null, null, string.Format("不包含端口为：{0} 的等待窗口", port));
            }
            StopTimer();
        }

        /// <summary>
        /// Replaces any pending auto-close timer with one that fires once after the given seconds
        /// (8 by default, 30 for saving). If the port's window is still tracked when it fires, the
        /// timer closes it.
        /// </summary>
        private void StartCloseJumpingWindowTimer(int port, int senconds = 8)
        {
            StopTimer();
            closeWinTimer = new DispatcherTimer();
            closeWinTimer.Interval = new TimeSpan(0, 0, 0, senconds);
            closeWinTimer.Tag = port;
            closeWinTimer.Tick += (obj, e) =>
            {
                closeWinTimer.Stop();
                // Tag holds the port as a boxed int; ToString and TryParse recover it.
                if (closeWinTimer.Tag != null && int.TryParse(closeWinTimer.Tag.ToString(), out int portNumber))
                {
                    if (!_dicWinJumpingAnimations.ContainsKey(portNumber))
                    {
                        closeWinTimer = null;
                        return;
                    }
                    // ClosePPTLoadingWindow calls StopTimer, which already clears closeWinTimer;
                    // the assignment below leaves it null as well.
                    ClosePPTLoadingWindow(portNumber);
                    closeWinTimer = null;
                }
            };
            closeWinTimer.Start();
        }

        /// <summary>
        /// Returns the first port from 7010 to 9998 that is free for TCP and not already assigned
        /// to a tracked helper, even if that helper is not listening yet; returns -1 when none
        /// qualifies.
        /// </summary>
        private int GetUsablePPTHelperPort()
        {
            var inUsePorts = _dicSlideWndAndToolProcess.Values.Select(a => a.Item2).ToList();
            for (var i = PPTHelperStartPortNumber; i < 9999; i++)
            {
                if (!SocketHelper.CheckPortInUse(i, SocketHelper.PortType.TCP) && !inUsePorts.Contains(i)) return i;
            }
            return -1;
        }

        /// <summary>
        /// 向 PPTServer 发送指令
        /// </summary>
        /// <param name="msg">字符串参数</param>
        /// <param name="port">客户端端口号</param>
        private void SendMsgToPPTHelper(string msg, int port)
        {
            // Messages go to the loopback address only; one AsynchronousClient is created for each
            // message.
            var ipAddress = IPAddress.Parse("127.0.0.1");
            new AsynchronousClient(ipAddress, port).Send(msg);
        }


        private void _pptApplication_SlideShowBegin(SlideShowWindow wnd)
        {
            LogManager.WriteLog("SolviVo", "PPTComService", "_pptApplication_SlideShowBegin", "监视到幻灯片开始播放");
            // Ignores windows whose Presentation is null, and ignores WPS when PPTProcessCheck
            // reports no WPS slide show.
            if (wnd?.Presentation == null) return;
            if (isWps && !PPTProcessCheck.HasSlideWps())
            {
                return;
            }
            StartPPTHelper(wnd);
        }

        private void _pptApplication_SlideShowEnd(Presentation pres)
        {
            LogManager.WriteLog("SolviVo", "PPTComService", "_pptApplication_SlideShowEnd", "监视到PPT退出幻灯片模式");
            // The keys are copied under the lock, the COM comparisons run outside it, and the
            // removals happen under the lock again.
            List<SlideShowWindow> knownWnds;
            lock (_lockObj)
            {
                // Union also covers a window that is present in only one of the two dictionaries.
                knownWnds = _dicSlideWndAndToolProcess.Keys.Union(_dicSlideWndToolAndVisible.Keys).ToList();
            }
            var endedWnds = knownWnds.Where(w => IsSlideWndOfPresentation(w, pres)).ToList();
            lock (_lockObj)
            {
                foreach (var endedWnd in endedWnds)
                {
                    if (_dicSlideWndAndToolProcess.ContainsKey(endedWnd))
                    {
                        _dicSlideWndAndToolProcess.Remove(endedWnd);
                    }
                    if (_dicSlideWndToolAndVisible.ContainsKey(endedWnd))
                    {
                        _dicSlideWndToolAndVisible.Remove(endedWnd);
                    }
                }
            }

            // Stops the visibility poll once no helper is tracked; StartPPTHelper starts it again.
            if (_dicSlideWndAndToolProcess.Any() == false && _checkSliderVisibleTimer.IsEnabled) _checkSliderVisibleTimer.Stop();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Compares COM references. A window whose Presentation can no longer be read counts as a
        /// match, so its stale entries are removed too.
        /// </summary>
        private bool IsSlideWndOfPresentation(SlideShowWindow slideWnd, Presentation pres)
        {
            try
            {
                return slideWnd.Presentation == pres;
            }
            catch (Exception)
            {
                // The show window is already closed.
                return true;
            }
        }

        private void _waitingEnterSlideModeTimer_Tick(object sender, EventArgs e)
        {
            _waitingEnterSlideModeTimer.Stop();
            _isWaittingEnterSlideMode = false;
        }

        /// <summary>
        /// True only when the foreground process is POWERPNT or wpp; false when no foreground
        /// process is found.
        /// </summary>
        private bool CheckIsPOWERPNTInFront()
        {
            var pro = Win32APIHelper.GetFrontProcess();
            if (pro == null) return false;
            return pro.ProcessName == "POWERPNT" || pro.ProcessName == "wpp";
        }

        private void EnterSlideMode()
        {
            try
            {
                // Run starts the show on a thread-pool task, so the key handler is not blocked.
                // The catch only covers starting the task, not failures inside it.
                Task.Factory.StartNew(() =>
                {
                    _pptApplication.ActivePresentation?.SlideShowSettings?.Run();
                });
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("SolviVo", "PPTComService", "EnterSlideMode", ex);
            }
        }

        private void CheckSlideWndVisible()
        {
            try
            {
                // Locked for the whole pass. The foreground process id is read once, and the
                // tracked windows are walked from last to first by index.
                lock(_lockObj)
                {
                    if (_isExit || !_dicSlideWndAndToolProcess.Any()) return;

                    uint foregroundPid;
                    Win32APIHelper.GetWindowThreadProcessId(Win32APIHelper.GetForegroundWindow(), out foregroundPid);
                    for (int i = _dicSlideWndAndToolProcess.Count - 1; i >= 0; i--)
                    {
                        if (_isExit)
                            break;
                        var slideWnd = _dicSlideWndAndToolProcess.ElementAt(i).Key;

                        // When the show window is active, a hidden helper is marked visible and
                        // sent "05ShowWindow$xx$7010" (for port 7010). Tri-state values other than
                        // true or false leave the state unchanged.
                        if (slideWnd.Active == MsoTriState.msoTrue)
                        {
                            if (_dicSlideWndToolAndVisible.ContainsKey(slideWnd) && _dicSlideWndToolAndVisible[slideWnd] == false)
                            {
                                _dicSlideWndToolAndVisible[slideWnd] = true;
                                var pptHelperPort = _dicSlideWndAndToolProcess[slideWnd].Item2;

                                SendMsgToPPTHelper($"{EDUServiceMessageId}ShowWindow{Split}{pptHelperPort}",
                                    pptHelperPort);
                            }
                            continue;
                        }

                        if (slideWnd.Active == MsoTriState.msoFalse)
                        {
                            if (_dicSlideWndToolAndVisible.ContainsKey(slideWnd)
                                && _dicSlideWndAndToolProcess.ContainsKey(slideWnd)
                                && _dicSlideWndAndToolProcess[slideWnd].Item1.Id != foregroundPid
                                && _dicSlideWndToolAndVisible[slideWnd])
                            {
                                _dicSlideWndToolAndVisible[slideWnd] = false;
                                var pptHelperPort = _dicSlideWndAndToolProcess[slideWnd].Item2;

                                SendMsgToPPTHelper($"{EDUServiceMessageId}HideWindow{Split}{pptHelperPort}",
                                    pptHelperPort);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors whose message contains "object does not exist" are not logged; the other
                // error handlers in this class filter them the same way.
                if (ex.Message.ToLower().Contains("object does not exist") == false)
                    LogManager.WriteErrorLog(null, "PPTComService", "CheckSlideWndVisible", ex);
            }
        }

        private void CheckSliderVisibleTimerTick(object sender, EventArgs e)
        {
            try
            {
                // Runs the check through RunWithOutRejected so a rejected COM call can be retried.
                RunWithOutRejected(CheckSlideWndVisible);
            }
            catch (Exception ex)
            {
                if (ex.Message.ToLower().Contains("object does not exist") == false)
                {
                    LogManager.WriteErrorLog("SolviVo", "PPTComService", "CheckSliderVisibleTimerTick", ex);
                }
            }
        }

        /// <summary>
        /// 运行一个com调用至成功（处理被拒绝的调用）
        /// </summary>
        /// <param name="action"></param>
        private void RunWithOutRejected(Action action)
        {
            bool repeat = false;
            do
            {
                try
                {
                    action.Invoke();
                    repeat = false;
                }
                catch (COMException ex)
                {
                    if (ex.ErrorCode == -2147418111)
                    {
                        LogManager.WriteLog(null, "PPTComService", "RunWithOutRejected", "捕获到被呼叫方拒绝接收呼叫的异常 ");
                        repeat = true;
                        Thread.Sleep(500);
                    }
                    else
                    {
                        LogManager.WriteLog(null, "PPTComService", "RunWithOutRejected", "出现Com调用异常 : " + ex.Message + "      " + ex.ErrorCode.ToString());
                        break;
                    }
                }
                catch (Exception ex)
                {
                    if (ex.Message.ToLower().Contains("object does not exist") == false)
                        LogManager.WriteErrorLog(null, "PPTComService", "RunWithOutRejected", ex);
                    break;
                }
            } while (repeat);
        }

        /// <summary>
        /// ppt 画笔批注保存动画
        /// </summary>
        /// <param name="port"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public void StartSavePPTWaitAnimation(int port, int x, int y, int w, int h)
        {
            try
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var window = new WinJumpingAnimation();
                    WinJumpingAnimationExt.SetPosition(window, new Rect(x, y, w, h));
                    window.TipText = "正在保存笔迹...";
                    _dicWinJumpingAnimations[port] = window;
                    window.ShowInTaskbar = false;
                    // The 30 s auto-close timer is started on the UI thread before the window is
                    // shown.
                    StartCloseJumpingWindowTimer(port, 30);
                    window.Show();
                }));
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("SolviVo", "PPTComService", "StartPPTSlideWaitAnimation", ex);
            }
        }

        private void StopTimer()
        {
            if (closeWinTimer != null)
            {
                closeWinTimer.Stop();
                closeWinTimer = null;
            }
        }
        #endregion

        #region 接口实现
        public void Dispose()
        {
            // Revokes the filter registered in the constructor, then stops monitoring.
            ExceptionMessageFilter.Revoke();
            StopMonitor();
        }
        #endregion
    }
}
