using System.Windows;
using System.Windows.Media;
using TalmeRen.Enumerates;

namespace BribeRex.Controls.Inverted
{
    /// <summary>
    /// 倒影：把内容上下翻转后画在内容下方，并由上到下渐隐
    /// </summary>
    public class InvertedVisual : FrameworkElement
    {
        private UIElement _content;
        private double _width;
        private double _height;
        private double _deltaX;
        private double _deltaY;
        private InvertedType _invertedType = InvertedType.None;

        /// <summary>
        /// 设置倒影
        /// </summary>
        /// <param name="content">被倒影的内容</param>
        /// <param name="rotate">内容的旋转角度（倒影随元件一起旋转，这里不再旋转）</param>
        /// <param name="width">内容宽度</param>
        /// <param name="height">内容高度</param>
        /// <param name="invertedType">倒影类型</param>
        /// <param name="deltaX">内容四周多出的宽度（边框）</param>
        /// <param name="deltaY">内容四周多出的高度（边框）</param>
        public void SetInverted(UIElement content, double rotate, double width, double height, InvertedType invertedType, double deltaX, double deltaY)
        {
            _content = content;
            _width = width;
            _height = height;
            _invertedType = invertedType;
            _deltaX = deltaX;
            _deltaY = deltaY;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (_content == null || _invertedType == InvertedType.None || _width <= 0 || _height <= 0)
            {
                return;
            }
            int index = (int)_invertedType - 1;
            // Each gap row (0, 4, 8) holds the full, half and all variants, in that order.
            double gap = index / 3 * 4;
            int fill = index % 3;
            double fullHeight = _height + _deltaY * 2;
            double reflectionHeight = fill == 1 ? fullHeight / 2 : fullHeight;

            VisualBrush brush = new VisualBrush(_content)
            {
                Stretch = Stretch.Fill,
                ViewboxUnits = BrushMappingMode.RelativeToBoundingBox,
                Viewbox = fill == 1 ? new Rect(0, 0.5, 1, 0.5) : new Rect(0, 0, 1, 1),
                RelativeTransform = new ScaleTransform(1, -1, 0.5, 0.5)
            };
            LinearGradientBrush mask = new LinearGradientBrush(Color.FromArgb(fill == 2 ? (byte)200 : (byte)128, 0, 0, 0), Colors.Transparent, 90);
            drawingContext.PushOpacityMask(mask);
            drawingContext.DrawRectangle(brush, null, new Rect(-_deltaX, _height + _deltaY + gap, _width + _deltaX * 2, reflectionHeight));
            drawingContext.Pop();
        }
    }
}
