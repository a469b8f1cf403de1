/*
 * Toggles whether the angle is shown at one vertex of a geometry element. Redo and Undo each parse
 * the record and require the matching New or Old attribute to be non-empty. They then find the
 * item by ID and set IsShowAngle on the point whose ID matches the stored point ID. Any exception
 * is caught and shown in an error message box instead of reaching the caller.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Elements.Geometry;
using System;
using System.Linq;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters
{
    public class ShowAngleOperater : OperaterBase
    {
        /// <summary>
        /// 操作重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                var operaterParam = record as ShowAngleOperaterParam;
                ///解析 新值 并获取 参数
                operaterParam.Parse();
                // Redo uses NewPointID and NewShowAngle, so the point it targets is chosen
                // separately from the one Undo targets through OldPointID.
                if (!string.IsNullOrEmpty(operaterParam.NewAttribute))
                {
                    var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operaterParam.ID);
                    if (item != null)
                    {
                        (item.SwElement as SWGeometry).LstPoint.FirstOrDefault(p => p.ID == operaterParam.NewPointID).IsShowAngle = operaterParam.NewShowAngle;
                    }
                }
            }
            catch (Exception excp)
            {
                ShowMessageBox.ShowError(excp.Message, excp);
            }
        }

        /// <summary>
        /// 操作回退
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            try
            {
                var operaterParam = record as ShowAngleOperaterParam;
                ///解析先后值 并获取 参数
                operaterParam.Parse();
                // If OldAttribute is empty, Undo leaves the point unchanged.
                if (!string.IsNullOrEmpty(operaterParam.OldAttribute))
                {
                    var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operaterParam.ID);
                    if (item != null)
                    {
                        (item.SwElement as SWGeometry).LstPoint.FirstOrDefault(p => p.ID == operaterParam.OldPointID).IsShowAngle = operaterParam.OldShowAngle;
                    }
                }
            }
            catch (Exception excp)
            {
                ShowMessageBox.ShowError(excp.Message, excp);
            }
        }
    }
}
