/*
 * A two-slot node holding a BaseTopInsertModel then a BaseBottomInsertModel by default. Both
 * children get this node as Father, in Contents order.
 */
using TalmeRen.FormulaEditor.Interface;
using TalmeRen.FormulaEditor.Utility;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.FormulaEditor.Model
{
    /// <summary>
    /// 下标
    /// </summary>
    public class SubModel : BaseModel
    {
        public SubModel()
            : this(new BaseTopInsertModel(), new BaseBottomInsertModel())
        { }

        public SubModel(BaseModel child1, BaseModel child2)
        {
            child1.Father = this;
            child2.Father = this;
            Contents.Add(child1);
            Contents.Add(child2);
        }

        /// <summary>
        /// Caret anchors are the ICaretAnchor children in Contents order.
        /// </summary>
        public override List<ISymbol> GetCaretAnchors()
        {
            return Contents.Where(c => c is ICaretAnchor).ToList();
        }
    }
}
