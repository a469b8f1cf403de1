/*
 * Plain settings for a page template: a tip text with its font and alignment, an element, and a
 * layout name. None of the properties raise change notifications.
 */
using System.Windows;
using TalmeRen.Entity.Elements;

namespace TalmeRen.Entity.Pages
{
    public class SWPageTemplate
    {
        public string TipText { get; set; }

        public double TipFontSize { get; set; }

        public string TipFontFamily { get; set; }

        public HorizontalAlignment TipHorizontalAlignment { get; set; }

        public VerticalAlignment TipVerticalAlignment { get; set; }

        public SWElement Item { get; set; }

        public string StrChoseLayout { get; set; }
    }
}
