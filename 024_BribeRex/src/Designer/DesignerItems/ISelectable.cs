namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 对象全选接口
    /// </summary>
    public interface ISelectable
    {
        /// <summary>
        /// 选中它
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// 可以被选择
        /// </summary>
        bool CanSelection { get; set; }
    }
}
