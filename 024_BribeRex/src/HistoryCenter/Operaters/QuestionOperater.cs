/*
 * Restores a question item from JSON snapshots. Redo deserializes the record's NewAttribute, and
 * Undo its OldAttribute, into an SWQuestion with JsonHelper, then passes it to the QuestionItem's
 * RecoveryByElement. The record is not parsed first; the attributes are read as stored. Records of
 * another type and IDs not on the current canvas are skipped.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters
{
    public class QuestionOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            if (record is QuestionOperaterParam param)
            {
                // The whole question state comes from the JSON snapshot, so the item is rebuilt
                // from it rather than patched field by field.
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                if (item != null)
                {
                    var newAttribute = JsonHelper.ToObject<SWQuestion>(param.NewAttribute);
                    (item as QuestionItem).RecoveryByElement(newAttribute);
                }
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            if (record is QuestionOperaterParam param)
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                if (item != null)
                {
                    // Undo reads OldAttribute, the snapshot from before the step.
                    var oldAttribute = JsonHelper.ToObject<SWQuestion>(param.OldAttribute);
                    (item as QuestionItem).RecoveryByElement(oldAttribute);
                }
            }
        }
    }
}
