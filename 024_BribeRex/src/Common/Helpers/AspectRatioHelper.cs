/*
 * Computes the offset that centres the page inside the teaching-mode grid and subtracts it from
 * element positions. Outside teaching mode, or while the grid has no positive size, the offset is
 * zero.
 */
using BribeRex.Designer;
using TalmeRen.ExMessageBox;
using TalmeRen.Entity.Elements;
using TalmeRen.Interface;
using System.Windows;
using System.Windows.Controls;

using TalmeRen.Enumerates;

namespace BribeRex.Common.Helpers
{
    public class AspectRatioHelper
    {
        /// <summary>
        /// 获取元素的偏移值
        /// </summary>
        private static Point? aspectOffset;
        public static Point AspectOffset
        {
            get
            {
                // The offset is recomputed on every read, so it follows the grid's current size
                // and mode.
                SetAspectOffset();
                return aspectOffset.Value;
            }
        }

        /// <summary>
        /// 附加元素偏移值
        /// </summary>
        /// <param name="swElement"></param>
        public static void AppendOffset(SWElement swElement)
        {
            SetAspectOffset();
            // Example: with a grid 1920 wide and a page 1600 wide, the X offset is 160, so an
            // element at X 500 moves to 340.
            swElement.DblX -= aspectOffset.Value.X;
            swElement.DblY -= aspectOffset.Value.Y;
        }

        public static void SetAspectOffset()
        {
            aspectOffset = new Point(0, 0);
            if (StartupManager.Instance.Mode == AppStartupMode.Teaching)
            {
                var teachingModeGrid = ServiceRegistry.Get<ElementManager>().Get<TeachingModeGrid>();
                if (teachingModeGrid != null && teachingModeGrid.ActualWidth > 0 && teachingModeGrid.ActualHeight > 0)
                {
                    // Each axis offset is half the spare space between the grid and the page; it
                    // is negative when the page is larger than the grid.
                    aspectOffset = new Point((teachingModeGrid.ActualWidth - ServiceRegistry.DocumentVM.PageControllerVM.PageWidth) / 2,
                        (teachingModeGrid.ActualHeight - ServiceRegistry.DocumentVM.PageControllerVM.PageHeight) / 2);
                }
            }
        }
    }
}
