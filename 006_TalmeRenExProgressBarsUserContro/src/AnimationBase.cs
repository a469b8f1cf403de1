/*
 * Provides a common base for progress and upload overlays: a UserControl with two parameterless
 * events, Cancel and Stop, and virtual commands (Start, Stop, Error, Set, UpdateMessage) whose
 * base bodies are empty. A host drives any overlay through these virtuals and subscribes to the
 * two events to learn when the user cancels or the work ends. A subclass that does not override a
 * command silently ignores that call.
 */
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Enumerates;

namespace TalmeRen.ExProgressBars.UserControls
{
    public class AnimationBase : UserControl
    {
        public delegate void CancelEvent();

        /// <summary>
        /// Raised through OnCancelEventHandler when the user asks to cancel.
        /// </summary>
        public event CancelEvent CancelEventHandler;

        public delegate void StopEvent();

        /// <summary>
        /// Raised through OnStopEventHandler when an overlay has finished or been dismissed.
        /// </summary>
        public event StopEvent StopEventHandler;

        /// <summary>
        /// Invokes subscribers only when at least one is attached, so raising with no subscribers
        /// does nothing.
        /// </summary>
        public virtual void OnCancelEventHandler()
        {
            if (CancelEventHandler != null)
            {
                CancelEventHandler();
            }
        }

        public virtual void OnStopEventHandler()
        {
            if (StopEventHandler != null)
            {
                StopEventHandler();
            }
        }

        /// <summary>
        /// 启动动画
        /// </summary>
        /// <param name="title"></param>
        public virtual void Start(string title)
        { }

        /// <summary>
        /// 停止动画
        /// </summary>
        public virtual void Stop()
        { }

        /// <summary>
        /// 显示动画内发生了错误
        /// 用于动画发生了严重错误不能继续时的中止情况
        /// </summary>
        /// <param name="message"></param>
        public virtual void Error(string message)
        { }

        /// <summary>
        /// 设置控件属性
        /// </summary>
        /// <param name="property"></param>
        /// <param name="value"></param>
        public virtual void Set(AnimationOperaterType property, object value)
        { }

        /// <summary>
        /// 更新文字提示
        /// </summary>
        /// <param name="message"></param>
        public virtual void UpdateMessage(string message)
        { }

        /// <summary>
        /// 更新文字提示
        /// </summary>
        /// <param name="main"></param>
        public virtual void UpdateMessage(string[] main)
        { }
    }
}
