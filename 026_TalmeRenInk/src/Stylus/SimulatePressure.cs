/*
 * Turns a touch contact area into a pressure factor between 0 and 1. GetPressureFactor scales the
 * area by maxPenSize and passes it through GetAdjustedPressure, which rescales it against a slowly
 * adapting min and max. It then raises the result to pressureScaleExponent, which lowers small
 * values more than large ones. The adaptive range is instance state, so results depend on the
 * earlier calls made on the same object.
 */
using System;
using System.Windows.Input;

namespace TalmeRen.Ink.Stylus
{
    /// <summary>
    /// 模拟压力类
    /// </summary>
    public class SimulatePressure
    {
        public const float PRESSURE_UPDATE_DECAY = 0.2F;
        public const int PRESSURE_UPDATE_STEPS_NORMAL = 2; // *10ms
      
        private float mPressureMin = 0;
        private float mPressureMax = 1;    
        private int mPressureCountdownStart = PRESSURE_UPDATE_STEPS_NORMAL;
        private int mPressureUpdateCountdown = PRESSURE_UPDATE_STEPS_NORMAL;
        /// <summary>
        /// The recent bounds start reversed, so the first sample sets both of them.
        /// </summary>
        private float mPressureRecentMin = 1f;
        private float mPressureRecentMax = 0f;
      
        private const float pressureScaleExponent = 3.8f;//在线笔=1/1/2.3/3.8/6.8
        private const double maxPenSize = 600;//软笔最大笔头直径

        /// <summary>
        /// 软笔反射压力值
        /// </summary>
        /// <param name="AreaS"></param>
        /// <returns></returns>
        public float GetPressureFactor(double AreaS)
        {
            // Example: an area of 300 gives 0.5; if the adjusted value stays 0.5, then 0.5^3.8 is
            // about 0.072.
            if(AreaS > maxPenSize) AreaS = maxPenSize;

            float pressure = (float)(AreaS / maxPenSize);

            pressure = GetAdjustedPressure(pressure);

            float adjPressure = (float)Math.Pow(pressure, pressureScaleExponent);

            float MIN_PRESSURE = 0;

            float MAX_PRESSURE = (float)Math.Pow(2, pressureScaleExponent);

            // cap it to valid range
            if (adjPressure > MAX_PRESSURE)
                adjPressure = MAX_PRESSURE;
            if (adjPressure < MIN_PRESSURE)
                adjPressure = MIN_PRESSURE;

            // The lerp from 0 and the division by MAX_PRESSURE cancel out, so the result is
            // adjPressure capped at 1.
            float fAdjPressure =  lerp(MIN_PRESSURE, MAX_PRESSURE, adjPressure);

            pressure = fAdjPressure / MAX_PRESSURE;

            if (pressure > 1f)
            {
                pressure = 1f;
            }
            return pressure;
        }



        public float GetAdjustedPressure(float pressure)
        {
            // find any new global min/max
            if (pressure < mPressureRecentMin) mPressureRecentMin = pressure;
            if (pressure > mPressureRecentMax) mPressureRecentMax = pressure;

            // update global min/max for release
            mPressureUpdateCountdown--;
            // Every PRESSURE_UPDATE_STEPS_NORMAL calls, the stored min and max move 20% toward the
            // recent extremes, and the recent values reset. Example: starting from 0 and 1, two
            // samples of 0.5 give a min of 0.1 and a max of 0.9, so 0.5 maps to 0.4/0.8 = 0.5.
            if (mPressureUpdateCountdown == 0)
            {
                float f = PRESSURE_UPDATE_DECAY;
                mPressureMin = (1 - f) * mPressureMin + f * mPressureRecentMin;
                mPressureMax = (1 - f) * mPressureMax + f * mPressureRecentMax;

                mPressureRecentMin = 1f;
                mPressureRecentMax = 0f;

                mPressureUpdateCountdown = mPressureCountdownStart;
            }

            float adj = Math.Abs((pressure - mPressureMin) / (mPressureMax - mPressureMin));

            // A value more than twice the stored range away from the min is returned unscaled.
            if (adj > 2)
            {
                return pressure;
            }
            else
            {
                return adj;
            }
        }

        /// <summary>
        /// 每次返回a,b之间一点
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        public static float lerp(float a, float b, float f)
        {
            // An f outside 0..1 goes beyond a or b.
            return a + f * (b - a);
        }
    }
}
