/*
 * Records a change in a map node's position among its siblings, along with the summary nodes the
 * change affects before and after. Each side holds the node ID, direction, index and a JSON list
 * of affected summaries, joined by SP in that order. Parse reads them back by the same positions.
 */
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class NodeIndexChangedOperaterParam : OperaterParamBase
    {
        public Guid NodeID { get; set; }
        public SWDirection Direction;
        public int OldIndex { get; set; }
        public int NewIndex { get; set; }

        public List<SWSummaryNode> LstOldBeAffectedSummary { get; set; }
        public List<SWSummaryNode> LstNewBeAffectedSummary { get; set; }

        public NodeIndexChangedOperaterParam()
        {
            this.Action = SWOperationAction.IndexChangedMapNode;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        /// <summary>
        /// An index such as 2 is concatenated as its decimal text "2" and read back with ToInt32,
        /// and the summary list goes last as JSON.
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = this.NodeID.ToString()
                + SP + this.Direction.ToString()
                + SP + OldIndex + SP + this.LstOldBeAffectedSummary.ToJson();

            this.NewAttribute = this.NodeID.ToString()
                + SP + this.Direction.ToString()
                + SP + NewIndex + SP + this.LstNewBeAffectedSummary.ToJson();
        }

        public override void Parse()
        {
            try
            {
                string[] OldList = OldAttribute.SplitArray();
                this.NodeID = Guid.Parse(OldList[0]);
                this.Direction = OldList[1].StringToEnum<SWDirection>();
                this.OldIndex = OldList[2].ToInt32();
                this.LstOldBeAffectedSummary = OldList[3].ToObject<List<SWSummaryNode>>();

                string[] NewList = NewAttribute.SplitArray();
                // The new side repeats the ID and direction, so these values overwrite what the
                // old side gave.
                this.NodeID = Guid.Parse(NewList[0]);
                this.Direction = NewList[1].StringToEnum<SWDirection>();
                this.NewIndex = NewList[2].ToInt32();
                this.LstNewBeAffectedSummary = NewList[3].ToObject<List<SWSummaryNode>>();
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box and not thrown to the caller, which leaves
                // later fields unchanged.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
