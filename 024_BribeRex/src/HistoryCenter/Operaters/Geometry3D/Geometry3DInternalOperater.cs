/*
 * Replays an internal-state change of a 3D geometry item by handing stored string data back to the
 * item. Redo passes StrNewData to the item's Redo, and Undo passes StrOldData together with
 * IsSwitchEditState to the item's Undo. Applying the state is left entirely to the item. This
 * class only parses the record and finds the item by ID, doing nothing when either cast fails.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Geometry3D;

namespace BribeRex.HistoryCenter.Operaters.Geometry3D
{
    /// <summary>
    /// 三维图形设置内部状态历史操作记录
    /// </summary>
    public class Geometry3DInternalOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            Geometry3DInternalOperaterParam p = record as Geometry3DInternalOperaterParam;
            if (p != null)
            {
                p.Parse();

                Geometry3DItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID) as Geometry3DItem;
                if (item != null)
                {
                    item.Redo(p.StrNewData);
                }
            }
        }
        /// <summary>
        /// 回退
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            Geometry3DInternalOperaterParam p = record as Geometry3DInternalOperaterParam;
            if (p != null)
            {
                p.Parse();

                Geometry3DItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID) as Geometry3DItem;
                if (item != null)
                {
                    // Only the undo path forwards IsSwitchEditState; redo passes the data string
                    // alone.
                    item.Undo(p.StrOldData, p.IsSwitchEditState);
                }
            }
        }
    }
}
