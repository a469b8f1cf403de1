/*
 * Records a change to a node remark, covering its text, width and height, with an IsTitle flag.
 * Each side joins the flag, text, width and height with SP, and Parse reads them back by position.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class NodeRemarkTextChangedOperaterParam : OperaterParamBase
    {
        public bool IsTitle { get; set; }
        public string OldText { get; set; }
        public string NewText { get; set; }

        public double OldWidth { get; set; }
        public double NewWidth { get; set; }
        public double OldHeight { get; set; }
        public double NewHeight { get; set; }

        public NodeRemarkTextChangedOperaterParam()
        {
            this.Action = SWOperationAction.RemarkChanged;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }
        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = this.IsTitle.ToString()
                + SP + this.OldText
                + SP + this.OldWidth
                + SP + this.OldHeight;

            this.NewAttribute = this.IsTitle.ToString()
                + SP + this.NewText
                + SP + this.NewWidth
                + SP + this.NewHeight;
        }
        public override void Parse()
        {
            try
            {
                string[] OldList = OldAttribute.SplitArray();
                this.IsTitle = OldList[0].ToBool();
                this.OldText = OldList[1];
                this.OldWidth = OldList[2].ToDouble();
                this.OldHeight = OldList[3].ToDouble();

                string[] NewList = NewAttribute.SplitArray();
                // IsTitle is stored on both sides, and the value from the new side, parsed later,
                // is the one kept.
                this.IsTitle = NewList[0].ToBool();
                this.NewText = NewList[1];
                this.NewWidth = NewList[2].ToDouble();
                this.NewHeight = NewList[3].ToDouble();
            }
            catch (Exception ex)
            {
                // Failures are shown in an error box, and fields not yet reached keep their
                // previous values.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
