/*
 * Records adding or removing map nodes as one step, keeping old and new copies of four lists: tree
 * nodes, summary nodes, affected summary nodes and relations. ConvertToHistoryInfo serializes each
 * list to JSON and joins the four with SP on each side. Parse splits each side and deserializes
 * the pieces by position. The class is internal, so only its own assembly can build these records.
 */
using System;
using System.Collections.Generic;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements.NodeTree;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    internal class AddRemoveMapNodeOperaterParam : OperaterParamBase
    {
        public List<SWMapTreeNode> LstOldNode { get; set; }
        public List<SWMapTreeNode> LstNewNode { get; set; }
        public List<SWSummaryNode> LstOldSummary { get; set; }
        public List<SWSummaryNode> LstNewSummary { get; set; }
        public List<SWSummaryNode> LstOldBeAffectedSummary { get; set; }
        public List<SWSummaryNode> LstNewBeAffectedSummary { get; set; }
        public List<SWRelationNode> LstOldRelation { get; set; }
        public List<SWRelationNode> LstNewRelation { get; set; }

        public AddRemoveMapNodeOperaterParam()
        {
            Action = SWOperationAction.AddRemoveMapNode;
        }

        public override bool CheckHasChanged()
        {
            // Returns true unconditionally, so the step is recorded without comparing the lists.
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // Slot order is nodes, summaries, affected summaries, relations, and Parse reads
            // indexes 0 to 3 in that order. A new list must therefore be added to both methods at
            // the same position.
            OldAttribute = LstOldNode.ToJson() + SP + LstOldSummary.ToJson() + SP + LstOldBeAffectedSummary.ToJson() + SP + LstOldRelation.ToJson();
            NewAttribute = LstNewNode.ToJson() + SP + LstNewSummary.ToJson() + SP + LstNewBeAffectedSummary.ToJson() + SP + LstNewRelation.ToJson();
        }

        public override void Parse()
        {
            try
            {
                // If a side splits into fewer than four pieces, indexing throws. The catch then
                // shows the error, and the lists not yet reached keep their previous values.
                string[] arrOld = OldAttribute.SplitArray();
                LstOldNode = arrOld[0].ToObject<List<SWMapTreeNode>>();
                LstOldSummary = arrOld[1].ToObject<List<SWSummaryNode>>();
                LstOldBeAffectedSummary = arrOld[2].ToObject<List<SWSummaryNode>>();
                LstOldRelation = arrOld[3].ToObject<List<SWRelationNode>>();

                string[] arrNew = NewAttribute.SplitArray();
                LstNewNode = arrNew[0].ToObject<List<SWMapTreeNode>>();
                LstNewSummary = arrNew[1].ToObject<List<SWSummaryNode>>();
                LstNewBeAffectedSummary = arrNew[2].ToObject<List<SWSummaryNode>>();
                LstNewRelation = arrNew[3].ToObject<List<SWRelationNode>>();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
    }
}
