/*
 * Implementers expose a read-write TitleInfo of type GameImageInfo.
 */
namespace TalmeRen.Entity.Game.Interface
{
    /// <summary>
    /// 获取问题的实体
    /// </summary>
    public interface IGameQuestion
    {
        GameImageInfo TitleInfo { get; set; }
    }
}
