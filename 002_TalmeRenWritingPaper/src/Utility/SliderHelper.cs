using System;
using System.Windows;

namespace TalmeRen.WritingPaper.Utility
{
    /// <summary>
    /// 旋钮滑块的角度计算
    /// </summary>
    public static class SliderHelper
    {
        /// <summary>
        /// 点相对圆心 (radius, radius) 的角度（弧度，0 到 2π）：从正上方起顺时针量，
        /// 与 RotateTransform 的正角方向一致。
        /// </summary>
        public static double GetAngleR(Point point, double radius)
        {
            double angle = Math.Atan2(point.X - radius, radius - point.Y);
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }
    }
}
