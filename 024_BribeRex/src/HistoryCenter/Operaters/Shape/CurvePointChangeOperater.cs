/*
 * Replays a change to the points of a curve shape. The record holds the item's position, size and
 * rotation and a JSON list of curve points, once for before and once for after. Redo and Undo
 * differ only in which set they use. Each parses the record and, when the matching attribute
 * string is non-empty, looks up the item, writes the five geometry values and deserializes the
 * point list. It then hands the list to ResetPoint, which copies each point onto the shape's point
 * with the same ID and redraws. If the shape is in edit mode the edit-point canvas is reloaded;
 * otherwise the selector is run. Any exception is caught and shown in an error box instead of
 * reaching the caller.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Entity.Elements.Point;
using System;
using System.Collections.Generic;
using System.Linq;
using TalmeRen.Utilities;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;

namespace BribeRex.HistoryCenter.Operaters.Shape
{
    /// <summary>
    /// 曲线点位置变更操作
    /// </summary>
    public class CurvePointChangeOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                CurvePointChangeOperaterParam p = record as CurvePointChangeOperaterParam;
                p.Parse();

                // An empty or null NewAttribute skips the whole replay, including the lookup, the
                // writes and the refresh.
                if (!String.IsNullOrEmpty(p.NewAttribute))
                {
                    //设计元素
                    DesignerItem curveShape = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID);

                    // The is-check also covers an ID that is not found: a null lookup result fails
                    // it, and nothing is changed.
                    if (curveShape is CurveShapeItem)
                    {
                        (curveShape as CurveShapeItem).SwElement.DblX = p.NewItemX;
                        (curveShape as CurveShapeItem).SwElement.DblY = p.NewItemY;
                        (curveShape as CurveShapeItem).SwElement.DblWidth = p.NewItemWidth;
                        (curveShape as CurveShapeItem).SwElement.DblHeight = p.NewItemHeight;
                        (curveShape as CurveShapeItem).SwElement.DblRotate = p.NewItemRotate;
                        // Geometry is written before the points, so the redraw at the end of
                        // ResetPoint runs with the item's new position, size and rotation already
                        // set.
                        ResetPoint(JsonHelper.ToObject<List<SWCurvePoint>>(p.NewPointsJson), (curveShape as CurveShapeItem));

                        //判断是否在编辑状态，在编辑状态需要刷新编辑点
                        if ((curveShape as CurveShapeItem).IsEditing)
                        {
                            //重新装载当前图形的编辑点
                            ServiceRegistry.DesignerMode.RefreshEditCurveShapeCanvas();
                        }
                        else
                        {
                            // Outside edit mode the selector is run through a static DesignerMode
                            // call rather than through ServiceRegistry.
                            DesignerMode.ExecuteSelector();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from parsing, JSON conversion or point matching end up here as a message
                // box, and the method then returns normally.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        /// <summary>
        /// 回退
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            try
            {
                CurvePointChangeOperaterParam p = record as CurvePointChangeOperaterParam;
                p.Parse();

                if (!String.IsNullOrEmpty(p.OldAttribute))
                {
                    //设计元素
                    DesignerItem curveShape = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID);

                    if (curveShape is CurveShapeItem)
                    {
                        (curveShape as CurveShapeItem).SwElement.DblX = p.OldItemX;
                        (curveShape as CurveShapeItem).SwElement.DblY = p.OldItemY;
                        (curveShape as CurveShapeItem).SwElement.DblWidth = p.OldItemWidth;
                        (curveShape as CurveShapeItem).SwElement.DblHeight = p.OldItemHeight;
                        (curveShape as CurveShapeItem).SwElement.DblRotate = p.OldItemRotate;
                        // Follows the same steps as Redo using the Old geometry values and
                        // OldPointsJson, and runs only when OldAttribute is non-empty.
                        ResetPoint(JsonHelper.ToObject<List<SWCurvePoint>>(p.OldPointsJson), (curveShape as CurveShapeItem));

                        //判断是否在编辑状态，在编辑状态需要刷新编辑点
                        if ((curveShape as CurveShapeItem).IsEditing)
                        {
                            //重新装载当前图形的编辑点
                            ServiceRegistry.DesignerMode.RefreshEditCurveShapeCanvas();
                        }
                        else
                        {
                            DesignerMode.ExecuteSelector();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 重置显示点
        /// </summary>
        /// <param name="lstSWPoint"></param>
        private void ResetPoint(List<SWCurvePoint> lstSWPoint, CurveShapeItem designerItem)
        {
            // Points are matched by ID, not by position in the list. For example, a stored point
            // with ID 3 updates whichever point in LstPoint has ID 3, wherever it sits.
            TalmeRen.Entity.Elements.Shape.SWCurveShape curveShape = designerItem.SwCurveShape;

            foreach (SWCurvePoint item in lstSWPoint)
            {
                curveShape.LstPoint.FirstOrDefault(o => o.ID == item.ID).ResetValue(item);
            }

            // The shape is redrawn once, after every listed point has been updated, not once per
            // point.
            designerItem.ReDraw();
        }
    }
}
