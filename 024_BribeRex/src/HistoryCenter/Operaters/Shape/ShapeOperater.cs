/*
 * Undoes and redoes a style change on a general shape: offset point, stroke thickness, stroke
 * colour, fill colour and dotted style. Redo applies the record's New values to the element found
 * by ID, and Undo applies the Old values. Both finish with ShapeColorSetting, which aligns the
 * designer view model's current shape colours with the shape that the view model tracks. A record
 * that is not a ShapeOperaterParam is ignored.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters.Shape
{
    public class ShapeOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            ShapeOperaterParam param = record as ShapeOperaterParam;
            // A record of another type casts to null and is ignored.
            if (param != null)
            {
                param.Parse();
                // The element is read directly from the item returned by the ID lookup. Only the
                // element itself is checked for null.
                var elem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID).SwElement;
                if (elem != null)
                {
                    (elem as TalmeRen.Entity.Elements.Shape.SWShape).DblOffsetPoint = param.DblOffsetPointNew;
                    // The stored thickness is converted with ToInt32 before it is assigned.
                    elem.IntStrokeThickness = param.IntStrokeThicknessNew.ToInt32();
                    elem.StrStrokeColor = param.CurrentShapeBorderColorNew;
                    elem.StrFillColor = param.CurrentShapeFillColorNew;
                    (elem as TalmeRen.Entity.Elements.Shape.SWShape).SwDottedStyle = param.SwDottedStyleNew;
                    // The panel colours are synced after all fields are written, so they read the
                    // final values.
                    ShapeColorSetting();
                }
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            ShapeOperaterParam param = record as ShapeOperaterParam;
            if (param != null)
            {
                param.Parse();
                var elem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID).SwElement;
                if (elem != null)
                {
                    (elem as TalmeRen.Entity.Elements.Shape.SWShape).DblOffsetPoint = param.DblOffsetPointOld;
                    // These are the same fields Redo sets, taken from the Old set.
                    elem.IntStrokeThickness = param.IntStrokeThicknessOld.ToInt32();
                    elem.StrStrokeColor = param.CurrentShapeBorderColorOld;
                    elem.StrFillColor = param.CurrentShapeFillColorOld;
                    (elem as TalmeRen.Entity.Elements.Shape.SWShape).SwDottedStyle = param.SwDottedStyleOld;
                    ShapeColorSetting();
                }
            }
        }

        /// <summary>
        /// Syncs the panel's current shape colours from the view model's ShapeSwElement, which is
        /// not necessarily the element just changed.
        /// </summary>
        private void ShapeColorSetting()
        {
            ViewModels.Core.DesignerVM FrontMenuData = ServiceRegistry.DesignerVM;
            // A colour is replaced only when the panel value is non-null and differs. A null panel
            // value stays null, and an equal value is not assigned again.
            if (FrontMenuData.CurrentShapeFillColor != null && FrontMenuData.CurrentShapeFillColor != FrontMenuData.ShapeSwElement.StrFillColor)
            {
                FrontMenuData.CurrentShapeFillColor = FrontMenuData.ShapeSwElement.StrFillColor;
            }
            if (FrontMenuData.CurrentShapeBorderColor != null && FrontMenuData.CurrentShapeBorderColor != FrontMenuData.ShapeSwElement.StrStrokeColor)
            {
                FrontMenuData.CurrentShapeBorderColor = FrontMenuData.ShapeSwElement.StrStrokeColor;
            }
        }
    }
}
