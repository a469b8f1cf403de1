using System;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 鼠标相关：屏幕坐标，以及滑块的滚轮调节（start/end 供调用方记录历史）
    /// </summary>
    public static class MouseHelper
    {
        public static Point GetMousePositionWindowsForms()
        {
            var point = System.Windows.Forms.Control.MousePosition;
            return new Point(point.X, point.Y);
        }

        /// <summary>
        /// One wheel notch moves the slider one SmallChange up or down, within its range.
        /// </summary>
        public static void SliderMouseWheel(Slider slider, int delta, Action start = null, Action end = null)
        {
            if (slider == null || delta == 0)
            {
                return;
            }
            start?.Invoke();
            double value = slider.Value + (delta > 0 ? slider.SmallChange : -slider.SmallChange);
            slider.Value = Math.Max(slider.Minimum, Math.Min(slider.Maximum, value));
            end?.Invoke();
        }
    }
}
