/*
 * Runs a resource-center browser window on top of WinBrowser. It turns page-script callbacks into
 * the base class's download, insert and poetry events, decoding parameters appended to the URL on
 * the way. The owner-aware constructor sizes and centres the window on its owner and arms the base
 * close timer; the page's PageEnd callback disarms it. Touch drags are turned into mouse-wheel
 * events on the browser. The browser is scaled from a 1500x792 layout to the window size.
 */
using CefSharp.Wpf;
using TalmeRen.Entity;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Web;

namespace TalmeRen.WebBrowser.UI.ResourceCenter
{
  public partial class WndResourceCenter : WinBrowser
  {
    private bool isTouchDown;
    private Point startPoint;
    private MouseDevice currentMouse;

    public WndResourceCenter(string url)
      : base(url)
    {
      this.InitializeComponent();
      this.JSCallback.AddToBoardByStreamEvent += new EventHandler<string>(this.AddToBoardByStream);
      this.JSCallback.AddToBoardByUrlEvent += new EventHandler<string>(this.AddToBoardByUrl);
      this.JSCallback.AddToBoardByPPTEvent += new EventHandler<string>(this.AddToBoardByPPT);
      this.JSCallback.AddToBoardForPoetryEvent += new EventHandler<string>(this.AddToBoardForPoetry);
      this.JSCallback.PageEndEvent += new EventHandler<string>(this.PageEnd);
    }

    /// <summary>
    /// For example, an owner of 1000x800 at (0,0) gives an 800x640 window at left 100, top 80.
    /// Setting is_start_timer_to_close here, before Loaded fires, makes the base Loaded handler
    /// start the close countdown.
    /// </summary>
    public WndResourceCenter(string url, Window w)
      : base(url)
    {
      this.InitializeComponent();
      this.JSCallback.AddToBoardByStreamEvent += new EventHandler<string>(this.AddToBoardByStream);
      this.JSCallback.AddToBoardByUrlEvent += new EventHandler<string>(this.AddToBoardByUrl);
      this.JSCallback.AddToBoardByPPTEvent += new EventHandler<string>(this.AddToBoardByPPT);
      this.JSCallback.AddToBoardForPoetryEvent += new EventHandler<string>(this.AddToBoardForPoetry);
      this.JSCallback.PageEndEvent += new EventHandler<string>(this.PageEnd);
      this.Width = w.Width * 0.8;
      this.Height = w.Height * 0.8;
      this.Owner = w;
      double left = w.Left + w.Width * 0.5 - this.Width * 0.5;
      double top = w.Top + w.Height * 0.5 - this.Height * 0.5;
      this.Left = left;
      this.Top = top;
      this.is_start_timer_to_close = true;
    }

    /// <summary>
    /// Item1 is the URL, stripped of its "&amp;key=value" pairs when experiment data is present;
    /// Item2 is the decoded name; Item3 is the experiment tag. All are raised for a save into the
    /// temp files folder.
    /// </summary>
    public void AddToBoardByUrl(object sender, string url)
    {
      try
      {
        Tuple<string, string, string> tuple = this.AnalysisUrl(url);
        this.OnDownloadFileAndInsert(tuple.Item1, tuple.Item2, GlobalVariables.SWAppPath.TempFilesPath, tuple.Item3);
      }
      catch (Exception ex)
      {
        TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
      }
    }

    public void AddToBoardForPoetry(object sender, string poetryId)
    {
      try
      {
        this.OnPoetryIDRecived(poetryId);
      }
      catch (Exception ex)
      {
        TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
      }
    }

    private void PageEnd(object sender, string e)
    {
      this.Dispose_timer_to_close();
    }

    /// <summary>
    /// Experiment data is not passed here, and the file goes to the temp PPT folder.
    /// </summary>
    public void AddToBoardByPPT(object sender, string url)
    {
      try
      {
        Tuple<string, string, string> tuple = this.AnalysisUrl(url);
        this.OnDownloadFileAndInsert(tuple.Item1, tuple.Item2, GlobalVariables.SWAppPath.TempPPTPath);
      }
      catch (Exception ex)
      {
        TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
      }
    }

    /// <summary>
    /// Only the URL is passed; the decoded name and experiment tag are ignored.
    /// </summary>
    public void AddToBoardByStream(object sender, string url)
    {
      try
      {
        Tuple<string, string, string> tuple = this.AnalysisUrl(url);
        this.OnDownloadStreamAndInsert(tuple.Item1, GlobalVariables.SWAppPath.TempFilesPath);
      }
      catch (Exception ex)
      {
        TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
      }
    }

    private Tuple<string, string, string> AnalysisUrl(string url)
    {
      string downloadUrl = url;
      string filename = "";
      string experimentData = "";
      string subject = "";
      // Matches each "&key=value" pair. The first query parameter, after "?", has no leading "&"
      // and is not matched: "a?x=1&name=QQ==&k=v" yields "&name=QQ==" and "&k=v".
      string pattern = "&[^&^=]+=[^&]*";
      foreach (System.Text.RegularExpressions.Match match in Regex.Matches(url, pattern))
      {
        if (match.Value.StartsWith("&name="))
        {
          try
          {
            // The value is Base64-decoded, read with the system's default code page, then
            // URL-decoded. A malformed value is ignored and filename stays "".
            filename = HttpUtility.UrlDecode(Encoding.Default.GetString(Convert.FromBase64String(match.Value.Replace("&name=", ""))));
          }
          catch { }
        }
        if (match.Value.StartsWith("&shiyanName="))
        {
          // Unlike the name, a shiyanName value that fails to decode throws out to the caller,
          // whose catch shows an error dialog.
          string experimentName = HttpUtility.UrlDecode(Encoding.Default.GetString(Convert.FromBase64String(match.Value.Replace("&shiyanName=", ""))));
          // Every matched pair is removed from the download URL, so the returned URL keeps only
          // the part before the first "&".
          downloadUrl = Regex.Replace(downloadUrl, pattern, "");
          // The subject comes from the first matching "/lab/.../" path segment. With no match it
          // stays "".
          if (url.Contains("/lab/chx/"))
            subject = "chx";
          else if (url.Contains("/lab/csw/"))
            subject = "csw";
          else if (url.Contains("/lab/cwl/"))
            subject = "cwl";
          else if (url.Contains("/lab/ghx/"))
            subject = "ghx";
          else if (url.Contains("/lab/gsw/"))
            subject = "gsw";
          else if (url.Contains("/lab/gwl/"))
            subject = "gwl";
          // For example, subject "chx" and experiment name "A" give "#chx##A#".
          experimentData = "#" + subject + "##" + experimentName + "#";
        }
      }
      return Tuple.Create<string, string, string>(downloadUrl, filename, experimentData);
    }

    private void WinBrowser_PreviewTouchDown(object sender, TouchEventArgs e)
    {
      this.isTouchDown = true;
      this.startPoint = e.GetTouchPoint(this).Position;
    }

    private void WinBrowser_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      // The last mouse device is remembered because a MouseWheelEventArgs cannot be built without
      // one.
      this.currentMouse = e.MouseDevice;
    }

    private void WinBrowser_TouchMove(object sender, TouchEventArgs e)
    {
      // No scrolling happens until a mouse press has supplied a device.
      if (!this.isTouchDown || this.currentMouse == null)
        return;
      Point position = e.GetTouchPoint(this).Position;
      double deltaY = position.Y - this.startPoint.Y;
      // Moves under 5 units are ignored, as are touches within 30 units of the window's right
      // edge.
      if (Math.Abs(deltaY) < 5.0 || this.Width - position.X < 30.0)
        return;
      // Resetting the start point makes each wheel event carry only the movement since the
      // previous one.
      this.startPoint = position;
      // The cast applies to deltaY before the multiply: a drag of 10.6 becomes a wheel delta of
      // 30.
      MouseWheelEventArgs mouseWheelEventArgs = new MouseWheelEventArgs(this.currentMouse, e.Timestamp, (int) deltaY * 3);
      mouseWheelEventArgs.RoutedEvent = UIElement.MouseWheelEvent;
      mouseWheelEventArgs.Source = this.Browser;
      this.Browser.RaiseEvent(mouseWheelEventArgs);
    }

    private void WinBrowser_TouchUp(object sender, TouchEventArgs e)
    {
      this.isTouchDown = false;
    }

    /// <summary>
    /// The width and height arguments are ignored. The scale is the window size over 1500x792, so a
    /// 1200x633.6 window gives 0.8 on both axes. The base size is returned as Item2 and Item3.
    /// </summary>
    public override Tuple<TransformGroup, double?, double?> GetTransformGroup(
      double width,
      double height)
    {
      double baseWidth = 1500.0;
      double baseHeight = 792.0;
      return new Tuple<TransformGroup, double?, double?>(new TransformGroup()
      {
        Children = new TransformCollection(new Transform[1]
        {
          new ScaleTransform()
          {
            ScaleX = (this.Width / baseWidth),
            ScaleY = (this.Height / baseHeight)
          }
        })
      }, new double?(baseWidth), new double?(baseHeight));
    }
  }
}
