/*
 * Swaps the content document of one node in a tree item between its recorded old and new versions.
 * After parsing, the node is addressed by its ID and direction, and SetNodeContent receives the
 * new document on Redo and the old one on Undo.
 */
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public  class MapTreeDocumentOperater:OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.MapTreeDocumentOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                // Content is set through the TreeBaseItem itself, not through its TreeBase as the
                // expand and style operators do.
                item?.SetNodeContent(param.NodeID, param.Direction, param.NewDocument);
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.MapTreeDocumentOperaterParam;
            //支持老版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                item?.SetNodeContent(param.NodeID,param.Direction, param.OldDocument);
            }
        }
    }
}
