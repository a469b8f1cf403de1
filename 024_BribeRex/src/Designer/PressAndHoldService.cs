/*
 * Detects a touch press-and-hold on one element and calls TouchHold with the touch-down point. On
 * touch down it stops any running timer and finishes any pending check with false. It then
 * subscribes move and up handlers and awaits a TaskCompletionSource. A 600 ms DispatcherTimer
 * completes that source with true, while moving more than 2 units or lifting the finger completes
 * it with false. The timer and task fields are shared by these handlers, and the move and up
 * handlers stay subscribed only while the await runs. RemoveHoldAdorner is a separate helper that
 * strips TouchHoldAdorner instances from an adorner layer.
 */
using Brasator.Controls.Adorner;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace BribeRex.Designer
{
    /// <summary>
    /// 触摸长按服务
    /// </summary>
    public class PressAndHoldService
    {
        public PressAndHoldService(FrameworkElement element)
        {
            this.element = element;
            // Only touch down stays subscribed for good; move and up are added and removed around
            // each hold check.
            this.element.PreviewTouchDown += Element_PreviewTouchDown;
        }

        private FrameworkElement element;
        private Point? downPoint = null;
        private DispatcherTimer timer = null;
        private readonly object lockObject = new object();
        /// <summary>
        /// The result of the hold check in progress: true once the timer fires, false if it is
        /// cancelled.
        /// </summary>
        private TaskCompletionSource<bool> task;

        /// <summary>
        /// 长按触发触屏操作
        /// </summary>
        public Action<Point> TouchHold;
        /// <summary>
        /// 涂鸦水印容器
        /// </summary>
        public TouchHoldAdorner HoldAdorner;

        /// <summary>
        /// async void, so exceptions are caught here and shown, because no caller can observe them.
        /// </summary>
        private async void Element_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            try
            {
                this.StopTimer();
                // Finishes an earlier unfinished check with false, so that check never invokes
                // TouchHold.
                if (task != null && !task.Task.IsCompleted)
                    task.SetResult(false);
                this.downPoint = e.GetTouchPoint(this.element).Position;
                this.element.PreviewTouchUp += this.Element_PreviewTouchUp;
                this.element.PreviewTouchMove += this.Element_PreviewTouchMove;

                // Resolves true only when the timer ticks before any move or lift cancels it.
                if (await this.CheckHold(TimeSpan.FromMilliseconds(600)))
                {
                    this.TouchHold?.Invoke(this.downPoint.Value);
                }

                this.element.PreviewTouchUp -= this.Element_PreviewTouchUp;
                this.element.PreviewTouchMove -= this.Element_PreviewTouchMove;
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }

        }
        /// <summary>
        /// 检查长按时间
        /// </summary>
        /// <param name="duration"></param>
        /// <returns></returns>
        private Task<bool> CheckHold(TimeSpan duration)
        {
            // Creates a new completion source and timer for each check; callers stop any earlier
            // timer first through StopTimer.
            this.task = new TaskCompletionSource<bool>();
            this.timer = new DispatcherTimer();
            this.timer.Interval = duration;
            // Stopping the timer inside Tick makes it fire at most once per check.
            this.timer.Tick += (s, ex) =>
            {
                this.StopTimer();
                this.task.SetResult(true);
            };
            this.timer.Start();
            return this.task.Task;
        }

        private void Element_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            //按下去移动的时候如果超过了2个像素点，那么停止计时器器
            if (this.downPoint != null)
            {
                var newPoint = e.GetTouchPoint(this.element).Position;
                // A move of 3 units on either axis cancels the hold, while a move of exactly 2
                // units does not.
                if (Math.Abs(newPoint.X - this.downPoint.Value.X) > 2 ||
                    Math.Abs(newPoint.Y - this.downPoint.Value.Y) > 2)
                {
                    this.StopTimer();
                    // The IsCompleted check is needed because SetResult throws on a task that has
                    // already completed.
                    if (!this.task.Task.IsCompleted)
                        this.task.SetResult(false);
                }
            }
        }

        private void Element_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            //抬起来的时候，如果计时器未完成，那么停止计时器
            this.StopTimer();
            if (!this.task.Task.IsCompleted)
                this.task.SetResult(false);
        }

        /// <summary>
        /// Does nothing when no timer exists; clearing the field lets the next check create a new
        /// one.
        /// </summary>
        private void StopTimer()
        {
            try
            {
                this.timer?.Stop();
                this.timer = null;
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }

        }


        /// <summary>
        /// 移除TouchHold水印容器
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="element"></param>
        public void RemoveHoldAdorner(AdornerLayer layer, UIElement element)
        {
            try
            {
                if (layer != null)
                {
                    var adorners = layer.GetAdorners(element);
                    if (adorners != null)
                    {
                        // The index moves forward only past adorners that are not
                        // TouchHoldAdorner. After each removal the array is fetched again, because
                        // the layer has changed, and the same index is checked again. GetAdorners
                        // returns null when none are left, which ends the loop.
                        for (int i = 0; adorners != null && i < adorners.Length;)
                        {
                            var adorner = adorners[i] as TouchHoldAdorner;
                            if (adorner != null)
                            {
                                // Mouse capture is released before the adorner is removed from the
                                // layer.
                                if (adorner.IsMouseCaptured)
                                    adorner.ReleaseMouseCapture();
                                layer.Remove(adorner);
                                adorners = layer.GetAdorners(element);
                            }
                            else
                            {
                                i++;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }
    }
}
