/*
 * Sets or restores an element's shadow effect: whether it is on, plus its opacity, depth, blur
 * radius, direction and color. Redo applies the record's New values and Undo applies the Old ones,
 * after casting and parsing the record. A record of another type is ignored, and nothing is
 * written when the item's element is null.
 */
using TalmeRen.Entity.Elements;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.Common;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 阴影操作者
    /// </summary>
    public class ShadowOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            var param = record as ShadowOperaterParam;
            if (param != null)
            {
                param.Parse();

                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                var element = designerItem.SwElement;
                if (element != null)
                {
                    // The new color is read into a local first and assigned last, after the flag
                    // and the numeric shadow values.
                    var shadowColor = param.StrShadowColorNew;
                    element.BlHasEffect = param.BlHasEffectNew;
                    element.DblShadowOpacity = param.DblShadowOpacityNew;
                    // Depth, blur radius and direction go through ToInt32 before they are written
                    // to the element's integer properties.
                    element.IntShadowDepth = param.IntShadowDepthNew.ToInt32();
                    element.IntShadowBlurRadius = param.IntShadowBlurRadiusNew.ToInt32();
                    element.IntShadowDirection = param.IntShadowDirectionNew.ToInt32();
                    element.StrShadowColor = shadowColor;
                }
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            var param = record as ShadowOperaterParam;
            if (param != null)
            {
                param.Parse();

                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                var element = designerItem.SwElement;
                if (element != null)
                {
                    // Undo writes the same six properties in the same order as Redo, using the Old
                    // values.
                    element.BlHasEffect = param.BlHasEffectOld;
                    element.DblShadowOpacity = param.DblShadowOpacityOld;
                    element.IntShadowDepth = param.IntShadowDepthOld.ToInt32();
                    element.IntShadowBlurRadius = param.IntShadowBlurRadiusOld.ToInt32();
                    element.IntShadowDirection = param.IntShadowDirectionOld.ToInt32();
                    element.StrShadowColor = param.StrShadowColorOld;
                }
            }
        }
    }
}
