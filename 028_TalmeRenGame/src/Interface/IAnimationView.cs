namespace TalmeRen.Game.Interface
{
    /// <summary>
    /// 动画接口
    /// </summary>
    public interface IAnimationView
    {
        /// <summary>
        /// 激活
        /// </summary>
        void OnActivate();

        /// <summary>
        /// 挂起
        /// </summary>
        void OnHangUp();

        /// <summary>
        /// 释放
        /// </summary>
        void OnRelease();
    }
}
