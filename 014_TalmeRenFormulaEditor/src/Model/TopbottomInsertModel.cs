/*
 * A three-slot node whose Contents hold the op, upper and lower children in that order, all with
 * this node as Father.
 */
using TalmeRen.FormulaEditor.Interface;
using TalmeRen.FormulaEditor.Utility;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.FormulaEditor.Model
{
    /// <summary>
    /// 支持（累加符）上下添加公式
    /// </summary>
    public class TopbottomInsertModel : BaseModel
    {
        /// <summary>
        /// By default the op slot is an InsertModel, with a BaseTopInsertModel above and a
        /// BaseBottomInsertModel below.
        /// </summary>
        public TopbottomInsertModel()
            : this(new InsertModel(), new BaseTopInsertModel(), new BaseBottomInsertModel())
        { }

        public TopbottomInsertModel(BaseModel op, BaseModel upChild, BaseModel dnChild)
        {
            op.Father = this;
            upChild.Father = this;
            dnChild.Father = this;
            Contents.Add(op);
            Contents.Add(upChild);
            Contents.Add(dnChild);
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
