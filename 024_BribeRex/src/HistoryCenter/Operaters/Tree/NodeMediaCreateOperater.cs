/*
 * Replays adding one or more media entries to a tree node. Redo adds every media object in the
 * recorded list, and Undo removes each one by its ID, so one list drives both directions.
 */
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Elements.Media;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class NodeMediaCreateOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeMediaCreateOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                // The item is cast with as inside the loop, so a missing or non-tree item makes
                // every iteration a no-op.
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                // Each entry is added with index -1, in list order.
                foreach (var swMedia in param.LstSwMedia)
                {
                    (item as TreeBaseItem)?.TreeBase.AddMediaItem(param.NodeID, param.Direction, -1, swMedia);
                }
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeMediaCreateOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                // Undo removes each entry by its media ID, not by position, so it works wherever
                // the entry now sits.
                foreach (var swMedia in param.LstSwMedia)
                {
                    (item as TreeBaseItem)?.TreeBase.RemoveMediaItem(param.NodeID, param.Direction, swMedia.ID);
                }
            }
        }
    }
}
