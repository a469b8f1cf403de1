/*
 * Undoes and redoes edits to a polygon's vertices and bounding frame. For each direction the
 * record is parsed. Only when that direction's attribute string is non-empty is the PolygonItem
 * found by ID. Its position, size and rotation are then restored, and the matching JSON point list
 * is handed to ResetPoint. ResetPoint updates existing vertices in place by ID and then redraws
 * the item and rebuilds its angle handles. Errors are shown in a message box.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BribeRex.HistoryCenter.Operaters.Shape
{
    public class PolygonPointChangeOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                var param = record as PolygonPointChangeOperaterParam;
                param.Parse();
                // A null or empty NewAttribute means no new state was recorded, so redo does
                // nothing.
                if (!string.IsNullOrEmpty(param.NewAttribute))
                {
                    var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as PolygonItem;
                    // The result is null when no item has this ID or the item is not a
                    // PolygonItem, and then nothing changes.
                    if (item != null)
                    {
                        // The frame and rotation are restored before ResetPoint redraws the item
                        // from its points.
                        item.SwElement.DblX = param.NewItemX;
                        item.SwElement.DblY = param.NewItemY;
                        item.SwElement.DblWidth = param.NewItemWidth;
                        item.SwElement.DblHeight = param.NewItemHeight;
                        item.SwElement.DblRotate = param.NewItemRotate;
                        // The points are stored as JSON. The deserialised SWPoint objects serve
                        // only as value sources, matched to live vertices by ID.
                        ResetPoint(JsonHelper.ToObject<List<TalmeRen.Entity.Elements.Point.SWPoint>>(param.NewPointsJson), item);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            try
            {
                var param = record as PolygonPointChangeOperaterParam;
                param.Parse();
                // This mirrors Redo, using OldAttribute, the Old frame values and OldPointsJson.
                if (!string.IsNullOrEmpty(param.OldAttribute))
                {
                    var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as PolygonItem;
                    if (item != null)
                    {
                        item.SwElement.DblX = param.OldItemX;
                        item.SwElement.DblY = param.OldItemY;
                        item.SwElement.DblWidth = param.OldItemWidth;
                        item.SwElement.DblHeight = param.OldItemHeight;
                        item.SwElement.DblRotate = param.OldItemRotate;
                        ResetPoint(JsonHelper.ToObject<List<TalmeRen.Entity.Elements.Point.SWPoint>>(param.OldPointsJson), item);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        private void ResetPoint(List<SWPoint> lstSWPoint, PolygonItem designerItem)
        {
            SWPolygon polygon = designerItem.SwElement as SWPolygon;
            // Vertices are matched by ID, not by position. Every ID in the list must exist in
            // LstPoint, because FirstOrDefault gives null otherwise. Vertices missing from the
            // list keep their current values.
            foreach (var item in lstSWPoint)
            {
                polygon.LstPoint.FirstOrDefault(o => o.ID == item.ID).ResetValue(item);
            }
            // After all values are written, EndDrawing and then InitAngular refresh the item from
            // the updated points.
            designerItem.EndDrawing();
            designerItem.InitAngular();
        }
    }
}
