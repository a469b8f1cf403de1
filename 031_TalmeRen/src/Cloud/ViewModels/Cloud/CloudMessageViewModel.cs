/*
 * View model for a message box that hides itself after a set number of seconds. Setting
 * BlShowMessage to true starts a one-second DispatcherTimer on the application dispatcher. After
 * CloseCloudMessageTime ticks, the timer sets BlShowMessage back to false and calls
 * CloseCloudMessageCallback with true. Every property raises change notification so bound views
 * update.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Windows;
using System.Windows.Threading;

namespace TalmeRen.Cloud.ViewModels.Cloud
{
    public class CloudMessageViewModel : NotificationObject
    {
        /// <summary>
        /// Called with true from the auto-close path when the countdown ends.
        /// </summary>
        public Action<bool> CloseCloudMessageCallback = null;

        #region 属性

        /// <summary>
        /// 显示的消息内容
        /// </summary>
        private string strMessageText = string.Empty;
        public string StrMessageText
        {
            get { return strMessageText; }
            set
            {
                strMessageText = value;
                RaisePropertyChanged("StrMessageText");
            }
        }


        /// <summary>
        /// 消息提示框类型
        /// </summary>
        private EnumCloudMessageType cloudMessageType;
        public EnumCloudMessageType CloudMessageType
        {
            get { return cloudMessageType; }
            set
            {
                cloudMessageType = value;
                RaisePropertyChanged("CloudMessageType");
            }
        }

        /// <summary>
        /// 消息框自动关闭的时间（秒）
        /// </summary>
        private int closeCloudMessageTime = 3;
        /// <summary>
        /// Read on every tick, so a change during a countdown takes effect at once; a value of 0 or
        /// less closes the box on the first tick.
        /// </summary>
        public int CloseCloudMessageTime
        {
            get { return closeCloudMessageTime; }
            set
            {
                closeCloudMessageTime = value;
                RaisePropertyChanged("CloseCloudMessageTime");
            }
        }

        /// <summary>
        /// 是否需要显示提示消息框
        /// </summary>
        private bool blShowMessage = false;
        public bool BlShowMessage
        {
            get { return blShowMessage; }
            set
            {
                blShowMessage = value;
                RaisePropertyChanged("BlShowMessage");

                // Each assignment of true starts its own timer, and setting false does not stop
                // timers that are already running.
                if (value)
                {
                    // BeginInvoke creates the timer on the UI thread even when the property is set
                    // from a worker, since a DispatcherTimer ticks on the dispatcher it was
                    // created with.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        DispatcherTimer timer = new DispatcherTimer();
                        timer.Interval = TimeSpan.FromSeconds(1);
                        // With the default of 3, the counter reaches 1, 2 and 3 on successive
                        // ticks, and the third tick (3 >= 3) closes the box about three seconds
                        // after it opened.
                        int CurrentSeconds = 0;
                        timer.Tick += (obj, e) =>
                        {
                            CurrentSeconds++;
                            if (CurrentSeconds >= CloseCloudMessageTime)
                            {
                                timer.Stop();
                                // Re-enters the setter and raises change notification, but false
                                // schedules no new timer.
                                BlShowMessage = false;//消息框关闭
                                CloseCloudMessageCallback?.Invoke(true);
                            }
                        };
                        timer.Start();
                    }));
                }
            }
        }
        #endregion
    }

}
