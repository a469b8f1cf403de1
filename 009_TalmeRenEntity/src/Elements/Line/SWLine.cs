/*
 * Defines a straight line between a start point and an end point, with an integer ID, arrow and
 * dotted styles, and an angle value. The point getters create an empty SWPoint on first read, so
 * they never return null. Clone replaces both copied point references with CreateNewSwPoint
 * results.
 */
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Line
{
    public class SWLine : SWElement
    {
        /// <summary>
        /// 起始点坐标
        /// </summary>
        private SWPoint startSwPoint;

        /// <summary>
        /// 结束点坐标
        /// </summary>
        private SWPoint endSwPoint;

        /// <summary>
        /// 高级线段样式属性
        /// </summary>
        private SWArrowStyle swArrowStyle;

        /// <summary>
        /// 虚线样式属性
        /// </summary>
        private SWDottedStyle swDottedStyle;

        /// <summary>
        /// 两条线段的夹角
        /// </summary>
        private double dblLineAngle;

        public SWLine()
        {
            IntStrokeThickness = 2;
            StrTypeName = "直线";
        }

        /// <summary>
        /// 直线的ID
        /// </summary>
        public int IntLineID { get; set; }

        /// <summary>
        /// 起始点坐标
        /// </summary>
        public SWPoint StartSwPoint
        {
            get
            {
                // Even after the setter stores null, the next read creates a fresh empty point.
                // Unlike the style and angle setters, the point setters raise no change
                // notification.
                if (startSwPoint == null)
                {
                    startSwPoint = new SWPoint();
                }
                return startSwPoint;
            }
            set { startSwPoint = value; }
        }

        /// <summary>
        /// 结束点坐标
        /// </summary>
        public SWPoint EndSwPoint
        {
            get
            {
                if (endSwPoint == null)
                {
                    endSwPoint = new SWPoint();
                }
                return endSwPoint;
            }
            set { endSwPoint = value; }
        }

        /// <summary>
        /// 高级线段样式属性
        /// </summary>
        public SWArrowStyle SwArrowStyle
        {
            get => swArrowStyle;
            set
            {
                swArrowStyle = value;
                RaisePropertyChanged("SwArrowStyle");
            }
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
        /// 两条线段的夹角
        /// </summary>
        public double DblLineAngle
        {
            get => dblLineAngle;
            set
            {
                dblLineAngle = value;
                RaisePropertyChanged("DblLineAngle");
            }
        }

        public override SWElement Clone(bool newID = true)
        {
            var clone = MemberwiseClone() as SWLine;
            // Reading through the getters here also creates any missing point on the original
            // before it is copied.
            clone.StartSwPoint = StartSwPoint.CreateNewSwPoint();
            clone.EndSwPoint = EndSwPoint.CreateNewSwPoint();
            clone.SetANewID(newID);
            return clone;
        }
    }
}
