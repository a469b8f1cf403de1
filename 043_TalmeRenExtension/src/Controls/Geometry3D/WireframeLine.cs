/*
 * Draws one edge of a 3D wireframe as polylines on two canvases. The part in view gets a solid
 * line, the hidden part a dashed half-opaque line, and the solid line also gets a wide transparent
 * twin that catches mouse input. The constructor creates and adds these lines from already
 * projected 2D points; later calls restyle them, remove them or read their points back. EnableFill
 * hooks hover and click handlers to the hit line, and these take colours from a caller-supplied
 * callback. Name, thickness, brush and the optional 3D points are serialized by Json.NET, and
 * Clone copies all of them except the points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using Newtonsoft.Json;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    public class WireframeLine
    {
        public string WireframeName { get; set; }
        /// <summary>
        /// Stroke width of the visible and hidden lines; the hit line keeps its own width.
        /// </summary>
        public double WireframeThickness { get; set; } = 2;
        public Brush WireframeBrush { get; set; } = Brushes.Black;

        [JsonIgnore]
        public double vhitPolylineThickness = 8;
        [JsonIgnore]
        public Polyline visiblePolyline;
        [JsonIgnore]
        public Polyline vhitPolyline;
        [JsonIgnore]
        public Polyline invisiblePolyline;

        /// <summary>
        /// Stays true only when the constructor got no hidden points; RemoveLine also sets it
        /// false.
        /// </summary>
        [JsonIgnore]
        public bool AllVisible = true;

        // 不可见线条的虚线间隔
        // 实--虚线比,虚线--实距比
        private DoubleCollection _invisibleLineDash = new DoubleCollection { 5,2 };

        /// <summary>
        /// Optional 3D points of the edge; they are serialized, but Clone leaves them out.
        /// </summary>
        public Point3DCollection LinePoints;
        [JsonIgnore]
        public Canvas WireframeVisibleCanvas;
        [JsonIgnore]
        public Canvas WireframeInvisibleCanvas;

        public WireframeLine()
        {
        }
        /// <summary>
        /// Either point collection may be null or empty, in which case that part gets no polyline.
        /// </summary>
        public WireframeLine(string szName, PointCollection visiblePoints, PointCollection invisiblePoints, Canvas visibleCanvas, Canvas invisibleCanvas, double wireframeThickness, Brush wireframeBrush, Point3DCollection point3Ds = null)
        {
            WireframeName = szName;
            WireframeBrush = wireframeBrush;
            WireframeThickness = wireframeThickness;
            WireframeInvisibleCanvas = invisibleCanvas;
            WireframeVisibleCanvas = visibleCanvas;

            // 画线
            if (visiblePoints != null && visiblePoints.Count > 0)
            {
                visiblePolyline = new Polyline();
                visiblePolyline.Points = visiblePoints;
                visiblePolyline.StrokeThickness = WireframeThickness;
                visiblePolyline.Stroke = WireframeBrush;
                visiblePolyline.Tag = WireframeName;

                vhitPolyline = new Polyline();
                // The visible and hit lines share one PointCollection, so changing those points
                // moves both.
                vhitPolyline.Points = visiblePoints;
                vhitPolyline.StrokeThickness = vhitPolylineThickness;
                vhitPolyline.Stroke = Brushes.Transparent;
                vhitPolyline.Tag = WireframeName;
                vhitPolyline.IsEnabled = true;

                visibleCanvas.Children.Add(visiblePolyline);
                // The hit line is added after the visible line, which puts it on top within the
                // canvas so that it receives the mouse events.
                visibleCanvas.Children.Add(vhitPolyline);
            }
            if (invisiblePoints != null && invisiblePoints.Count > 0)
            {
                invisiblePolyline = new Polyline();
                invisiblePolyline.StrokeDashArray = _invisibleLineDash;
                invisiblePolyline.Points = invisiblePoints;
                invisiblePolyline.StrokeThickness = WireframeThickness;
                invisiblePolyline.Stroke = WireframeBrush;
                invisiblePolyline.Opacity = .5;
                invisiblePolyline.Tag = WireframeName;
                invisibleCanvas.Children.Add(invisiblePolyline);
                AllVisible = false;
            }
            LinePoints = point3Ds;
        }
        public void SetWireframeThickness(double dThickness)
        {
            // Returns early when nothing changes; the hit line's width is never touched here.
            if (WireframeThickness == dThickness)
                return;
            WireframeThickness = dThickness;
            if (visiblePolyline != null)
            {
                visiblePolyline.StrokeThickness = WireframeThickness;
            }
            if (invisiblePolyline != null)
            {
                invisiblePolyline.StrokeThickness = WireframeThickness;
            }
        }
        /// <summary>
        /// With bSave true the lines show the given brush while WireframeBrush holds a clone of it.
        /// With bSave false only the display changes, and RefreshWireframeColor later puts the
        /// saved brush back.
        /// </summary>
        public void SetWireframeColor(Brush brush, bool bSave = true)
        {
            if (WireframeBrush.Equals(brush))
                return;
            if (bSave)
            {
                WireframeBrush = brush.Clone();
            }
            if (visiblePolyline != null)
            {
                visiblePolyline.Stroke = brush;
            }
            if (invisiblePolyline != null)
            {
                invisiblePolyline.Stroke = brush;
            }
        }
        /// <summary>
        /// Reapplies the saved brush to both drawn lines, undoing an unsaved SetWireframeColor.
        /// </summary>
        public void RefreshWireframeColor()
        {
            if (visiblePolyline != null)
            {
                visiblePolyline.Stroke = WireframeBrush;
            }
            if (invisiblePolyline != null)
            {
                invisiblePolyline.Stroke = WireframeBrush;
            }
        }
        public delegate Brush GetSettedBrush(object sender);
        [JsonIgnore]
        public GetSettedBrush OnGetSettedBrush;
        /// <summary>
        /// Only attaches or detaches handlers, since the constructor already put the hit line on
        /// the canvas; a line built without visible points has no hit line and ignores this call.
        /// Enable and disable calls should alternate so that handlers are not attached twice.
        /// </summary>
        public void EnableFill(bool bEnable, GetSettedBrush getSettedBrush)
        {
            if (vhitPolyline == null)
                return;

            if (bEnable)
            {
                vhitPolyline.MouseEnter += VhitPolyline_MouseEnter;
                vhitPolyline.MouseLeave += VhitPolyline_MouseLeave;
                vhitPolyline.MouseLeftButtonDown += VhitPolyline_MouseLeftButtonDown;

                OnGetSettedBrush = getSettedBrush;
            }
            else
            {
                vhitPolyline.MouseEnter -= VhitPolyline_MouseEnter;
                vhitPolyline.MouseLeave -= VhitPolyline_MouseLeave;
                vhitPolyline.MouseLeftButtonDown -= VhitPolyline_MouseLeftButtonDown;
                OnGetSettedBrush = null;
            }
        }
        /// <summary>
        /// Removes each polyline from its canvas and drops every reference, so later EnableFill and
        /// GetWireframelinePoints calls find nothing; the Contains checks make a second call
        /// harmless.
        /// </summary>
        public virtual void RemoveLine()
        {
            if (WireframeInvisibleCanvas != null && invisiblePolyline != null)
            {
                if (WireframeInvisibleCanvas.Children.Contains(invisiblePolyline))
                    WireframeInvisibleCanvas.Children.Remove(invisiblePolyline);
            }
            if (WireframeVisibleCanvas != null)
            {
                if (visiblePolyline != null)
                    if (WireframeVisibleCanvas.Children.Contains(visiblePolyline))
                        WireframeVisibleCanvas.Children.Remove(visiblePolyline);
                if (vhitPolyline != null)
                    if (WireframeVisibleCanvas.Children.Contains(vhitPolyline))
                        WireframeVisibleCanvas.Children.Remove(vhitPolyline);
            }
            invisiblePolyline = null;
            visiblePolyline = null;
            vhitPolyline = null;
            AllVisible = false;
            OnGetSettedBrush = null;
        }
        /// <summary>
        /// Returns the visible points followed by the hidden ones in a new collection, and bVisible
        /// ends false once any hidden part exists. For example, three visible and two hidden points
        /// give five points and bVisible false.
        /// </summary>
        public PointCollection GetWireframelinePoints(out bool bVisible)
        {
            List<Point> points = new List<Point>();
            bVisible = true;
            if (visiblePolyline != null)
            {
                points.AddRange(visiblePolyline.Points.ToArray());
            }
            if (invisiblePolyline != null)
            {
                points.AddRange(invisiblePolyline.Points.ToArray());
                bVisible = false;
            }
            return new PointCollection(points.ToArray());
        }
        public WireframeLine Clone()
        {
            // Copies the name, the thickness and a separate brush, but no polylines, canvases or
            // 3D points.
            WireframeLine line = new WireframeLine();
            if (this.WireframeBrush != null)
            {
                line.WireframeBrush = this.WireframeBrush.Clone();
            }
            else
            {
                line.WireframeBrush = null;
            }
            line.WireframeName = this.WireframeName;
            line.WireframeThickness = this.WireframeThickness;
            return line;
        }
        // ---------------- private event handler ----------------
        private void VhitPolyline_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Restores the saved brush after a hover preview.
            visiblePolyline.Stroke = WireframeBrush;
            if (invisiblePolyline != null)
            {
                invisiblePolyline.Stroke = WireframeBrush;
            }
        }
        private void VhitPolyline_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (OnGetSettedBrush != null)
            {
                // The callback is asked with a null sender for a preview colour. That colour is
                // drawn from a clone at DefaultBrushOpacityOnMouseOn, so neither the callback's
                // brush nor WireframeBrush changes.
                Brush brush = OnGetSettedBrush(null);
                Brush brushNew = brush.Clone();
                brushNew.Opacity = BaseGeometry3DSetting.DefaultBrushOpacityOnMouseOn;

                visiblePolyline.Stroke = brushNew;
                if (invisiblePolyline != null)
                {
                    invisiblePolyline.Stroke = brushNew;
                }
            }
        }
        private void VhitPolyline_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (OnGetSettedBrush != null)
            {
                // A click passes this line to the callback and saves a clone of the returned brush
                // as the new colour of both drawn lines.
                Brush brush = OnGetSettedBrush(this);
                WireframeBrush = brush.Clone();
                visiblePolyline.Stroke = WireframeBrush;
                if (invisiblePolyline != null)
                {
                    invisiblePolyline.Stroke = WireframeBrush;
                }
            }
        }
    }
    

}
