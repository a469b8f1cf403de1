/*
 * Text run settings for formula text. Size, typeface and foreground brush come from the
 * constructor and never change afterwards. The other settings are constant: hinting size 0.0, a
 * transparent background, the current culture, no effects or decorations, and bottom baseline
 * alignment.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace TalmeRen.FormulaEditor.Utility
{
    public class FormulaTextRunProperties : TextRunProperties
    {
        public override double FontRenderingEmSize { get; }
        public override Typeface Typeface { get; }

        public override double FontHintingEmSize
        {
            get { return 0.0; }
        }

        public override Brush ForegroundBrush { get; }

        public override Brush BackgroundBrush
        {
            get { return Brushes.Transparent; }
        }

        public override CultureInfo CultureInfo
        {
            // Read from the current thread each time it is requested, so two calls on threads with
            // different cultures can return different values.
            get { return CultureInfo.CurrentCulture; }
        }

        public override TextEffectCollection TextEffects
        {
            get { return null; }
        }

        public override TextDecorationCollection TextDecorations
        {
            get { return null; }
        }

        public override BaselineAlignment BaselineAlignment
        {
            get { return BaselineAlignment.Bottom; }
        }

        /// <summary>
        /// The parameters come in a different order from the properties: size, then brush, then
        /// typeface.
        /// </summary>
        public FormulaTextRunProperties(double fontSize, Brush forground, Typeface typeface)
        {
            FontRenderingEmSize = fontSize;
            Typeface = typeface;
            ForegroundBrush = forground;

        }
    }
}
