/*
 * A transparent Canvas that turns a mostly horizontal mouse drag into page-navigation events and
 * also exposes a separate Release event. Pressing records the start point and closes every popup
 * through ServiceRegistry.WinBase; releasing compares the end point with the start point and
 * raises NextEvent or PreviousEvent. The transparent background lets the whole area receive mouse
 * hits, which a null background would not.
 */
using BribeRex.Common;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BribeRex.Designer
{
    public class Gestureboard : Canvas
    {
        #region Update定次
        public delegate void ReleaseEventHandler();
        public event ReleaseEventHandler ReleaseEvent;
        /// <summary>
        /// Only raises ReleaseEvent; subclasses may override it.
        /// </summary>
        public virtual void Release()
        {
            ReleaseEvent?.Invoke();
        }
        #endregion
        /// <summary>
        /// 平滑过渡多页面事件
        /// </summary>
        public delegate void NextEventHandler();
        public event NextEventHandler NextEvent;
        public virtual void OnNext()
        {
            this.NextEvent?.Invoke();
        }
        public delegate void PreviousEventHandler();
        public event PreviousEventHandler PreviousEvent;
        public virtual void OnPrevious()
        {
            this.PreviousEvent?.Invoke();
        }

        private Point? startPoint = null;
        private Point? endPoint = null;
        public Gestureboard() : base()
        {
            this.Background = Brushes.Transparent;
        }
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            this.startPoint = e.GetPosition(this);
            // Clears any earlier end point so that only this press is measured.
            this.endPoint = null;

            //关闭所有Popup
            ServiceRegistry.WinBase.CloseAllPopup();
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            if (this.startPoint != null)
            {
                this.endPoint = e.GetPosition(this);//记录结束点
                // A swipe counts only if the vertical travel is under 300 units and the horizontal
                // travel is more than a sixth of the width; with ActualWidth 600 a drag must cover
                // over 100 units. A left-to-right drag raises NextEvent, and a right-to-left drag
                // raises PreviousEvent.
                if (Math.Abs(this.startPoint.Value.Y - this.endPoint.Value.Y) < 300)
                {
                    var width = this.ActualWidth / 6;
                    if (Math.Abs(this.startPoint.Value.X - this.endPoint.Value.X) > width)
                    {
                        if (this.startPoint.Value.X < this.endPoint.Value.X)
                        {
                            this.OnNext();
                        }
                        else
                        {
                            this.OnPrevious();
                        }
                    }
                }

            }
            // Both points are reset on every release, so a release with no recorded press does
            // nothing.
            this.startPoint = null;
            this.endPoint = null;
        }
    }
}
