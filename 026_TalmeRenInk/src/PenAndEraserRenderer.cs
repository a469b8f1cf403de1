using System;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using TalmeRen.Ink.Stylus;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using System.Windows;
using TalmeRen.Utilities.Bezier;

namespace TalmeRen.Ink
{
    /// <summary>
    /// Stylus plug-in renderer for a pen tool that can switch the same stylus to erasing on the
    /// first contact.
    /// </summary>
    public partial class PenAndEraserRenderer : PenRendererBase
    {
        // PenAndEraserRenderer.2.cs holds these two members too, with the distance filter on
        // moves; they are built from there, once.
#if false
        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            try
            {
                // The first stylus down on an idle renderer raises WritingStarted so DeviceID can
                // be claimed; only input from that device is drawn below.
                if (!DeviceID.HasValue)
                {
                    OnWritingStarted(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));
                }
                if (DeviceID.HasValue && DeviceID.Value == rawStylusInput.StylusDeviceId)
                {
                    DownID = Guid.NewGuid();
                    // DownID is a new key per press, so adding it to DictConfirm cannot collide
                    // with an earlier press.
                    DictConfirm.Add(DownID, true);
                    AddActivedRenderer(DeviceID.ToInt32(), this);
                    StylusPointCollection lstNewPoints = rawStylusInput.GetStylusPoints();
                    // The point list is rebuilt with the incoming description so later Add calls
                    // match the same point properties.
                    LstStylusPoint = new StylusPointCollection(lstNewPoints.Description);
                    // CheckEraser decides eraser mode from the first points; when it takes the
                    // press, State is left for it to set and no ink is drawn.
                    if (lstNewPoints.Count > 0 && CheckEraser(rawStylusInput, lstNewPoints))
                    { return; }
                    this.State = RendererState.Writing;
                    bezierFilter = new BezierFilter();
                    // The filter is created fresh per press so no smoothing state carries over
                    // from the previous stroke.
                    bezierFilter.FilterPoints(rawStylusInput, DrawingAttributes);
                    LstStylusPoint.Add(rawStylusInput.GetStylusPoints());
                    // Moves with a timestamp not later than this are dropped, which keeps out
                    // stale or repeated packets.
                    lastDrawTimestamps = rawStylusInput.Timestamp;
                    OnBaseStylusDown(rawStylusInput);
                    StylusHandleEventArgs e = new StylusHandleEventArgs() { Renderer = this, DownID = DownID };
                    // The event args come back on the UI thread after the plug-in chain has
                    // processed this input.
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
                // Input from any other device, before a press, or out of order is ignored.
                if (DeviceID.HasValue && rawStylusInput.StylusDeviceId == DeviceID.Value && LstStylusPoint != null && rawStylusInput.Timestamp > lastDrawTimestamps)
                {
                    if (this.State == RendererState.Erasing)
                    {
                        var eraserPotins = rawStylusInput.GetStylusPoints();
                        Point eraserPotint = new Point();
                        int len = eraserPotins.Count;
                        // An empty packet leaves the erase point at (0,0); the full point set is
                        // still passed on.
                        if (len > 0)
                        {
                            eraserPotint = new Point(eraserPotins[len - 1].X, eraserPotins[len - 1].Y);
                        }
                        // The points are cloned because the raw input collection belongs to the
                        // stylus thread.
                        EraserHandleEventArgs e = new EraserHandleEventArgs() { Renderer = this, DownID = DownID, EraseingPoint = eraserPotint, EraseingPoints = eraserPotins.Clone() };
                        rawStylusInput.NotifyWhenProcessed(e);
                    }
                    else if (this.State == RendererState.Writing)
                    {
                        OnWriting(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));
                        bool IsChange = bezierFilter.FilterPoints(rawStylusInput, DrawingAttributes);

                        // When the filter reports that it changed the input, the move is not
                        // recorded, the timestamp is kept and nothing is drawn.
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
#endif
    }
}
