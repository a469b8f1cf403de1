/*
 * Editing model for the classify game, built on SWGameEdit. The constructor creates both lists
 * empty so an editor can add titles and distractors at once, though the public setters still
 * accept null later.
 */
using System.Collections.Generic;

namespace TalmeRen.Entity.Game.Classify
{
    /// <summary>
    /// 游戏：分类
    /// </summary>
    public class SWClassifyEdit : SWGameEdit
    {
        #region 可变属性

        /// <summary>
        /// 数据
        /// </summary>
        public List<SWClassifyEditTitle> LstData { get; set; }

        /// <summary>
        /// 干扰
        /// </summary>
        public List<SWClassifyEditAnswer> LstAddAnswer { get; set; }

        #endregion

        #region 构造函数

        public SWClassifyEdit()
        {
            LstData = new List<SWClassifyEditTitle>();
            LstAddAnswer = new List<SWClassifyEditAnswer>();
        }

        #endregion
    }
}
