/*
 * Switches a tree item's tree-wide style between its recorded old and new values for undo and
 * redo. After parsing, each direction applies the matching style through SetMapTreeStyle on the
 * item's TreeBase. Nothing happens if the item is missing or the matching attribute text is empty.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class MapTreeStyleOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.MapTreeStyleOperaterParam;
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                // The style belongs to the whole tree, so no node ID or direction is passed.
                item?.TreeBase.SetMapTreeStyle(param.NewStyle);
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.MapTreeStyleOperaterParam;
            //支持旧版本
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TreeBaseItem;
                item?.TreeBase.SetMapTreeStyle(param.OldStyle);
            }
        }
    }
}
