/*
 * Records creating a remark on a tree node. It keeps the node ID and direction, whether the node
 * had and showed a remark before and after, and the remark itself. Both sides start with ID,
 * direction, has-remark and show-remark joined by SP. Only the old side carries the remark's JSON
 * as a fifth piece, and Parse reads the remark from there.
 */
using System;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements.NodeTree;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class CreateNodeRemarkOperaterParam : OperaterParamBase
    {
        public Guid NodeID { get; set; }
        public SWDirection Direction { get; set; }
        public SWNodeRemark SwRemark { get; set; }

        public bool OldHasRemark { get; set; }
        public bool OldShowRemark { get; set; }
        public bool NewHasRemark { get; set; }
        public bool NewShowRemark { get; set; }

        public CreateNodeRemarkOperaterParam()
        {
            Action = SWOperationAction.CreateNodeRemark;
        }

        public override bool CheckHasChanged()
        {
            // Returns true unconditionally, so the record is kept without comparing the flags.
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            string remark = SwRemark.ToJson();
            // Old side: ID, direction, has-remark, show-remark, remark JSON. New side: the first
            // four only, so the new string has no index 4.
            OldAttribute = NodeID + SP + Direction + SP + OldHasRemark + SP + OldShowRemark + SP + remark;
            NewAttribute = NodeID + SP + Direction + SP + NewHasRemark + SP + NewShowRemark;
        }

        public override void Parse()
        {
            try
            {
                string[] arrOld = OldAttribute.SplitArray();
                // NodeID and Direction are read from both sides. The new side's values overwrite
                // the old ones, and ConvertToHistoryInfo writes them identically on both sides.
                NodeID = Guid.Parse(arrOld[0]);
                Direction = arrOld[1].StringToEnum<SWDirection>();
                OldHasRemark = arrOld[2].ToBool();
                OldShowRemark = arrOld[3].ToBool();

                // SwRemark comes only from the fifth piece of the old string.
                SwRemark = arrOld[4].ToObject<SWNodeRemark>();
                string[] arrNew = NewAttribute.SplitArray();
                NodeID = Guid.Parse(arrNew[0]);
                Direction = arrNew[1].StringToEnum<SWDirection>();
                NewHasRemark = arrNew[2].ToBool();
                NewShowRemark = arrNew[3].ToBool();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
