/*
 * Records media added to a map node. The node is named by ID and direction, and the added media
 * list is kept as JSON only on the new side.
 */
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class NodeMediaCreateOperaterParam : OperaterParamBase
    {
        public Guid NodeID { get; set; }
        public SWDirection Direction;
        public List<SWMedia> LstSwMedia { get; set; }

        public NodeMediaCreateOperaterParam()
        {
            this.Action = SWOperationAction.CreateNodeMedia;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // The old side ends in a bare SP with nothing after it, since before creation there is
            // no media to store.
            this.OldAttribute = this.NodeID.ToString() + SP + this.Direction.ToString() + SP;

            this.NewAttribute = this.NodeID.ToString() + SP + this.Direction.ToString()
                 + SP + LstSwMedia.ToJson();
        }

        public override void Parse()
        {
            try
            {
                // Only the first two old fields are read, so the trailing empty piece is ignored.
                string[] OldList = OldAttribute.SplitArray();
                this.NodeID = Guid.Parse(OldList[0]);
                this.Direction = OldList[1].StringToEnum<SWDirection>();

                string[] NewList = NewAttribute.SplitArray();
                this.NodeID = Guid.Parse(NewList[0]);
                this.Direction = NewList[1].StringToEnum<SWDirection>();
                // The media list comes only from the new side, at position 2.
                this.LstSwMedia = NewList[2].ToObject<List<SWMedia>>();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
