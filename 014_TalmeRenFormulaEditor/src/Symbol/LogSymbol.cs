/*
 * Lays out a logarithm from two children: Contents[0] is the base and Contents[1] is the argument.
 * The base is placed at the left, lowered by HeightOffset (half the default font size), and set
 * one level deeper. The argument follows to its right at the top. The whole symbol's baseline is
 * taken from the argument.
 */
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace TalmeRen.FormulaEditor.Symbol
{
    /// <summary>
    /// 对数符号
    /// </summary>
    public class LogSymbol : BaseSymbol
    {
        /// <summary>
        /// 高度偏移值
        /// </summary>
        public double HeightOffset => Context.DefaultFontSize / 2;

        /// <summary>
        /// Backing field for Level. The base gets the level plus one and the argument gets the
        /// level itself.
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
                Contents[0].Level = _level + 1;//底数
                Contents[1].Level = _level; //真数
            }
        }

        /// <summary>
        /// 默认构造
        /// </summary>
        public LogSymbol()
            : this(new InsertSymbol(), new InsertSymbol())
        {
        }

        /// <summary>
        /// 根据底数真数符号构造
        /// </summary>
        /// <param name="child1">底数</param>
        /// <param name="child2">真数</param>
        public LogSymbol(BaseSymbol child1, BaseSymbol child2)
        {
            // The first argument becomes the base (Contents[0]) and the second the argument
            // (Contents[1]). Both are re-parented here.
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
            var child1 = Contents[0]; //底
            var child2 = Contents[1]; //身体

            child1.Measure(availableSize);
            child2.Measure(availableSize);

            // With DefaultFontSize 16 (HeightOffset 8), a base 10 wide and 12 high, and an
            // argument 30 wide and 20 high: Width is 40 and Height is 12+20-8=24.
            Width = child1.Width + child2.Width;
            Height = child1.Height + child2.Height - HeightOffset;
            AlignY = child2.AlignY;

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

            // The argument starts right after the base's width. Since both sit at the top of the
            // symbol, AlignY equals the argument's own AlignY.
            RelativeLoctions.Add(child2, new Point(child1.Width, 0));//底在下，所以child2开始绘制的地方加上底的宽度
            // The base is pushed down by HeightOffset so that it hangs below the argument's top.
            RelativeLoctions.Add(child1, new Point(0, HeightOffset));//偏移上方的文字区域

            child1.Arrange(new Rect(RelativeLoctions[child1], child1.Size));
            child2.Arrange(new Rect(RelativeLoctions[child2], child2.Size));

            return finalSize;
        }
    }
}
