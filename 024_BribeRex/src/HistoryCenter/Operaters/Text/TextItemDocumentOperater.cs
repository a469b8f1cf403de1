/*
 * Restores or reapplies a rich text item's document, size and vertical content alignment from one
 * record. Both directions parse the record and find the item by ID. They then set the text, write
 * width and height on its element, and change alignment only when the record shows it changed.
 * After that, in the SoftPen startup mode, the designer view model refreshes its text option
 * values, whether or not the item was found.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter.Text;

namespace BribeRex.HistoryCenter.Operaters.Text
{
    public class TextItemDocumentOperater : OperaterBase
    {
        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            TextItemDocumentOperaterParam opr = record as TextItemDocumentOperaterParam;
            if (opr != null)
            {
                opr.Parse();
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(opr.ID);
                if (item is RichTextItem rti)
                {
                    rti.SetText(opr.OldDocument);
                    // Size is written after SetText, so the recorded width and height take
                    // priority over any size that SetText may set.
                    item.SwElement.DblWidth = opr.OldWidth;
                    item.SwElement.DblHeight = opr.OldHeight;
                    // Alignment is set only when old and new differ, so a record that did not
                    // touch it leaves it as it is.
                    if (opr.OldVerticalContentAlign != opr.NewVerticalContentAlign)
                    {
                        rti.SetContentVerticalAlignmentByHistory(opr.OldVerticalContentAlign);
                    }
                }
            }

            //handle text font option maybe change############
            if (StartupManager.Instance.Mode == TalmeRen.Enumerates.AppStartupMode.SoftPen)
            {
                // This runs even when the record or item was missing, because it sits outside the
                // null checks.
                SetFontFormatOptionValues();
            }
        }

        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            TextItemDocumentOperaterParam opr = record as TextItemDocumentOperaterParam;
            if (opr != null)
            {
                opr.Parse();
                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(opr.ID);
                if (item is RichTextItem rti)
                {
                    rti.SetText(opr.NewDocument);
                    item.SwElement.DblWidth = opr.NewWidth;
                    item.SwElement.DblHeight = opr.NewHeight;
                    // Redo uses the same comparison as Undo and applies NewVerticalContentAlign
                    // when the values differ.
                    if (opr.OldVerticalContentAlign != opr.NewVerticalContentAlign)
                    {
                        rti.SetContentVerticalAlignmentByHistory(opr.NewVerticalContentAlign);
                    }
                }
            }

            if (StartupManager.Instance.Mode == TalmeRen.Enumerates.AppStartupMode.SoftPen)
            {
                SetFontFormatOptionValues();
            }
        }

        private void SetFontFormatOptionValues()
        {
            ServiceRegistry.DesignerVM.UpdateTextOptionValue();
        }
    }
}
