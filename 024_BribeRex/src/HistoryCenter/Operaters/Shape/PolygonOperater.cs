/*
 * Undoes and redoes a polygon style change: stroke thickness, stroke colour, fill colour and
 * dotted style. Redo writes the record's New values onto the element found by ID, and Undo writes
 * the Old values. Both then call PolygonColorSetting to bring the designer view model's current
 * colours in line with the polygon that the view model tracks. A record of another type is
 * ignored.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Utilities;
using System.Windows;

namespace BribeRex.HistoryCenter.Operaters.Shape
{
    public class PolygonOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            PolygonOperaterParam param = record as PolygonOperaterParam;
            // A record of another type casts to null and is ignored without error.
            if (param != null)
            {
                param.Parse();
                DesignerItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                if (item.SwElement!=null)
                {
                    // The recorded thickness is converted with ToInt32 before it is stored on the
                    // element.
                    item.SwElement.IntStrokeThickness = param.IntStrokeThicknessNew.ToInt32();
                    item.SwElement.StrStrokeColor = param.CurrentPolygonBorderColorNew;
                    item.SwElement.StrFillColor = param.CurrentPolygonFillColorNew;
                    (item.SwElement as TalmeRen.Entity.Elements.Geometry.SWPolygon).SwDottedStyle = param.SwDottedStyleNew;
                    //更新面板属性
                    PolygonColorSetting();
                }
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            PolygonOperaterParam param = record as PolygonOperaterParam;
            if (param != null)
            {
                param.Parse();
                DesignerItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                if (item.SwElement!=null)
                {
                    // These are the same fields Redo sets, in the same order, taken from the Old
                    // set.
                    item.SwElement.IntStrokeThickness = param.IntStrokeThicknessOld.ToInt32();
                    item.SwElement.StrStrokeColor = param.CurrentPolygonBorderColorOld;
                    item.SwElement.StrFillColor = param.CurrentPolygonFillColorOld;
                    (item.SwElement as TalmeRen.Entity.Elements.Geometry.SWPolygon).SwDottedStyle = param.SwDottedStyleOld;



                    //还原面板属性
                    PolygonColorSetting();
                }
            }
        }

        /// <summary>
        /// Keeps the panel colours in step with the view model's PolygonSwElement, which is read
        /// here instead of the item just changed.
        /// </summary>
        private void PolygonColorSetting()
        {
            ViewModels.Core.DesignerVM FrontMenuData = ServiceRegistry.DesignerVM;
            // A current colour is overwritten only when it is set and differs. For example, a
            // current fill of "#FF0000" against a polygon fill of "#00FF00" becomes "#00FF00". A
            // null current fill stays null, and an equal value is not assigned again.
            if (FrontMenuData.CurrentPolygonFillColor != null && FrontMenuData.CurrentPolygonFillColor != FrontMenuData.PolygonSwElement.StrFillColor)
            {
                FrontMenuData.CurrentPolygonFillColor = FrontMenuData.PolygonSwElement.StrFillColor;
            }
            if (FrontMenuData.CurrentPolygonBorderColor != null && FrontMenuData.CurrentPolygonBorderColor != FrontMenuData.PolygonSwElement.StrStrokeColor)
            {
                FrontMenuData.CurrentPolygonBorderColor = FrontMenuData.PolygonSwElement.StrStrokeColor;
            }
        }
    }
}
