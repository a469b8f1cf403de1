/*
 * Base type shared by page and item animations. It holds the identity, the owner, the effect kind,
 * an optional sound and a duration, and raises Started and Completed through protected hooks that
 * subclasses call. Begin, Stop, PlayAudio and StopAudio are empty virtual methods for subclasses
 * to fill. Clone makes a shallow copy that gets its own AnimationAudio object.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Animation.Entity
{
    /// <summary>
    /// 动画实体抽象类
    /// </summary>
    public abstract class Animation : NotificationObject, IAnimation
    {
        /// <summary>
        /// The identity used by AnimationPlayer.RemoveItemAnimation(Guid); the constructor gives it
        /// a new value, and so does Clone by default.
        /// </summary>
        public Guid ID
        {
            get; set;
        }
        /// <summary>
        /// 所有者ID
        /// </summary>
        public Guid OwnerID
        {
            get; set;
        }
        /// <summary>
        /// 所有者名称
        /// </summary>
        public string OwnerName
        {
            get; set;
        }
        /// <summary>
        /// 动画效果
        /// </summary>
        public AnimationEffect Effect
        {
            get; set;
        }
        /// <summary>
        /// 动画音效
        /// </summary>
        public AnimationAudio Audio
        {
            get; set;
        }
        /// <summary>
        /// 动画持续时间
        /// </summary>
        public double Duration
        {
            // Defaults to 1 in the constructor; subclasses decide how it is read.
            get; set;
        }
        /// <summary>
        /// 动画开始
        /// </summary>
        public event EventHandler Started;
        /// <summary>
        /// 动画结束
        /// </summary>
        public event EventHandler Completed;
        /// <summary>
        /// 动画开始
        /// </summary>
        protected virtual void OnStarted()
        {
            // The check keeps the call from failing when nobody has subscribed.
            if (Started != null)
            {
                Started(this, new EventArgs());
            }
        }
        /// <summary>
        /// 动画结束
        /// </summary>
        protected virtual void OnCompleted()
        {
            if (Completed != null)
            {
                Completed(this, new EventArgs());
            }
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        public Animation()
        {
            // Each new animation gets a unique ID, so copies made with Clone(false) are the only
            // way two objects can share an ID.
            ID = Guid.NewGuid();
            Duration = 1;
        }
        /// <summary>
        /// 设置所有者ID和名称
        /// </summary>
        /// <param name="ownerID">所有者ID</param>
        /// <param name="ownerName">所有者名称</param>
        public void SetOwner(Guid ownerID, string ownerName)
        {
            // Owner data is stored as given; AnimationPlayer matches items on OwnerID together
            // with Type.
            this.OwnerID = ownerID;
            this.OwnerName = ownerName;
        }
        /// <summary>
        /// 开始动画
        /// </summary>
        /// <param name="uIElement">指定具体的UI</param>
        public virtual void Begin(UIElement uIElement)
        {
        }
        /// <summary>
        /// 开始动画
        /// </summary>
        /// <param name="uIElement">指定具体的UI</param>
        /// <param name="currentCanvas">当前画布</param>
        public virtual void Begin(UIElement uIElement, Canvas currentCanvas)
        {
        }
        /// <summary>
        /// 停止动画
        /// </summary>
        public virtual void Stop()
        {
        }
        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <param name="newID">是否创建一个新的ID</param>
        /// <returns>新对象</returns>
        public virtual IAnimation Clone(bool newID = true)
        {
            // MemberwiseClone also copies the event delegate fields, so the copy starts with the
            // same Started and Completed handlers.
            Animation animation = MemberwiseClone() as Animation;
            // With newID false the copy keeps the source's ID.
            if (newID)
            {
                animation.ID = Guid.NewGuid();
            }
            // The sound gets its own object, so changing the copy's Audio fields leaves the source
            // unchanged.
            if (Audio != null)
            {
                animation.Audio = new AnimationAudio
                {
                    IsCustom = Audio.IsCustom,
                    Name = Audio.Name,
                    Path = Audio.Path
                };
            }
            return animation;
        }
        /// <summary>
        /// 播放音乐
        /// </summary>
        public virtual void PlayAudio()
        {

        }
        /// <summary>
        /// 停止音乐
        /// </summary>
        public virtual void StopAudio()
        {

        }
    }
}
