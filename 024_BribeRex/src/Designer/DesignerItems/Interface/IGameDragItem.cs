namespace BribeRex.Designer.DesignerItems.Interface
{
    /// <summary>
    /// 游戏中可拖动的元件（学生机拖动时交给游戏服务判定）
    /// </summary>
    public interface IGameDragItem
    {
    }
}
