/*
 * Undoes and redoes an indent change on a rich text item by restoring a whole document snapshot
 * together with the item's width and height. Redo and Undo parse the record and, when the matching
 * attribute text is set, hand that side's document XML and size to SetDocIndent.
 */
using System;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Text;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters.Text
{
    public class DocIndentOperater : OperaterBase
    {
        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            // Undo and Redo have no try block, so exceptions from the cast or from Parse propagate
            // to the caller.
            DocIndentOprParam param = (record as DocIndentOprParam);
            param.Parse();
            if (!string.IsNullOrEmpty(param.OldAttribute))
            {
                this.SetDocIndent(param.ID, param.OldDocument, param.OldWidth, param.OldHeight);
            }
        }

        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            DocIndentOprParam param = (record as DocIndentOprParam);
            param.Parse();
            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                this.SetDocIndent(param.ID, param.NewDocument, param.NewWidth, param.NewHeight);
            }
        }

        /// <summary>
        /// Replaces the text from the XML, then sets the width and height on the element and moves
        /// focus back to the item. An ID that does not resolve to a RichTextItem does nothing, and
        /// exceptions from these steps are shown in an error box.
        /// </summary>
        private void SetDocIndent(Guid id, string strDocXml, double width, double height)
        {
            var textItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id) as RichTextItem;
            if (textItem == null)
            {
                return;
            }
            try
            {
                textItem.SetText(strDocXml);
                textItem.SwElement.DblWidth = width;
                textItem.SwElement.DblHeight = height;
                textItem.MoveCustomFocus();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
    }
}
