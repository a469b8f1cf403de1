namespace TalmeRen.Animation.Entity.Effects
{
    /// <summary>
    /// 强调动画
    /// </summary>
    public class ActionsAnimation : ItemAnimation
    {

    }
}
