/*
 * Leaf symbol that shows a fixed piece of text. The constructor classifies the text once into a
 * ContentType. MeasureOverride and OnRender both call TextFormater.Format with the same text, type
 * and Level, so the measured size and the drawn text come from the same formatting. It has no
 * children, and ArrangeOverride returns the size unchanged.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.Symbol
{
    public class StringSymbol : BaseSymbol
    {
        private readonly string _text;
        private readonly ContentType _type;

        public double SpaceLeft => Context.SymbolOffset / 4;
        public double SpaceRight => Context.SymbolOffset / 4;


        public StringSymbol(string text)
        {
            _text = text;
            _type = GetContentType(text);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var line = TextFormater.Format(Context, _text, _type, Level);
            Width = SpaceLeft + line.Width + SpaceRight;
            Height = line.Height;
            // The baseline defaults to mid-height; text containing a parenthesis moves it to two
            // thirds. A height of 30 gives 15, or 20 when a parenthesis is present.
            AlignY = Height / 2;
            // Matches a parenthesis anywhere in the text, not just a single-character string.
            if (Regex.IsMatch(_text, @"[()]"))
            {
                AlignY = Height * 2 / 3;
            }
            return Size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The text is drawn at SpaceLeft to match the left padding added to Width, and 3 units
            // down; that offset is fixed and does not scale with font size.
            TextFormater.Format(Context, _text, _type, Level).Draw(drawingContext, new Point(SpaceLeft, 3), InvertAxes.None);
        }

        public override string ToString()
        {
            return _text;
        }
        /// <summary>
        /// Only single-character text is tested, and the first matching pattern wins, so a
        /// character that matches both SymbolPattern and AlphabetPattern is a Symbol. Longer or
        /// empty text is always Alphabet, and null text throws at the Length check.
        /// </summary>
        private ContentType GetContentType(string text)
        {
            if (text.Length == 1)
            {
                if (Regex.IsMatch(text, OperatorSymbolPatterns.SymbolPattern))
                {
                    return ContentType.Symbol;
                }
                else if (Regex.IsMatch(text, OperatorSymbolPatterns.AlphabetPattern))
                {
                    return ContentType.Alphabet;
                }
                else if (Regex.IsMatch(text, OperatorSymbolPatterns.ChineseTextPattern))
                {
                    return ContentType.ChineseText;
                }
                else if (Regex.IsMatch(text, OperatorSymbolPatterns.BoldOperatorPattern))
                {
                    return ContentType.BoldOperator;
                }
                else if (Regex.IsMatch(text, OperatorSymbolPatterns.GreekAlphabetPattern))
                {
                    return ContentType.GreekAlphabet;
                }
                else
                    return ContentType.Operator;

            }
            else
                return ContentType.Alphabet;
        }
    }
}
