namespace TalmeRen.Animation.Entity.Effects
{
    /// <summary>
    /// 退出动画
    /// </summary>
    public class DisappearsAnimation : ItemAnimation
    {

    }
}
