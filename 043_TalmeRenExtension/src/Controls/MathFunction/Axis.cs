/*
 * Builds the pixel geometry of a 2D coordinate system on a WPF Canvas: grid lines, the two axis
 * lines, tick marks and numeric labels, plus the AxisLabel helper that formats those numbers. Axis
 * first works out the unit width, canvas size and origin from a view size. The VirtualDraw methods
 * then fill private lists of shapes, and DrawAxis adds those lists to the canvas given to
 * AxisSetCanvas, so AxisSetCanvas must run before DrawAxis. Zoom works in two layers: ZoomGrid
 * grows or shrinks the pixel width of one unit in small steps. When that width leaves its band,
 * ZoomGrid calls ZoomAxis to halve or double the value each unit stands for, resets the width and
 * rebuilds the shape lists.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;

using Newtonsoft.Json;

namespace TalmeRen.Extension.Controls.MathFunction
{
    /// <summary>
    /// Holds both the drawing settings and the built WPF shapes; properties marked JsonIgnore are
    /// left out when Json.NET serializes this object.
    /// </summary>
    public class Axis
    {
        #region 成员对象/属性/字段
        /// <summary>
        /// Canvas given by AxisSetCanvas; DrawAxis adds children to it, so it must be set before
        /// any draw.
        /// </summary>
        private Canvas axisCanvas = null;

        /// <summary>
        /// Current pixel width of one axis unit; ZoomGrid moves it between OrgXYAxisUnitWidth and
        /// about 1.9 times that value.
        /// </summary>
        public double XYAxisUnitWidth { get; set; }
        /// <summary>
        /// Unit width computed from the view size; ZoomGrid uses it as the lower bound of the width
        /// band and as the base for its step size.
        /// </summary>
        public double OrgXYAxisUnitWidth { get; set; }
        /// <summary>
        /// Full canvas size in pixels, larger than the view: with the default counts it is 30 units
        /// wide and 30 units tall.
        /// </summary>
        public Size AxisSize
        {
            get
            {
                return axisSize;
            }
            set
            {
                axisSize = value;
            }
        }
        /// <summary>
        /// Top-left offset of the canvas within its parent; it is negative so that the oversized
        /// canvas is centred on the view.
        /// </summary>
        public Point AxisPosition
        {
            get
            {
                return axisPos;
            }
            set
            {
                axisPos = value;
            }
        }

        /// <summary>
        /// Origin (value 0,0) in canvas pixel coordinates; every grid line, axis line, tick and
        /// label is placed relative to it.
        /// </summary>
        public Point AxisCenterPoint
        {
            get
            {
                return axisCenterPoint;
            }
            set
            {
                axisCenterPoint = value;
            }
        }
        /// <summary>
        /// Number of children on the canvas after the last DrawAxis, counting anything that was
        /// already there.
        /// </summary>
        public int AxisEleCount { get; set; } = 0; // check graphic nums
        public Color AxisColor { get; set; } = Color.FromRgb(67, 76, 87);
        public Color GridColor { get; set; } = Colors.LightGray;
        public Color MainGridColor { get; set; } = Colors.Gray;
        public Color ScaleColor { get; set; } = Colors.Black;
        public Brush CanvasBackGround { get; set; } = Brushes.White;
        /// <summary>
        /// Value that one unit stands for on both axes; ZoomGrid has ZoomAxis multiply it by 0.5 or
        /// 2.
        /// </summary>
        public double XYUnitVal { get; set; } = 1.0;
        /// <summary>
        /// Units on each side of the origin; they set the canvas size and the range of ticks and
        /// labels.
        /// </summary>
        public int XNegUnitCount { get; set; } = 15;
        public int XPosUnitCount { get; set; } = 15;
        public int YNegUnitCount { get; set; } = 15;
        public int YPosUnitCount { get; set; } = 15;
        /// <summary>
        /// Grid cells per unit; every AxisUnitGridCount-th grid line falls on a unit boundary and
        /// uses MainGridColor.
        /// </summary>
        public int AxisUnitGridCount { get; set; } = 5;
        public double AxisThick { get; set; } = 2.0;
        public double AxisGridThick { get; set; } = 1.0;
        public bool AxisGridEnable { get; set; } = true;
        /// <summary>
        /// When false, DrawAxis leaves the tick marks off the canvas, but the labels are still
        /// added.
        /// </summary>
        public bool AxisUnitScale { get; set; } = false;
        public double ScaleThick { get; set; } = 1.0;
        public double ScaleLineWidth { get; set; } = 5.0;
        /// <summary>
        /// Gap in pixels between an axis and its labels: below the X axis and to the left of the Y
        /// axis.
        /// </summary>
        public double ScaleTextYOffset { get; set; } = 7.5;
        /// <summary>
        /// Number of units that fit across the view width; the unit width is the view width divided
        /// by this.
        /// </summary>
        public double AxisViewXCount { get; set; } = 16.0;
        [JsonIgnore]
        public List<System.Windows.Shapes.Path> AxisXYLine { get { return axisXYLines; } }

        /// <summary>
        /// These stay NaN until the sized constructor or AxisViewWindowChange sets them, or Clone
        /// copies them.
        /// </summary>
        private Point axisPos = new Point(double.NaN, double.NaN);
        private Point axisCenterPoint = new Point(double.NaN, double.NaN);
        private Size axisSize = new Size(double.NaN, double.NaN);
        private Size axisviewSize = new Size(double.NaN, double.NaN);
        /// <summary>
        /// Ratio at which ZoomGrid switches the unit value; 2 means the value per unit halves or
        /// doubles.
        /// </summary>
        private double ZoomMaxFactor = 2.0;
        /// <summary>
        /// Shape lists filled by the VirtualDraw methods and added to the canvas by DrawAxis; each
        /// rebuild clears its own list first.
        /// </summary>
        private List<TextBlock> XYunitText = new List<TextBlock>();
        private List<Line> XYunitScale = new List<Line>();
        private List<Line> axisGridLines = new List<Line>();
        private List<System.Windows.Shapes.Path> axisXYLines = new List<System.Windows.Shapes.Path>();
        #endregion

        #region 构造/析构函数

        public Axis() { }
        /// <summary>
        /// Worked example, view 800 by 600 with default counts: unit 800/16 = 50, canvas 50*30 =
        /// 1500 square, position (-(1500-800)/2, -(1500-600)/2) = (-350, -450), origin (15*50,
        /// 15*50) = (750, 750), which lands at the view centre (400, 300).
        /// </summary>
        public Axis(double dViewWidth, double dViewHeight)
        {
            XYAxisUnitWidth = dViewWidth / AxisViewXCount;
            OrgXYAxisUnitWidth = XYAxisUnitWidth;
            var oneUnitWidth = dViewWidth / AxisViewXCount;
            // Height uses the unit derived from the width, so units are square in pixels whatever
            // the view's aspect ratio.
            var height = oneUnitWidth * (YNegUnitCount + YPosUnitCount);
            var width = oneUnitWidth * (XNegUnitCount + XPosUnitCount);
            this.axisSize = new Size(width, height);
            this.axisviewSize = new Size(dViewWidth, dViewHeight);

            double x = (width - dViewWidth) / 2 * -1;
            double y = (height - dViewHeight) / 2 * -1;
            this.AxisPosition = new Point(x, y);

            // The origin sits XNegUnitCount units from the left and YPosUnitCount units from the
            // top, because canvas Y grows downward.
            var originx = XNegUnitCount * oneUnitWidth;
            var originy = YPosUnitCount * oneUnitWidth;
            this.axisCenterPoint = new Point(originx, originy);
        }

        /// <summary>
        /// Recomputes unit width, zoom base, canvas size and origin for a new view size in the same
        /// way as the constructor, and so drops any ZoomGrid step; AxisPosition keeps its previous
        /// value and no shapes are rebuilt here.
        /// </summary>
        public void AxisViewWindowChange(double dViewWidth, double dViewHeight)
        {
            XYAxisUnitWidth = dViewWidth / AxisViewXCount;
            OrgXYAxisUnitWidth = XYAxisUnitWidth;
            var oneUnitWidth = dViewWidth / AxisViewXCount;
            var height = oneUnitWidth * (YNegUnitCount + YPosUnitCount);
            var width = oneUnitWidth * (XNegUnitCount + XPosUnitCount);
            this.axisSize = new Size(width, height);
            this.axisviewSize = new Size(dViewWidth, dViewHeight);

            double x = (width - dViewWidth) / 2 * -1;
            double y = (height - dViewHeight) / 2 * -1;

            var originx = XNegUnitCount * oneUnitWidth;
            var originy = YPosUnitCount * oneUnitWidth;
            this.axisCenterPoint = new Point(originx, originy);
        }

        /// <summary>
        /// 预画布面Axis的线条/标签
        /// </summary>
        public void VirtualDrawAxis()
        {
            // Rebuilds all three shape lists from the current settings; nothing reaches the canvas
            // until DrawAxis runs.
            VirtualDrawAxisGrid();
            VirtualDrawAxisXY();
            VirtualDrawAxisScaleAndLabel();
        }

        /// <summary>
        /// Set DrawCanvas For Axis
        /// </summary>
        /// <param name="canvas"></param>
        public void AxisSetCanvas(Canvas canvas)
        {
            // Sizes the canvas to the full axis area and offsets it by AxisPosition; ClipToBounds
            // hides anything beyond its edges, such as ticks that fall past the edge once ZoomGrid
            // widens the units.
            axisCanvas = canvas;
            axisCanvas.Width = axisSize.Width;
            axisCanvas.Height = axisSize.Height;
            axisCanvas.Background = this.CanvasBackGround;
            axisCanvas.ClipToBounds = true;
            Canvas.SetLeft(axisCanvas, AxisPosition.X);
            Canvas.SetTop(axisCanvas, AxisPosition.Y);
        }
        #endregion

        /// <summary>
        /// draw grid/scale/text/line
        /// </summary>
        public void DrawAxis()
        {
            //grid
            foreach (var l in axisGridLines)
            {
                // Visibility follows AxisGridEnable, so a rebuilt grid keeps the state last set by
                // AxisGridToggle.
                if (!AxisGridEnable)
                {
                    l.Visibility = Visibility.Hidden;
                }
                else
                {
                    l.Visibility = Visibility.Visible;
                }
                // Children are appended without removing old ones; callers clear the canvas first,
                // as FuncMgr_FuncZoom does.
                axisCanvas.Children.Add(l);
            }

            //axis line
            foreach (var ll in axisXYLines)
            {
                // The order of adding sets the stacking: grid at the bottom, then axis lines,
                // ticks and labels on top, whose white background masks the lines behind them.
                axisCanvas.Children.Add(ll);
            }

            //scale
            if(this.AxisUnitScale)
            {
                foreach (var l in XYunitScale)
                {
                    axisCanvas.Children.Add(l);
                }
            }

            // text
            foreach (var text in XYunitText)
            {
                axisCanvas.Children.Add(text);
            }

            this.AxisEleCount = axisCanvas.Children.Count;
        }

        /// <summary>
        /// Value at the left end of the tick range; for example, 15 negative units of value 0.5
        /// give -7.5. The other three getters use the same product of unit value and count.
        /// </summary>
        public double GetXNegMinValue()
        {
            return XYUnitVal * XNegUnitCount * -1;
        }

        public double GetXPosMaxValue()
        {
            return XYUnitVal * XPosUnitCount;
        }

        public double GetYNegMinValue()
        {
            return XYUnitVal * YNegUnitCount * -1;
        }

        public double GetYPosMaxValue()
        {
            return XYUnitVal * YPosUnitCount;
        }

        /// <summary>
        /// ZoomAxis
        /// </summary>
        /// <param name="iXNegCount"></param>
        /// <param name="iXPosCount"></param>
        /// <param name="iYNegCount"></param>
        /// <param name="iYPosCount"></param>
        /// <param name="dXUnitValue"></param>
        /// <param name="dYUnitValue"></param>
        public void ZoomAxis(int iXNegCount, int iXPosCount, int iYNegCount, int iYPosCount, double dXUnitValue, double dYUnitValue)
        {
            // Replaces the unit counts and the value, then rebuilds only ticks and labels; grid,
            // axis lines, AxisSize and origin keep the values from the old counts.
            this.XNegUnitCount = iXNegCount;
            this.XPosUnitCount = iXPosCount;
            this.YNegUnitCount = iYNegCount;
            this.YPosUnitCount = iYPosCount;
            this.XYUnitVal = dXUnitValue;
            this.VirtualDrawAxisScaleAndLabel();
        }

        /// <summary>
        /// 全局缩放
        /// </summary>
        /// <param name="bZoomIn">是否缩小</param>
        /// <returns>缩放是否有效</returns>
        public bool ZoomGrid(bool bZoomIn)
        {
            // Each step changes the unit width by half a grid cell of the base width: with base 50
            // and 5 cells per unit, that is 5 px.
            if (bZoomIn)
            {
                XYAxisUnitWidth += (OrgXYAxisUnitWidth / AxisUnitGridCount) / 2;
                // Trace with base 50: after nine steps the width is 95, and 95/50 = 1.9 meets the
                // threshold, so the unit value halves and the width returns to 50. A value that
                // took 95 px now takes 100 px, so the visible scale barely jumps.
                if (XYAxisUnitWidth / OrgXYAxisUnitWidth >= ZoomMaxFactor - 0.1)
                {
                    if (!ZoomAxis(1.0 / ZoomMaxFactor))
                    {
                        // Undoes this step so that a refused zoom leaves the axis unchanged.
                        XYAxisUnitWidth -= (OrgXYAxisUnitWidth / AxisUnitGridCount) / 2;
                        return false;
                    }
                    else
                    {
                        XYAxisUnitWidth = OrgXYAxisUnitWidth;
                    }
                }
            }
            else
            {
                // Trace with base 50: one step out gives 45, at or below the base, so the unit
                // value doubles and the width becomes 1.9*50 = 95. An old unit then spans 47.5 px
                // instead of 45.
                XYAxisUnitWidth -= (OrgXYAxisUnitWidth / AxisUnitGridCount) / 2;
                if (XYAxisUnitWidth <= OrgXYAxisUnitWidth)
                {
                    if (!ZoomAxis(ZoomMaxFactor))
                    {
                        XYAxisUnitWidth += (OrgXYAxisUnitWidth / AxisUnitGridCount) / 2;
                        return false;
                    }
                    else
                    {
                        XYAxisUnitWidth = OrgXYAxisUnitWidth * (ZoomMaxFactor - 0.1);
                    }
                }
            }

            // Rebuilds every shape list after a width or value change; the caller must still clear
            // the canvas and call DrawAxis.
            VirtualDrawAxis();
            return true;
        }

        /// <summary>
        /// (axis像素变化-实际数据变化).涉及到轴偏移数据一致性：如同时变化 dFactor倍数*0.5
        /// </summary>
        /// <param name="dFactor"></param>
        /// <returns></returns>
        public bool ZoomAxis(double dFactor)
        {
            // Refuses a factor that makes the unit value zero or negative; factor 0.5 on value 1
            // gives 0.5 and is accepted.
            var dXYUnitVal = XYUnitVal * dFactor;
            if (dXYUnitVal <= 0)
            {
                return false;
            }

            // The range checks read the extents from the current XYUnitVal, before the new value
            // is stored; the new value itself is checked only for infinity.
            var dXNegMin = this.GetXNegMinValue();
            var dXPosMax = this.GetXPosMaxValue();
            var dYNegMin = this.GetYNegMinValue();
            var dYPosMax = this.GetYPosMaxValue();
            if (double.IsInfinity(dXYUnitVal) || double.IsNaN(dXNegMin)
                || double.IsNegativeInfinity(dXNegMin)
                || double.IsNaN(dXPosMax)
                || double.IsPositiveInfinity(dXPosMax)
                || double.IsNaN(dYNegMin)
                || double.IsNegativeInfinity(dYNegMin)
                || double.IsNaN(dYPosMax)
                || double.IsPositiveInfinity(dYPosMax)
                || double.IsInfinity(dXNegMin)
                || double.IsInfinity(dXPosMax)
                || double.IsInfinity(dYNegMin)
                || double.IsInfinity(dYPosMax))
            {
                return false;
            }
            else
            {
                // Only the value per unit changes here; pixel widths are left to ZoomGrid.
                XYUnitVal = dXYUnitVal;
                return true;
            }
        }

        /// <summary>
        /// 网格显示开关
        /// </summary>
        public void AxisGridToggle()
        {
            // Applies the new visibility to the existing grid shapes before flipping the flag, so
            // the lines on screen and the next DrawAxis agree.
            if (!AxisGridEnable)
            {
                foreach (var l in axisGridLines)
                {
                    l.Visibility = Visibility.Visible;
                }
            }
            else
            {
                foreach (var l in axisGridLines)
                {
                    l.Visibility = Visibility.Hidden;
                }
            }

            AxisGridEnable = !AxisGridEnable;
        }

        #region 辅助内部函数
        /// <summary>
        /// 预画布面AxisGrid网格
        /// </summary>
        private void VirtualDrawAxisGrid()
        {
            // Returns with the old lists untouched when the canvas has zero or negative size.
            if (axisSize.Width <= 0 || axisSize.Height <= 0)
            {
                return;
            }

            axisGridLines.Clear();
            // Total grid lines across the canvas: with 1500 px, unit 50 and 5 cells per unit,
            // (int)(30*5) = 150, so each loop runs i = 0..75 and reaches 75*10 = 750 px, the
            // distance from the origin to the edge. Wider units lower the count, so the lines
            // still reach about the same distance: unit 55 gives 136 lines, i = 0..68, 748 px.
            int iXGridLineCount = (int)(AxisSize.Width / XYAxisUnitWidth * AxisUnitGridCount);
            // Reuses the horizontal count; with equal unit counts on both axes the canvas is
            // square, so both counts agree.
            int iYGridLineCount = iXGridLineCount;
            // X Positive Axis
            double dAxisUnitXInterval = XYAxisUnitWidth / AxisUnitGridCount;
            double dAxisUnitYInterval = XYAxisUnitWidth / AxisUnitGridCount;
            // Builds horizontal lines in pairs above and below the origin. At i = 0 both lines lie
            // on the origin's Y, and every multiple of AxisUnitGridCount lands on a unit boundary
            // and gets the main colour.
            for (int i = 0; i <= iXGridLineCount / 2; i++)
            {
                Line l = new Line();
                Line l2 = new Line();
                if (i % AxisUnitGridCount == 0)
                {
                    l.Stroke = new SolidColorBrush(MainGridColor);
                    l2.Stroke = new SolidColorBrush(MainGridColor);
                }
                else
                {
                    l.Stroke = new SolidColorBrush(GridColor);
                    l2.Stroke = new SolidColorBrush(GridColor);
                }

                l.StrokeThickness = AxisGridThick;
                l.X1 = 0;
                l.Y1 = axisCenterPoint.Y - i * dAxisUnitYInterval;
                l.X2 = axisSize.Width;
                l.Y2 = axisCenterPoint.Y - i * dAxisUnitYInterval;
                l2.StrokeThickness = AxisGridThick;
                l2.X1 = 0;
                l2.Y1 = axisCenterPoint.Y + i * dAxisUnitYInterval;
                l2.X2 = axisSize.Width;
                l2.Y2 = axisCenterPoint.Y + i * dAxisUnitYInterval;
                axisGridLines.Add(l);
                axisGridLines.Add(l2);
            }
            // X Negtive Axis
            for (int i = 0; i <= iYGridLineCount / 2; i++)
            {
                Line l = new Line();
                Line l2 = new Line();
                if (i % AxisUnitGridCount == 0)
                {
                    l.Stroke = new SolidColorBrush(MainGridColor);
                    l2.Stroke = new SolidColorBrush(MainGridColor);
                }
                else
                {
                    l.Stroke = new SolidColorBrush(GridColor);
                    l2.Stroke = new SolidColorBrush(GridColor);
                }

                l.StrokeThickness = AxisGridThick;
                l.X1 = axisCenterPoint.X + i * dAxisUnitXInterval;
                l.Y1 = axisSize.Height;
                l.X2 = axisCenterPoint.X + i * dAxisUnitXInterval;
                l.Y2 = 0;
                l2.StrokeThickness = AxisGridThick;
                l2.X1 = axisCenterPoint.X - i * dAxisUnitXInterval;
                l2.Y1 = axisSize.Height;
                l2.X2 = axisCenterPoint.X - i * dAxisUnitXInterval;
                l2.Y2 = 0;
                axisGridLines.Add(l);
                axisGridLines.Add(l2);
            }
        }

        /// <summary>
        /// 预画布面X、Y轴
        /// </summary>
        private void VirtualDrawAxisXY()
        {
            // Each axis is a Path with a LineGeometry spanning the full canvas through the origin,
            // so it always marks value 0.
            if (axisSize.Width <= 0 || axisSize.Height <= 0)
            {
                return;
            }

            axisXYLines.Clear();
            // X axis line
            LineGeometry gx = new LineGeometry();
            gx.StartPoint = new Point(0, axisCenterPoint.Y);
            gx.EndPoint = new Point(axisSize.Width, axisCenterPoint.Y);
            System.Windows.Shapes.Path lx = new System.Windows.Shapes.Path();
            lx.Stroke = new SolidColorBrush(AxisColor);
            lx.StrokeThickness = AxisThick;
            lx.Data = gx;
            axisXYLines.Add(lx);

            // Y axis line
            LineGeometry gy = new LineGeometry();
            gy.StartPoint = new Point(axisCenterPoint.X, 0);
            gy.EndPoint = new Point(axisCenterPoint.X, axisSize.Height);
            System.Windows.Shapes.Path ly = new System.Windows.Shapes.Path();
            ly.Stroke = new SolidColorBrush(AxisColor);
            ly.StrokeThickness = AxisThick;
            ly.Data = gy;
            axisXYLines.Add(ly);
        }

        /// <summary>
        /// 预画布面AxisScale/Text
        /// </summary>
        private void VirtualDrawAxisScaleAndLabel()
        {
            if (axisSize.Width <= 0 || axisSize.Height <= 0)
            {
                return;
            }
            // Both lists are cleared together, so ticks and labels always come from the same
            // counts and unit value.
            XYunitScale.Clear();
            XYunitText.Clear();
            var axisLabel = new AxisLabel();
            // X ticks run from -XNegUnitCount to XPosUnitCount units; with unit 50 and origin 750,
            // i = -2 puts a tick at 650 px, labelled -2 times XYUnitVal.
            for (int i = this.XNegUnitCount * -1; i <= XPosUnitCount; i++)
            {
                Line l = new Line();
                // No tick at the origin, where the axes cross, but the 0 label is still made
                // below.
                if (i != 0)
                {
                    l.Stroke = new SolidColorBrush(this.ScaleColor);
                    l.StrokeThickness = this.ScaleThick;

                    l.X1 = axisCenterPoint.X + i * XYAxisUnitWidth;
                    l.Y1 = axisCenterPoint.Y - this.ScaleLineWidth / 2;
                    l.X2 = axisCenterPoint.X + i * XYAxisUnitWidth;
                    l.Y2 = axisCenterPoint.Y + this.ScaleLineWidth / 2;
                    XYunitScale.Add(l);
                }

                var txt = axisLabel.LabelGenerate(i * this.XYUnitVal);
                if (txt != null)
                {
                    // Measure yields DesiredSize before layout, which is needed to centre or align
                    // the label.
                    txt.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    if (i != 0)
                    {
                        Canvas.SetLeft(txt, axisCenterPoint.X + i * XYAxisUnitWidth - txt.DesiredSize.Width / 2);
                        Canvas.SetTop(txt, axisCenterPoint.Y + this.ScaleTextYOffset);
                    }
                    else
                    {
                        // The 0 label sits left of the Y axis with a 2 px gap instead of centred,
                        // so its background does not cover the Y axis line.
                        Canvas.SetLeft(txt, axisCenterPoint.X + i * XYAxisUnitWidth - txt.DesiredSize.Width - 2);
                        Canvas.SetTop(txt, axisCenterPoint.Y + this.ScaleTextYOffset);
                    }

                    XYunitText.Add(txt);
                }
            }

            // Y ticks use the same unit width, and i counts downward on the canvas, so the label
            // value is negated: i = -3 sits 3 units above the origin and is labelled 3 times
            // XYUnitVal. The origin is skipped because the X loop already labels 0.
            for (int i = this.YNegUnitCount * -1; i <= YPosUnitCount; i++)
            {
                if (i != 0)
                {
                    Line l = new Line();
                    l.Stroke = new SolidColorBrush(this.ScaleColor);
                    l.StrokeThickness = this.ScaleThick;

                    l.X1 = axisCenterPoint.X - this.ScaleLineWidth / 2;
                    l.Y1 = axisCenterPoint.Y + i * XYAxisUnitWidth;
                    l.X2 = axisCenterPoint.X + this.ScaleLineWidth / 2;
                    l.Y2 = axisCenterPoint.Y + i * XYAxisUnitWidth;
                    XYunitScale.Add(l);

                    var txt = axisLabel.LabelGenerate(i * this.XYUnitVal * -1);
                    if (txt != null)
                    {
                        txt.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        // Labels are right-aligned ScaleTextYOffset pixels left of the Y axis and
                        // vertically centred on their tick.
                        Canvas.SetLeft(txt, axisCenterPoint.X - this.ScaleTextYOffset - txt.DesiredSize.Width);
                        Canvas.SetTop(txt, axisCenterPoint.Y + i * XYAxisUnitWidth - txt.DesiredSize.Height / 2);
                        XYunitText.Add(txt);
                    }

                }
            }
        }
        /// <summary>
        /// Copies settings and geometry, but not the canvas or any built shapes; the copy needs
        /// AxisSetCanvas and VirtualDrawAxis before DrawAxis. Both widths are copied, so the
        /// ZoomGrid band and its current step carry over.
        /// </summary>
        public Axis Clone()
        {
            var axis = new Axis();
            axis.AxisColor = AxisColor;
            axis.GridColor = GridColor;
            axis.MainGridColor = MainGridColor;
            axis.ScaleColor = ScaleColor;
            axis.CanvasBackGround = CanvasBackGround;
            axis.XYUnitVal = XYUnitVal;
            axis.XNegUnitCount = XNegUnitCount;
            axis.XPosUnitCount = XPosUnitCount;
            axis.YNegUnitCount = YNegUnitCount;
            axis.YPosUnitCount = YPosUnitCount;
            axis.AxisUnitGridCount = AxisUnitGridCount;
            axis.AxisThick = AxisThick;
            axis.AxisGridThick = AxisGridThick;
            axis.AxisGridEnable = AxisGridEnable;
            axis.AxisUnitScale = AxisUnitScale;
            axis.ScaleThick = ScaleThick;
            axis.ScaleLineWidth = ScaleLineWidth;
            axis.ScaleTextYOffset = ScaleTextYOffset;
            axis.AxisViewXCount = AxisViewXCount;
            axis.XYAxisUnitWidth = XYAxisUnitWidth;
            axis.AxisSize = AxisSize;
            axis.AxisPosition = AxisPosition;
            axis.AxisCenterPoint = AxisCenterPoint;
            axis.OrgXYAxisUnitWidth = OrgXYAxisUnitWidth;
            return axis;
        }
        #endregion
    }

    /// <summary>
    /// Creates the TextBlocks used as tick labels and point coordinate text, with shared font and
    /// colour settings.
    /// </summary>
    public class AxisLabel
    {
        public FontFamily labelFontFamily { get; set; } = new FontFamily("Microsoft YaHei");
        public double labelFontSize { get; set; } = 12;
        public double pointCoordFontSize { get; set; } = 20;
        public Brush labelForeground { get; set; } = new SolidColorBrush(Color.FromRgb(94, 99, 107));
        public Brush labelBackground { get; set; } = Brushes.White;

        /// <summary>
        /// Builds a new TextBlock on each call, so every label is a separate element that can be
        /// placed on the canvas.
        /// </summary>
        public TextBlock LabelGenerate(double value)
        {
            var txt = new TextBlock();
            txt.Foreground = this.labelForeground;
            txt.FontFamily = this.labelFontFamily;
            txt.FontSize = this.labelFontSize;
            txt.Background = this.labelBackground;
            txt.Text = this.FormatFuncDoubleValueByFactor(value, 1.0);
            return txt;
        }
        /// <summary>
        /// Formats a point as "(x, y)" with each coordinate's default ToString, which follows the
        /// current culture.
        /// </summary>
        public static string LableBuildPointValue(System.Windows.Point pVal)
        {
            string sValX = pVal.X.ToString();
            string sValY = pVal.Y.ToString();
            string szPoint = "(" + sValX + ", " + sValY + ")";
            return szPoint;
        }
        /// <summary>
        /// Same text as LableBuildPointValue, but in the larger pointCoordFontSize.
        /// </summary>
        public TextBlock LabelGenerate(Point pVal)
        {
            TextBlock txt = new TextBlock();
            txt.Foreground = this.labelForeground;
            txt.FontFamily = this.labelFontFamily;
            txt.FontSize = pointCoordFontSize;
            txt.Background = this.labelBackground;
            string sValX = pVal.X.ToString();
            string sValY = pVal.Y.ToString();
            txt.Text = "(" + sValX + ", " + sValY + ")";
            return txt;
        }

        /// <summary>
        /// 格式化Double数据转换成String
        /// </summary>
        /// <param name="dVal">目标val</param>
        /// <param name="dFactor">单位倍数</param>
        /// <returns></returns>
        private string FormatFuncDoubleValueByFactor(double dVal, double dFactor)
        {
            // Zero prints plainly. Magnitudes below 0.0001 or from 1e15 up switch to scientific
            // notation with two decimals, e.g. 1e15 gives "1.00E+015" and 0.00005 gives
            // "5.00E-005". Other values use the default ToString, e.g. 2.5 gives "2.5" with the
            // decimal separator of the current culture.
            dVal = dVal * dFactor;
            string sVal;
            if (dVal == 0)
            {
                sVal = dVal.ToString();
            }
            else if (Math.Abs(dVal) < 0.0001 || Math.Abs(dVal) >= Math.Pow(10, 15))
            {
                sVal = dVal.ToString("E2");
            }
            else
            {
                sVal = dVal.ToString();
            }

            return sVal;
        }
    }
}
