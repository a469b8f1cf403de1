/*
 * Shapes the pressure of stylus strokes per device. SetFirstPoint starts a stroke and sets each
 * point's pressure from its contact area. GetValidPoint thins out move input and then sets
 * pressure from pen speed through StylusHandle. GetStylusUpPoint fades the stroke's end toward
 * 0.01 and drops the device's state. Each device's last point and last timestamp are kept in
 * dicInfo, and the getters read them with the dictionary indexer, so SetFirstPoint must run for a
 * device before GetValidPoint or StylusHandle. One shared instance holds a single
 * SimulatePressure, so its adaptive range carries across strokes and devices.
 */
using TalmeRen.Ink.Stylus;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;

namespace TalmeRen.Ink.Helper
{
    public class StrokeHelper
    {
        private SimulatePressure mSimulatePressure;
        /// <summary>
        /// Numerator of the speed rule in StylusHandle: the target pressure is sValue divided by
        /// speed, so faster movement gives lighter pressure.
        /// </summary>
        private float sValue = 0.25F;
        private double penSize = 0;
        /// <summary>
        /// Per-device stroke state keyed by StylusDeviceId. CheckDic creates an entry on the first
        /// set, and an entry is removed when the stroke ends.
        /// </summary>
        private Dictionary<int, StrokeInfo> dicInfo = new Dictionary<int,StrokeInfo>();

        private static StrokeHelper instance = null;

        private StrokeHelper()
        {
            mSimulatePressure = new SimulatePressure();
        }

        /// <summary>
        /// Created on first access and then shared by every caller, so all devices use the same
        /// dicInfo and pressure simulator.
        /// </summary>
        public static StrokeHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StrokeHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// Starts a stroke. It resets the device's point count and gives every input point a
        /// pressure from its contact area. It then stores the last adjusted point and the input
        /// timestamp as the reference for later GetValidPoint calls. The input must hold at least
        /// one point, because Last() is taken.
        /// </summary>
        public StylusPointCollection SetFirstPoint(RawStylusInput stylusInput, double penSize)
        {
            this.SetPrePointCount(stylusInput.StylusDeviceId, 0);

            this.penSize = penSize;

            StylusPointCollection allPoints = stylusInput.GetStylusPoints();
            StylusPointCollection pointCopy = allPoints.Clone(); 

            foreach (var point in allPoints)
            {
                // StylusPoint is a value type, so the point is found in the copy, changed there,
                // then removed and re-appended. Points are visited in input order, so the copy
                // ends in its original order.
                var thisPoint = pointCopy.First(i => i.Equals(point));

                var area = StylusHelper.GetArea(thisPoint);

                // A point without width or height data has area 0 and gets the neutral 0.5
                // pressure.
                var pressure = area > 0 ? mSimulatePressure.GetPressureFactor(area) : 0.5F;

                thisPoint.PressureFactor = pressure;

                pointCopy.Remove(point);

                pointCopy.Add(thisPoint);
            }

            // 笔帽点记录
            this.SetLastPoint(stylusInput.StylusDeviceId, pointCopy.Last());
            this.SetLastTime(stylusInput.StylusDeviceId, stylusInput.Timestamp);

            return pointCopy;
        }

        /// <summary>
        /// Drops each point that lies closer than 2 units to the last kept point, starting from
        /// lastStylusPoint. Example: with lastStylusPoint at (0,0), the input (1,0), (3,0), (4,0)
        /// keeps only (3,0), since (4,0) is 1 away from it. Reads no per-device state.
        /// </summary>
        public StylusPointCollection GetValidPointWithDistance(RawStylusInput stylusInput,StylusPoint lastStylusPoint)
        {
            StylusPointCollection pts = stylusInput.GetStylusPoints().Clone();

            Point pt = lastStylusPoint.ToPoint();

            foreach (var pt1 in stylusInput.GetStylusPoints())
            {
                Point p1 = pt1.ToPoint();

                double en_ds = GetDistance(pt, p1);

                if (en_ds < 2)
                {
                    pts.Remove(pt1);
                }
                else
                    pt = p1;
            }

            return pts;
        }

        public StylusPointCollection GetValidPoint(RawStylusInput stylusInput, StylusPoint lastStylusPoint)
        {
            StylusPointCollection pts = stylusInput.GetStylusPoints().Clone();

            // Time since the last accepted batch. This reads dicInfo, so SetFirstPoint must have
            // run for this device or the lookup throws.
            var du = stylusInput.Timestamp - GetLastTime(stylusInput.StylusDeviceId);

            var dis = GetDistance(lastStylusPoint.ToPoint(), pts.Last().ToPoint());

            // A batch that arrives within 5 timestamp units and ends less than 20 units from
            // lastStylusPoint is discarded whole. The stored time is left unchanged, so the next
            // batch is measured from the same moment.
            if (du <= 5 && dis < 20f)
            {
                pts.Clear();
                return pts;
            }

            foreach (var pt1 in stylusInput.GetStylusPoints())
            {
                Point p1 = pt1.ToPoint();

                // The reference here is the device's stored last point, which advances to each
                // kept point. Points closer than 3 units to it are dropped.
                double en_ds = GetDistance(this.GetLastPoint(stylusInput.StylusDeviceId).ToPoint(), p1);

                if (en_ds < 3)
                {
                    pts.Remove(pt1);
                }
                else
                    this.SetLastPoint(stylusInput.StylusDeviceId, pt1);
            }

            // Pressure is set before the new time is stored, because StylusHandle reads the
            // previous timestamp to get the elapsed time.
            pts = StylusHandle(stylusInput.StylusDeviceId, pts, lastStylusPoint, stylusInput.Timestamp);

            this.SetLastTime(stylusInput.StylusDeviceId, stylusInput.Timestamp);

            return pts;
        }

        /// <summary>
        /// Sets pressure from speed. Speed is the straight distance from lastStylusPoint to the
        /// batch's last point, divided by the elapsed time, and the target pressure is sValue
        /// divided by that speed. An empty batch, or an elapsed time of zero or less, returns the
        /// input unchanged.
        /// </summary>
        public StylusPointCollection StylusHandle(int devId, StylusPointCollection points, StylusPoint lastStylusPoint, int currentTime)
        {
            if (points.Count() <= 0)
            {
                return points;
            }
                
            Point pt1 = lastStylusPoint.ToPoint();

            var du = currentTime - GetLastTime(devId);

            if (du <= 0)
            {
                return points;
            }

            StylusPointCollection pts = points.Clone();

            //模拟压力系数
            float powVal = 0.03F;

            Point currentPoint = points.Last().ToPoint();

            float dis = GetDistance(currentPoint, pt1);

            float v = dis / du;

            float realP = sValue / v;
            float difPre = realP - lastStylusPoint.PressureFactor;

            for (int i = 0; i < points.Count; i++)
            {
                var item = pts[i];

                float pre = 0f;

                // When the target equals the previous pressure, every point simply takes the
                // target.
                if (difPre == 0)
                {
                    pre = realP;
                }
                else
                {
                    float distanc = GetDistance(pt1, item.ToPoint());

                    // Each point moves from the previous pressure toward the target by at most
                    // 0.03 per unit of its distance from the point before it, clamped to 0..1.
                    // Example: previous 0.5, dis 10 and du 5 give v 2, realP 0.125 and rate
                    // -0.0375, capped to 0.03; a point 4 units after its predecessor gets 0.5 -
                    // 0.12 = 0.38.
                    var rate = difPre / dis;

                    var pow = Math.Min(Math.Abs(rate), powVal);

                    pow *= distanc;

                    pre = lastStylusPoint.PressureFactor + pow * (rate / Math.Abs(rate));

                    pre = Math.Max(0, Math.Min(1, pre));
                }

                item.PressureFactor = pre;

                // Written back by a remove and an insert at the same index, so the order is kept.
                pts.RemoveAt(i);
                
                pts.Insert(i, item);
                // The next point's distance is measured from this one, so each step covers one
                // segment, not the running path length.
                pt1 = item.ToPoint();
            }

            return pts;
        }

        /// <summary>
        /// Ends a stroke. Pressure fades linearly from lastStylusPoint's value toward 0.01 along
        /// the path, the final point is forced to 0.01, and the device's state is removed. Example:
        /// a previous pressure of 0.5 and a straight distance dis of 10 give a slope of -0.049, so
        /// a point 4 units along the path gets 0.304.
        /// </summary>
        public StylusPointCollection GetStylusUpPoint(int devId, StylusPointCollection stylusInput, StylusPoint lastStylusPoint)
        {
            StylusPointCollection pts = stylusInput.Clone();

            if (pts.Count() <= 0)
            {
                return pts;
            }

            float dis = GetDistance(pts.Last().ToPoint(), lastStylusPoint.ToPoint());

            float chaZhi = 0.01f - lastStylusPoint.PressureFactor;

            Point pt4 = lastStylusPoint.ToPoint();

            float distance1 = 0f;

            StylusPointCollection pts1 = pts.Clone();

            // The final point is skipped because it is set to 0.01 below. distance1 adds up path
            // length from lastStylusPoint, and any value that falls under 0 becomes 0.01.
            for (int i = 0; i < pts.Count - 1; i++)
            {
                var pt = pts1[i];

                distance1 += GetDistance(pt4, pt.ToPoint());
                float rate1 = chaZhi / dis;
                float preTemp = lastStylusPoint.PressureFactor + rate1 * distance1;

                preTemp = preTemp > 1 ? 1 : preTemp;
                preTemp = preTemp < 0 ? 0.01F : preTemp;

                pt.PressureFactor = preTemp;

                pts1.RemoveAt(i);

                pts1.Insert(i, pt);
                pt4 = pt.ToPoint();
            }


            var temp2 = pts.Last();

            temp2.PressureFactor = 0.01F;

            pts1.Remove(pts1.Last());

            pts1.Add(temp2);

            // The next stroke on this device must begin with SetFirstPoint again.
            if (dicInfo.Keys.Contains(devId))
            {
                dicInfo.Remove(devId);
            }

            return pts1;
        }

        /// <summary>
        /// Only clears the device's state; no points are produced or changed.
        /// </summary>
        public void GetStylusUpPoint(int devId)
        {
            if (dicInfo.Keys.Contains(devId))
            {
                dicInfo.Remove(devId);
            }
        }

        /// <summary>
        /// Uses the same linear fade as GetStylusUpPoint, but between firstValue and lastValue. The
        /// slope comes from the straight distance jianJu between the first and last point, and path
        /// length is added up from lastPoint. The final point keeps its pressure.
        /// </summary>
        private StylusPointCollection CalcPressFactory(StylusPointCollection points, Point lastPoint, float firstValue, float lastValue)
        {
            if (points.Count() <= 0)
            {
                return points;
            }

            float jianJu = GetDistance(points.Last().ToPoint(), points.First().ToPoint());

            var p = points.Clone();

            var cha = lastValue - firstValue;

            float distance1 = 0f;

            for (int i = 0; i < points.Count - 1; i++)
            {
                var pt = p[i];

                distance1 += GetDistance(lastPoint, pt.ToPoint());

                var rate1 = cha / jianJu;

                float pre = firstValue + rate1 * distance1;

                pre = pre > 1 ? 1 : pre;

                pre = pre < 0 ? 0.01F : pre;

                pt.PressureFactor = pre;

                p.RemoveAt(i);

                p.Insert(i, pt);

                lastPoint = pt.ToPoint();
            }

            return p;
        }

        /// <summary>
        /// 计算两点之间的距离
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private float GetDistance(Point s, Point e)
        {
            return (float)(e - s).Length;
        }

        /// <summary>
        /// These getters use the indexer and throw KeyNotFoundException for a device with no entry.
        /// The setters below create the entry through CheckDic first.
        /// </summary>
        private int GetPrePointCount(int devId)
        {
            return this.dicInfo[devId].PrePointCount;
        }

        private StylusPoint GetLastPoint(int devId)
        {
            return this.dicInfo[devId].LastPoint;
        }

        private int GetLastTime(int devId)
        {
            return this.dicInfo[devId].LastTime;
        }

        private void SetPrePointCount(int devId, int preCount)
        {
            CheckDic(devId);
            this.dicInfo[devId].PrePointCount = preCount;
        }

        private void SetLastPoint(int devId, StylusPoint sp)
        {
            CheckDic(devId);
            this.dicInfo[devId].LastPoint = sp;
        }

        private void SetLastTime(int devId, int t)
        {
            CheckDic(devId);
            this.dicInfo[devId].LastTime = t;
        }

        private void CheckDic(int devId)
        {
            if (!this.dicInfo.Keys.Contains(devId))
            {
                this.dicInfo.Add(devId, new StrokeInfo());
            }
        }
    }
}
