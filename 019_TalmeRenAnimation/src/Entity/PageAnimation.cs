namespace TalmeRen.Animation.Entity
{
    /// <summary>
    /// 页面动画实体
    /// </summary>
    public class PageAnimation : Animation
    {

    }
}
