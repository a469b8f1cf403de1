/*
 * Records a rename of one media item in a map node. On each side, the node ID, direction, media ID
 * and name are joined by SP and read back by position.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class NodeMediaRenameOperaterParam : OperaterParamBase
    {
        public Guid NodeID { get; set; }
        public SWDirection Direction;
        public Guid MediaID { get; set; }
        public string OldName { get; set; }
        public string NewName { get; set; }

        public NodeMediaRenameOperaterParam()
        {
            this.Action = SWOperationAction.RenameNodeMedia;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }
        public override void ConvertToHistoryInfo()
        {
            // Both strings differ only in the final name field, so a rename from "a" to "b"
            // changes the last piece alone.
            this.OldAttribute = this.NodeID.ToString() + SP + this.Direction.ToString() + SP + this.MediaID.ToString() + SP + this.OldName;

            this.NewAttribute = this.NodeID.ToString() + SP + this.Direction.ToString() + SP + this.MediaID.ToString() + SP + this.NewName;
        }
        public override void Parse()
        {
            try
            {
                string[] OldList = OldAttribute.SplitArray();
                this.NodeID = Guid.Parse(OldList[0]);
                this.Direction = OldList[1].StringToEnum<SWDirection>();
                this.MediaID = Guid.Parse(OldList[2]);
                this.OldName = OldList[3];

                string[] NewList = NewAttribute.SplitArray();
                // The new side's ID, direction and media ID overwrite those just read from the old
                // side.
                this.NodeID = Guid.Parse(NewList[0]);
                this.Direction = NewList[1].StringToEnum<SWDirection>();
                this.MediaID = Guid.Parse(NewList[2]);
                this.NewName = NewList[3];
            }
            catch (Exception ex)
            {
                // An error box is shown on failure instead of throwing, and fields after the
                // failing one keep their earlier values.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
