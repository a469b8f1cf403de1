/*
 * Replays an expand/collapse action on a 3D geometry item through the item's
 * ExecuteExpandPackOprByHistory. Undo passes the old expansion type, expand time span and expanded
 * flag, and Redo passes the new ones. The rotate center point is a single pair of coordinates used
 * in both directions. A record of another type, or an ID not found as a Geometry3DItem, makes
 * either method return without change.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Geometry3D;

namespace BribeRex.HistoryCenter.Operaters.Geometry3D
{
    /// <summary>
    /// 三维图形设置展开收起操作历史记录
    /// </summary>
    public class Geometry3DExpandPackOperater : OperaterBase
    {
        /// <summary>
        /// 回退展开收起
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            Geometry3DExpandPackOperaterParam p = record as Geometry3DExpandPackOperaterParam;
            if (p != null)
            {
                p.Parse();

                Geometry3DItem gemotry3DItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID) as Geometry3DItem;
                if (gemotry3DItem == null)
                {
                    return;
                }

                // The call is made unconditionally with the full old state, with no comparison to
                // the item's current state as the thickness operator does. It passes the same
                // rotate center X and Y that Redo uses.
                gemotry3DItem.ExecuteExpandPackOprByHistory(p.Cube3DExpansionTypeOld, 
                    p.ExpandTimeSpanOld, p.IsExpandedOld,p.RotateCenterPointX, p.RotateCenterPointY);
            }
        }
        /// <summary>
        /// 重做展开收起
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            Geometry3DExpandPackOperaterParam p = record as Geometry3DExpandPackOperaterParam;

            if (p == null)
            {
                return;
            }

            // Parse runs only after the type check has passed, so a null cast result never reaches
            // it.
            p.Parse();

            Geometry3DItem gemotry3DItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID) as Geometry3DItem;

            if (gemotry3DItem == null)
            {
                return;
            }

            gemotry3DItem.ExecuteExpandPackOprByHistory(p.Cube3DExpansionTypeNew, 
                p.ExpandTimeSpanNew, p.IsExpandedNew,p.RotateCenterPointX, p.RotateCenterPointY);
        }
    }
}
