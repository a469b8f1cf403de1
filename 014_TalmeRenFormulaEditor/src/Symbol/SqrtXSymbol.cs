/*
 * Lays out an nth-root sign. Contents[0] is the radicand and Contents[1] is the index, which is
 * one level deeper and sits at the top-left. The radicand is shifted right past the index and a
 * third of SqrtWidth, and down by the index height minus HeightOffset, so the index overlaps the
 * radical's upper part. OnRender reuses SqrtSymbol.GetSqrt, translated to sit under the index, and
 * draws the top bar at that same y. Level, Measure and Arrange all index Contents[1], so exactly
 * two children are needed.
 */
using System.Windows;
using System.Windows.Media;
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Symbol
{
    public class SqrtXSymbol : BaseSymbol
    {
        public double SpaceUp => Context.SymbolOffset;
        public double SpaceDown => Context.SymbolOffset / 4;
        public double SpaceLeft => Context.SymbolOffset / 4;
        public double SpaceRight => Context.SymbolOffset / 2;
        /// <summary>
        /// Half the default font size; the index and the radical overlap vertically by this much,
        /// which shrinks Height and raises the radicand.
        /// </summary>
        public double HeightOffset => Context.DefaultFontSize / 2;

        private int _level;
        public override int Level
        {
            get => _level;
            set
            {
                _level = value;
                Contents[0].Level = _level;
                Contents[1].Level = _level + 1;
            }
        }

        public SqrtXSymbol() : this(new InsertSymbol(), new InsertSymbol())
        {

        }
        public SqrtXSymbol(BaseSymbol child1, BaseSymbol child2)
        {
            child1.Father = this;
            child2.Father = this;
            Contents.Add(child1);
            Contents.Add(child2);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var op1 = Contents[0];
            var op2 = Contents[1];

            op1.Measure(availableSize);
            op2.Measure(availableSize);

            // With SymbolOffset 8 and DefaultFontSize 20, a 20×30 radicand (AlignY 15) and a 10×12
            // index give Width 10+12+2+20+4=48, Height 12+8+30+2-10=42 and AlignY 12+8+15-10=25.
            Width = op2.Width + SqrtSymbol.SqrtWidth / 3 + SpaceLeft + op1.Width + SpaceRight;
            Height = op2.Height + SpaceUp + op1.Height + SpaceDown - HeightOffset;
            AlignY = op2.Height + SpaceUp + op1.AlignY - HeightOffset;

            return Size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var op1 = Contents[0];
            var op2 = Contents[1];

            RelativeLoctions.Clear();
            RelativeLoctions.Add(op2, new Point(0, 0));
            // The x value equals the width terms to the left of op1 in MeasureOverride, so the
            // radicand's position and the total width stay consistent.
            RelativeLoctions.Add(op1, new Point(op2.Width + SqrtSymbol.SqrtWidth / 3 + SpaceLeft, op2.Height + SpaceUp - HeightOffset));

            op1.Arrange(new Rect(RelativeLoctions[op1], op1.Size));
            op2.Arrange(new Rect(RelativeLoctions[op2], op2.Size));

            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            var op1 = Contents[0];
            var op2 = Contents[1];

            // The glyph starts 24 units left of the index's right edge; for an index 10 wide, x is
            // -14, so the glyph extends left of the symbol's own box.
            double x = op2.Width - SqrtSymbol.SqrtWidth * 2 / 3;
            double y = op2.Height - HeightOffset;
            // Same as SqrtSymbol's Height formula, so the glyph spans the radicand plus its
            // padding.
            double height = SpaceUp + op1.Height + SpaceDown;

            // Only the glyph is drawn inside the transform; after Pop the bar uses untranslated
            // coordinates, which is why it adds x and y explicitly.
            drawingContext.PushTransform(new TranslateTransform(x, y));
            drawingContext.DrawGeometry(Context.Foreground, new Pen(Context.Foreground, 1), SqrtSymbol.GetSqrt(height));
            drawingContext.Pop();
            drawingContext.DrawLine(new Pen(Context.Foreground, 2.5), new Point(x + SqrtSymbol.SqrtWidth - 2, y), new Point(Width, y));
        }
    }
}
