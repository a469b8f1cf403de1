using System;
using System.Windows;
using TalmeRen.Animation.Entity;
using TalmeRen.Animation.Enumerates;

namespace TalmeRen.Animation.Interface
{
    /// <summary>
    /// 动画接口
    /// </summary>
    public interface IAnimation
    {
        /// <summary>
        /// 动画ID
        /// </summary>
        Guid ID { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        Guid OwnerID { get; set; }

        /// <summary>
        /// 动画效果
        /// </summary>
        AnimationEffect Effect { get; set; }

        /// <summary>
        /// 动画音效
        /// </summary>
        AnimationAudio Audio { get; set; }

        /// <summary>
        /// 动画持续时间
        /// </summary>
        double Duration { get; set; }

        /// <summary>
        /// 动画开始时触发
        /// </summary>
        event EventHandler Started;

        /// <summary>
        /// 动画结束时触发
        /// </summary>
        event EventHandler Completed;

        /// <summary>
        /// Starts the animation on the element passed in.
        /// </summary>
        void Begin(UIElement uIElement);

        /// <summary>
        /// 停止动画
        /// </summary>
        void Stop();

        /// <summary>
        /// newID defaults to true, so a plain Clone() asks for a copy with a fresh ID. Pass false
        /// to keep the same ID.
        /// </summary>
        IAnimation Clone(bool newID = true);
    }
}
