/*
 * Smooths stylus positions and pressures for each device with an exponentially weighted mean over
 * a short history. AddPoint puts the newest point at the front of the device's list, drops the
 * oldest once mBufSize is reached, and returns the weighted mean of the list. FlushPoints drains
 * the list into a tail of means and forgets the device. With the default decays, pressure is
 * averaged over more history than position.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace TalmeRen.Ink.Stylus
{
    /// <summary>
    /// 坐标平滑筛选器
    /// </summary>
    public class SpotFilter
    {
        const int SMOOTHING_FILTER_WLEN = 10;           // smoothing mean window length
        const float SMOOTHING_FILTER_POS_DECAY = 0.65F; // pos weight decay per frame back
        const float SMOOTHING_FILTER_PRESSURE_DECAY = 0.9F; // pressure weight decay per frame back

        private int mBufSize;           // length of position/pressure circular buffers
        private float mPosDecay;        // weight coefficient for position exponential mean
        private float mPressureDecay;   // weight coefficient for pressure exponential mean

        /// <summary>
        /// 设备对应筛选器列表
        /// </summary>
        public Dictionary<int, List<StylusPoint>> FilterDic;

        /// <summary>
        /// 实例化 (指定默认参数值)
        /// </summary>
        public SpotFilter()
            : this(SMOOTHING_FILTER_WLEN, SMOOTHING_FILTER_POS_DECAY, SMOOTHING_FILTER_PRESSURE_DECAY)
        {
        }

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="size">筛选器大小</param>
        /// <param name="posDecay">权重减量(范围0f-1f之间)</param>
        /// <param name="pressureDecay">压力权重减量(范围0f-1f之间)</param>
        public SpotFilter(int size, float posDecay, float pressureDecay)
        {

            FilterDic = new Dictionary<int, List<StylusPoint>>();
            mBufSize = size;

            // A decay outside 0..1 falls back to 1, which gives every buffered point equal weight.
            mPosDecay = (posDecay >= 0f && posDecay <= 1f) ? posDecay : 1f;

            mPressureDecay = (pressureDecay >= 0f && pressureDecay <= 1f) ? pressureDecay : 1f;
        }

        /// <summary>
        /// 筛选计算坐标点
        /// </summary>
        /// <returns>计算得坐标点</returns>
        private StylusPoint FilteredOutput(List<StylusPoint> mSpots)
        {
            // The newest point, first in the list, gets weight 1, and each older one gets the
            // previous weight times the decay. Example with the default 0.65: a newest x of 10 and
            // an older x of 0 give 10/1.65 ≈ 6.06. The result carries only X, Y and pressure.
            // Callers here always pass a non-empty list, so the weight totals are never zero.
            StylusPoint o; o = new StylusPoint();

            float posWeight = 1f;
            float posWeightTotal = 0f;

            float pressureWeight = 1f;
            float pressureWeightTotal = 0f;

            double sumX = 0;
            double sumY = 0;

            float pressureSum = 0f;

            foreach (var point in mSpots)
            {
                sumX += point.X * posWeight;
                sumY += point.Y * posWeight;
                pressureSum += point.PressureFactor * pressureWeight;

                posWeightTotal += posWeight;
                posWeight *= mPosDecay;

                pressureWeightTotal += pressureWeight;
                pressureWeight *= mPressureDecay;
            }

            o.X = (double)(sumX / posWeightTotal);
            o.Y = (double)(sumY / posWeightTotal);
            o.PressureFactor = (float)(pressureSum / pressureWeightTotal);

            return o;
        }

        /// <summary>
        /// 添加坐标点
        /// </summary>
        /// <param name="deviceId">设备id</param>
        /// <param name="c">坐标点</param>
        /// <returns>筛选后坐标点</returns>
        public StylusPoint AddPoint(int deviceId, StylusPoint c)
        {
            if (!FilterDic.ContainsKey(deviceId))
            {
                FilterDic.Add(deviceId, new List<StylusPoint>());
            }

            var spots = FilterDic[deviceId];

            // Keeps the list at mBufSize by dropping the last, oldest, entry before inserting.
            if (spots.Count == mBufSize)
            {
                spots.RemoveAt(spots.Count - 1);
            }

            // 新的坐标点加入列表开始先
            spots.Insert(0, c);

            // 根据列表中的坐标点获得计算过滤以后的坐标点
            return FilteredOutput(spots);            
        }
        

        /// <summary>
        /// 获得过滤的坐标列表
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public List<StylusPoint> FlushPoints(int deviceId)
        {
            // Returns null for a device that never added a point or has already been flushed.
            if (!FilterDic.ContainsKey(deviceId)) return null;

            List<StylusPoint> spots = new List<StylusPoint>();

            var originPoints = FilterDic[deviceId];

            // Each pass emits the mean of the remaining points and then drops the oldest. The
            // output moves toward the newest point and ends exactly on it, and one point is
            // emitted for each buffered point.
            while (originPoints.Count > 0)
            {
                spots.Add(FilteredOutput(originPoints));

                originPoints.RemoveAt(originPoints.Count - 1);
            }

            FilterDic.Remove(deviceId);

            return spots;
        }
    }
}
