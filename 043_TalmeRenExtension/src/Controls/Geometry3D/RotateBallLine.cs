/*
 * Turns a point list into an invisible but clickable polyline on a canvas, so that a rotation axis
 * drawn elsewhere can be grabbed with the mouse. The constructor builds the polyline, fills in the
 * wireframe settings and adds the polyline to the visible canvas. Mouse events on the polyline are
 * passed on through four public delegate fields, which callers assign after construction. Enter
 * and leave report the axis name instead of the sender.
 */
using HelixToolkit.Wpf;
using TalmeRen.Entity;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Input;
using System.Windows.Shapes;
using TalmeRen.Extension.Controls.Geometry3D;
using System.Windows;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    public class RotateBallLine : WireframeLine
    {

        private Trackball rotateTackBall;
        private GeometryModel3D rotateGeometry;
        private string AxisName;
        private Canvas LineVisibleCanvas;
        /// <summary>
        /// 鼠标进入或离开旋转轴时的事件委托
        /// </summary>
        /// <param name="szAxisName">旋转轴名称</param>
        /// <param name="bEnter">是否为鼠标进入</param>
        public delegate void RotattingMouseEnterLeave(string szAxisName, bool bEnter);
        /// <summary>
        /// 旋转轴鼠标按下事件
        /// </summary>
        public delegate void RotateAxisLeftButtonDown(object sender, MouseButtonEventArgs e);

        /// <summary>
        /// 旋转轴鼠标松开事件
        /// </summary>
        public delegate void RotateAxisLeftButtonUp(object sender, MouseButtonEventArgs e);

        /// <summary>
        /// 旋转轴鼠标移动事件
        /// </summary>
        public delegate void RotateAxisMouseMove(object sender, MouseEventArgs e);

        /// <summary>
        /// Each handler below checks its field for null before calling it, so an unassigned field
        /// just drops that event.
        /// </summary>
        public RotattingMouseEnterLeave OnRotatingMouseEnterLeave;
        public RotateAxisLeftButtonDown OnRotateAxisLeftButtonDown;
        public RotateAxisLeftButtonUp OnRotateAxisLeftButtonUp;
        public RotateAxisMouseMove OnRotateAxisMouseMove;

        /// <summary>
        /// dWidth is used both as the hit stroke thickness and as the wireframe thickness, so it
        /// sets how wide the grab area is.
        /// </summary>
        public RotateBallLine(string szName, PointCollection points, Canvas visibleCanvas, GeometryModel3D model, Trackball track, double dWidth, bool bEnableMove)
        {
            // With null or empty points the constructor returns before anything is set, so no
            // polyline is created or added and the axis name stays null.
            if (null == points || points.Count <= 0)
            {
                return;
            }
            vhitPolyline = new Polyline();
            // A transparent brush, unlike a null one, still counts in WPF hit testing, so the line
            // gets mouse events while staying invisible.
            vhitPolyline.Stroke = Brushes.Transparent;
            vhitPolyline.StrokeThickness = dWidth;
            vhitPolyline.Points = points;

            this.AxisName = szName;
            rotateGeometry = model;
            rotateTackBall = track;
            LineVisibleCanvas = visibleCanvas;
            WireframeName = szName;
            WireframeThickness = dWidth;
            WireframeBrush = Brushes.Transparent;
            // The tag carries the axis name so that a handler receiving the polyline as sender can
            // tell which axis it is.
            vhitPolyline.Tag = szName;
            vhitPolyline.MouseEnter += RotateAxis_MouseEnter1;
            vhitPolyline.MouseLeave += RotateAxis_MouseLeave1;
            vhitPolyline.MouseLeftButtonDown += RotateAxis_MouseLeftButtonDown1;
            vhitPolyline.MouseLeftButtonUp += RotateAxis_MouseLeftButtonUp1;
            vhitPolyline.MouseMove += RotateAxis_MouseMove1;
            WireframeVisibleCanvas = visibleCanvas;
            WireframeInvisibleCanvas = null;
            // Until this line runs, the polyline gets no mouse input, so all handlers are attached
            // first.
            visibleCanvas.Children.Add(vhitPolyline);
        }

        /// <summary>
        /// Forwards the sender and event arguments unchanged and leaves e.Handled untouched.
        /// </summary>
        private void RotateAxis_MouseMove1(object sender, MouseEventArgs e)
        {
            if (null != OnRotateAxisMouseMove)
            {
                OnRotateAxisMouseMove(sender, e);
            }
        }

        private void RotateAxis_MouseLeftButtonUp1(object sender, MouseButtonEventArgs e)
        {
            if (null != OnRotateAxisLeftButtonUp)
            {
                OnRotateAxisLeftButtonUp(sender, e);
            }
        }

        private void RotateAxis_MouseLeftButtonDown1(object sender, MouseButtonEventArgs e)
        {
            if (null != OnRotateAxisLeftButtonDown)
            {
                OnRotateAxisLeftButtonDown(sender, e);
            }
        }

        private void RotateAxis_MouseLeave1(object sender, MouseEventArgs e)
        {
            if (null != OnRotatingMouseEnterLeave)
            {
                OnRotatingMouseEnterLeave(AxisName, false);
            }
            // Unlike the button and move handlers, enter and leave mark the event handled even
            // when no delegate is assigned.
            e.Handled = true;

        }

        private void RotateAxis_MouseEnter1(object sender, MouseEventArgs e)
        {
            if (null != OnRotatingMouseEnterLeave)
            {
                OnRotatingMouseEnterLeave(AxisName, true);
            }
            e.Handled = true;
        }
    }
}
