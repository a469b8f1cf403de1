/*
 * Undoes and redoes style changes to a circle geometry item. Stroke thickness, stroke colour, fill
 * colour, dotted style and angle are copied from the record's old or new fields onto the item's
 * element. After the writes, PolygonColorSetting aligns the view model's geometry-circle fill and
 * border colours with the view model's own circle element.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters
{
    public class GeometryCircleOperater : OperaterBase
    {
        public override void Undo(OperaterParamBase record)
        {
            GeometryCircleOperaterParam operateParam = record as GeometryCircleOperaterParam;
            if (operateParam != null) {
                operateParam.Parse();
                GeometryCircleItem geometryCircle = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID) as GeometryCircleItem;
                SWElement element = geometryCircle.SwElement;
                // An item without an element ends Undo before any field is written.
                if (element == null) {
                    return;
                }
                // The thickness is converted with ToInt32. The other values are assigned as
                // stored.
                element.IntStrokeThickness = operateParam.IntStrokeThicknessOld.ToInt32();
                element.StrStrokeColor = operateParam.BorderColorOld;
                element.StrFillColor = operateParam.FillColorOld;
                (element as SWGeometryCircle).SwDottedStyle = operateParam.SwDottedStyleOld;
                (element as SWGeometryCircle).Angle = operateParam.AngleOld;
                // The colour sync runs only after the element holds the restored colours, so the
                // comparisons see the new values.
                this.PolygonColorSetting();
            }
        }

        public override void Redo(OperaterParamBase record)
        {
            GeometryCircleOperaterParam operateParam = record as GeometryCircleOperaterParam;
            if (operateParam != null) {
                operateParam.Parse();
                GeometryCircleItem geometryCircle = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID) as GeometryCircleItem;
                SWElement element = geometryCircle.SwElement;
                // Redo writes only when the element exists, matching the early return in Undo.
                if (element != null) {
                    element.IntStrokeThickness = operateParam.IntStrokeThicknessNew.ToInt32();
                    element.StrStrokeColor = operateParam.BorderColorNew;
                    element.StrFillColor = operateParam.FillColorNew;
                    (element as SWGeometryCircle).SwDottedStyle = operateParam.SwDottedStyleNew;
                    (element as SWGeometryCircle).Angle = operateParam.AngleNew;
                    this.PolygonColorSetting();
                }
            }
        }

        /// <summary>
        /// Each colour is copied only when the view model's value is non-null and differs from that
        /// of the view model's GeometryCircleSwElement. A null value stays null. For example, a
        /// view-model fill of "A" with an element fill of "B" becomes "B".
        /// </summary>
        private void PolygonColorSetting() {
            DesignerVM designerVM = ServiceRegistry.DesignerVM;
            if (designerVM.GeometryCircleFillColor != null && designerVM.GeometryCircleFillColor != designerVM.GeometryCircleSwElement.StrFillColor)
                designerVM.GeometryCircleFillColor = designerVM.GeometryCircleSwElement.StrFillColor;
            if (designerVM.GeometryCircleBorderColor != null && designerVM.GeometryCircleBorderColor != designerVM.GeometryCircleSwElement.StrStrokeColor)
                designerVM.GeometryCircleBorderColor = designerVM.GeometryCircleSwElement.StrStrokeColor;
        }
    }
}
