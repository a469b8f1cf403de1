/*
 * Lays out a fraction: Contents[0] is the numerator and Contents[1] the denominator. Both are
 * measured, and each is centred in a width of the wider child plus SymbolOffset of extra bar
 * length plus side padding. OnRender draws the bar at AlignY. All the spacings are half of
 * Context.SymbolOffset, and the baseline (AlignY) sits at the bar, so neighbouring symbols align
 * with the fraction line.
 */
using TalmeRen.FormulaEditor.Utility;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace TalmeRen.FormulaEditor.Symbol
{
    /// <summary>
    /// 分数符号
    /// </summary>
    public class FracSymbol : BaseSymbol
    {
        /// <summary>
        /// 基线上间距
        /// </summary>
        public double SpaceUp => Context.SymbolOffset / 2;
        /// <summary>
        /// 基线下间距
        /// </summary>
        public double SpaceDown => Context.SymbolOffset / 2;
        /// <summary>
        /// 左间距
        /// </summary>
        public double SpaceLeft => Context.SymbolOffset / 2;
        /// <summary>
        /// 右间距
        /// </summary>
        public double SpaceRight => Context.SymbolOffset / 2;//右间距与左间距大小一致


        /// <summary>
        /// Backing field for Level. Numerator and denominator both receive the same level as the
        /// fraction.
        /// </summary>
        private int _level;
        /// <summary>
        /// 公式等级
        /// </summary>
        public override int Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;

                foreach (var contentItem in Contents)
                {
                    contentItem.Level = _level;
                }
            }
        }

        /// <summary>
        /// 默认构造
        /// </summary>
        public FracSymbol()
            : this(new InsertSymbol(), new InsertSymbol())
        {
        }

        /// <summary>
        /// 根据分子分母构造
        /// </summary>
        /// <param name="child1">分子</param>
        /// <param name="child2">分母</param>
        public FracSymbol(BaseSymbol child1, BaseSymbol child2)
        {
            // The first argument becomes the numerator (Contents[0]) and the second the
            // denominator (Contents[1]). Both are re-parented to this fraction.
            child1.Father = this;
            child2.Father = this;
            Contents.Add(child1);
            Contents.Add(child2);
        }

        /// <summary>
        /// 测量
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            var child1 = Contents[0];
            var child2 = Contents[1];

            child1.Measure(availableSize);
            child2.Measure(availableSize);

            // With SymbolOffset 16 (each spacing 8), a numerator 30 wide and 20 high, a
            // denominator 20 wide and 24 high, and SymbolThickness 1: w is 46, Width is 62, Height
            // is 20+24+1+16=61 and AlignY is 28.
            var w = Math.Max(child1.Width, child2.Width) + Context.SymbolOffset;
            Width = w + SpaceLeft + SpaceRight; //w 凑成1个完整分式的额外+左右间距
            Height = child1.Height + child2.Height + Context.SymbolThickness + SpaceUp + SpaceDown;
            AlignY = child1.Height + SpaceUp;  //按照基线取

            return Size;
        }

        /// <summary>
        /// 布局
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var child1 = Contents[0];
            var child2 = Contents[1];

            RelativeLoctions.Clear();

            // Both children are centred horizontally. The denominator starts after the numerator,
            // the bar thickness and both gaps; in the example above that is y 37.
            RelativeLoctions.Add(child1, new Point((Width - child1.Width) / 2, 0));
            RelativeLoctions.Add(child2, new Point((Width - child2.Width) / 2, child1.Height + Context.SymbolThickness + SpaceUp + SpaceDown));

            child1.Arrange(new Rect(RelativeLoctions[child1], child1.Size));
            child2.Arrange(new Rect(RelativeLoctions[child2], child2.Size));

            return finalSize;
        }

        /// <summary>
        /// 绘制
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The bar runs from SpaceLeft to Width-SpaceRight, so it extends SymbolOffset/2 past
            // the wider child on each side. In the example it spans 8 to 54 while the numerator
            // spans 16 to 46.
            base.OnRender(drawingContext);

            //横线
            drawingContext.DrawLine(new Pen(Context.Foreground, Context.SymbolThickness), new Point(SpaceLeft, AlignY), new Point(Width - SpaceRight, AlignY));
        }
    }
}
