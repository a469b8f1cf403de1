using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 自定义图形的基类：子类在 DrawGeometry 中以自身的 Width、Height 画出图形
    /// </summary>
    public class GeometryBase : Shape
    {
        /// <summary>
        /// 偏移比例（三角形顶点、平行四边形和梯形的斜边、圆弧线的弧宽，按宽度的比例）
        /// </summary>
        public static readonly DependencyProperty OffsetPointProperty =
            DependencyProperty.Register("OffsetPoint", typeof(double), typeof(GeometryBase),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double OffsetPoint
        {
            get => (double)GetValue(OffsetPointProperty);
            set => SetValue(OffsetPointProperty, value);
        }

        /// <summary>
        /// 是否镜像
        /// </summary>
        public static readonly DependencyProperty IsMirrorProperty =
            DependencyProperty.Register("IsMirror", typeof(bool), typeof(GeometryBase),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool IsMirror
        {
            get => (bool)GetValue(IsMirrorProperty);
            set => SetValue(IsMirrorProperty, value);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                StreamGeometry geometry = new StreamGeometry();
                // Width and Height are NaN until the item binds them; nothing is drawn before that.
                if (double.IsNaN(Width) || double.IsNaN(Height))
                {
                    return geometry;
                }
                using (StreamGeometryContext context = geometry.Open())
                {
                    DrawGeometry(context);
                }
                geometry.Freeze();
                return geometry;
            }
        }

        /// <summary>
        /// 绘制几何体
        /// </summary>
        public virtual void DrawGeometry(StreamGeometryContext context)
        {
        }
    }
}
