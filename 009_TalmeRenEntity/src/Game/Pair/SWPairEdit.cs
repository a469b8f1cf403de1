/*
 * Editing model for the pair game: a list of Guid/text distractors and a list of SWPairEditTitle
 * rows, both created empty, plus Clone.
 */
using System;
using System.Collections.Generic;

namespace TalmeRen.Entity.Game.Pair
{
    /// <summary>
    /// 游戏：搭配
    /// </summary>
    public class SWPairEdit : SWGameEdit, ICloneable
    {
        #region 可变属性

        /// <summary>
        /// 干扰
        /// </summary>
        public List<KeyValuePair<Guid, string>> LstDisturb { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public List<SWPairEditTitle> LstData { get; set; }

        #endregion

        #region 构造函数

        public SWPairEdit()
        {
            LstDisturb = new List<KeyValuePair<Guid, string>>();
            LstData = new List<SWPairEditTitle>();
        }

        #endregion

        #region 拷贝

        public object Clone()
        {
            // MemberwiseClone is shallow: the copy shares LstDisturb and LstData with the source,
            // so adding a row through either object shows in both.
            return this.MemberwiseClone() as SWPairEdit;
        }

        #endregion
    }
}
