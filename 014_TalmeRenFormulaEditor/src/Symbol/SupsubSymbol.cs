/*
 * Lays out a base with both a subscript and a superscript. Contents[0] is the base, [1] the
 * subscript and [2] the superscript; both scripts are one level deeper. The superscript sits at
 * the top right, shifted by WidthOffset. The base is lowered beneath it with an overlap of
 * HeightOffset, and the subscript sits below the base's bottom with the same overlap. Width takes
 * the wider of the two script columns.
 */
using System;
using System.Windows;
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Symbol
{
    public class SupsubSymbol : BaseSymbol
    {
        public double WidthOffset => Context.SymbolOffset / 4;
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
                Contents[2].Level = _level + 1;
            }
        }

        public SupsubSymbol() : this(new InsertSymbol(), new InsertSymbol(), new InsertSymbol())
        {
        }
        /// <summary>
        /// The parameter order (op, sub, sup) maps to Contents indices 0, 1 and 2, which Level,
        /// Measure and Arrange read; swapping the arguments swaps the scripts.
        /// </summary>
        public SupsubSymbol(BaseSymbol op, BaseSymbol subchild, BaseSymbol supchild)
        {
            op.Father = this;
            subchild.Father = this;
            supchild.Father = this;
            Contents.Add(op);
            Contents.Add(subchild);
            Contents.Add(supchild);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var op = Contents[0];
            var sup = Contents[2];
            var sub = Contents[1];

            sup.Measure(availableSize);
            sub.Measure(availableSize);
            op.Measure(availableSize);

            // With SymbolOffset 8 and HeightOffset 10, a 20×30 base (AlignY 15), a 12×18 subscript
            // and a 10×16 superscript give Width 20+max(12,12)=32, Height 30+8+6=44 and AlignY
            // 16+15-10=21.
            Width = op.Width + Math.Max(sub.Width, sup.Width + WidthOffset);
            Height = op.Height + sub.Height - HeightOffset + sup.Height - HeightOffset;
            AlignY = sup.Height + op.AlignY - HeightOffset;
            return Size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var op = Contents[0];
            var sup = Contents[2];
            var sub = Contents[1];

            RelativeLoctions.Clear();
            RelativeLoctions.Add(op, new Point(0, sup.Height - HeightOffset));
            // In the example the subscript's y is 6+20=26, so its bottom edge (26+18=44) meets the
            // measured Height.
            RelativeLoctions.Add(sub, new Point(op.Width, sup.Height - HeightOffset + op.Height - HeightOffset));
            RelativeLoctions.Add(sup, new Point(op.Width + WidthOffset, 0));

            op.Arrange(new Rect(RelativeLoctions[op], op.Size));
            sub.Arrange(new Rect(RelativeLoctions[sub], sub.Size));
            sup.Arrange(new Rect(RelativeLoctions[sup], sup.Size));
            return finalSize;
        }
    }
}
