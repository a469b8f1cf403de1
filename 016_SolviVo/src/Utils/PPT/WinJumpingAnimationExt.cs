using System.Windows;
using Microsoft.Office.Interop.PowerPoint;
using TalmeRen.ExProgressBars.UserControls;

namespace SolviVo.Utils.PPT
{
    /// <summary>
    /// Lays a waiting window over the area it waits for.
    /// </summary>
    public static class WinJumpingAnimationExt
    {
        /// <summary>
        /// Over a slide show window, whose bounds PowerPoint gives in the same units as 020's Util
        /// reads them.
        /// </summary>
        public static void SetPosition(WinJumpingAnimation window, SlideShowWindow slideWnd)
        {
            SetPosition(window, new Rect(slideWnd.Left, slideWnd.Top, slideWnd.Width, slideWnd.Height));
        }

        /// <summary>
        /// An area without size (a request that gave no position) centres the window on the screen.
        /// </summary>
        public static void SetPosition(WinJumpingAnimation window, Rect rect)
        {
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                return;
            }
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = rect.X;
            window.Top = rect.Y;
            window.Width = rect.Width;
            window.Height = rect.Height;
        }
    }
}
