/*
 * Records toggling whether a tree node is expanded in a given direction. Node ID, node direction
 * and expand direction are shared by both sides; only the expanded flag differs. Each side is
 * joined with SP as ID, node direction, expand direction and flag, and Parse reads the same four
 * indexes back.
 */
using System;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements.NodeTree;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    /// <summary>
    /// 树结构展开状态操作参数
    /// </summary>
    public class ExpandNodeStateOperaterParam : OperaterParamBase
    {
        public Guid NodeID;
        public SWDirection NodeDirection;
        public SWDirection ExpandDirection;
        public bool OldIsExpand;
        public bool NewIsExpand;

        public ExpandNodeStateOperaterParam()
        {
            Action = SWOperationAction.ExpandNodeState;
        }

        public override bool CheckHasChanged()
        {
            // Returns true unconditionally, even when OldIsExpand equals NewIsExpand.
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = NodeID + SP + NodeDirection + SP + ExpandDirection + SP + OldIsExpand;
            NewAttribute = NodeID + SP + NodeDirection + SP + ExpandDirection + SP + NewIsExpand;
        }

        public override void Parse()
        {
            try
            {
                // The shared fields are parsed from both sides, so the values from the new side
                // are the ones left set.
                string[] arrOld = OldAttribute.SplitArray();
                NodeID = Guid.Parse(arrOld[0]);
                NodeDirection = arrOld[1].StringToEnum<SWDirection>();
                ExpandDirection = arrOld[2].StringToEnum<SWDirection>();
                // The flag is the fourth piece, written from a bool in ConvertToHistoryInfo.
                OldIsExpand = arrOld[3].ToBool();

                string[] arrNew = NewAttribute.SplitArray();
                NodeID = Guid.Parse(arrNew[0]);
                NodeDirection = arrNew[1].StringToEnum<SWDirection>();
                ExpandDirection = arrNew[2].StringToEnum<SWDirection>();
                NewIsExpand = arrNew[3].ToBool();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
