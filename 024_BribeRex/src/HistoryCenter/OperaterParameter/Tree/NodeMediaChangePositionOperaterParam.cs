/*
 * Records a media item's move to a new index within one map node. Each side joins the node ID,
 * direction, media ID and index with SP.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class NodeMediaChangePositionOperaterParam : OperaterParamBase
    {
        public Guid NodeID { get;set; }
        public SWDirection Direction;
        public Guid MediaID { get; set; }
        public int OldIndex { get; set; }
        public int NewIndex { get; set; }

        public NodeMediaChangePositionOperaterParam()
        {
            this.Action = SWOperationAction.ChangeNodeMediaPosition;
        }
        public override bool CheckHasChanged()
        {
            return true;
        }

        /// <summary>
        /// Only the last field differs between the sides. For a move from index 1 to 3, the strings
        /// end in "1" and "3".
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = this.NodeID.ToString() + SP + this.Direction.ToString()
                 + SP + this.MediaID.ToString() + SP + OldIndex;

            this.NewAttribute = this.NodeID.ToString() + SP + this.Direction.ToString()
                 + SP + this.MediaID.ToString() + SP + NewIndex;
        }

        /// <summary>
        /// Fields are read by positions 0 to 3, matching the write order, and the new side's ID,
        /// direction and media ID replace the old side's.
        /// </summary>
        public override void Parse()
        {
            try
            {
                string[] OldList = OldAttribute.SplitArray();
                this.NodeID = Guid.Parse(OldList[0]);
                this.Direction = OldList[1].StringToEnum<SWDirection>();
                this.MediaID = Guid.Parse(OldList[2]);
                this.OldIndex = OldList[3].ToInt32();

                string[] NewList = NewAttribute.SplitArray();
                this.NodeID = Guid.Parse(NewList[0]);
                this.Direction = NewList[1].StringToEnum<SWDirection>();
                this.MediaID = Guid.Parse(NewList[2]);
                this.NewIndex = NewList[3].ToInt32();

            }
            catch (Exception ex)
            {
                // A malformed string shows an error box and leaves the remaining fields as they
                // were.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
