/*
 * Editing model for the group game: two Guid-keyed string dictionaries, one for answers and one
 * for distractors, both created empty.
 */
using System;
using System.Collections.Generic;

namespace TalmeRen.Entity.Game.Group
{
    /// <summary>
    /// 游戏：分组
    /// </summary>
    public class SWGroupEdit : SWGameEdit
    {
        #region 可变属性

        /// <summary>
        /// 数据
        /// </summary>
        public Dictionary<Guid, string> DicData { get; set; }

        /// <summary>
        /// 干扰项
        /// </summary>
        public Dictionary<Guid, string> DicDisturb { get; set; }

        #endregion

        #region 构造函数

        public SWGroupEdit()
        {
            DicData =new Dictionary<Guid, string>();
            // Nothing stops the same Guid from being a key in both dictionaries.
            DicDisturb = new Dictionary<Guid, string>();
        }

        #endregion
    }
}
