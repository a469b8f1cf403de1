/*
 * Serves as the base window that hosts a Chromium browser. The constructor starts the CefSharp
 * runtime through CefSharpHelper and creates the script callback object. The Loaded handler then
 * builds the grid, browser, handlers, script binding and a loading animation. Subclasses size and
 * scale the browser through three virtual hooks. They can also set is_start_timer_to_close before
 * load to arm a roughly 30-second timeout that closes the window with a network error message. The
 * first successful main-frame load stops that timer and removes the animation; a status code of 0
 * closes the window instead. The public On... methods raise events for subscribers and do nothing
 * when there are none.
 */
using CefSharp;
using CefSharp.Wpf;
using MahApps.Metro.Controls;
using TalmeRen.ExMessageBox;
using TalmeRen.ExProgressBars.UserControls;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace TalmeRen.WebBrowser.UI
{
  public class WinBrowser : MetroWindow
  {
    private double browserWidth;
    private double browserHeight;
    public Grid RootGrid;
    protected bool is_start_timer_to_close;
    /// <summary>
    /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so its window work is
    /// marshalled through the Dispatcher.
    /// </summary>
    private Timer timer_to_close;
    private int timer_to_close_count;
    /// <summary>
    /// The count starts at 0 and is checked before it is incremented, so the close happens on the
    /// 60th 500 ms tick, about 30 seconds.
    /// </summary>
    private const int timer_to_close_max = 59;
    private bool is_end_loaded;
    /// <summary>
    /// Targets null until Start_timer_to_close points it at this window.
    /// </summary>
    private WeakReference wr = new WeakReference(null);

    public CefSharp.Wpf.ChromiumWebBrowser Browser { get; set; }

    public ScaleTransform TheScaleTransform { get; set; }

    public string Url { get; set; }

    public JSObjectCallback JSCallback { get; set; }

    public event EventHandler<CommonEventArgs> StartDownload;

    public void OnStartDonwload(object args)
    {
      EventHandler<CommonEventArgs> startDownload = this.StartDownload;
      if (startDownload == null)
        return;
      startDownload(this, new CommonEventArgs(args));
    }

    public event EventHandler<CommonEventArgs> DownloadError;

    public void OnDownloadError(string tips)
    {
      EventHandler<CommonEventArgs> downloadError = this.DownloadError;
      if (downloadError == null)
        return;
      downloadError(this, new CommonEventArgs(tips));
    }

    public event EventHandler<CommonEventArgs> ImportFiles;

    public void OnImportFiles(object args, string name = "")
    {
      EventHandler<CommonEventArgs> importFiles = this.ImportFiles;
      if (importFiles == null)
        return;
      importFiles(this, new CommonEventArgs(args, name));
    }

    public event EventHandler<CommonEventArgs> ImportPPT;

    public void OnImportPPT(object args)
    {
      EventHandler<CommonEventArgs> importPpt = this.ImportPPT;
      if (importPpt == null)
        return;
      importPpt(this, new CommonEventArgs(args));
    }

    public event EventHandler<DownloadEventArgs> DownloadFileAndInsertEvent;

    /// <summary>
    /// Every argument but the URL defaults to "", so callers such as the PPT and stream paths can
    /// leave parts out.
    /// </summary>
    public void OnDownloadFileAndInsert(
      string url,
      string fileName = "",
      string saveDirectory = "",
      string experimentData = "")
    {
      EventHandler<DownloadEventArgs> insertEvent = this.DownloadFileAndInsertEvent;
      if (insertEvent == null)
        return;
      insertEvent(this, new DownloadEventArgs(url, fileName, saveDirectory, experimentData));
    }

    public event EventHandler<DownloadEventArgs> DownloadStreamAndInsertEvent;

    public void OnDownloadStreamAndInsert(string url, string saveDirectory)
    {
      EventHandler<DownloadEventArgs> streamAndInsertEvent = this.DownloadStreamAndInsertEvent;
      if (streamAndInsertEvent == null)
        return;
      streamAndInsertEvent(this, new DownloadEventArgs(url, "", saveDirectory, ""));
    }

    public event EventHandler<string> PoetryIDRecivedEvent;

    public void OnPoetryIDRecived(string id)
    {
      EventHandler<string> poetryIdRecivedEvent = this.PoetryIDRecivedEvent;
      if (poetryIdRecivedEvent == null)
        return;
      poetryIdRecivedEvent(this, id);
    }

    public TransformAnimation UcAnimation { get; set; }

    /// <summary>
    /// CefSharpHelper.Initialize must run before any ChromiumWebBrowser exists. The browser is
    /// created only in the Loaded handler, after this.
    /// </summary>
    public WinBrowser(string url)
    {
      FlashPlayerRegistryHelper.Instance.IsInstalled(FlashPlayerRegistryHelper.FlashPlayerTypeEnums.Any, null);
      CefSharpHelper.Initialize();
      this.JSCallback = new JSObjectCallback();
      this.Url = url;
      this.Loaded += new RoutedEventHandler(this.WinBrowser_Loaded);
    }

    private void WinBrowser_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        this.RootGrid = new Grid();
        this.Content = this.RootGrid;
        this.Browser = new CefSharp.Wpf.ChromiumWebBrowser();
        this.Browser.Address = this.Url;
        this.Browser.MenuHandler = new MenuHandler();
        this.Browser.DownloadHandler = new DownloadHandler();
        // This global switch must be on before RegisterJsObject for the legacy binding to work.
        // CamelCaseJavascriptNames = false keeps names like AddToBoardByUrl as they are for
        // scripts.
        CefSharpSettings.LegacyJavascriptBindingEnabled = true;
        this.Browser.RegisterJsObject("JSCallback", this.JSCallback, new BindingOptions()
        {
          CamelCaseJavascriptNames = false
        });
        this.Browser.FrameLoadEnd += new EventHandler<FrameLoadEndEventArgs>(this.Browser_FrameLoadEnd);
        // Load errors are not handled here. Failed loads are caught by the status check in
        // Browser_FrameLoadEnd or by the close timer.
        this.Browser.LoadError += (ss, ee) => { };
        // The flag must be set before Loaded fires, i.e. in a subclass constructor.
        if (this.is_start_timer_to_close)
          this.Start_timer_to_close();
        double? winBrowserWidth = this.GetWinBrowserWidth();
        double? winBrowserHeight = this.GetWinBrowserHeight();
        // The size is applied only when both hooks return a value. The base hooks return null, so
        // Browser.Width stays NaN and GetTransformGroup then receives NaN.
        if (winBrowserWidth.HasValue && winBrowserHeight.HasValue)
        {
          this.Browser.Width = winBrowserWidth.Value;
          this.Browser.Height = winBrowserHeight.Value;
        }
        Tuple<TransformGroup, double?, double?> transformGroup = this.GetTransformGroup(this.Browser.Width, this.Browser.Height);
        if (transformGroup.Item1 != null)
          this.Browser.LayoutTransform = transformGroup.Item1;
        this.RootGrid.Children.Add(this.Browser);
        this.UcAnimation = new TransformAnimation();
        this.UcAnimation.Width = 56.0;
        this.UcAnimation.Height = 56.0;
        // Added after the browser in the same grid cell, so the animation is drawn above the page
        // until the load completes.
        this.RootGrid.Children.Add(this.UcAnimation);
        this.UcAnimation.Play();
        this.Topmost = ScreenHelper.Instance.IsDoubleScreen;
      }
      catch (Exception ex)
      {
        ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
      }
    }

    protected void Start_timer_to_close()
    {
      try
      {
        // Disposing any earlier timer first keeps a restart from leaving two timers running, and
        // the count restarts at 0.
        this.Dispose_timer_to_close();
        this.wr = new WeakReference(this);
        this.timer_to_close = new Timer();
        this.timer_to_close.Interval = 500.0;
        this.timer_to_close_count = 0;
        this.timer_to_close.Elapsed += (ss, ee) =>
        {
          WinBrowser target = this.wr.Target as WinBrowser;
          if (timer_to_close_max <= this.timer_to_close_count)
          {
            if (this.timer_to_close != null)
            {
              target.timer_to_close.Stop();
              target.timer_to_close.Dispose();
              target.timer_to_close = null;
            }
            WeakReference _wr = new WeakReference(this);
            // The close runs on the UI thread because this callback runs on a thread-pool thread.
            this.Dispatcher.Invoke(new Action(() => CloseWindowWithOfflineMsg(_wr.Target as WinBrowser)));
          }
          // The count keeps rising after the close branch. A tick already queued can therefore see
          // count at or above 59 again while timer_to_close is null.
          ++this.timer_to_close_count;
        };
        this.timer_to_close.Start();
      }
      catch (Exception ex)
      {
        ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
      }
    }

    private static void CloseWindowWithOfflineMsg(WinBrowser wb)
    {
      ShowMessageBox.Show(wb, "网络异常，请检查网络设置。");
      // The message box is shown with this window as its owner before the window closes.
      wb.Close();
    }

    protected void Dispose_timer_to_close()
    {
      try
      {
        // Returns when no timer is running, so repeated calls are harmless.
        if (this.timer_to_close == null)
          return;
        this.timer_to_close.Stop();
        this.timer_to_close.Dispose();
        this.timer_to_close = null;
      }
      catch (Exception ex)
      {
        ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
      }
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);
      // The timer is stopped even when a handler has set e.Cancel and the window stays open.
      this.Dispose_timer_to_close();
    }

    /// <summary>
    /// Keeps the window inside the primary screen's working area, converted from pixels by the DPI
    /// ratio, then centres it. With a ratio of 1.5 and a 1920x1040 working area the limits are
    /// 1280x693.33. A height of 800 becomes 693.33, and a MinHeight of 700 is lowered to 640/1.5 =
    /// 426.67. Any error is swallowed.
    /// </summary>
    private void OnDisplaySettingsChanged(object sender, EventArgs e)
    {
      try
      {
        double dpiRatio = ScreenHelper.GetDpiRatio();
        double height = this.Height;
        double width = this.Width;
        System.Windows.Interop.WindowInteropHelper windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(this);
        if (this.Owner != null)
          windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(this.Owner);
        System.Windows.Forms.Screen.FromHandle(windowInteropHelper.Handle);
        double workAreaHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / dpiRatio;
        double workAreaWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / dpiRatio;
        if (workAreaHeight < height)
        {
          if (this.MinHeight > workAreaHeight)
            this.MinHeight = 640.0 / dpiRatio;
          this.Height = workAreaHeight;
        }
        else
        {
          if (this.MinHeight > height)
            this.MinHeight = 640.0 / dpiRatio;
          this.Height = height;
        }
        if (workAreaWidth < width)
        {
          if (this.MinWidth > workAreaWidth)
            this.MinWidth = 1200.0 / dpiRatio;
          this.Width = workAreaWidth;
        }
        else
        {
          if (this.MinWidth > width)
            this.MinWidth = 1200.0 / dpiRatio;
          this.Width = width;
        }
        this.TheScaleTransform.ScaleX = 1.0 / dpiRatio;
        this.TheScaleTransform.ScaleY = 1.0 / dpiRatio;
        // The owner's left edge is added: with Owner.Left 100, a working width of 1280 and a width
        // of 1000, Left becomes 240.
        this.Left = (this.Owner != null ? this.Owner.Left : 0.0) + (workAreaWidth - this.Width) / 2.0;
        this.Top = (this.Owner != null ? this.Owner.Top : 0.0) + (workAreaHeight - this.Height) / 2.0;
      }
      catch
      {
      }
    }

    private void Browser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
    {
      // Subframe loads are ignored; only the main document decides success or failure.
      if (!e.Frame.IsMain)
        return;
      // A status code of 0 is taken to mean no response was received, so the window closes with
      // the network error message. The handler stays attached in this case.
      if (e.HttpStatusCode == 0)
      {
        this.Dispose_timer_to_close();
        WeakReference _wr = new WeakReference(this);
        this.Dispatcher.Invoke(new Action(() => CloseWindowWithOfflineMsg(_wr.Target as WinBrowser)));
      }
      else
      {
        this.Dispose_timer_to_close();
        this.Dispatcher.Invoke(new Action(() =>
        {
          try
          {
            // Unsubscribing makes only the first successful main-frame load remove the animation;
            // later navigations do nothing here. The Dispatcher is needed because this event is
            // not raised on the WPF UI thread.
            this.Browser.FrameLoadEnd -= new EventHandler<FrameLoadEndEventArgs>(this.Browser_FrameLoadEnd);
            this.UcAnimation.Stop();
            this.RootGrid.Children.Remove(this.UcAnimation);
          }
          catch (Exception ex)
          {
            ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
          }
        }));
      }
    }

    /// <summary>
    /// Returning null (with GetWinBrowserHeight) leaves the browser at its default size.
    /// </summary>
    public virtual double? GetWinBrowserWidth()
    {
      return new double?();
    }

    public virtual double? GetWinBrowserHeight()
    {
      return new double?();
    }

    /// <summary>
    /// A null TransformGroup leaves the browser without a LayoutTransform; WndResourceCenter
    /// overrides this to scale the page.
    /// </summary>
    public virtual Tuple<TransformGroup, double?, double?> GetTransformGroup(double width, double height)
    {
      return new Tuple<TransformGroup, double?, double?>(null, new double?(), new double?());
    }
  }
}
