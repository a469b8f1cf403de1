/*
 * Reads the contact width and height of stylus points and converts them to pixels at 96 per inch,
 * giving the contact area that drives simulated pressure. It also tests whether a point collection
 * carries area or pressure data.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TalmeRen.Utilities.Bezier;

namespace TalmeRen.Ink.Stylus
{
    /// <summary>
    /// 笔※助手 
    /// </summary>
    public static class StylusHelper
    {
        /// <summary>
        /// 获取触点面积
        /// </summary>
        /// <param name="point">触点</param>
        /// <returns>触点面积值</returns>
        public static double GetArea(StylusPoint point)
        {
            // Width times height in pixels. The result is 0 when either property is absent, which
            // callers treat as having no area data.
            var width = GetStylusPointWidthOrHeight(point, true);

            var height = GetStylusPointWidthOrHeight(point, false);

            return width * height;
        }

        /// <summary>
        /// 获取触点象素宽高
        /// </summary>
        /// <param name="point">触点</param>
        /// <returns>象素宽高</returns>
        public static Size GetTouchSize(StylusPoint point)
        {
            double width = GetStylusPointWidthOrHeight(point, true);

            double height = GetStylusPointWidthOrHeight(point, false);

            return new Size(width, height);
        }

        /// <summary>
        /// 判断此笔触点集合是否有触点面积信息
        /// </summary>
        /// <param name="points">笔触点集合</param>
        /// <returns>是否有触点面积信息</returns>
        public static bool HasTouchAreaInfo(StylusPointCollection points)
        {
            // Only Width is checked; Height is not needed for a true result.
            return points.Description.HasProperty(StylusPointProperties.Width);
        }

        /// <summary>
        /// 判断此笔触点集合是否有压力信息
        /// </summary>
        /// <param name="points">笔触点集合</param>
        /// <returns>是否有压力信息</returns>
        public static bool HasPressureInfo(StylusPointCollection points)
        {
            //需要遍历点集合判断有没有压力信息
            foreach (var point in points)
            {
                // WPF reports 0.5 for points without pressure data, so any value away from 0.5
                // means real pressure. An empty collection returns false.
                if (Math.Abs(point.PressureFactor - 0.5) > 0.00001)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 获取触点宽或高
        /// </summary>
        /// <param name="stylusPoint">触点</param>
        /// <param name="isWidth">true表示宽，false表示高</param>
        /// <returns>象素</returns>
        public static double GetStylusPointWidthOrHeight(StylusPoint stylusPoint, bool isWidth)
        {
            StylusPointProperty stylusPointProperty = isWidth ? StylusPointProperties.Width : StylusPointProperties.Height;

            //得到的像素宽度
            double size = 0;

            // A missing property leaves size at 0.
            if (stylusPoint.HasProperty(stylusPointProperty))
            {
                //得到的像素宽度
                size = stylusPoint.GetPropertyValue(stylusPointProperty);

                //分辨率和相应单位：1个像素 = 0.026458333 厘米
                var stylusPointPropertyInfo = stylusPoint.Description.GetPropertyInfo(stylusPointProperty);

                // The raw value divided by the resolution gives a length in the property's unit,
                // and a resolution close to 0 gives 0. Centimetres become inches, and inches
                // become pixels at 96 per inch; any other unit is treated as inches. Example: a
                // raw 100 at a resolution of 1000 per cm is 0.1 cm, about 3.78 pixels.
                size = DoubleUtil.AreClose(stylusPointPropertyInfo.Resolution, 0) ? 0 : size / stylusPointPropertyInfo.Resolution;

                if (stylusPointPropertyInfo.Unit == StylusPointPropertyUnit.Centimeters)
                {
                    size /= 2.54;
                }

                size *= 96;
            }

            return size;
        }
    }
}
