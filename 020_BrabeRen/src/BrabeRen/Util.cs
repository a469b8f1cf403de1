/*
 * Helpers that locate monitors for the PowerPoint slide show. GetPPTScreen finds the screen that
 * the active slide show window sits on. GetPPTPreviousScreen returns the screen listed after a
 * given one in Screen.AllScreens, wrapping to the first.
 */
using Microsoft.Office.Interop.PowerPoint;
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace BrabeRen
{
    public class Util
    {
        /// <summary>
        /// 获得PPT所在的显示器
        /// </summary>
        /// <returns></returns>
        public static System.Windows.Forms.Screen GetPPTScreen()
        {
            //PPT 幻灯片那里获取到的分辨率都是实际分辨率，但是放大之后
            //也就是任务栏 电脑显示适配中设置了150% 2个屏幕看起来有差异
            //所以放大的百分比获得数值转换为实际显示分辨率
            double ratio = TalmeRen.Utilities.ScreenHelper.GetDpiRatio();
            // Screen.FromRectangle returns the screen with the largest overlap with the scaled
            // rectangle. For example, at ratio 1.5 a Left of 1280 becomes an X of 1920.
            SlideShowWindow slideShowWindow = App.PPTController.GetActivePresentation().SlideShowWindow;
            return System.Windows.Forms.Screen.FromRectangle(
                  new System.Drawing.Rectangle()
                  {
                      X = (int)(slideShowWindow.Left * ratio),
                      Y = (int)(slideShowWindow.Top * ratio),
                      Width = (int)(slideShowWindow.Width * ratio),
                      Height=(int)(slideShowWindow.Height * ratio)
                  });
        }

        /// <summary>
        /// 获取到PPT隐藏的屏幕
        /// </summary>
        /// <param name="current_screen"></param>
        /// <returns></returns>
        public static System.Windows.Forms.Screen GetPPTPreviousScreen(System.Windows.Forms.Screen current_screen)
        {
            // This stays 0 when no screen shares the given screen's top-left corner, and in that
            // case the first screen is returned.
            int PreviousScreenIndex = 0;
            for (int i = 0; i < System.Windows.Forms.Screen.AllScreens.Length; i++)
            {
                System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.AllScreens[i];
                if (current_screen.Bounds.X == screen.Bounds.X)//找到当前屏幕，其后一个屏幕即为另一屏幕
                {
                    if (current_screen.Bounds.Y == screen.Bounds.Y)//避免2块屏幕分辨率一样（上下排放）
                    {
                        // The index of the screen after the match is stored. If several screens
                        // matched, the last match wins.
                        PreviousScreenIndex = i + 1;
                    }
                }
            }
            // Wraps past the end of the list. With two screens, a match at index 1 gives 2, which
            // becomes 0.
            if (PreviousScreenIndex >= System.Windows.Forms.Screen.AllScreens.Length)
            {
                PreviousScreenIndex = 0;
            }
            return System.Windows.Forms.Screen.AllScreens[PreviousScreenIndex];
        }
    }
}
