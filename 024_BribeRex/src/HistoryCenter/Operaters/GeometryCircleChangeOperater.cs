/*
 * Restores the geometry of a circle geometry item during undo and redo. Position, size and
 * rotation come from the record's new or old fields. The per-circle data is read from a JSON list
 * and copied onto the element's matching circles before the item is redrawn. Both directions first
 * call DesignerMode.ExecuteSelector. Any exception is shown in an error box and does not
 * propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters
{
    public class GeometryCircleChangeOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                var operateParam = record as GeometryCircleChangeOperatorParam;
                operateParam.Parse();
                // The guard tests the serialized NewAttribute, not the individual fields, so an
                // empty side skips the whole replay.
                if (!string.IsNullOrEmpty(operateParam.NewAttribute))
                {
                    DesignerMode.ExecuteSelector();
                    // The as cast leaves designerItem null when the ID is absent or belongs to
                    // another item type, and then nothing is changed.
                    var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID) as GeometryCircleItem;
                    if (designerItem != null)
                    {
                        designerItem.SwElement.DblX = operateParam.NewItemX;
                        designerItem.SwElement.DblY = operateParam.NewItemY;
                        designerItem.SwElement.DblWidth = operateParam.NewItemWidth;
                        designerItem.SwElement.DblHeight = operateParam.NewItemHeight;
                        designerItem.SwElement.DblRotate = operateParam.NewItemRotate;
                        // The frame fields are set before ResetData, whose DrawUI call comes last,
                        // so the redraw happens after both the bounds and the circle data are
                        // restored.
                        ResetData(operateParam.NewCirclesDataJson.ToObject<List<SWCircle>>(), designerItem);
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
                var operateParam = record as GeometryCircleChangeOperatorParam;
                operateParam.Parse();
                if (!string.IsNullOrEmpty(operateParam.OldAttribute))
                {
                    DesignerMode.ExecuteSelector();
                    var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID) as GeometryCircleItem;
                    if (designerItem != null)
                    {
                        designerItem.SwElement.DblX = operateParam.OldItemX;
                        designerItem.SwElement.DblY = operateParam.OldItemY;
                        designerItem.SwElement.DblWidth = operateParam.OldItemWidth;
                        designerItem.SwElement.DblHeight = operateParam.OldItemHeight;
                        designerItem.SwElement.DblRotate = operateParam.OldItemRotate;
                        // Same sequence as Redo, using the old frame values and the old circle
                        // JSON.
                        ResetData(operateParam.OldCirclesDataJson.ToObject<List<SWCircle>>(), designerItem);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Circles are matched by ID. A stored circle whose ID is not in the element's CircleList
        /// is skipped by the null-conditional call, and element circles missing from the list keep
        /// their current data. For example, stored circles A and B against an element holding A and
        /// C update only A. DrawUI runs once, after all updates.
        /// </summary>
        private void ResetData(List<SWCircle> swCircles, GeometryCircleItem designerItem)
        {
            var geometryCircle = designerItem.SwElement as SWGeometryCircle;
            foreach (var swCircle in swCircles)
            {
                geometryCircle.CircleList.FirstOrDefault(a => a.ID == swCircle.ID)?.UpdateData(swCircle);
            }
            designerItem.DrawUI(geometryCircle);
        }
    }
}
