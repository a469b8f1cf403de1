/*
 * Replays a style change on a custom shape: border color, fill color, stroke thickness, point
 * count and inner radius. Redo writes the New values and Undo writes the Old values onto the
 * element of the item found by ID. The shape-specific fields require a cast to SWCustomShape.
 * ShapeColorSetting then copies the fill and border colors of the view model's
 * CustomShapeSwElement into the designer view model's current custom shape colors. The recorded
 * thickness is converted with ToInt32 when it is applied.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters.Shape
{
    /// <summary>
    /// 一元图形操作
    /// </summary>
    public class CustomShapeOperater:OperaterBase
    {
        /// <summary>
        /// 前进
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            CustomShapeOperaterParam p = record as CustomShapeOperaterParam;
            if (p != null)
            {
                p.Parse();
                SWElement swElement = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID).SwElement;
                if (swElement != null)
                {
                    // Border and fill colors are set through the SWElement base properties; the
                    // remaining three values are set after casting to SWCustomShape.
                    swElement.StrStrokeColor = p.CurrentCustomShapeBorderColorNew;
                    swElement.StrFillColor = p.CurrentCustomShapeFillColorNew;
                    (swElement as SWCustomShape).IntStrokeThickness = p.IntStrokeThicknessNew.ToInt32();
                    (swElement as SWCustomShape).DblPointCount = p.DblPointCountNew;
                    (swElement as SWCustomShape).DblInnerRadius = p.DblInnerRadiusNew;
                    // Called after all five writes.
                    ShapeColorSetting();
                }
            }
        }
        /// <summary>
        /// 回退
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            CustomShapeOperaterParam p = record as CustomShapeOperaterParam;
            if (p != null)
            {
                p.Parse();
                SWElement swElement = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID).SwElement;
                if (swElement != null)
                {
                    swElement.StrStrokeColor = p.CurrentCustomShapeBorderColorOld;
                    swElement.StrFillColor = p.CurrentCustomShapeFillColorOld;
                    (swElement as SWCustomShape).IntStrokeThickness = p.IntStrokeThicknessOld.ToInt32();
                    (swElement as SWCustomShape).DblPointCount = p.DblPointCountOld;
                    (swElement as SWCustomShape).DblInnerRadius = p.DblInnerRadiusOld;
                    ShapeColorSetting();
                }
            }
        }

        /// <summary>
        /// 设置一元图形的颜色
        /// </summary>
        private void ShapeColorSetting()
        {
            // Each color is copied only when the view model's current value is non-null and
            // differs from the element's. For example, a null current fill stays null, while a
            // current fill of red against an element fill of blue becomes blue.
            DesignerVM designerVM = ServiceRegistry.DesignerVM;
            //将颜色同步到视图模型中，进行当前颜色同步。
            if (designerVM.CurrentCustomShapeFillColor != null && designerVM.CurrentCustomShapeFillColor != designerVM.CustomShapeSwElement.StrFillColor)
            {
                designerVM.CurrentCustomShapeFillColor = designerVM.CustomShapeSwElement.StrFillColor;
            }
            // The border color follows the same rule, independently of whether the fill color was
            // copied.
            if (designerVM.CurrentCustomShapeBorderColor != null && designerVM.CurrentCustomShapeBorderColor != designerVM.CustomShapeSwElement.StrStrokeColor)
            {
                designerVM.CurrentCustomShapeBorderColor = designerVM.CustomShapeSwElement.StrStrokeColor;
            }
        }
    }
}
