namespace TalmeRen.Animation.Entity.Effects
{
    /// <summary>
    /// 进入动画
    /// </summary>
    public class AppearsAnimation : ItemAnimation
    {

    }
}
