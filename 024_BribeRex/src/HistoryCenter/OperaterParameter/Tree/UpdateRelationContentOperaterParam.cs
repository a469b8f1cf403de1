/*
 * Records an edit to a relation node's text content. Each side is the relation ID followed by SP
 * and the content, once for the old text and once for the new.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class UpdateRelationContentOperaterParam : OperaterParamBase
    {
        public Guid RelationID { get; set; }
        public string OldContent { get; set; }
        public string NewContent { get; set; }

        public UpdateRelationContentOperaterParam()
        {
            this.Action = SWOperationAction.UpdateRelationContent;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }
        public override void ConvertToHistoryInfo()
        {
            // The content is appended after the ID as the second piece and read back at position
            // 1.
            this.OldAttribute = this.RelationID.ToString() + SP + this.OldContent;

            this.NewAttribute = this.RelationID.ToString() + SP + this.NewContent;
        }
        public override void Parse()
        {
            try
            {
                string[] OldList = OldAttribute.SplitArray();
                this.RelationID = Guid.Parse(OldList[0]);
                this.OldContent = OldList[1];

                string[] NewList = NewAttribute.SplitArray();
                // The relation ID from the new side replaces the value read from the old side.
                this.RelationID = Guid.Parse(NewList[0]);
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
