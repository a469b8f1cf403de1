/*
 * Defines a polygon element: SWGeometry's vertex list plus a dotted-line style. It adds a step
 * that nudges one vertex's whole-degree angle by a small correction, and a Clone that gives the
 * copy its own vertex list.
 */
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Entity.Elements.Geometry
{
    /// <summary>
    /// 多边形
    /// </summary>
    public class SWPolygon : SWGeometry
    {
        /// <summary>
        /// 虚线样式属性
        /// </summary>
        private SWDottedStyle swDottedStyle;

        /// <summary>
        /// 构造方法
        /// </summary>
        public SWPolygon()
        {
            SwElementType = SWElementType.Polygon;
            StrFillColor = ColorHelper.ConvertToStrByBrush((Application.Current.Resources["C4_Brush"] as Brush));
            // This goes through SWGeometry's hiding StrStrokeColor while LstPoint is still null,
            // so no vertex is recoloured. Application.Current must be non-null.
            StrStrokeColor = ColorHelper.ConvertToStrByBrush((Application.Current.Resources["C2_Brush"] as Brush));
            IntStrokeThickness = 2;
            LstPoint = new List<SWPoint>();
            StrTypeName = "几何";
        }

        /// <summary>
        /// 虚线样式属性
        /// </summary>
        public SWDottedStyle SwDottedStyle
        {
            get => swDottedStyle;
            set
            {
                swDottedStyle = value;
                RaisePropertyChanged("SwDottedStyle");
            }
        }

        /// <summary>
        /// 调整角度
        /// </summary>
        /// <param name="swPoint"></param>
        public void CorrectAngle(SWPoint swPoint)
        {
            var angles = new List<int>();

            foreach (var point in LstPoint)
            {
                angles.Add(point.IntAngle);
            }
            // Only a non-zero difference from -2 to 2 is applied, by subtracting it from
            // swPoint.IntAngle. A difference of 1 turns 91 into 90, while a difference of 3
            // changes nothing.
            int differenceValue = MathHelper.CheckAngleAvaliable(angles);
            if (differenceValue != 0 && differenceValue <= 2 && differenceValue >= -2)
            {
                swPoint.IntAngle -= differenceValue;
            }
        }

        public override SWElement Clone(bool newID = true)
        {
            var clone = base.MemberwiseClone() as SWPolygon;
            // The copied reference would point at the original's list, so a new list gets a
            // CreateNewSwPoint result for each vertex, in order.
            clone.LstPoint = new List<SWPoint>();
            foreach (SWPoint point in LstPoint)
            {
                clone.LstPoint.Add(point.CreateNewSwPoint());
            }
            clone.SetANewID(newID);
            return clone;
        }
    }
}
