/*
 * Editing model for the fill-in-the-blank game: two Guid-keyed dictionaries, created empty, one
 * for string pairs and one for distractors.
 */
using System;
using System.Collections.Generic;

namespace TalmeRen.Entity.Game.FillBlank
{
    /// <summary>
    /// 游戏：填空
    /// </summary>
    public class SWFillBlankEdit : SWGameEdit
    {
        #region 可变属性

        public Dictionary<Guid, KeyValuePair<string, string>> DicData { get; set; }

        public Dictionary<Guid, string> DicDisturb { get; set; }

        #endregion

        #region 构造函数

        public SWFillBlankEdit()
        {
            // KeyValuePair is immutable, so changing either half of an entry means storing a new
            // pair under the same key.
            DicData = new Dictionary<Guid, KeyValuePair<string, string>>();

            DicDisturb = new Dictionary<Guid, string>();
        }

        #endregion
    }
}
