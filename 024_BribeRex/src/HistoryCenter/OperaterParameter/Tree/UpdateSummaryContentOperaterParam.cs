/*
 * Records an edit to a summary node's text content. Each side is the summary ID followed by SP and
 * the content, once for the old text and once for the new.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class UpdateSummaryContentOperaterParam : OperaterParamBase
    {
        public Guid SummaryID { get; set; }
        public string OldContent { get; set; }
        public string NewContent { get; set; }

        public UpdateSummaryContentOperaterParam()
        {
            this.Action = SWOperationAction.UpdateSummaryContent;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }
        public override void ConvertToHistoryInfo()
        {
            // The content is appended after the ID as the second piece and read back at position
            // 1.
            this.OldAttribute = this.SummaryID.ToString() + SP + this.OldContent;

            this.NewAttribute = this.SummaryID.ToString() + SP + this.NewContent;
        }
        public override void Parse()
        {
            try
            {
                string[] OldList = OldAttribute.SplitArray();
                this.SummaryID = Guid.Parse(OldList[0]);
                this.OldContent = OldList[1];

                string[] NewList = NewAttribute.SplitArray();
                // The summary ID from the new side replaces the value read from the old side.
                this.SummaryID = Guid.Parse(NewList[0]);
                this.NewContent = NewList[1];
            }
            catch (Exception ex)
            {
                // The error box receives the whole exception text, stack trace included.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
    }
}
