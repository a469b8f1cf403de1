/*
 * Undoes and redoes a change to the vertical alignment of a rich text item's content. Both
 * directions accept only a ContentVerticalAlignOperaterParam and return quietly for any other
 * record. They parse it and apply the old or new alignment when that side's attribute text is set.
 * ExecuteHistoryOpr finds the item by ID, skips anything that is not a RichTextItem, and shows any
 * error from applying the alignment in a message box.
 */
using System;
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Text;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters.Text
{
    public class ContentVerticalAlignOperater : OperaterBase
    {
        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(BribeRex.HistoryCenter.OperaterParameter.OperaterParamBase record)
        {
            var param = (record as ContentVerticalAlignOperaterParam);
            if (param != null)
            {
                param.Parse();
                if (!string.IsNullOrEmpty(param.OldAttribute))
                {
                    ExecuteHistoryOpr(param.ID, param.OldContentVerticalAlignment);
                }

            }
        }

        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(BribeRex.HistoryCenter.OperaterParameter.OperaterParamBase record)
        {
            var param = (record as ContentVerticalAlignOperaterParam);

            if (param == null)
            {
                return;
            }

            param.Parse();

            if (!string.IsNullOrEmpty(param.NewAttribute))
            {
                ExecuteHistoryOpr(param.ID, param.NewContentVerticalAlignment);
            }
        }

        private void ExecuteHistoryOpr(Guid id, VerticalAlignment verticalAlignment)
        {
            // The as cast gives null both for an unknown ID and for an item that is not rich text,
            // and either case ends the operation without a message.
            var textItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id) as RichTextItem;
            if (textItem == null)
            {
                return;
            }
            try
            {
                textItem.SetContentVerticalAlignment(verticalAlignment);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
    }
}
