/*
 * Sizes and centres a browser window over its owner, then waits for a script callback carrying
 * homework records. When the callback arrives, the window closes itself. A background task then
 * parses each record, downloads its images to a temp folder and passes the resulting list to the
 * base import routine. Touch drags over the browser are turned into synthetic mouse-wheel events
 * so the page scrolls by finger. Layout scaling assumes a 1000 by 680 design size, the same ratio
 * the constructor applies.
 */
using CefSharp;
using TalmeRen.Entity.Elements.Cloud;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities.Cloud.Downloader;
using TalmeRen.WebBrowser.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SWP = TalmeRen.Entity.GlobalVariables.SWAppPath;

namespace TalmeRen.WebBrowser.UI.HomeworkCompare
{
    /// <summary>
    /// wndHomeworkCompare.xaml 的交互逻辑
    /// </summary>
    public partial class WndHomeworkCompare : WinBrowser
    {
        public WndHomeworkCompare(string url, Window w) : base(url)
        {
            InitializeComponent();
            this.Owner = w;
            this.Height = w.Height * 0.8;
            // Keeps the 1000:680 aspect ratio that GetTransformGroup scales against; an owner 1000
            // high gives height 800 and width 800 / 680 * 1000 ≈ 1176.5.
            this.Width = Height / 680 * 1000;
            this.Owner = w;
            // Centres on the owner: its horizontal midpoint minus half this window's width, and
            // likewise for the top.
            var left = w.Left + w.Width * 0.5 - this.Width * 0.5;
            var top = w.Top + w.Height * 0.5 - this.Height * 0.5;
            this.Left = left;
            this.Top = top;
            // HomeworkCompare runs each time the shared JSCallback raises HomeworkCompareEvent.
            JSCallback.HomeworkCompareEvent += HomeworkCompare;
        }

        public void HomeworkCompare(object sender, string data)
        {
            this.OnStartDonwload("正在下载");
            // Closing is marshalled to the UI thread because the callback may arrive on another
            // thread; Invoke blocks until the close finishes.
            base.Dispatcher.Invoke(() =>
            {
                this.Close();//关闭窗体
            });
            // Downloads run on a pool thread so the caller is not held up, which means
            // ImportHomeworkFiles also runs off the UI thread.
            System.Threading.Tasks.Task.Factory.StartNew(new Action(() =>
            {
                // The payload is records joined by '$'. A single record needs no '$'.
                if (string.IsNullOrEmpty(data)) return;//没有需要下载的数据直接返回

                var datas = data.Split('$');//得出下载的数据列表
                var lstHomeworks = new List<SWOriginHomework>();

                foreach (var tmp in datas)
                {
                    if (string.IsNullOrEmpty(tmp) || !tmp.Contains("#")) continue;//如果这个下载数据不存在或者没有#分割符则可以跳过
                    // A record looks like "Essay#Li#a.jpg,b.jpg", which gives a name, a student
                    // and two paths; a record with a missing or extra '#' field does not split
                    // into 3 parts and is dropped.
                    var homework = tmp.Split('#');
                    if (homework.Length != 3) continue;
                    var homeworkName = homework[0];
                    var studentName = homework[1];
                    var paths = homework[2].Split(',');
                    var lstPath = new List<string>();
                    if (paths.Length == 0) continue;//如果该学生没有提交作业不统计
                    foreach (var p in paths)
                    {
                        if (string.IsNullOrEmpty(p)) continue;
                        // Empty entries from stray commas are skipped, and a failed download
                        // leaves that file out, so a student may still be added with an empty
                        // HomeworkPaths array.
                        var path = SimpleDownloader.Instance.DowloadCloudCenterFile(p, SWP.TempHomeworkImgPath);
                        if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path)) continue;
                        lstPath.Add(path);
                    }
                    var tmpHomework = new SWOriginHomework()
                    {
                        HomeworkName = homeworkName,
                        StudentName = studentName,
                        HomeworkPaths = lstPath.ToArray()
                    };
                    lstHomeworks.Add(tmpHomework);
                }
                if (lstHomeworks.Any())
                {
                    this.ImportHomeworkFiles(lstHomeworks);
                }
            }));
        }

        private void ImportHomeworkFiles(List<SWOriginHomework> lstHomeworks)
        {
            try
            {
                // Import errors are shown in an error box instead of ending the background task
                // unhandled.
                this.OnImportFiles(lstHomeworks, "");
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.ToString(), e, "", "", "");
            }
        }

        //触屏移动滚动条逻辑
        private bool isTouchDown = false;

        /// <summary>
        /// Position the next drag delta is measured from; it is reset after each emitted scroll, so
        /// deltas are incremental.
        /// </summary>
        private Point startPoint = new Point();
        /// <summary>
        /// MouseWheelEventArgs needs a mouse device, so touch scrolling stays off until a
        /// mouse-down has supplied one.
        /// </summary>
        private MouseDevice currentMouse = null;

        private void WinBrowser_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            this.isTouchDown = true;
            this.startPoint = e.GetTouchPoint(this).Position;
        }

        private void WinBrowser_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.currentMouse = e.MouseDevice;
        }

        private void WinBrowser_TouchMove(object sender, TouchEventArgs e)
        {
            if (!this.isTouchDown || this.currentMouse == null) return;
            var endPoint = e.GetTouchPoint(this).Position;
            var moveY = endPoint.Y - this.startPoint.Y;
            // Moves under 5 units are ignored as jitter, and touches within 30 units of the right
            // edge produce no wheel event.
            if (Math.Abs(moveY) < 5) return;
            if (this.Width - endPoint.X < 30) return;
            this.startPoint = endPoint;
            // The delta is the vertical move times 3, truncated; dragging down 20 sends +60, the
            // same sign as rolling the wheel forward.
            var mouseEventArgs = new MouseWheelEventArgs(this.currentMouse, e.Timestamp, (int)moveY * 3);
            mouseEventArgs.RoutedEvent = UIElement.MouseWheelEvent;
            mouseEventArgs.Source = this.Browser;
            Browser.RaiseEvent(mouseEventArgs);
        }

        private void WinBrowser_TouchUp(object sender, TouchEventArgs e)
        {
            this.isTouchDown = false;
        }

        public override Tuple<TransformGroup, double?, double?> GetTransformGroup(double width, double height)
        {
            double w = 1000;
            double h = 680;
            TransformGroup trans = new TransformGroup
            {
                Children = new TransformCollection()
                {
                    new ScaleTransform()
                    {
                        ScaleX = this.Width / w,
                        ScaleY = this.Height / h
                    }
                }
            };
            // Returns the design size alongside the scale; a height of 800 gives ScaleY ≈ 1.176,
            // and the constructor's width makes ScaleX match.
            return new Tuple<TransformGroup, double?, double?>(trans, w, h);
        }
    }
}
