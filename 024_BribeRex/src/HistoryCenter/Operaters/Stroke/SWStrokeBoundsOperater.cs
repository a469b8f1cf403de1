/*
 * Undoes and redoes moving, resizing or rotating a pen stroke. The parsed record holds the old and
 * new position, size and rotation, plus the stylus points as JSON text. The side chosen by Redo or
 * Undo is written straight into the stroke's SWStroke element when that side's attribute text is
 * set. After the update the stroke is redrawn and the selection is cleared. Exceptions, including
 * those from the lookup or from deserializing the points, are shown in an error message box.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Windows.Input;

namespace BribeRex.HistoryCenter.Operaters.Stroke
{
    /// <summary>
    /// 修改Stroke位置大小操作
    /// </summary>
    public class SWStrokeBoundsOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            try
            {
                SWStrokeBoundsOperaterParam param = (record as SWStrokeBoundsOperaterParam);
                param.Parse();
                if (!string.IsNullOrEmpty(param.NewAttribute))
                {
                    UpdateStrokeBounds(param.ID, param.NewX, param.NewY, param.NewWidth, param.NewHeight, param.NewRotate, param.NewStylusPoints);
                }
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            try
            {
                SWStrokeBoundsOperaterParam param = (record as SWStrokeBoundsOperaterParam);
                param.Parse();
                if (!string.IsNullOrEmpty(param.OldAttribute))
                {
                    UpdateStrokeBounds(param.ID, param.OldX, param.OldY, param.OldWidth, param.OldHeight, param.OldRotate, param.OldStylusPoints);
                }
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Sets each geometry property of the element found by ID, then deserializes the points
        /// with JsonHelper. Position, size, rotation and shape are therefore all restored before
        /// the stroke is redrawn.
        /// </summary>
        private void UpdateStrokeBounds(Guid id, double x, double y, double width, double height, double rotate, string stylusPoints)
        {
            DesignerItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id);
            SWStroke swStroke = item.SwElement as SWStroke;
            swStroke.DblX = x;
            swStroke.DblY = y;
            swStroke.DblWidth = width;
            swStroke.DblHeight = height;
            swStroke.DblRotate = rotate;
            swStroke.StylusPoints = JsonHelper.ToObject<StylusPointCollection>(stylusPoints);
            (item as PenStrokeItem).UpdateStrokeVisual();
            // The selection is cleared last, after the redraw.
            ServiceRegistry.SelectionService.ClearSelection();
        }

    }
}
