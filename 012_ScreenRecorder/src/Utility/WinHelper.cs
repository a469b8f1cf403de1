/*
 * Declares the User32 FindWindow call and adds an extension method that brings a WPF window to the
 * front.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Automation;

namespace ScreenRecorder.Utility
{
    public class Win32
    {
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    }

    public static class WinHelper
    {
        /// <summary>
        /// A window that is visible but minimized is restored first. Opacity is set to 1 so a
        /// transparent window can be seen, and then Show and Activate give it focus.
        /// </summary>
        public static void ShowAndFocus(this Window W)
        {
            if (W.IsVisible && W.WindowState == WindowState.Minimized)
            {
                W.WindowState = WindowState.Normal;
            }

            W.Opacity = 1.0;
            W.Show();
            W.Activate();
        }
    }
}
