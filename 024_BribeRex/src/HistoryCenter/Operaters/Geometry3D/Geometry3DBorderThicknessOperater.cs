/*
 * Replays a recorded border-thickness change on a 3D geometry item in either direction: Redo
 * applies the new integer thickness and Undo applies the old one. Both methods follow the same
 * path. They cast and parse the record, find the Geometry3DItem on the designer canvas by ID, and
 * write the thickness through SetBorderThicknessWithoutHistory. In dynamic designer mode they then
 * reset the view model's 3D option values so the property panel shows the restored state. A record
 * of another type, or an ID that does not resolve to a Geometry3DItem, leaves everything
 * unchanged.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Geometry3D;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.Operaters.Geometry3D
{
    /// <summary>
    /// 三维图形设置边框粗细历史操作记录
    /// </summary>
    public class Geometry3DBorderThicknessOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            Geometry3DBorderThicknessOperatorParam p = record as Geometry3DBorderThicknessOperatorParam;
            if (p != null)
            {
                // ID and both thickness values are read only after Parse, so it must come before
                // the lookup.
                p.Parse();

                Geometry3DItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID) as Geometry3DItem;
                if (item == null)
                {
                    return;
                }

                var swElement = item.SwElement as SWGeometry3D;

                if (swElement != null)
                {
                    // The setter is called only when the stored thickness differs. For example,
                    // current 2 and new 2 skips the call, while current 2 and new 4 applies 4.
                    if (swElement.IntStrokeThickness != p.IntStrokeThicknessNew)
                    {
                        item.SetBorderThicknessWithoutHistory(p.IntStrokeThicknessNew);
                    }

                    //动态切换模板，重置一下视图模型里属性
                    if (StartupManager.Instance.Mode == AppStartupMode.DynamicDesigner)
                    {
                        // This runs whether or not the thickness was changed, as long as the
                        // element cast to SWGeometry3D succeeded.
                        ServiceRegistry.DesignerVM.ResetGeometry3DOptionValue();
                    }
                }
            }
        }
        /// <summary>
        /// 回退
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            Geometry3DBorderThicknessOperatorParam p = record as Geometry3DBorderThicknessOperatorParam;
            if (p != null)
            {
                p.Parse();

                Geometry3DItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID) as Geometry3DItem;
                if (item == null)
                {
                    return;
                }

                var swElement = item.SwElement as SWGeometry3D;

                if (swElement != null)
                {
                    // Mirrors Redo against the old value. For example, current 4 and old 2
                    // restores 2, and current 2 and old 2 does nothing.
                    if (swElement.IntStrokeThickness != p.IntStrokeThicknessOld)
                    {
                        item.SetBorderThicknessWithoutHistory(p.IntStrokeThicknessOld);
                    }

                    //动态切换模板，重置一下视图模型里属性
                    if (StartupManager.Instance.Mode == AppStartupMode.DynamicDesigner)
                    {
                        ServiceRegistry.DesignerVM.ResetGeometry3DOptionValue();
                    }
                }
            }
        }
    }
}
