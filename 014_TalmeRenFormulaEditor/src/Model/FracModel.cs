/*
 * Two-child node whose children default to a top and a bottom slot, both re-parented to it. Its
 * caret anchors are the children that implement ICaretAnchor, in order, so the cursor enters the
 * first from the left and the last from the right.
 */
using TalmeRen.FormulaEditor.Interface;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.FormulaEditor.Model
{
    public class FracModel : BaseModel
    {
        #region 构造函数
        public FracModel() : this(new BaseTopInsertModel(), new BaseBottomInsertModel())
        {
        }

        public FracModel(BaseModel child1, BaseModel child2)
        {
            child1.Father = this;
            child2.Father = this;

            this.Contents.Add(child1);
            this.Contents.Add(child2);
        }
        #endregion

        #region 获取游标停留处
        public override List<ISymbol> GetCaretAnchors()
        {
            return this.Contents.Where(c => c is ICaretAnchor).ToList();
        }
        #endregion
    }
}
