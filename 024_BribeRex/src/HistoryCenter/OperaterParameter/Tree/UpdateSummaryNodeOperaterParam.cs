/*
 * Records a reset of summary nodes by storing the affected summary list before and after as JSON,
 * one list per attribute string.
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
    /// 更新概要节点
    /// </summary>
    public class UpdateSummaryNodeOperaterParam : OperaterParamBase
    {
        public List<SWSummaryNode> LstOldBeAffectedSummary { get; set; }
        public List<SWSummaryNode> LstNewBeAffectedSummary { get; set; }

        public UpdateSummaryNodeOperaterParam()
        {
            this.Action = SWOperationAction.ResetSummaryNode;
        }

        /// <summary>
        /// Always counts as a change, so the entry is kept even when both lists serialize
        /// identically.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }
        public override void ConvertToHistoryInfo()
        {
            // Each attribute holds only the JSON list, with no SP-joined fields.
            this.OldAttribute = this.LstOldBeAffectedSummary.ToJson();

            this.NewAttribute = this.LstNewBeAffectedSummary.ToJson();
        }
        public override void Parse()
        {
            try
            {
                // Parse still runs SplitArray and deserializes only the first piece of each side.
                string[] OldList = OldAttribute.SplitArray();
                this.LstOldBeAffectedSummary = OldList[0].ToObject<List<SWSummaryNode>>();

                string[] NewList = NewAttribute.SplitArray();
                this.LstNewBeAffectedSummary = NewList[0].ToObject<List<SWSummaryNode>>();
            }
            catch (Exception ex)
            {
                // Failures show the full exception text in an error box instead of throwing.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
    }
}
