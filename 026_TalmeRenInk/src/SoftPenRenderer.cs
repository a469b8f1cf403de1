/*
 * Draws soft-brush ink for the device that owns the renderer, replacing each point's pressure with
 * one derived from the touch contact area. On stylus down it registers a new DownID, creates fresh
 * pressure and smoothing filters, and starts LstStylusPoint. On move, each point gets an
 * area-based pressure and is smoothed by SpotFilter, and the batch is then offered to the Bezier
 * filter. Both handlers run under a lock on DictConfirm and show exceptions in a message box
 * rather than rethrowing them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Collections.Generic;
using System.Windows.Ink;
using System.Linq;
using TalmeRen.Utilities.Bezier;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.Ink.Stylus;
using TalmeRen.Utilities;

using ExMsg = TalmeRen.ExMessageBox.ShowMessageBox;

namespace TalmeRen.Ink
{
    /// <summary>
    /// 软笔绘图类
    /// </summary>
    public class SoftPenRenderer : PenRendererBase
    {
        public SpotFilter mCoordFilter;

        private SimulatePressure mSimulatePressure;

        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            if (!CanDraw) return;

            try
            {
                // OnWritingStarted is raised only while no device owns the renderer. The check
                // below goes on only if DeviceID then matches this input's device.
                if (DeviceID == null)
                {
                    OnWritingStarted(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));
                }
                lock (DictConfirm)
                if (DeviceID != null && rawStylusInput.StylusDeviceId == (int)DeviceID)
                {
                    DownID = Guid.NewGuid();
                    DictConfirm.Add(DownID, true);//加入到Pens中

                    AddActivedRenderer(DeviceID.ToInt32(), this);

                    StylusPointCollection allPoints = rawStylusInput.GetStylusPoints();
                    LstStylusPoint = new StylusPointCollection(allPoints.Description);

                    // A fresh simulator and fresh filters for each stroke, so the adaptive
                    // pressure range and the smoothing history start over.
                    mSimulatePressure = new SimulatePressure();
                    // Filters
                    mCoordFilter = new SpotFilter();
                    bezierFilter = new BezierFilter();

                    bezierFilter.FilterPoints(rawStylusInput, DrawingAttributes);

                    LstStylusPoint.Add(rawStylusInput.GetStylusPoints());

                    // Move batches that are not newer than this timestamp are ignored.
                    lastDrawTimestamps = rawStylusInput.Timestamp;

                    OnBaseStylusDown(rawStylusInput);

                    // 数据处理结束通
                    rawStylusInput.NotifyWhenProcessed(new StylusHandleEventArgs(DownID));
                }
            }
            catch (Exception ex)
            {
                ExMsg.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 移动笔的时候：坐标位置变更
        /// </summary>
        /// <param name="rawStylusInput"></param>
        protected override void OnStylusMove(RawStylusInput rawStylusInput)
        {
            if (!CanDraw) return;

            try
            {
                // A move is accepted only from the owning device, only after a down has created
                // LstStylusPoint, and only with a timestamp later than the last drawn batch.
                lock (DictConfirm)
                if (DeviceID != null && rawStylusInput.StylusDeviceId == (int)DeviceID &&
                    LstStylusPoint != null &&
                    rawStylusInput.Timestamp > lastDrawTimestamps)
                {
                    OnWriting(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));

                    StylusPointCollection allPoints = rawStylusInput.GetStylusPoints();
                    StylusPointCollection pointCopy = rawStylusInput.GetStylusPoints().Clone();

                    foreach (var point in allPoints)
                    {
                        //反射算出软笔的压力值
                        var area = StylusHelper.GetArea(point);
                        var pressStylus = area > 0 ? mSimulatePressure.GetPressureFactor(area) : 0.5f;

                        // The temporary point carries only X, Y and the simulated pressure into
                        // the filter.
                        var stylusPointTemp = new StylusPoint(point.X, point.Y, pressStylus);

                        //矫正笔位置
                        var newPoint = mCoordFilter.AddPoint(rawStylusInput.StylusDeviceId, stylusPointTemp);

                        // The copy keeps the input's description and any extra properties, and
                        // only X, Y and pressure are replaced. Removing and re-appending in input
                        // order keeps the original order.
                        var adjustedPoint = pointCopy.FirstOrDefault(i => i.Equals(point));

                        adjustedPoint.X = newPoint.X;
                        adjustedPoint.Y = newPoint.Y;
                        adjustedPoint.PressureFactor = newPoint.PressureFactor;

                        pointCopy.Remove(point);
                        pointCopy.Add(adjustedPoint);
                    }

                    rawStylusInput.SetStylusPoints(pointCopy);

                    var handledByFilter = bezierFilter.FilterPoints(rawStylusInput, DrawingAttributes);

                    // When the filter reports the batch as handled, the batch is not stored, the
                    // timestamp does not advance and the base move is skipped.
                    if (handledByFilter == true) return;//笔移动触点大于2，绘制曲线

                    LstStylusPoint.Add(rawStylusInput.GetStylusPoints());

                    lastDrawTimestamps = rawStylusInput.Timestamp;

                    OnBaseStylusMove(rawStylusInput);
                }
            }
            catch (Exception ex)
            {
                ExMsg.ShowError(ex.Message, ex);
            }
        }
    }
}
