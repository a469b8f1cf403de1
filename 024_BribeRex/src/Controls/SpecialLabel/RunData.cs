/*
 * Holds one run's text and styling, which SpecialLabel copies onto a separate label per character.
 * BorderBrush and BorderThickness become each label's stroke, and ShowUnderLine feeds its
 * ShowUnderline.
 */
using System.Windows;
using System.Windows.Media;

namespace BribeRex.Controls.SpecialLabel
{
    public class RunData
    {
        public string Text { get; set; }

        public Brush Fill { get; set; }

        public SolidColorBrush BorderBrush { get; set; }

        public double BorderThickness { get; set; }

        public FontFamily FontFamily { get; set; }

        public double FontSize { get; set; }

        public FontStretch FontStretch { get; set; }

        public FontWeight FontWeight { get; set; }

        public FontStyle FontStyle { get; set; }

        public bool ShowUnderLine { get; set; }
    }
}
