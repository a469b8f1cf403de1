/*
 * Stylus plug-in for the soft pen that can switch a press to erasing and that simulates pressure
 * from the touch contact size. A down from the claimed device starts a new press with fresh
 * pressure, coordinate and Bezier filters. Each later move is either passed on as erase points, or
 * it is filtered by distance, given a pressure from contact area, smoothed and recorded. Both
 * handlers lock DictConfirm, so down and move handling of the shared press state never overlap,
 * and both show errors in a message box instead of throwing.
 */
using TalmeRen.Ink.Helper;
using TalmeRen.Ink.Stylus;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;

namespace TalmeRen.Ink
{
    public class SoftPenAndEraserRenderer : PenAndEraserRenderer
    {
        /// <summary>
        /// Created anew on every writing press, so coordinate smoothing never carries over between
        /// strokes.
        /// </summary>
        public SpotFilter mCoordFilter;
        private SimulatePressure mSimulatePressure;

        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            try
            {
                // With no device claimed yet, WritingStarted is raised; the press goes on only if
                // DeviceID then matches this input's device.
                if (!DeviceID.HasValue)
                {
                    OnWritingStarted(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));
                }
                lock (DictConfirm)
                if (DeviceID.HasValue && DeviceID.Value == rawStylusInput.StylusDeviceId)
                {
                    // A new key for each press, so adding it to DictConfirm cannot collide with an
                    // earlier press.
                    DownID = Guid.NewGuid();
                    DictConfirm.Add(DownID, true);
                    AddActivedRenderer(DeviceID.ToInt32(), this);
                    StylusPointCollection lstNewPoints = rawStylusInput.GetStylusPoints();
                    LstStylusPoint = new StylusPointCollection(lstNewPoints.Description);
                    // When CheckEraser takes the press, State is left to it and nothing from this
                    // down is recorded or drawn.
                    if (lstNewPoints.Count > 0 && CheckEraser(rawStylusInput, lstNewPoints))
                    { return; }

                    this.State = RendererState.Writing;
                    this.mSimulatePressure = new SimulatePressure();
                    this.mCoordFilter = new SpotFilter();
                    bezierFilter = new Utilities.Bezier.BezierFilter();
                    bezierFilter.FilterPoints(rawStylusInput, DrawingAttributes);
                    LstStylusPoint.Add(rawStylusInput.GetStylusPoints());
                    // Later moves with a timestamp not after this one are dropped.
                    lastDrawTimestamps = rawStylusInput.Timestamp;
                    OnBaseStylusDown(rawStylusInput);
                    StylusHandleEventArgs e = new StylusHandleEventArgs() { Renderer = this, DownID = DownID };
                    // The args come back on the application thread once the plug-in chain has
                    // handled this input.
                    rawStylusInput.NotifyWhenProcessed(e);
                }
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        protected override void OnStylusMove(RawStylusInput rawStylusInput)
        {
            try
            {
                lock (DictConfirm)
                if (DeviceID.HasValue && rawStylusInput.StylusDeviceId == DeviceID.Value && LstStylusPoint != null && rawStylusInput.Timestamp > lastDrawTimestamps)
                {
                    if (this.State == RendererState.Erasing)
                    {
                        var eraserPotins = rawStylusInput.GetStylusPoints();
                        Point eraserPotint = new Point();
                        int len = eraserPotins.Count;
                        if (len > 0)
                        {
                            // The packet's last point is the erase position; an empty packet
                            // leaves it at (0,0), while the full point set is still passed on.
                            eraserPotint = new Point(eraserPotins[len - 1].X, eraserPotins[len - 1].Y);
                        }
                        EraserHandleEventArgs e = new EraserHandleEventArgs() { Renderer = this, DownID = DownID, EraseingPoint = eraserPotint, EraseingPoints = eraserPotins.Clone() };
                        rawStylusInput.NotifyWhenProcessed(e);
                    }
                    else if (this.State == RendererState.Writing)
                    {
                        OnWriting(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));

                        //筛选非焦点点
                        var temp = StrokeHelper.Instance.GetValidPointWithDistance(rawStylusInput, LstStylusPoint.Last());
                        // Only points far enough from the last recorded point are kept; if none
                        // remain, the move is dropped and the timestamp stays unchanged.
                        if (temp.Count <= 0)
                            return;
                        StylusPointCollection tempCollection = temp.Clone();

                        // A point whose contact area is not positive gets a fixed pressure of 0.5
                        // instead of a simulated one.
                        foreach (var point in temp)
                        {
                            //根据触点的宽和高 得出面积
                            double area = StylusHelper.GetArea(point);
                            //根据面积计算出在实际书写中面积对应的压力因子
                            float factor = area > 0 ? (float)this.mSimulatePressure.GetPressureFactor(area) : 0.5f;
                            //触摸书写模拟压力值
                            System.Windows.Input.StylusPoint stylusPoint = new System.Windows.Input.StylusPoint(point.X, point.Y, factor);
                            //坐标过滤
                            System.Windows.Input.StylusPoint pt = mCoordFilter.AddPoint(rawStylusInput.StylusDeviceId, stylusPoint);
                            //更换新的压力
                            System.Windows.Input.StylusPoint p = tempCollection.FirstOrDefault(i => i.Equals(point));
                            // StylusPoint is a struct, so p is a copy: it is updated, the original
                            // is removed and the copy appended. For [A,B] this gives [B,A'] and
                            // then [A',B'], which keeps the order.
                            p.X = pt.X;
                            p.Y = pt.Y;
                            p.PressureFactor = pt.PressureFactor;
                            tempCollection.Remove(point);
                            tempCollection.Add(p);
                        }
                        // The filtered points replace the packet's own, so later plug-ins and the
                        // base rendering work on them.
                        rawStylusInput.SetStylusPoints(tempCollection);

                        bool IsChange = bezierFilter.FilterPoints(rawStylusInput, DrawingAttributes);

                        // When the Bezier filter changed the input, the move is not recorded, the
                        // timestamp stays and nothing is drawn.
                        if (IsChange) return;

                        LstStylusPoint.Add(rawStylusInput.GetStylusPoints());

                        lastDrawTimestamps = rawStylusInput.Timestamp;
                        OnBaseStylusMove(rawStylusInput);

                        StylusHandleEventArgs e = new StylusHandleEventArgs() { Renderer = this, DownID = DownID };
                        rawStylusInput.NotifyWhenProcessed(e);
                    }
                }
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }


    }
}
