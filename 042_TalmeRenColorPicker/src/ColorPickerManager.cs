/*
 * Reads the color of one screen pixel through Win32 GDI calls: it takes a device context for the
 * whole screen, queries the pixel at the given physical screen coordinates, releases the context,
 * and unpacks the result into an opaque System.Drawing.Color.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace TalmeRen.ColorPicker
{
    /// <summary>
    /// 取色管理
    /// </summary>
    public class ColorPickerManager
    {
        /// <summary>
        /// 拷贝屏幕
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool BitBlt(IntPtr hdcDest,
           int nXDest, int nYDest, int nWidth,
           int nHeight, IntPtr hdcSrc, int nXSrc,
           int nYSrc, int dwRop);
        /// <summary>
        /// 获取指定显示器或者整个屏幕的设备环境
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateDC(string lpszDriver,
           string lpszDevice, string lpszOutput, IntPtr lpInitData);
        /// <summary>
        /// 检索指定窗口的工作区的设备环境的句柄
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hwnd);
        /// <summary>
        /// Frees a device context obtained from GetDC, and must be passed the same window handle
        /// the context was requested for, which here is IntPtr.Zero for the screen.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);
        /// <summary>
        /// 获取制定区域的像素颜色
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern uint GetPixel(IntPtr hdc, int nXPos, int nYPos);

        /// <summary>
        /// 取色
        /// </summary>
        public static Color GetColor(int x, int y)
        {
            IntPtr hdc = GetDC(IntPtr.Zero);//获取当前窗口的画板 IntPtr.Zero获取整个屏幕的HDC
            uint pixel = GetPixel(hdc, x, y);   //当前指针下的color
            ReleaseDC(IntPtr.Zero, hdc); //释放掉画板对象 IntPtr.Zero释放整个屏幕的HDC
            // GetPixel returns a COLORREF laid out as 0x00BBGGRR, so red is the low byte; for
            // example 0x00336699 gives R=0x99, G=0x66, B=0x33, and this overload of FromArgb makes
            // the color fully opaque.
            return Color.FromArgb((int)(pixel & 0x000000FF),
                          (int)(pixel & 0x0000FF00) >> 8,
                          (int)(pixel & 0x00FF0000) >> 16);
        }
    }
}
