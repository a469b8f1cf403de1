using System;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 进行元素的组合接口
    /// </summary>
    public interface IGroupable
    {
        /// <summary>
        /// ID号(GroupItem的唯一标识)
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// 父容器ID
        /// </summary>
        Guid ParentID { get; set; }

        /// <summary>
        /// 是否是元素组合
        /// </summary>
        bool IsGroup { get; set; }
    }
}
