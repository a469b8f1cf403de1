/*
 * Records adding summary nodes, keeping old and new copies of the summary list and of the summary
 * nodes it affects. Each side is stored as two JSON lists joined with SP, summaries first, and
 * Parse deserializes them back in that order.
 */
using System;
using System.Collections.Generic;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements.NodeTree;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class AddSummaryNodeOperaterParam : OperaterParamBase
    {
        public List<SWSummaryNode> LstOldSummary { get; set; }
        public List<SWSummaryNode> LstNewSummary { get; set; }
        public List<SWSummaryNode> LstOldBeAffectedSummary { get; set; }
        public List<SWSummaryNode> LstNewBeAffectedSummary { get; set; }

        public AddSummaryNodeOperaterParam()
        {
            Action = SWOperationAction.AddSummaryNode;
        }

        public override bool CheckHasChanged()
        {
            // Returns true unconditionally, so every instance counts as a change.
            return true;
        }
        
        public override void ConvertToHistoryInfo()
        {
            OldAttribute = LstOldSummary.ToJson() + SP + LstOldBeAffectedSummary.ToJson() ;
            NewAttribute = LstNewSummary.ToJson() + SP + LstNewBeAffectedSummary.ToJson();
        }

        public override void Parse()
        {
            try
            {
                // Index 0 is the summary list and index 1 the affected list. Both are
                // List<SWSummaryNode>, so swapping the order here or in ConvertToHistoryInfo would
                // fill the wrong property with no type error.
                string[] arrOld = OldAttribute.SplitArray();
                LstOldSummary = arrOld[0].ToObject<List<SWSummaryNode>>();
                LstOldBeAffectedSummary = arrOld[1].ToObject<List<SWSummaryNode>>();

                string[] arrNew = NewAttribute.SplitArray();
                LstNewSummary = arrNew[0].ToObject<List<SWSummaryNode>>();
                LstNewBeAffectedSummary = arrNew[1].ToObject<List<SWSummaryNode>>();
            }
            catch (Exception ex)
            {
                // Shows the full exception text, then swallows the exception.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
    }
}
