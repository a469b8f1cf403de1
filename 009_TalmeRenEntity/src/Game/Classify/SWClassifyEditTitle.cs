/*
 * An editable classify title holding an Id, its text and a Guid-keyed answer dictionary that the
 * constructor creates empty.
 */
using System;
using System.Collections.Generic;

namespace TalmeRen.Entity.Game.Classify
{
    public class SWClassifyEditTitle
    {
        #region 可变属性

        public Guid Id { get; set; }

        /// <summary>
        /// 外层文字
        /// </summary>
        public string StrContent { get; set; }

        /// <summary>
        /// 选项
        /// </summary>
        public Dictionary<Guid, string> DicAnswers { get; set; }

        #endregion

        #region 构造函数

        public SWClassifyEditTitle()
        {
            // Keys must be unique: Add with an existing Guid throws, while the indexer overwrites
            // the old value.
            DicAnswers = new Dictionary<Guid, string>();
        }

        #endregion
    }
}
