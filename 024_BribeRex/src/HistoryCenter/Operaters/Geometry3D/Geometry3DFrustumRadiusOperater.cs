/*
 * Restores the frustum radius of a 3D geometry item from a history record: Redo moves it to
 * NewFrustumRadius and Undo moves it to OldFrustumRadius. Each method parses the record and looks
 * the item up on the designer canvas by ID. It calls ChangeFrustumRadius only when the item's
 * CurrentFrustumRadius differs from the target, so replaying onto an item already at that radius
 * does nothing.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Geometry3D;
using TalmeRen.Entity.Elements.Extension;

namespace BribeRex.HistoryCenter.Operaters.Geometry3D
{
    /// <summary>
    /// 三维图形设置截口半径历史操作记录
    /// </summary>
    public class Geometry3DFrustumRadiusOperater : OperaterBase
    {
        /// <summary>
        /// 重做，执行操作，使状态为之后的状态
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            Geometry3DFrustumRadiusOperateParam p = record as Geometry3DFrustumRadiusOperateParam;
            if (p != null)
            {
                // ID and both radius values are read only after Parse has run.
                p.Parse();

                Geometry3DItem geometry3DItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID) as Geometry3DItem;
                if (geometry3DItem == null)
                {
                    return;
                }

                //当之前的状态不等于现在的状态，改变到现在的状态
                if (geometry3DItem.CurrentFrustumRadius != p.NewFrustumRadius)
                {
                    // For example, current 10 and new 15 calls ChangeFrustumRadius(15), while
                    // current 15 and new 15 skips the call.
                    geometry3DItem.ChangeFrustumRadius(p.NewFrustumRadius);
                }
            }
        }

        /// <summary>
        /// 回退，执行操作，使状态为之前的状态
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            Geometry3DFrustumRadiusOperateParam p = record as Geometry3DFrustumRadiusOperateParam;
            if (p != null)
            {
                p.Parse();

                Geometry3DItem geometry3DItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID) as Geometry3DItem;
                if (geometry3DItem == null)
                {
                    return;
                }

                //当之前的状态不等于现在的状态，改变到之前的状态
                if (geometry3DItem.CurrentFrustumRadius != p.OldFrustumRadius)
                {
                    // This is the reverse direction: current 15 and old 10 restores 10.
                    geometry3DItem.ChangeFrustumRadius(p.OldFrustumRadius);
                }
            }
        }
    }
}
