/*
 * Replays removing a media entry from a tree node at a recorded index. Redo removes the entry at
 * that index. Undo inserts the stored media object back at the same index, so the node's media
 * order is restored.
 */
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class NodeMediaRemoveOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeMediaRemoveOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                // Removal here goes by index, while the create operator's Undo removes by media
                // ID.
                item?.TreeBase.RemoveMediaItem(param.NodeID, param.Direction, param.Index);
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeMediaRemoveOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                item?.TreeBase.AddMediaItem(param.NodeID, param.Direction, param.Index, param.SwMedia);
            }
        }
    }
}
