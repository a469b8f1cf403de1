/*
 * Records expanding a tree node's children one step at a time as an old and a new count. The node
 * ID and both directions are shared by the two sides. Each side is ID, node direction, expand
 * direction and count joined by SP, and Parse restores them by index.
 */
using System;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class ExpandOnyByOneOperaterParam : OperaterParamBase
    {
        public Guid NodeID;
        public SWDirection NodeDirection;
        public SWDirection ExpandDirection;
        public int OldCount;
        public int NewCount;

        public ExpandOnyByOneOperaterParam()
        {
            Action = SWOperationAction.ExpandOnyByOne;
        }

        public override bool CheckHasChanged()
        {
            // Returns true unconditionally, so equal counts are still recorded.
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // When the count goes from 2 to 3, the two strings differ only in their last piece,
            // "2" versus "3".
            OldAttribute = NodeID + SP + NodeDirection + SP + ExpandDirection + SP + OldCount;
            NewAttribute = NodeID + SP + NodeDirection + SP + ExpandDirection + SP + NewCount;
        }

        public override void Parse()
        {
            try
            {
                // A parse failure is shown and swallowed. When every step succeeds, the shared
                // fields end up with the new side's values.
                string[] arrOld = OldAttribute.SplitArray();
                NodeID = Guid.Parse(arrOld[0]);
                NodeDirection = arrOld[1].StringToEnum<SWDirection>();
                ExpandDirection = arrOld[2].StringToEnum<SWDirection>();
                OldCount = arrOld[3].ToInt32();

                string[] arrNew = NewAttribute.SplitArray();
                NodeID = Guid.Parse(arrNew[0]);
                NodeDirection = arrNew[1].StringToEnum<SWDirection>();
                ExpandDirection = arrNew[2].StringToEnum<SWDirection>();
                NewCount = arrNew[3].ToInt32();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
