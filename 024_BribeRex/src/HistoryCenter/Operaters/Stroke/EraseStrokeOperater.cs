/*
 * Replays or reverts an eraser edit on a pen stroke that sits on the designer canvas. Redo and
 * Undo parse the record and, when that side's attribute text is set, pass its stylus points and
 * rectangle, together with the stroke ID, to UpdatePenStroke. An empty attribute leaves the stroke
 * alone. Exceptions raised while updating are reported in the error message box in Redo and Undo.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.ExMessageBox;
using System;
using System.Windows;
using System.Windows.Input;

namespace BribeRex.HistoryCenter.Operaters.Stroke
{
    /// <summary>
    /// 橡皮擦操作
    /// </summary>
    public class EraseStrokeOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            try
            {
                EraseStrokeOperaterParam param = (record as EraseStrokeOperaterParam);
                param.Parse();
                if (!string.IsNullOrEmpty(param.NewAttribute))
                {
                    Guid guid = param.ID;
                    StylusPointCollection stylusPoints = param.NewPoints;
                    Rect bounds = param.NewRect;
                    this.UpdatePenStroke(guid, stylusPoints, bounds);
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
                EraseStrokeOperaterParam param = (record as EraseStrokeOperaterParam);
                param.Parse();
                // Undo puts back the points and bounds the stroke had before it was erased.
                if (!string.IsNullOrEmpty(param.OldAttribute))
                {
                    Guid guid = param.ID;
                    StylusPointCollection stylusPoints = param.OldPoints;
                    Rect bounds = param.OldRect;
                    this.UpdatePenStroke(guid, stylusPoints, bounds);
                }
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 更新笔画
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="points"></param>
        /// <param name="rect"></param>
        private void UpdatePenStroke(Guid guid, StylusPointCollection points, Rect rect)
        {
            // The item is looked up by ID, and its rectangle is set first. The stored points are
            // then replaced and the pen stroke redraws from both. A missing item, or one that is
            // not a pen stroke, throws, and the exception reaches the caller's catch.
            DesignerItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(guid);
            item.SetItemRect(rect);
            (item.SwElement as SWStroke).StylusPoints = points;
            (item as PenStrokeItem).UpdateStrokeVisual();
        }
    }
}
