/*
 * Captures a move of map tree nodes: the moved nodes, their summary nodes and the summaries the
 * move affects, before and after, plus where the nodes land. ConvertToHistoryInfo writes the lists
 * as JSON joined by SP. Parse splits and deserializes them by position, so both methods must keep
 * the same order.
 */
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    /// <summary>
    /// 导图视图 移动节点参数
    /// </summary>
    public class MoveMapNodeOperaterParam : OperaterParamBase
    {
        public List<SWMapTreeNode> lstOldNode { get; set; }
        public List<SWMapTreeNode> lstNewNode { get; set; }

        public List<SWSummaryNode> LstOldSummary { get; set; }
        public List<SWSummaryNode> LstNewSummary { get; set; }

        public List<SWSummaryNode> LstOldBeAffectedSummary { get; set; }
        public List<SWSummaryNode> LstNewBeAffectedSummary { get; set; }

        public Guid ParentNodeID { get; set; }
        public SWDirection NodeDirection { get; set; }
        public SWDirection ExpandDirection { get; set; }

        public MoveMapNodeOperaterParam()
        {
            this.Action = SWOperationAction.MoveMapNode;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }
        /// <summary>
        /// The old side has three pieces: the node, summary and affected-summary lists. The new
        /// side adds three more, the parent ID, the node direction and the expand direction, for
        /// six in all.
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = this.lstOldNode.ToJson() +
                 SP + this.LstOldSummary.ToJson() +
                 SP + this.LstOldBeAffectedSummary.ToJson();

            this.NewAttribute = this.lstNewNode.ToJson() +
                 SP + this.LstNewSummary.ToJson() +
                 SP + this.LstNewBeAffectedSummary.ToJson() +
                 SP + this.ParentNodeID + SP + this.NodeDirection.ToString() + SP + this.ExpandDirection.ToString();
        }

        public override void Parse()
        {
            try
            {
                string[] OldList = OldAttribute.SplitArray();
                this.lstOldNode = OldList[0].ToObject<List<SWMapTreeNode>>();
                this.LstOldSummary = OldList[1].ToObject<List<SWSummaryNode>>();
                this.LstOldBeAffectedSummary = OldList[2].ToObject<List<SWSummaryNode>>();

                string[] NewList = NewAttribute.SplitArray();
                this.lstNewNode = NewList[0].ToObject<List<SWMapTreeNode>>();
                this.LstNewSummary = NewList[1].ToObject<List<SWSummaryNode>>();
                this.LstNewBeAffectedSummary = NewList[2].ToObject<List<SWSummaryNode>>();

                // Target placement exists only on the new side, at positions 3 to 5, and OldList
                // has no such entries.
                this.ParentNodeID = Guid.Parse(NewList[3]);
                this.NodeDirection = NewList[4].StringToEnum<SWDirection>();
                this.ExpandDirection = NewList[5].StringToEnum<SWDirection>();
            }
            catch (Exception ex)
            {
                // Shows the full exception text, stack trace included, rather than only the
                // message.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
    }
}
