/*
 * Changes the text of a summary in a tree diagram on Redo and Undo. Both parse the record, look up
 * the tree item by ID and set the summary named by SummaryID to the new or old content.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Tree;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class UpdateSummaryContentOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            UpdateSummaryContentOperaterParam param = record as UpdateSummaryContentOperaterParam;

            param.Parse();
            // The whole step is skipped when NewAttribute is empty, and the null-conditional call
            // turns a missing canvas item into a no-op. A found item of another type still makes
            // the cast throw.
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                TreeBaseItem node = (TreeBaseItem)ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                node?.TreeBase.UpdateSummaryContent(param.SummaryID, param.NewContent);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            UpdateSummaryContentOperaterParam param = record as UpdateSummaryContentOperaterParam;

            param.Parse();
            // Same gate as Redo; OldContent is then written to the same summary.
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                TreeBaseItem node = (TreeBaseItem)ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                node?.TreeBase.UpdateSummaryContent(param.SummaryID, param.OldContent);
            }
        }
    }
}
