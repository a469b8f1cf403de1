/*
 * Fixed paragraph settings for one line of formula text handed to WPF's TextFormatter: no indent,
 * no wrapping, left-to-right, left-aligned, no marker and not a first line. The only variable
 * input is the run properties passed to the constructor. These become the default run, and their
 * em size also sets the line height, so a 20-unit font gives a 20-unit line.
 */
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace TalmeRen.FormulaEditor.Utility
{
    public class FormulaTextParagraphProperties : TextParagraphProperties
    {
        private readonly TextRunProperties DefaultProperties;

        public override bool FirstLineInParagraph
        {
            get { return false; }
        }

        public override double Indent
        {
            get { return 0.0; }
        }

        public override double LineHeight
        {
            get { return DefaultProperties.FontRenderingEmSize; }
        }

        /// <summary>
        /// NoWrap keeps the whole string on one TextLine, matching TextFormater's single FormatLine
        /// call.
        /// </summary>
        public override TextWrapping TextWrapping
        {
            get { return TextWrapping.NoWrap; }
        }

        public override FlowDirection FlowDirection
        {
            get { return FlowDirection.LeftToRight; }
        }

        public override TextAlignment TextAlignment
        {
            get { return TextAlignment.Left; }
        }

        public override TextRunProperties DefaultTextRunProperties
        {
            get { return DefaultProperties; }
        }

        public override TextMarkerProperties TextMarkerProperties
        {
            get { return null; }
        }

        public FormulaTextParagraphProperties(TextRunProperties defaultProperties)
        {
            this.DefaultProperties = defaultProperties;
        }
    }
}
