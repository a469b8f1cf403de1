/*
 * A two-slot node holding a BaseTopInsertModel then a BaseBottomInsertModel by default, both with
 * this node as Father.
 */
using TalmeRen.FormulaEditor.Interface;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.FormulaEditor.Model
{
    public class SupModel : BaseModel
    {
        public SupModel()
            : this(new BaseTopInsertModel(), new BaseBottomInsertModel())
        { }

        public SupModel(BaseModel child1, BaseModel child2)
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
