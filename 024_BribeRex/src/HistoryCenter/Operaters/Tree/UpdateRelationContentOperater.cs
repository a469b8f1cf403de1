/*
 * Replays a change to the content of a relation in a tree item, which is addressed by relation ID
 * rather than node ID. After parsing, Redo applies the new content and Undo the old content
 * through UpdateRelationContent on the item's TreeBase.
 */
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public  class UpdateRelationContentOperater:OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.UpdateRelationContentOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                // The direct cast throws on a non-tree item, but a missing item gives null, and
                // the null-conditional call then skips the update.
                var item = (TreeBaseItem)ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                item?.TreeBase.UpdateRelationContent(param.RelationID, param.NewContent);
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.UpdateRelationContentOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                var item = (TreeBaseItem)ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                item?.TreeBase.UpdateRelationContent(param.RelationID, param.OldContent);
            }
        }
    }
}
