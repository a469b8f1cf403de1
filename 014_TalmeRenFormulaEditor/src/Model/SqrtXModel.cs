/*
 * A two-slot formula node holding a BaseTopInsertModel then a BaseBottomInsertModel by default,
 * both with this node as Father.
 */
using TalmeRen.FormulaEditor.Interface;
using TalmeRen.FormulaEditor.Utility;
using System.Collections.Generic;
using System.Linq;
namespace TalmeRen.FormulaEditor.Model
{
    public class SqrtXModel : BaseModel
    {
        public SqrtXModel()
            : this(new BaseTopInsertModel(), new BaseBottomInsertModel())
        { }

        public SqrtXModel(BaseModel child1, BaseModel child2)
        {
            child1.Father = this;
            child2.Father = this;
            Contents.Add(child1);
            Contents.Add(child2);
        }

        /// <summary>
        /// With exactly two anchors the order is swapped, so for the default children the
        /// BaseBottomInsertModel comes first. Any other count is returned unchanged.
        /// </summary>
        public override List<ISymbol> GetCaretAnchors()
        {
            var anchors = Contents.Where(c => c is ICaretAnchor).ToList();
            if (anchors.Count == 2)
            {
                return new List<ISymbol>() { anchors[1], anchors[0] };
            }
            return anchors;
        }
    }
}
