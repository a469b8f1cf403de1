/*
 * Replays renaming a media entry on a tree node. The entry is found by node ID, direction and
 * media ID. SetMediaName receives the new name on Redo and the old name on Undo; a missing item or
 * empty attribute text leaves the name unchanged.
 */
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class NodeMediaRenameOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeMediaRenameOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                item?.TreeBase.SetMediaName(param.NodeID, param.Direction, param.MediaID, param.NewName);
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeMediaRenameOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                item?.TreeBase.SetMediaName(param.NodeID, param.Direction, param.MediaID, param.OldName);
            }
        }
    }
}
