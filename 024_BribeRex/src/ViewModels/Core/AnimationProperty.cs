/*
 * Holds the editable settings of one animation for data binding: group name, delay, duration,
 * audio and four enum options. Each setter stores the new value in its backing field, then raises
 * PropertyChanged through the Prism NotificationObject base so that bound views refresh. No setter
 * validates or compares values, so assigning the same value again still raises the notification.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Animation.Entity;
using TalmeRen.Animation.Enumerates;

namespace BribeRex.ViewModels.Core
{
    public class AnimationProperty : NotificationObject
    {
        /// <summary>
        /// 动画组名称
        /// </summary>
        private string directorGroupName = null;
        /// <summary>
        /// 动画延迟
        /// </summary>
        private double delay = 0.0;
        /// <summary>
        /// 动画时间
        /// </summary>
        private double duration;
        /// <summary>
        /// 动画播放的音频
        /// </summary>
        private AnimationAudio audio = null;

        /// <summary>
        /// 视线动画切动方向
        /// </summary>
        private AnimationFlowDirection flowDirection;
        /// <summary>
        /// 线性幅向
        /// </summary>
        private AnimationOrientation orientation;
        /// <summary>
        /// 渐入渐出方向
        /// </summary>
        private AnimationFadeDirection fadeDirection;
        /// <summary>
        /// 强度
        /// </summary>
        private AnimationMagnitude magnitude;

        #region 属性

        /// <summary>
        /// 动画组名称
        /// </summary>
        public string DirectorGroupName
        {
            get { return directorGroupName; }
            set
            {
                directorGroupName = value;
                // The string passed here must match the property name exactly, because bindings
                // listen by name; renaming DirectorGroupName without changing this literal leaves
                // views stale.
                RaisePropertyChanged("DirectorGroupName");
            }
        }

        /// <summary>
        /// 动画延迟
        /// </summary>
        public double DblDelay
        {
            // Delay starts at 0.0, and duration also starts at 0.0, the double default, because
            // its field has no initializer.
            get { return delay; }
            set
            {
                delay = value;
                RaisePropertyChanged("DblDelay");
            }
        }

        /// <summary>
        /// 动画时间
        /// </summary>
        public double DblDuration
        {
            get { return duration; }
            set
            {
                duration = value;
                RaisePropertyChanged("DblDuration");
            }
        }

        /// <summary>
        /// 动画音频
        /// </summary>
        public AnimationAudio Audio
        {
            // Audio stays null until a caller assigns it, so anything reading Audio must allow for
            // null.
            get { return audio; }
            set
            {
                audio = value;
                RaisePropertyChanged("Audio");
            }
        }

        /// <summary>
        /// 视线动画切动方向
        /// </summary>
        public AnimationFlowDirection FlowDirection
        {
            // The four enum fields have no initializer, so each starts at the enum value whose
            // underlying number is 0 until it is set.
            get { return flowDirection; }
            set
            {
                flowDirection = value;
                RaisePropertyChanged("FlowDirection");
            }
        }

        /// <summary>
        /// 线性幅向
        /// </summary>
        public AnimationOrientation AOrientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                // The notified name is the property name AOrientation, not the backing field name
                // orientation.
                RaisePropertyChanged("AOrientation");
            }
        }

        /// <summary>
        /// 渐入渐出方向
        /// </summary>
        public AnimationFadeDirection FadeDirection
        {
            get { return fadeDirection; }
            set
            {
                fadeDirection = value;
                RaisePropertyChanged("FadeDirection");
            }
        }

        /// <summary>
        /// 强度
        /// </summary>
        public AnimationMagnitude Magnitude
        {
            get { return magnitude; }
            set
            {
                magnitude = value;
                RaisePropertyChanged("Magnitude");
            }
        }

        #endregion
    }
}
