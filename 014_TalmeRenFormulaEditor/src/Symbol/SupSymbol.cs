/*
 * Lays out a superscript. Contents[0] is the base and Contents[1] is the exponent, one level
 * deeper. The exponent sits at the top; the base is lowered by the exponent height minus
 * HeightOffset. When the base is an empty InsertSymbol, the base takes no width and the exponent
 * starts right after WidthOffset.
 */
using System.Linq;
using System.Windows;
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Symbol
{
    public class SupSymbol : BaseSymbol
    {
        /// <summary>
        /// A fixed 4-unit gap before the exponent; unlike SupsubSymbol, it does not scale with
        /// SymbolOffset.
        /// </summary>
        public double WidthOffset => 4;
        public double HeightOffset => TextFormater.GetFontSize(Context, ContentType.Alphabet, Level) / 2;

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
        public SupSymbol() : this(new InsertSymbol(), new InsertSymbol())
        {
        }
        public SupSymbol(BaseSymbol child1, BaseSymbol child2)
        {
            child1.Father = this;
            child2.Father = this;
            Contents.Add(child1);
            Contents.Add(child2);
        }

        /// <summary>
        /// True only when the base is an InsertSymbol with no Contents; any other base type, or a
        /// filled InsertSymbol, is laid out normally.
        /// </summary>
        private bool IsSingleSup()
        {
            if (Contents[0] is InsertSymbol symbol)
            {
                return !symbol.Contents.Any();
            }
            return false;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var op1 = Contents[0];
            var op2 = Contents[1];

            op1.Measure(availableSize);
            op2.Measure(availableSize);

            if (IsSingleSup())
            {
                // The empty base's measured width is ignored; a 10-wide exponent gives Width 14
                // instead of base width + 14.
                Width = op2.Width + WidthOffset;
            }
            else
            {
                Width = op1.Width + op2.Width + WidthOffset;
            }
            Height = op2.Height + op1.Height - HeightOffset;
            // With an exponent height of 18, HeightOffset 10 and base AlignY 15, AlignY is
            // 18+15-10=23.
            AlignY = op2.Height + op1.AlignY - HeightOffset;
            return Size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var op1 = Contents[0];
            var op2 = Contents[1];

            RelativeLoctions.Clear();
            if (IsSingleSup())
            {
                RelativeLoctions.Add(op2, new Point(WidthOffset, 0));
                RelativeLoctions.Add(op1, new Point(0, op2.Height - HeightOffset));
                // The empty base is arranged with zero size, so it takes no room, though it still
                // gets a location.
                op1.Arrange(new Rect(RelativeLoctions[op1], new Size(0, 0)));
                op2.Arrange(new Rect(RelativeLoctions[op2], op2.Size));

            }
            else
            {
                RelativeLoctions.Add(op2, new Point(op1.Width + WidthOffset, 0));
                RelativeLoctions.Add(op1, new Point(0, op2.Height - HeightOffset));

                op1.Arrange(new Rect(RelativeLoctions[op1], op1.Size));
                op2.Arrange(new Rect(RelativeLoctions[op2], op2.Size));
            }

            return finalSize;
        }
    }
}
