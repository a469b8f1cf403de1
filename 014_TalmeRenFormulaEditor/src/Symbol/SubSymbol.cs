/*
 * Lays out a subscript. Contents[0] is the base at the top-left. Contents[1] is the subscript, one
 * level deeper, placed right of the base and lowered so its top overlaps the base's lower part by
 * HeightOffset. The combined baseline stays the base's own.
 */
using System.Windows;
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Symbol
{
    public class SubSymbol : BaseSymbol
    {
        /// <summary>
        /// Half the Alphabet font size at this symbol's own Level, not the subscript's level.
        /// </summary>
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

        public SubSymbol() : this(new InsertSymbol(), new InsertSymbol())
        {
        }

        public SubSymbol(BaseSymbol child1, BaseSymbol child2)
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

            Width = op1.Width + op2.Width;
            // A 20×30 base with AlignY 15, a 10×18 subscript and HeightOffset 10 give Width 30,
            // Height 30+18-10=38 and AlignY 15.
            Height = op1.Height + op2.Height - HeightOffset;
            AlignY = op1.AlignY;
            return Size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var op1 = Contents[0];
            var op2 = Contents[1];

            RelativeLoctions.Clear();
            RelativeLoctions.Add(op1, new Point(0, 0));
            // The subscript's y (30-10=20 in the example) plus its height (18) equals the measured
            // Height of 38.
            RelativeLoctions.Add(op2, new Point(op1.Width, op1.Height - HeightOffset));

            op1.Arrange(new Rect(RelativeLoctions[op1], op1.Size));
            op2.Arrange(new Rect(RelativeLoctions[op2], op2.Size));
            return finalSize;
        }
    }
}
