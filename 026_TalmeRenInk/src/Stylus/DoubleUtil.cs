/*
 * Compares doubles with a tolerance that grows with their magnitude.
 */
using System;

namespace TalmeRen.Ink.Stylus
{
    /// <summary>
    /// 浮点比较
    /// </summary>
    internal static class DoubleUtil
    {
        /// <summary>
        /// 两数相等，或相差在其大小的相对误差之内
        /// </summary>
        public static bool AreClose(double value1, double value2)
        {
            if (value1 == value2)
            {
                return true;
            }
            // The double machine epsilon times (|a|+|b|+10). The +10 keeps a floor near zero: 0
            // against 1e-16 gives a tolerance of about 2.2e-15, so they count as close.
            double epsilon = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * 2.2204460492503131e-16;
            return Math.Abs(value1 - value2) < epsilon;
        }
    }
}
