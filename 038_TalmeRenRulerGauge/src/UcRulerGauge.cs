/*
 * Base user control for ruler gauges. Its callback fields let a ruler pass drawn lines, arcs,
 * circles and a close request to its host. A delegate lets the host supply pen color and size, and
 * a helper centers a panel within its parent.
 */
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Utilities;
using System;
using Point = System.Windows.Point;
using System.Windows.Media;
using System.Windows;

namespace TalmeRen.RulerGauge.Controls
{
    public class UcRulerGauge : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Defaults to 40; the setter only assigns when the value differs.
        /// </summary>
        private double lengthPixel = 40;
        public Point AspectOffset { get; set; }
        public Action<Point, Point> DrawlineData;
        public Action<UcRulerGauge> CloseRuler;
        public Action<SWAngular> DrawingAngularArcData;
        public Action<SWCircle> DrawingCircleData;
        public DrawLineDelegate DrawLineSetting;
        public delegate void DrawLineDelegate(out Color PenColor, out double DblPenSize);
        public static readonly DependencyProperty ShowScaleProperty = DependencyProperty.Register(
            "ShowScale", typeof(string), typeof(UcRulerGauge), new PropertyMetadata(string.Empty));

        public string ShowScale
        {
            get { return (string)GetValue(ShowScaleProperty); }
            set { SetValue(ShowScaleProperty, value); }
        }

        public double LengthPixel
        {
            get { return lengthPixel; }
            set { if (lengthPixel != value) lengthPixel = value; }
        }
        public bool BoolLoad;
        public double ResizeMaxValue;
        public double ResizeMinValue;
        public UcRulerGauge()
        {
        }


        /// <summary>
        /// Sets Canvas attached properties, so they take effect only when the parent is a Canvas.
        /// panel.Width and Height must be explicit values; e.g. a parent 1000 wide and a panel 400
        /// wide give Left 300.
        /// </summary>
        public virtual void PositionCenter(System.Windows.Controls.Panel panel)
        {
            System.Windows.Controls.Canvas.SetLeft(panel, ((panel.Parent as System.Windows.Controls.Panel).ActualWidth - panel.Width) / 2);
            System.Windows.Controls.Canvas.SetTop(panel, ((panel.Parent as System.Windows.Controls.Panel).ActualHeight - panel.Height) / 2);
        }
    }
}
