/*
 * Defines an angle element with three points (the angle detail point, the start point and the end
 * point) and an optional dotted-line style. The constructor sets the element type, theme colours,
 * stroke thickness and empty points. Clone swaps the copied point references for CreateNewSwPoint
 * results, so the copy does not keep the original's point references.
 */
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Entity.Elements.Geometry
{
    /// <summary>
    /// 角
    /// </summary>
    public class SWAngular : SWGeometry
    {
        /// <summary>
        /// 虚线样式属性
        /// </summary>
        private SWDottedStyle swDottedStyle;

        /// <summary>
        /// 角度详情点
        /// </summary>
        private SWPoint angleSwPoint;

        /// <summary>
        /// 起始点
        /// </summary>
        private SWPoint startSwPoint;

        /// <summary>
        /// 结束点
        /// </summary>
        private SWPoint endSwPoint;

        /// <summary>
        /// 构造方法
        /// </summary>
        public SWAngular()
        {
            // Application.Current must be non-null because the colours come from the application's
            // resource dictionary. StrStrokeColor resolves to SWGeometry's hiding property, which
            // walks LstPoint; that list is null for an angle, so the loop runs over its empty
            // fallback.
            SwElementType = SWElementType.Angular;
            StrFillColor = ColorHelper.ConvertToStrByBrush((Application.Current.Resources["C4_Brush"] as Brush));
            StrStrokeColor = ColorHelper.ConvertToStrByBrush((Application.Current.Resources["C2_Brush"] as Brush));
            IntStrokeThickness = 2;
            angleSwPoint = new SWPoint();
            startSwPoint = new SWPoint();
            endSwPoint = new SWPoint();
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
        /// 角度详情点
        /// </summary>
        public SWPoint AngleSwPoint
        {
            get { return angleSwPoint; }
            set { angleSwPoint = value; }
        }

        /// <summary>
        /// 起始点
        /// </summary>
        public SWPoint StartSwPoint
        {
            get { return startSwPoint; }
            set { startSwPoint = value; }
        }

        /// <summary>
        /// 结束点
        /// </summary>
        public SWPoint EndSwPoint
        {
            get { return endSwPoint; }
            set { endSwPoint = value; }
        }

        public override SWElement Clone(bool newID = true)
        {
            // MemberwiseClone keeps the runtime type, so this also yields an SWArc when called on
            // one. Its point fields hold the original's references until the next three lines
            // replace them.
            var clone = MemberwiseClone() as SWAngular;
            clone.angleSwPoint = angleSwPoint.CreateNewSwPoint();
            clone.startSwPoint = startSwPoint.CreateNewSwPoint();
            clone.endSwPoint = endSwPoint.CreateNewSwPoint();
            clone.SetANewID(newID);
            return clone;
        }
    }
}
