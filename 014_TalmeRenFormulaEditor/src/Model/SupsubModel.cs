/*
 * A three-slot node whose Contents hold base, sub child and sup child in that order, all with this
 * node as Father.
 */
using TalmeRen.FormulaEditor.Interface;
using TalmeRen.FormulaEditor.Utility;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.FormulaEditor.Model
{
    public class SupsubModel : BaseModel
    {
        /// <summary>
        /// By default the sub slot gets a BaseTopInsertModel and the sup slot a
        /// BaseBottomInsertModel.
        /// </summary>
        public SupsubModel()
            : this(new InsertModel(), new BaseTopInsertModel(), new BaseBottomInsertModel())
        { }

        public SupsubModel(BaseModel baseitem, BaseModel subChild, BaseModel supChild)
        {
            baseitem.Father = this;
            subChild.Father = this;
            supChild.Father = this;
            Contents.Add(baseitem);
            Contents.Add(subChild);
            Contents.Add(supChild);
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
