/*
 * A view model that runs a delayed hardware and camera check and exposes its progress and results
 * as bindable flags. Each property setter raises a change notification only when the value
 * actually changes. Invoking SeekingCommand first clears every result flag and marks the check as
 * running. After a 3-second timer, it fills in the camera and hardware results on the UI
 * dispatcher. Only then does it set the completion flags, so bound views always see results before
 * completion.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.CameraLib;
using TalmeRen.CameraLib.Enumerates;

using System.Linq.Expressions;
using System.Timers;
using System.Threading.Tasks;
using System.Windows;





namespace BrilaTo.ViewModel
{
    public class SeekingViewModel : NotificationObject
    {
        /// <summary>
        /// 是否正在寻找
        /// </summary>
        private bool isSeeking;
        /// <summary>
        /// 是否正在寻找
        /// </summary>
        public bool IsSeeking
        {
            get
            {
                return isSeeking; 
            }

            set
            {
                // Returning early on an equal value stops repeated assignments from raising
                // redundant PropertyChanged events; every property here follows the same pattern.
                if (isSeeking == value)
                {
                    return;
                }

                isSeeking = value;
                this.RaisePropertyChanged(() => IsSeeking);
            }
        }

        /// <summary>
        /// 是否已经检查过
        /// </summary>
        private bool hasChecked;
        /// <summary>
        /// 是否已经检查过
        /// </summary>
        public bool HasChecked
        {
            get
            {
                return hasChecked;
            }

            set
            {
                if (hasChecked == value)
                {
                    return;
                }

                hasChecked = value;
                this.RaisePropertyChanged(() => HasChecked);
            }
        }

        /// <summary>
        /// 寻找是否已经完成
        /// </summary>
        private bool seekingComplete;
        /// <summary>
        /// 寻找是否已经完成
        /// </summary>
        public bool SeekingComplete
        {
            get
            {
                return seekingComplete; 
            }

            set
            {
                if (seekingComplete == value)
                {
                    return;
                }

                seekingComplete = value;
                this.RaisePropertyChanged(() => SeekingComplete);
            }
        }

        /// <summary>
        /// 硬件正常
        /// </summary>
        private bool isHardWareNormal = true;
        /// <summary>
        /// 硬件正常
        /// </summary>
        public bool IsHardWareNormal
        {
            // The backing field starts true, so the hardware reads as normal before the first
            // seek; SeekingExecuted sets it to false until the check finishes.
            get
            {
                return isHardWareNormal; 
            }

            set
            {
                if (isHardWareNormal == value)
                {
                    return;
                }

                isHardWareNormal = value;
                this.RaisePropertyChanged(() => IsHardWareNormal);
            }
        }
        /// <summary>
        /// 摄像头正常运行
        /// </summary>
        private bool isCameraNormal;
        /// <summary>
        /// 摄像头正常运行
        /// </summary>
        public bool IsCameraNormal
        {
            get
            {
                return isCameraNormal; 
            }

            set
            {
                if (isCameraNormal == value)
                {
                    return;
                }

                isCameraNormal = value;
                this.RaisePropertyChanged(() => IsCameraNormal);
            }
        }
        /// <summary>
        /// 寻找命令
        /// </summary>
        public DelegateCommand SeekingCommand { get; set; }
        /// <summary>
        /// 构造方法
        /// </summary>
        public SeekingViewModel()
        {
            // No can-execute delegate is given, so the command stays enabled even while a seek is
            // in progress.
            SeekingCommand = new DelegateCommand(SeekingExecuted);
        }

        private void SeekingExecuted()
        {
            // Every result is reset before the delayed check, so the view shows an in-progress
            // state rather than the previous run's results.
            IsSeeking = true;
            SeekingComplete = false;
            IsHardWareNormal = false;
            IsCameraNormal = false;
            HasChecked = false;

            // Camera existence is read once, when the command runs, not when the timer fires. Its
            // value becomes IsHardWareNormal three seconds later.
            bool hasCamera = CameraService.Instance.IsCameraExist;

            Task.Factory.StartNew(() =>
            {
                // The 3000 ms interval is the only delay before the results are published.
                Timer t = new Timer(3000);
                t.Elapsed += (s, e) =>
                {
                    // The timer fires off the UI thread, so the property updates are marshalled to
                    // the dispatcher, where bindings consume the notifications.
                    Application.Current.Dispatcher.Invoke(() =>
                    {

                        // A missing camera instance counts as not normal. Otherwise the camera is
                        // normal only when its status is CanWork.
                        if (CameraService.Instance.CameraViewModel.CameraInstance == null)
                        {
                            IsCameraNormal = false;
                        }
                        else
                        {
                            IsCameraNormal = CameraService.Instance.CameraViewModel.CameraInstance.Status == CameraStatus.CanWork;


                        }
                        IsHardWareNormal = hasCamera;
                        // The completion flags are set after the results, so anything reacting to
                        // SeekingComplete or IsSeeking already sees the final values.
                        HasChecked = true;
                        SeekingComplete = true;
                        IsSeeking = false;
                        // The timer is stopped inside its own handler so the check is published
                        // after a single interval.
                        t.Stop();
                    });
                };
                t.Start();
            });

        }
    }
}
