/*
 * Replays a text edit on a node remark item, which is looked up on the canvas directly rather than
 * through a tree. SetRemark receives the title flag with the text, width and height, so the
 * remark's size is restored together with its text.
 */
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Tree
{
    public class NodeRemarkTextChangedOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeRemarkTextChangedOperaterParam;
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as NodeRemarkItem;
                // IsTitle is the same in both directions; only the text and the size change.
                item?.SetRemark(param.IsTitle, param.NewText, param.NewWidth, param.NewHeight);
            }
        }

        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = record as OperaterParameter.Tree.NodeRemarkTextChangedOperaterParam;
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as NodeRemarkItem;
                item?.SetRemark(param.IsTitle, param.OldText, param.OldWidth, param.OldHeight);
            }
        }
    }
}
