/*
 * Draws the paint brush live by stamping a tinted brush image at interpolated points along each
 * stylus packet. SetPenColor rebuilds the image from PenFile in the new colour. CaculatePoints
 * keeps the last interpolated point, so each packet continues from where the previous one ended.
 */
using TalmeRen.Ink.Helper;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace TalmeRen.Ink
{
    /// <summary>
    /// 光影刷笔迹渲染器
    /// </summary>
    public class PaintPenRenderer : PenRendererBase
    {
        private StylusPoint previousPoint;
        private string PenFile;
        private ImageSource ImageSource;
        public PaintPenRenderer(string file, ImageSource penSource)
        {
            this.PenFile = file;
            this.ImageSource = penSource;
        }

        public override void SetPenColor(Color color)
        {
            DrawingAttributes.Color = color;
            // new Uri(string) throws on a relative path, so PenFile must hold an absolute path or
            // URI.
            Uri uri = new Uri(PenFile);
            var bitmapImage = PaintImageHelper.GetBitmapImage(uri, color);
            this.ImageSource = bitmapImage;
        }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry, Brush fillBrush)
        {
            if (stylusPoints.Count > 0)
            {
                int stage = 0;
                try
                {
                    stage = 1;
                    var points = CaculatePoints(stylusPoints);

                    stage = 1;
                    for (int i = 0; i < points.Count; i++)
                    {
                        // Each stamp is centred on the point and drawn at the image's own width
                        // and height, not at the pen size.
                        drawingContext.DrawImage(ImageSource, new Rect(points[i].X - ImageSource.Width / 2, points[i].Y - ImageSource.Height / 2, ImageSource.Width, ImageSource.Height));
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in building or drawing the points is logged and the packet is
                    // skipped, so the exception does not leave OnDraw.
                    BrasatorLog.LogManager.WriteErrorLog("", nameof(PaintPenRenderer), $"OnDraw【{stage}】", ex);
                }
            }
        }

        private List<StylusPoint> CaculatePoints(StylusPointCollection stylusPoints)
        {
            List<StylusPoint> result = new List<StylusPoint>();
            if (stylusPoints.Count < 1)
            {
                return result;
            }
            // When HasPoints is set, this packet starts a new run: its first point becomes the
            // anchor and is drawn, and the flag is cleared.
            if (HasPoints)
            {
                HasPoints = false;
                this.previousPoint = new StylusPoint(stylusPoints[0].X, stylusPoints[0].Y, stylusPoints[0].PressureFactor);
                result.Add(previousPoint);
            }
            for (int i = 0; i < stylusPoints.Count; i++)//生成插值点
            {
                // Interpolation runs from the latest result point, or from the carried anchor when
                // nothing has been added yet in this packet.
                StylusPoint tempP = result.Count == 0 ? previousPoint : result[result.Count - 1];
                result.AddRange(PaintHelper.GetFormatPoints(tempP, stylusPoints[i]));
            }
            if (result.Count > 0)
            {
                previousPoint = result[result.Count - 1]; //最后一个插值点将作为下一次的第一个插值点
            }
            return result;
        }
    }
}
