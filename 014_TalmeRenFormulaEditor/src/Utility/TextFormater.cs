/*
 * Lays out one piece of formula text as a WPF TextLine. Format derives font size, style, family
 * and weight from the content type and nesting level. It wraps them in FormulaTextRunProperties,
 * passes the text through FormulaTextSource with FormulaTextParagraphProperties, and formats it
 * with a TextFormatter shared through a static field. Font size shrinks as the level rises, and a
 * bold operator is 1.5 times the normal size at each level.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using TalmeRen.FormulaEditor.Model;

namespace TalmeRen.FormulaEditor.Utility
{
    public class TextFormater
    {
        /// <summary>
        /// Created once by the static constructor and reused by every Format call.
        /// </summary>
        private static readonly TextFormatter Formater;
        static TextFormater()
        {
            Formater = TextFormatter.Create();
            
        }
        public static TextLine Format(FormulaContext context, string text, ContentType type, int level)
        {
            // Each helper throws ArgumentOutOfRangeException for a content type it does not list.
            // GetFontSize also throws for level 0, while negative levels fall through to its
            // smallest factor.
            var fontSize = GetFontSize(context, type, level);
            var fontStyle = GetFontStyle(type);
            var fontFamily =GetFontFamily(type);
            var fontWeights = GetFontWeight(type);

            var textRun = new FormulaTextRunProperties(fontSize , context.Foreground, new Typeface(fontFamily, fontStyle, fontWeights,FontStretches.Normal));
            var textSource = new FormulaTextSource(text, textRun);
            var paragraphProperties = new FormulaTextParagraphProperties(textRun);
            // Formats from character 0 with a paragraph width of 65536 and no previous line break.
            // Because wrapping is off, the returned TextLine holds the whole string.
            return Formater.FormatLine(textSource, 0, 65536, paragraphProperties, null);
        }

        public static double GetFontSize(FormulaContext context,ContentType type, int level)
        {
            // Example: with a default size of 16, level 2 normal text gets 12, and a level 2 bold
            // operator gets 18.
            var fontSize = context.DefaultFontSize;
            switch (type)
            {
                case ContentType.Symbol:
                case ContentType.Number:
                case ContentType.Operator:
                case ContentType.Alphabet:
                case ContentType.ChineseText:
                case ContentType.GreekAlphabet:
                case ContentType.Space:
                case ContentType.Special:
                    switch (level)
                    {
                        case 0:
                            throw new ArgumentOutOfRangeException("level", level, null);
                        case 1:
                            return 1 * fontSize;
                        case 2:
                            return 0.75 * fontSize;
                        case 3:
                            return 0.58 * fontSize;
                        // Levels above 3 use the smallest factor, and so does any negative level.
                        default:
                            return 0.42 * fontSize;
                    }
                case ContentType.BoldOperator:
                    switch (level)
                    {
                        case 0:
                            throw new ArgumentOutOfRangeException("level", level, null);
                        case 1:
                            return 1.5 * fontSize;
                        case 2:
                            return 1.125 * fontSize;
                        case 3:
                            return 0.87 * fontSize;
                        default:
                            // 0.42 * 1.5
                            return 0.63 * fontSize;
                    }
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        public static FontWeight GetFontWeight(ContentType type)
        {
            switch (type)
            {
                case ContentType.Symbol:
                case ContentType.Number:
                case ContentType.Operator:
                case ContentType.Alphabet:
                case ContentType.ChineseText:
                case ContentType.GreekAlphabet:
                case ContentType.Space:
                case ContentType.Special:
                    // Only BoldOperator is drawn extra bold; every other listed type has normal
                    // weight.
                    return FontWeights.Normal;
                case ContentType.BoldOperator:
                    return FontWeights.ExtraBold;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        public static FontStyle GetFontStyle(ContentType type)
        {
            switch (type)
            {
                case ContentType.Symbol:
                case ContentType.Number:
                case ContentType.Operator:
                case ContentType.Alphabet:
                case ContentType.ChineseText:
                case ContentType.BoldOperator:
                case ContentType.Space:
                case ContentType.Special:
                    return FontStyles.Normal;
                case ContentType.GreekAlphabet:
                    // GreekAlphabet is the only italic type.
                    return FontStyles.Italic;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        public static System.Windows.Media.FontFamily GetFontFamily(ContentType type)
        {
            // All three groups return the same family name, so the grouping does not change the
            // result. A new FontFamily is created on each call.
            switch (type)
            {
                case ContentType.Number:
                case ContentType.Alphabet:
                case ContentType.Special:
                    return new FontFamily("微软雅黑");
                case ContentType.Symbol:
                case ContentType.Operator:
                case ContentType.GreekAlphabet:
                case ContentType.BoldOperator:
                    return new FontFamily("微软雅黑");
                case ContentType.ChineseText:
                case ContentType.Space:
                    return new FontFamily("微软雅黑");
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }
    }
}
