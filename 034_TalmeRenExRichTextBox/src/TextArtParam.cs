/*
 * Holds the values DrawTextArt needs to draw one run of art text: the style that picks the effect,
 * the text, its font and underline, a colour string, and the drawing origin.
 */
using TalmeRen.Enumerates;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.ExRichTextBox
{
    /// <summary>
    /// 用于艺术字体的绘制参数
    /// </summary>
    internal struct TextArtParam
    {
        internal SWArtStyle ArtStyle;
        internal string Text;
        internal double FontSize;
        /// <summary>
        /// Read through ColorConverter.ConvertFromString, so it must be a colour string that
        /// converter accepts.
        /// </summary>
        internal string Foreground;
        internal bool UnderLine;
        internal FontFamily FontFamily;
        internal FontStyle FontStyle;
        internal FontWeight FontWeight;
        internal FontStretch FontStretch;
        /// <summary>
        /// Used as the origin point passed to BuildGeometry for the upright text.
        /// </summary>
        internal Point Point;
    }
}
