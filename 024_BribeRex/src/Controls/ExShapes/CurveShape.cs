using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Entity.Elements.Shape;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 曲边形：由曲线点（及其前后控制点）连成的贝塞尔曲线
    /// </summary>
    public class CurveShape : CustomRenderGeometry
    {
        /// <summary>
        /// 是否闭合
        /// </summary>
        public static readonly DependencyProperty IsClosedProperty =
            DependencyProperty.Register("IsClosed", typeof(bool), typeof(CurveShape),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool IsClosed
        {
            get => (bool)GetValue(IsClosedProperty);
            set => SetValue(IsClosedProperty, value);
        }

        /// <summary>
        /// 曲线点（与元素共用同一个列表）
        /// </summary>
        public List<SWCurvePoint> LstPoint { get; set; }

        protected override Geometry DefiningGeometry
        {
            get
            {
                if (LstPoint == null || LstPoint.Count == 0)
                {
                    RenderGeometry = Geometry.Empty;
                }
                else
                {
                    RenderGeometry = SWCurveShape.ToGeometry(LstPoint, IsClosed);
                }
                return RenderGeometry;
            }
        }
    }
}
