/*
 * A one-slot formula node whose single child has this node as Father.
 */
using TalmeRen.FormulaEditor.Interface;
using TalmeRen.FormulaEditor.Utility;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.FormulaEditor.Model
{
    public class SqrtModel : BaseModel
    {
        public SqrtModel()
            : this(new List<BaseModel>())
        { }

        /// <summary>
        /// The given node itself becomes the slot.
        /// </summary>
        public SqrtModel(BaseModel content)
        {
            content.Father = this;
            Contents.Add(content);
        }

        /// <summary>
        /// Wraps the list in a new InsertModel that becomes the slot; the default constructor
        /// passes an empty list.
        /// </summary>
        public SqrtModel(List<BaseModel> contents)
        {
            var insert = new InsertModel(contents) { Father = this };
            Contents.Add(insert);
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
