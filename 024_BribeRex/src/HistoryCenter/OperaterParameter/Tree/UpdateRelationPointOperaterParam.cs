/*
 * Records an update to a relation node's connection points by storing the old and new
 * SWRelationNodeUpdateInfo objects as whole JSON strings.
 */
using TalmeRen.Entity.Node;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    /// <summary>
    /// 关系节点连接点更新
    /// </summary>
    public class UpdateRelationPointOperaterParam : OperaterParamBase
    {
        public SWRelationNodeUpdateInfo OldInfo { get; set; }
        public SWRelationNodeUpdateInfo NewInfo { get; set; }

        public UpdateRelationPointOperaterParam()
        {
            this.Action = SWOperationAction.UpdateRelationPoint;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }
        public override void ConvertToHistoryInfo()
        {
            // There is no SP joining here. Each attribute is a single JSON document, so Parse
            // deserializes it directly without splitting.
            this.OldAttribute = this.OldInfo.ToJson();

            this.NewAttribute = this.NewInfo.ToJson();
        }
        public override void Parse()
        {
            try
            {
                this.OldInfo = OldAttribute.ToObject<SWRelationNodeUpdateInfo>();
                this.NewInfo = NewAttribute.ToObject<SWRelationNodeUpdateInfo>();
            }
            catch (Exception ex)
            {
                // Deserialization failures show the full exception text in an error box instead of
                // throwing.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
    }
}
