using System.Windows.Controls;

namespace Brasator.Controls.ZoomBoxes.ScrollViewers
{
    /// <summary>
    /// Scroll viewer around the zoomed editing page; its callers use the plain ScrollViewer
    /// members (offsets, ScrollChanged).
    /// </summary>
    public class PageScrollViewer : ScrollViewer
    {
    }
}
