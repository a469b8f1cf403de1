/*
 * One media item's vertical screen band, its index among the grid children, and which edge the
 * insertion line is drawn on.
 */
using System.Windows;
using TalmeRen.Enumerates;
using TalmeRen.Tree.UserControls;

namespace TalmeRen.Tree.LayoutHelper
{
    public class MediaItemLayoutInfo
    {
        public double Top { get; set; }

        public double Bottom { get; set; }

        public int Index { get; set; }

        public MediaItem MediaItem { get; set; }

        internal SWDirection LayoutDirection;

    }
}
