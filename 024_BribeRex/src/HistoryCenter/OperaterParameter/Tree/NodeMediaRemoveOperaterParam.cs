/*
 * Records one media item removed from a map node, keeping the node ID, direction, the item's index
 * and the item itself as JSON so it can be rebuilt.
 */
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class NodeMediaRemoveOperaterParam : OperaterParamBase
    {
        public Guid NodeID { get; set; }
        public SWDirection Direction;
        public int Index { get; set; }
        public SWMedia SwMedia { get; set; }

        public NodeMediaRemoveOperaterParam()
        {
            this.Action = SWOperationAction.RemoveNodeMedia;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        /// <summary>
        /// Mirror of media creation: the media JSON sits only on the old side, and the new side
        /// stops at the index followed by an empty trailing piece.
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = this.NodeID.ToString() + SP + this.Direction.ToString()
                 + SP + this.Index.ToString() + SP + this.SwMedia.ToJson();

            this.NewAttribute = this.NodeID.ToString() + SP + this.Direction.ToString()
                 + SP + this.Index.ToString() + SP;
        }

        public override void Parse()
        {
            try
            {
                string[] OldList = OldAttribute.SplitArray();
                this.NodeID = Guid.Parse(OldList[0]);
                this.Direction = OldList[1].StringToEnum<SWDirection>();
                this.Index = OldList[2].ToInt32();
                // SwMedia is restored only from the old side, and position 3 of the new side is
                // not read.
                this.SwMedia = OldList[3].ToObject<SWMedia>();

                string[] NewList = NewAttribute.SplitArray();
                this.NodeID = Guid.Parse(NewList[0]);
                this.Direction = NewList[1].StringToEnum<SWDirection>();
                this.Index =NewList[2].ToInt32();
            }
            catch (Exception ex)
            {
                // Failures show an error box and do not propagate to the caller.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
