/*
 * An animation applied to one UI element. It holds play-order data (Index, OrderNum, Trigger,
 * TriggerTime and the trigger target) and runtime WPF state that is excluded from JSON. The
 * expected sequence is: set AnimationOwner; call InitialStoryboard to save the owner's transform
 * and create a storyboard; let the subclass build on GetBaseTransform and GetRenderTransformIndex;
 * then call CompletedAndRelease to restore the transform, clear the storyboard and raise
 * Completed. Most property setters raise change notifications for binding.
 */
using Newtonsoft.Json;
using TalmeRen.Animation.Enumerates;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity
{
    /// <summary>
    /// 子项动画实体
    /// </summary>
    public class ItemAnimation : Animation
    {
        /// <summary>
        /// Backing fields for the properties below.
        /// </summary>
        private int index;
        private string orderNum;
        private AnimationType type;
        private AnimationTrigger trigger;
        private AnimationTriggerTime triggerTime;
        private Guid targetID;
        private string targetName;
        private bool isSelected;
        /// <summary>
        /// 序列
        /// </summary>
        public int Index
        {
            // Index is rewritten by AnimationPlayer.RefreshOrder and RemoveItemAnimation, and
            // unlike the other properties it raises no change notification.
            get
            {
                return index;
            }

            set
            {
                index = value;
            }
        }
        /// <summary>
        /// 延迟时间
        /// </summary>
        public double Delay
        {
            get; set;
        }
        /// <summary>
        /// 序号
        /// </summary>
        public string OrderNum
        {
            get
            {
                return orderNum;
            }

            set
            {
                // Set by AnimationPlayer.RefreshOrder to a step number or "☆".
                this.orderNum = value;
                this.RaisePropertyChanged("OrderNum");
            }
        }
        /// <summary>
        /// 动画的类型
        /// </summary>
        public AnimationType Type
        {
            get
            {
                return type;
            }
            set
            {
                this.type = value;
                this.RaisePropertyChanged("Type");
            }
        }
        /// <summary>
        /// 动画的触发方式，指定动画是什么时候开始播放，这不一定和动画的开始状态(AnimationState)时间并不一致，
        /// 比如：动画开始触发方式是对象前进动画可能对象的前进动画可能会在翻页后的几秒钟之后才会触发，这里前进就是动画的触发方式
        /// </summary>
        public AnimationTrigger Trigger
        {
            get
            {
                return trigger;
            }
            set
            {
                this.trigger = value;
                this.RaisePropertyChanged("Trigger");
            }
        }
        /// <summary>
        /// 动画的触发时间，指定触发前进动画或者后退动画或者点击动画的时机
        /// </summary>
        public AnimationTriggerTime TriggerTime
        {
            get
            {
                return triggerTime;
            }
            set
            {
                this.triggerTime = value;
                this.RaisePropertyChanged("TriggerTime");
            }
        }
        /// <summary>
        /// 触发目标的ID
        /// </summary>
        public Guid TargetID
        {
            get
            {
                return targetID;
            }
            set
            {
                targetID = value;
                this.RaisePropertyChanged("TargetID");
            }
        }
        /// <summary>
        /// 触发目标的名称
        /// </summary>
        public string TargetName
        {
            get
            {
                return targetName;
            }
            set
            {
                targetName = value;
                this.RaisePropertyChanged("TargetName");
            }
        }
        /// <summary>
        /// Selection state is for the UI only and is not serialized.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                this.isSelected = value;
                this.RaisePropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// The owner's transform and origin are captured by InitialStoryboard and put back by
        /// CompletedAndRelease.
        /// </summary>
        [JsonIgnore]
        public Transform OldRenderTransform { get; set; }
        [JsonIgnore]
        public Point OldRenderTransformOrigin { get; set; }
        /// <summary>
        /// 设置Trigger
        /// </summary>
        /// <param name="trigger">动画被触发类型</param>
        public void SetTrigger(AnimationTrigger trigger)
        {
            // Clears the target, so switching to a trigger without a target drops any earlier
            // target.
            this.Trigger = trigger;
            this.TargetID = Guid.Empty;
            this.TargetName = "";
        }
        /// <summary>
        /// 设置Trigger
        /// </summary>
        /// <param name="trigger">动画被触发类型</param>
        /// <param name="targetID">被触发对象的ID</param>
        /// <param name="targetName">被触发对象的名称</param>
        public void SetTrigger(AnimationTrigger trigger, Guid targetID, string targetName)
        {
            this.Trigger = trigger;
            this.TargetID = targetID;
            this.TargetName = targetName;
        }
        /// <summary>
        /// The element being animated; it must be set before InitialStoryboard runs.
        /// </summary>
        [JsonIgnore]
        public System.Windows.UIElement AnimationOwner
        {
            get;
            set;
        }
        [JsonIgnore]
        public Storyboard Storyboard
        {
            get;
            set;
        }
        /// <summary>
        /// 动画播放结束处理
        /// </summary>
        public void CompletedAndRelease()
        {
            // The owner is cleared after restoring, so a second call does not restore again.
            if (AnimationOwner != null)
            {
                AnimationOwner.RenderTransform = OldRenderTransform;
                AnimationOwner.RenderTransformOrigin = OldRenderTransformOrigin;
                AnimationOwner = null;
            }
            // The storyboard is released and Completed is raised even when no owner was set.
            ReleaseStoryboard();
            OnCompleted();
        }
        public void ReleaseStoryboard()
        {
            if (Storyboard != null)
            {
                // The storyboard is stopped and emptied before its reference is dropped.
                Storyboard.Stop();
                Storyboard.Children.Clear();
                Storyboard = null;
            }
        }
        /// <summary>
        /// Any earlier storyboard is released first. AnimationOwner must be non-null or the capture
        /// throws NullReferenceException. The transform is captured as it is at the moment of the
        /// call.
        /// </summary>
        public void InitialStoryboard()
        {
            ReleaseStoryboard();
            Storyboard = new Storyboard();
            OldRenderTransform = AnimationOwner.RenderTransform;
            OldRenderTransformOrigin = AnimationOwner.RenderTransformOrigin;
        }
        /// <summary>
        /// Returns a modifiable group that subclasses can add their own transforms to.
        /// </summary>
        public TransformGroup GetBaseTransform()
        {
            TransformGroup baseTransformGroup = new TransformGroup();
            if (OldRenderTransform is TransformGroup)
            {
                // Only a captured TransformGroup is copied; any other transform gives an empty
                // group. The frozen snapshot is cloned into a modifiable copy, so
                // the captured transform itself is not changed.
                baseTransformGroup = (TransformGroup)OldRenderTransform.GetCurrentValueAsFrozen().Clone();
            }
            return baseTransformGroup;
        }
        protected override void OnStarted()
        {
            base.OnStarted();
        }
        protected override void OnCompleted()
        {
            base.OnCompleted();
        }
        /// <summary>
        /// 停止动画
        /// </summary>
        public override void Stop()
        {
            base.Stop();
        }
        /// <summary>
        /// 查询指定类型的Transform在RenderTransform中的Index
        /// </summary>
        internal int GetRenderTransformIndex(TransformGroup group,Type type)
        {
            // The counter starts at -1 and is increased before the check, so the first child is 0.
            // For [Scale, Rotate, Translate] and RotateTransform the result is 1. Only an exact
            // type match counts, and the first match wins.
            int result = -1;
            foreach (Transform item in group.Children)
            {
                result++;
                if (item.GetType() == type)
                {
                    return result;
                }
            }
            return -1;
        }
        /// <summary>
        /// 克隆子项动画
        /// </summary>
        public override Interface.IAnimation Clone(bool newID = true)
        {
            // Adds no per-item copying, so the copy shares AnimationOwner, Storyboard and the
            // saved transforms with the source through MemberwiseClone.
            ItemAnimation animation = base.Clone(newID) as ItemAnimation;
            return animation;
        }
    }
}
