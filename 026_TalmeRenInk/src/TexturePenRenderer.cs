/*
 * Renders a textured pen, filling each stroke with a tiled bitmap clipped to the stroke's shape.
 * The stylus handlers run under a lock on DictConfirm and accept input only from the device that
 * owns the renderer. Down registers a new DownID and starts LstStylusPoint. Move appends raw
 * points when they are newer than the last batch. Up appends the final points and hands copies of
 * the points and drawing attributes to the processed callback, then unregisters the renderer.
 * Exceptions are shown in a message box rather than rethrown.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Controls;
using TalmeRen.Utilities.Bezier;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.Ink.Stylus;
using TalmeRen.Entity;

using ExMsg = TalmeRen.ExMessageBox.ShowMessageBox;

namespace TalmeRen.Ink
{
    /// <summary>
    /// 贴图笔绘图类
    /// </summary>
    public class TexturePenRenderer : PenRendererBase
    {
        /// <summary>
        /// 贴图笔路径
        /// </summary>
        public string PenFile { get; set; }

        /// <summary>
        /// 贴图笔资源
        /// </summary>
        protected ImageSource ImageSource;

        /// <summary>
        /// penSource must not be null, because OnDraw reads its Width and Height.
        /// </summary>
        public TexturePenRenderer(string file, ImageSource penSource)
        {
            PenFile = file;
            ImageSource = penSource;
        }

        /// <summary>
        /// The tile grid is anchored at (0,0) in absolute units at the image's own size, so the
        /// texture is fixed to the surface, not to the stroke. The bounds rectangle is filled and
        /// outlined, and the flattened stroke geometry, pushed as a clip, keeps only the part
        /// inside the stroke. The clip is popped afterwards so later drawing is not affected.
        /// </summary>
        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry, Brush fillBrush)
        {
            DrawingBrush brush = new DrawingBrush(
                    new ImageDrawing()
                    {
                        Rect = geometry.Bounds,
                        ImageSource = ImageSource
                    });

            //设置画刷填充模式.
            brush.TileMode = TileMode.Tile;

            //设置笔尖, 画刷贴图的大小. (此处取原始大小)
            brush.Viewport = new Rect(0, 0, ImageSource.Width, ImageSource.Height);
            brush.ViewportUnits = BrushMappingMode.Absolute;

            PathGeometry widePath = geometry.GetFlattenedPathGeometry();
            Pen drawPen = new Pen(brush, DrawingAttributes.Width);

            drawingContext.PushClip(widePath);
            drawingContext.DrawRectangle(brush, drawPen, geometry.Bounds);

            drawingContext.Pop();
        }

        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            if (!CanDraw) return;

            try
            {
                if (DeviceID == null)
                {
                    OnWritingStarted(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));
                }
                lock (DictConfirm)
                if (DeviceID != null && rawStylusInput.StylusDeviceId == (int)DeviceID)
                {
                    DownID = Guid.NewGuid();
                    DictConfirm.Add(DownID, true);//加入到Pens中

                    // Registered as active for its device; stylus up removes it again.
                    AddActivedRenderer(DeviceID.ToInt32(), this);

                    StylusPointCollection allPoints = rawStylusInput.GetStylusPoints();
                    LstStylusPoint = new StylusPointCollection(allPoints.Description);

                    LstStylusPoint.Add(rawStylusInput.GetStylusPoints());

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
                lock (DictConfirm)
                if (DeviceID != null && rawStylusInput.StylusDeviceId == (int)DeviceID &&
                    LstStylusPoint != null &&
                    rawStylusInput.Timestamp > lastDrawTimestamps)
                {
                    OnWriting(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));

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

        protected override void OnStylusUp(RawStylusInput rawStylusInput)
        {
            if (!CanDraw) return;

            try
            {
                lock (DictConfirm)
                if (DeviceID != null && rawStylusInput.StylusDeviceId == (int)DeviceID && LstStylusPoint != null)
                {
                    StylusPointCollection allPoints = rawStylusInput.GetStylusPoints();

                    LstStylusPoint.Add(allPoints);

                    // Cleared so no earlier time carries over into the move check; the next down
                    // sets it again.
                    lastDrawTimestamps = 0;

                    // The base up handler runs before the processed notification. That
                    // notification gets clones, so later changes to LstStylusPoint or
                    // DrawingAttributes do not reach its data, and WPF delivers the data to the
                    // plug-in's processed callback on the UI thread.
                    OnBaseStylusUp(rawStylusInput);

                    // 通知硬件数据处理结束
                    rawStylusInput.NotifyWhenProcessed(new StylusHandleEventArgs(DownID, LstStylusPoint.Clone(), DrawingAttributes.Clone()));

                    // Unregistered last, after the notification has been requested.
                    RemoveActivedRenderer(this);
                }
            }
            catch (Exception ex)
            {
                ExMsg.ShowError(ex.Message, ex);
            }
        }
    }
}
