/*
 * Records adding a parent node to the map tree: the node before and after, plus the summary nodes
 * it affects before and after. ConvertToHistoryInfo writes each side as the node's JSON, then the
 * summary list's JSON, joined with SP. Parse splits each side and deserializes the pieces in that
 * order.
 */
using System;
using System.Collections.Generic;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements.NodeTree;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class AddMapParentNodeOperaterParam : OperaterParamBase
    {
        public SWMapTreeNode OldNode { get; set; }
        public SWMapTreeNode NewNode { get; set; }

        public List<SWSummaryNode> LstOldBeAffectedSummary { get; set; }
        public List<SWSummaryNode> LstNewBeAffectedSummary { get; set; }

        public AddMapParentNodeOperaterParam()
        {
            Action = SWOperationAction.AddMapParentNode;
        }

        public override bool CheckHasChanged()
        {
            // Returns true unconditionally, so the entry is kept without comparing the nodes.
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OldNode.ToJson() + SP + LstOldBeAffectedSummary.ToJson();
            NewAttribute = NewNode.ToJson() + SP + LstNewBeAffectedSummary.ToJson();
        }

        public override void Parse()
        {
            try
            {
                // Index 0 is the node and index 1 the affected summary list, matching the order
                // written in ConvertToHistoryInfo.
                string[] arrOld = OldAttribute.SplitArray();
                OldNode = arrOld[0].ToObject<SWMapTreeNode>();
                LstOldBeAffectedSummary = arrOld[1].ToObject<List<SWSummaryNode>>();

                string[] arrNew = NewAttribute.SplitArray();
                NewNode = arrNew[0].ToObject<SWMapTreeNode>();
                LstNewBeAffectedSummary = arrNew[1].ToObject<List<SWSummaryNode>>();
            }
            catch (Exception ex)
            {
                // Shows the full exception text rather than only its message, then swallows the
                // exception.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
    }
}
