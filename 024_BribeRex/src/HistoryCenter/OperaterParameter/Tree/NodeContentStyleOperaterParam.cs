/*
 * Records a fill and stroke color change on one map node, identified by its ID and direction. Each
 * side is a string of four SP-joined fields that Parse splits back by position.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class NodeContentStyleOperaterParam : OperaterParamBase
    {
        public Guid NodeID;
        public SWDirection Direction;

        public string OldFillColor;
        public string OldStrokeColor;

        public string NewFillColor;
        public string NewStrokeColor;

        public NodeContentStyleOperaterParam()
        {
            this.Action = SWOperationAction.MapNodeContentStyle;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        /// <summary>
        /// Both sides share the node ID and direction and differ only in the two color texts. For
        /// example, the old side is ID, direction, old fill, old stroke.
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = this.NodeID.ToString() + SP + this.Direction.ToString() + SP + this.OldFillColor + SP + this.OldStrokeColor;
            this.NewAttribute = this.NodeID.ToString() + SP + this.Direction.ToString() + SP + this.NewFillColor + SP + this.NewStrokeColor;
        }

        public override void Parse()
        {
            try
            {
                string[] OldList = OldAttribute.SplitArray();
                this.NodeID = Guid.Parse(OldList[0]);
                this.Direction = OldList[1].StringToEnum<SWDirection>();
                this.OldFillColor = OldList[2];
                this.OldStrokeColor = OldList[3];

                string[] NewList = NewAttribute.SplitArray();
                // ID and direction are parsed again from the new side and overwrite the values
                // just read from the old one.
                this.NodeID = Guid.Parse(NewList[0]);
                this.Direction = NewList[1].StringToEnum<SWDirection>();
                this.NewFillColor = NewList[2];
                this.NewStrokeColor = NewList[3];
            }
            catch (Exception ex)
            {
                // On failure an error box appears, and later fields keep their previous values.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
