using System;
using System.Windows;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace TalmeRen.Cloud.Common
{
    /// <summary>
    /// Reads the pointer position from the operating system instead of WPF input events, then maps
    /// it into the coordinates of a given element.
    /// </summary>
    public class MouseUtilities
    {
        //A Windows POINT structure (http://msdn2.microsoft.com/en-us/library/ms740167.aspx),
        //this is used to store the X and Y coordinates of the mouse pointer.
        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            /// <summary>
            /// Sequential layout with two 32-bit integers matches the native POINT that the user32
            /// calls fill in.
            /// </summary>
            public Int32 X;
            public Int32 Y;
        };


        //Retrieves the cursor's position, in screen coordinates.
        //See http://msdn.microsoft.com/en-us/library/ms648390(VS.85).aspx for information.

        //See http://msdn.microsoft.com/en-us/library/ms648381(VS.85).aspx for information about the structure members.
        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(ref Win32Point pt);

        //Converts the screen coordinates of a specified point on the screen to client-area coordinates.
        //See http://msdn.microsoft.com/en-us/library/ms647996.aspx for information.
        [DllImport("user32.dll")]
        private static extern bool ScreenToClient(IntPtr hwnd, ref Win32Point pt);

        /// <summary>
        /// Returns the current position of the mouse pointer relative to the specified visual element.
        /// </summary>
        /// 
        /// <param name="relativeTo">A visual element that the mouse's position is calculated relative to.</param>
        public static Point GetMousePosition(Visual relativeTo)
        {
            // If GetCursorPos fails, the zeroed fields stay, giving screen point (0, 0).
            Win32Point mouse = new Win32Point();
            // PointFromScreen applies the element's transforms and throws if relativeTo is not
            // connected to a presentation source.
            GetCursorPos(ref mouse);

            // Using PointFromScreen instead of ScreenToClient
            return relativeTo.PointFromScreen(new Point(mouse.X, mouse.Y));
        }
    }
}
