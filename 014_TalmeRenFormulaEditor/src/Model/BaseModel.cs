/*
 * Base node of the formula tree. Each node keeps its parent in Father and its children in
 * Contents, and GetCaretAnchors tells the cursor which children it may enter.
 */
using TalmeRen.FormulaEditor.Interface;
using TalmeRen.FormulaEditor.Utility;
using System.Collections.Generic;

namespace TalmeRen.FormulaEditor.Model
{
    public class BaseModel : ISymbol
    {
        /// <summary>
        /// 数学符号 - 父对象
        /// </summary>
        public ISymbol Father { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public List<ISymbol> Contents { get; set; }

        /// <summary>
        /// 获取光标可以出现的地方
        /// </summary>
        public virtual List<ISymbol> GetCaretAnchors()
        {
            // Leaf nodes expose no anchors, so cursor movement steps over them as one unit.
            return new List<ISymbol> { };
        }

        /// <summary>
        /// 添加孩子
        /// </summary>
        public void Add(BaseModel symbol)
        {
            this.Contents.Add(symbol);
            symbol.Father = this;
        }

        #region 构造函数
        protected BaseModel()
        {
            this.Contents = new List<ISymbol>();
        }
        #endregion
    }
}
