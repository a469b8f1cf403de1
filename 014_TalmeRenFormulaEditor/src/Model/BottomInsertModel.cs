/*
 * A two-slot formula node that holds a BaseTopInsertModel and a BaseBottomInsertModel by default,
 * each with this node as Father.
 */
using TalmeRen.FormulaEditor.Interface;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.FormulaEditor.Model
{
    /// <summary>
    /// 支持（累加符）下方添加公式
    /// </summary>
    public class BottomInsertModel : BaseModel
    {
        public BottomInsertModel()
            : this(new BaseTopInsertModel(), new BaseBottomInsertModel())
        { }

        public BottomInsertModel(BaseModel child1, BaseModel child2)
        {
            child1.Father = this;
            child2.Father = this;
            Contents.Add(child1);
            Contents.Add(child2);
        }
        /// <summary>
        /// Returns the children that implement ICaretAnchor, in Contents order.
        /// </summary>
        public override List<ISymbol> GetCaretAnchors()
        {
            return Contents.Where(c => c is ICaretAnchor).ToList();
        }
    }
}
