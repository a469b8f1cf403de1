/*
 * Tracks the system DPI for WPF code. The values are read once when the class is first used and
 * again whenever Windows reports a display settings change; after each refresh, DisplayChanged is
 * raised with a null sender.
 */
using System;
using System.Reflection;
using System.Windows;

namespace ScreenRecorder.Utility
{
    public class ScreenHelper
    {
        public static int DpiX { get; private set; }

        public static int DpiY { get; private set; }

        public static double DpiFactor { get; private set; }

        static ScreenHelper()
        {
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += (e, i) =>
            {
                UpdateDpi();

                OnDisplayChanged();
            };

            UpdateDpi();
        }

        private static void UpdateDpi()
        {
            var dpiXProperty = typeof(SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static);
            // Reads WPF's non-public static DpiX and Dpi properties by reflection, and uses 96 for
            // either one that is not found.
            var dpiYProperty = typeof(SystemParameters).GetProperty("Dpi", BindingFlags.NonPublic | BindingFlags.Static);

            DpiX = dpiXProperty == null ? 96 : (int)dpiXProperty.GetValue(null, null);
            DpiY = dpiYProperty == null ? 96 : (int)dpiYProperty.GetValue(null, null);

            // This is the scale relative to 96 DPI and comes from DpiX only; for example, 144
            // gives 1.5.
            DpiFactor = DpiX / 96D;
        }

        public static EventHandler DisplayChanged;

        private static void OnDisplayChanged()
        {
            DisplayChanged?.Invoke(null, EventArgs.Empty);
        }

    }
}
