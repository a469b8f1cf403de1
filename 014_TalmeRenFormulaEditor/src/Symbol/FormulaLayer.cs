/*
 * Hosts the formula's root symbol as the single visual child of a non-interactive layer.
 * SetMathVisual replaces the content and must be called before layout, because MeasureOverride and
 * ArrangeOverride use _vath directly. Layout measures the symbol and places it at the origin at
 * its own size. GetMathBaseAt hit-tests inside the symbol's visual tree to find the BaseSymbol
 * under a point.
 */
using TalmeRen.FormulaEditor.Utility;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalmeRen.FormulaEditor.Symbol
{
    /// <summary>
    /// 公式图层类，用于最上层显示公式，此图层不支持鼠标交互
    /// </summary>
    public class FormulaLayer : Layer
    {
        /// <summary>
        /// The root symbol. It is null until SetMathVisual is called.
        /// </summary>
        private BaseSymbol _vath;
        private readonly UIElementCollection _visuals;
        /// <summary>
        /// 公式整体大小
        /// </summary>
        public Size Size => _vath.Size;

        /// <summary>
        /// 显示子公式个数
        /// </summary>
        protected override int VisualChildrenCount => _visuals?.Count ?? 0;

        /// <summary>
        /// 构造 
        /// </summary>
        public FormulaLayer()
            : base(KnownLayer.Math)
        {
            // Passing this as both visual and logical parent attaches added symbols to this
            // element's visual tree.
            _visuals = new UIElementCollection(this, this);
        }

        /// <summary>
        /// 设置最上层公式
        /// </summary>
        /// <param name="vath">公式符号</param>
        public void SetMathVisual(BaseSymbol vath)
        {
            _vath = vath;
            // Clearing first keeps at most one formula in the layer.
            _visuals.Clear();
            _visuals.Add(vath);
        }

        /// <summary>
        /// 获取最顶层公式基本符号
        /// </summary>
        /// <param name="point">检测点</param>
        /// <returns>获取到的符号基类</returns>
        public BaseSymbol GetMathBaseAt(Point point)
        {
            // Returns null when no formula has been set.
            var math = _visuals?.OfType<BaseSymbol>().FirstOrDefault();
            if (math == null) return null;

            BaseSymbol hit = null;
            // The callback records each hit visual that is a BaseSymbol and stops at the first
            // one. Non-symbol visuals are skipped, so the result is null when no BaseSymbol lies
            // under the point.
            VisualTreeHelper.HitTest(math, null, r =>
                                                     {
                                                         hit = r.VisualHit as BaseSymbol;
                                                         return hit == null ? HitTestResultBehavior.Continue : HitTestResultBehavior.Stop;
                                                     }, new PointHitTestParameters(point));

            return hit;
        }

        /// <summary>
        /// 获取子公式
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override Visual GetVisualChild(int index)
        {
            // Indexes the same collection whose count VisualChildrenCount reports.
            return _visuals?[index];
        }

        /// <summary>
        /// 测量
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // The layer's desired size is the symbol's measured Size, whatever space is available.
            _vath.Measure(availableSize);
            return Size;
        }

        /// <summary>
        /// 布局
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The symbol is arranged at (0,0) at its measured size rather than at finalSize, so
            // the layer reports the formula's own size.
            _vath.Arrange(new Rect(new Point(0, 0), _vath.Size));
            return Size;
        }
    }
}
