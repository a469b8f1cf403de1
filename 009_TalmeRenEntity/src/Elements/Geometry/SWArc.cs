/*
 * Defines an arc element that reuses SWAngular's three points, dotted style and Clone. Its
 * constructor runs after SWAngular's, so the element type ends up as Arc, and the colours,
 * thickness and fresh points are assigned a second time.
 */
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Entity.Elements.Geometry
{
    /// <summary>
    /// 弧形
    /// </summary>
    public class SWArc : SWAngular
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public SWArc()
        {
            SwElementType = SWElementType.Arc;
            StrFillColor = ColorHelper.ConvertToStrByBrush((Application.Current.Resources["C4_Brush"] as Brush));
            StrStrokeColor = ColorHelper.ConvertToStrByBrush((Application.Current.Resources["C2_Brush"] as Brush));
            IntStrokeThickness = 2;
            AngleSwPoint = new SWPoint();
            StartSwPoint = new SWPoint();
            EndSwPoint = new SWPoint();
            StrTypeName = "几何";
        }
    }
}
