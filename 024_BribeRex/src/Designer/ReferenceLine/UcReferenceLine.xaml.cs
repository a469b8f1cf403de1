/*
 * Computes snap positions and draws alignment guides for a rectangle that is being moved or
 * resized on a design surface. Callers pass the other layout rectangles to InitDatas, then call
 * DrawMoveReferenceline or DrawResizeReferenceLine on each drag step. Both entry points first
 * clear the six stored candidate lines through RemoveAllLines. They then fill those candidates
 * either from edge and centre matches against the stored rectangles or from a 5-unit grid, and
 * pick the closest candidate per axis. The returned point or rectangle is the snapped result, and
 * matching guide lines or equal-size markers are added to plReferenceline. The IsOpenGirdLine
 * property switches between the two snapping modes and shows or hides the grid backgrounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BribeRex.Designer.ReferenceLine
{
    /// <summary>
    ///	控件UcReferenceLine.xaml的交互逻辑
    /// </summary>
    public partial class UcReferenceLine : UserControl
    {
        /// <summary>
        /// One candidate guide line. X1,Y1 to X2,Y2 are its end points: X1 equals X2 for a vertical
        /// line, and Y1 equals Y2 for a horizontal one. Distance is how far the matching edge of
        /// the moving rectangle lies from that line, and the smaller Distance wins when candidates
        /// compete.
        /// </summary>
        private struct FindPosition
        {
            public double X1;
            public double X2;
            public double Y1;
            public double Y2;
            public double Distance;
        }
        /// <summary>
        /// Edge or corner being dragged. Each corner value is the bitwise OR of its two side
        /// values; for example LeftTop is 0x01|0x02 = 0x03. DrawResizeReferenceLine handles only
        /// these eight values.
        /// </summary>
        public enum EnumEdgeTypeToResize
        {
            Left = 0x01, Top = 0x02, Right = 0x04, Bottom = 0x08, LeftTop = 0x01|0x02,
            LeftBottom=0x01|0x08,RightTop=0x04|0x02,RightBottom=0x04|0x08
        }

        /// <summary>
        /// Rectangles the moving one snaps to, set by InitDatas. This is the caller's list object
        /// itself, with the control's own bounds appended.
        /// </summary>
        private List<Rect>lstRects;
        /// <summary>
        /// Best candidates from the latest hit pass, one per edge and per centre line; null means
        /// no match within tolerance. The hit methods replace a stored candidate only with a
        /// strictly closer one, so RemoveAllLines must reset them before each pass.
        /// </summary>
        private FindPosition? LeftLinePosition;
        private FindPosition? RightLinePosition;
        private FindPosition? VerticalMiddlePosition;
        private FindPosition? TopLinePosition;
        private FindPosition? BottomLinePosition;
        private FindPosition? HorizonMidllePosition;
        /// <summary>
        /// Guide lines currently on plReferenceline, one slot per candidate, kept so
        /// DrawALineToCanvas and RemoveAllLines can take them off again.
        /// </summary>
        private Line lineLeft;
        private Line lineVmiddle;
        private Line lineRight;
        private Line lineTop;
        private Line lineHmiddle;
        private Line lineBottom;
        /// <summary>
        /// Equal-size markers for the horizontal and the vertical dimension; each resize-to-square
        /// step draws one of each.
        /// </summary>
        private Path pathXEqualLine = null;
        private Path pathYEqualLine = null;
        /// <summary>
        /// Registers the grid-mode switch with a default of false; a change runs OnChangedCallback,
        /// which paints or clears the grid backgrounds. When true, both snap entry points snap to
        /// the grid instead of to other rectangles and draw no guide lines.
        /// </summary>
        public static readonly DependencyProperty IsOpenGirdLineProperty =
            DependencyProperty.Register("IsOpenGirdLine", typeof(bool), typeof(UcReferenceLine), new PropertyMetadata(false, OnChangedCallback));
        public bool IsOpenGirdLine
        {
            get { return (bool)GetValue(IsOpenGirdLineProperty); }
            set { SetValue(IsOpenGirdLineProperty, value); }
        }
        /// <summary>
        /// Static change handler: d is the control whose property changed, and the new boolean
        /// picks between showing and clearing the grid.
        /// </summary>
        private static void OnChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcReferenceLine control = d as UcReferenceLine;
            if ((bool)e.NewValue)
                control.OpenGridLine();
            else
                control.CloseGridLine();
        }

        /// <summary>
        /// Grid step in units, used both for the drawn tiles and for HitGridLines snapping, where
        /// an edge rounds to the nearest multiple of it.
        /// </summary>
        private double dblGridSize = 5; //吸附后最小间距
        /// <summary>
        /// Largest gap between edges, or between centres, that still counts as aligned in item
        /// mode.
        /// </summary>
        private double precision = 2; //对齐的精度
        /// <summary>
        /// Largest width-height difference at which a single-edge resize is forced to a square.
        /// </summary>
        private double precisionEqual = 1.5;//成比例的精度
        private Brush lineBrush = Brushes.Green;
        /// <summary>
        /// Guide stroke thickness; DrawALineToCanvas uses half of it to place lines on whole-unit
        /// boundaries.
        /// </summary>
        private double lineThicness = 0.8;

        //影响到线的长度，线本身长度为0
        private double dblOverDrawOffset = 20;

        public UcReferenceLine()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Paints two tiled grids. A fine one, with tiles dblGridSize square (5) and a 0.1 pen,
        /// goes on the plReferenceline background. A coarse one, with tiles ten times larger and a
        /// 0.2 pen in the same colour, goes on rectBigGrid.
        /// </summary>
        private void OpenGridLine()
        {
            DrawingBrush drawingBrush = new DrawingBrush(new GeometryDrawing(new SolidColorBrush(Colors.Transparent), new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#80475162")), 0.1), new RectangleGeometry(new Rect(0, 0, dblGridSize, dblGridSize))));

            drawingBrush.Stretch = Stretch.None;

            // FlipXY mirrors alternate tiles, and Stretch.None keeps the drawing at its own size
            // inside each tile.
            drawingBrush.TileMode = TileMode.FlipXY;

            drawingBrush.Viewport = new Rect(0, 0, dblGridSize, dblGridSize);

            // Absolute viewport units make each tile dblGridSize units in control space rather
            // than a fraction of the panel's bounds, so the drawn spacing matches the 5-unit
            // snapping whatever the panel size.
            drawingBrush.ViewportUnits = BrushMappingMode.Absolute;

            plReferenceline.Background = drawingBrush;

            // Coarse tile size, 5 * 10 = 50 units.
            var newSize = dblGridSize * 10;

            drawingBrush = new DrawingBrush(new GeometryDrawing(new SolidColorBrush(Colors.Transparent), new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#80475162")), 0.2), new RectangleGeometry(new Rect(0, 0, newSize, newSize))));

            drawingBrush.Stretch = Stretch.None;

            drawingBrush.TileMode = TileMode.FlipXY;

            drawingBrush.Viewport = new Rect(0, 0, newSize, newSize);

            drawingBrush.ViewportUnits = BrushMappingMode.Absolute;

            rectBigGrid.Fill = drawingBrush;

        }

        /// <summary>
        /// Hides both grids by giving them transparent brushes. Snapping mode is decided
        /// separately, by reading IsOpenGirdLine.
        /// </summary>
        private void CloseGridLine()
        {
            plReferenceline.Background = Brushes.Transparent;
            rectBigGrid.Fill = Brushes.Transparent;
        }
        /// <summary>
        /// 添加布局元素集合
        /// </summary>
        /// <param name="lstRects"></param>
        /// <param name="lineBrush">线的颜色</param>
        public void InitDatas(List<Rect> lstRects, Brush lineBrush = null)
        {
            // Stores the list reference itself, so later changes to the caller's list are seen
            // here.
            this.lstRects = lstRects;
            if (lstRects!=null)
            {
                // Appends the control's own bounds, truncated to whole units, so the surface edges
                // and centre lines also act as snap targets. This Add changes the caller's list,
                // and calling InitDatas twice with the same list appends a second bounds
                // rectangle. Before the first layout pass ActualWidth and ActualHeight are 0.
                this.lstRects.Add(new Rect() { X = 0, Y = 0, Width = (int)this.ActualWidth, Height = (int)this.ActualHeight });
            }
                
            // A null brush keeps the current line colour, which is green by default.
            if (lineBrush != null)
            {
                this.lineBrush = lineBrush;
            }
        }



        /// <summary>
        /// 控件移动时绘制元素的垂直，水平参考线（外部调用）
        /// </summary>
        /// <param name="rectIn">当前元素的判断</param>
        public Point DrawMoveReferenceline(Rect rectIn)
        {
            // Starts from the unsnapped top-left. Each axis is overwritten only when a candidate
            // exists, so with no match the rectangle's own position comes back.
            Point pnt = new Point(rectIn.Left, rectIn.Top);
            try
            {
                // Clearing first is needed because the hit methods keep the closer of a new match
                // and any stored candidate.
                RemoveAllLines();
                if (!IsOpenGirdLine)//计算获取垂直方向
                {
                    HitItemLines(rectIn);
                }
                else//启用网格线吸附
                {
                    // Grid mode fills only the left, right, top and bottom candidates; the centre
                    // candidates stay null after RemoveAllLines.
                    HitGridLines(rectIn);
                }
                //计算水平辅助线
                if (LeftLinePosition != null && RightLinePosition != null)
                {
                    //矩形只存在等长，LeftPosition和RightPosition都有参考价值
                    if (LeftLinePosition.Value.Distance == RightLinePosition.Value.Distance && LeftLinePosition.Value.X1 + rectIn.Width == RightLinePosition.Value.X1)
                    {
                        // Both side edges snap together only when they are equally far from their
                        // lines and the lines lie exactly rectIn.Width apart. Then both guides are
                        // drawn and the left line fixes X. Grid example: Left 12 and Width 40 give
                        // lines at 10 and 50, both 2 away, so X becomes 10.
                        if (!IsOpenGirdLine)
                        {
                            // The guide runs along X1 and is lengthened by dblOverDrawOffset (20)
                            // at both ends beyond the span stored in the candidate.
                            DrawALineToCanvas(LeftLinePosition.Value.X1, LeftLinePosition.Value.X2, LeftLinePosition.Value.Y1 - dblOverDrawOffset, LeftLinePosition.Value.Y2 + dblOverDrawOffset, ref lineLeft);
                            DrawALineToCanvas(RightLinePosition.Value.X1, RightLinePosition.Value.X2, RightLinePosition.Value.Y1 - dblOverDrawOffset, RightLinePosition.Value.Y2 + dblOverDrawOffset, ref lineRight);
                        }
                        pnt.X = LeftLinePosition.Value.X1;
                    }
                    else if (LeftLinePosition.Value.Distance < RightLinePosition.Value.Distance)
                    {
                        // Otherwise the closer edge wins; equal distances that failed the width
                        // test fall to the right edge through the else branch.
                        if (!IsOpenGirdLine)
                        {
                            DrawALineToCanvas(LeftLinePosition.Value.X1, LeftLinePosition.Value.X2, LeftLinePosition.Value.Y1 - dblOverDrawOffset, LeftLinePosition.Value.Y2 + dblOverDrawOffset, ref lineLeft);
                        }
                        pnt.X = LeftLinePosition.Value.X1;
                    }
                    else
                    {
                        if (!IsOpenGirdLine)
                        {
                            DrawALineToCanvas(RightLinePosition.Value.X1, RightLinePosition.Value.X2, RightLinePosition.Value.Y1 - dblOverDrawOffset, RightLinePosition.Value.Y2 + dblOverDrawOffset, ref lineRight);
                        }
                        // A right-edge match puts the right edge on the line, so X is the line
                        // minus the width; for example, a line at 120 with width 40 gives X 80.
                        pnt.X = RightLinePosition.Value.X1 - rectIn.Width;

                    }
                }
                else if (LeftLinePosition != null)
                {
                    if (!IsOpenGirdLine)
                    {
                        DrawALineToCanvas(LeftLinePosition.Value.X1, LeftLinePosition.Value.X2, LeftLinePosition.Value.Y1 - dblOverDrawOffset, LeftLinePosition.Value.Y2 + dblOverDrawOffset, ref lineLeft);
                    }
                    pnt.X = LeftLinePosition.Value.X1;
                }
                else if (RightLinePosition != null)
                {
                    if (!IsOpenGirdLine)
                    {
                        DrawALineToCanvas(RightLinePosition.Value.X1, RightLinePosition.Value.X2, RightLinePosition.Value.Y1 - dblOverDrawOffset, RightLinePosition.Value.Y2 + dblOverDrawOffset, ref lineRight);
                    }
                    pnt.X = RightLinePosition.Value.X1 - rectIn.Width;
                }
                else if (VerticalMiddlePosition != null)
                {
                    if (!IsOpenGirdLine)
                    {
                        DrawALineToCanvas(VerticalMiddlePosition.Value.X1, VerticalMiddlePosition.Value.X2, VerticalMiddlePosition.Value.Y1 - dblOverDrawOffset, VerticalMiddlePosition.Value.Y2 + dblOverDrawOffset, ref lineVmiddle);
                    }
                    // Centre matches are used only when neither side edge matched. X is the centre
                    // line minus half the width; for example, a line at 100 with width 40 gives
                    // 80.
                    pnt.X = VerticalMiddlePosition.Value.X1 - rectIn.Width / 2;
                }
                //计算竖直辅助线
                if (TopLinePosition != null && BottomLinePosition != null)
                {
                    // The vertical axis follows the same rules with the top and bottom edges and
                    // the horizontal centre line, and sets Y instead of X.
                    if (TopLinePosition.Value.Distance == BottomLinePosition.Value.Distance && TopLinePosition.Value.Y1 + rectIn.Height == BottomLinePosition.Value.Y1)
                    {
                        if (!IsOpenGirdLine)
                        {
                            // Horizontal guides are lengthened sideways instead, by 20 on each
                            // side.
                            DrawALineToCanvas(TopLinePosition.Value.X1 - dblOverDrawOffset, TopLinePosition.Value.X2 + dblOverDrawOffset, TopLinePosition.Value.Y1, TopLinePosition.Value.Y2, ref lineTop);
                            DrawALineToCanvas(BottomLinePosition.Value.X1 - dblOverDrawOffset, BottomLinePosition.Value.X2 + dblOverDrawOffset, BottomLinePosition.Value.Y1, BottomLinePosition.Value.Y2, ref lineBottom);
                        }

                        pnt.Y = TopLinePosition.Value.Y1;
                    }
                    else if (TopLinePosition.Value.Distance < BottomLinePosition.Value.Distance)
                    {
                        if (!IsOpenGirdLine)
                        {
                            DrawALineToCanvas(TopLinePosition.Value.X1 - dblOverDrawOffset, TopLinePosition.Value.X2 + dblOverDrawOffset, TopLinePosition.Value.Y1, TopLinePosition.Value.Y2, ref lineTop);

                        }
                        pnt.Y = TopLinePosition.Value.Y1;
                    }
                    else
                    {
                        if (!IsOpenGirdLine)
                        {
                            DrawALineToCanvas(BottomLinePosition.Value.X1 - dblOverDrawOffset, BottomLinePosition.Value.X2 + dblOverDrawOffset, BottomLinePosition.Value.Y1, BottomLinePosition.Value.Y2, ref lineBottom);
                        }
                        // A bottom match makes Y the line minus the height, so the bottom edge
                        // lands on the line.
                        pnt.Y = BottomLinePosition.Value.Y1 - rectIn.Height;
                    }
                }
                else if (TopLinePosition != null)
                {
                    if (!IsOpenGirdLine)
                    {
                        DrawALineToCanvas(TopLinePosition.Value.X1 - dblOverDrawOffset, TopLinePosition.Value.X2 + dblOverDrawOffset, TopLinePosition.Value.Y1, TopLinePosition.Value.Y2, ref lineTop);
                    }
                    pnt.Y = TopLinePosition.Value.Y1;
                }
                else if (BottomLinePosition != null)
                {
                    if (!IsOpenGirdLine)
                    {
                        DrawALineToCanvas(BottomLinePosition.Value.X1 - dblOverDrawOffset, BottomLinePosition.Value.X2 + dblOverDrawOffset, BottomLinePosition.Value.Y1, BottomLinePosition.Value.Y2, ref lineBottom);
                    }
                    pnt.Y = BottomLinePosition.Value.Y1 - rectIn.Height;
                }
                else if (HorizonMidllePosition != null)
                {
                    if (!IsOpenGirdLine)
                    {
                        DrawALineToCanvas(HorizonMidllePosition.Value.X1 - dblOverDrawOffset, HorizonMidllePosition.Value.X2 + dblOverDrawOffset, HorizonMidllePosition.Value.Y1, HorizonMidllePosition.Value.Y2, ref lineHmiddle);
                    }
                    pnt.Y = HorizonMidllePosition.Value.Y1 - rectIn.Height / 2;
                }
            }
            catch (Exception ex)
            {
                // Any exception is handed to ShowError with its full text, and pnt is returned
                // with whatever axes were already set.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            return pnt;
        }

        /// <summary>
        /// 绘制控件元素大小修改的参考线（外部调用）
        /// </summary>
        /// <param name="rectIn">当前元素</param>
        /// <param name="edgeType">当前元素正要操作的边</param>
        /// <returns>返回获取成比例的元素大小</returns>
        public Rect DrawResizeReferenceLine(Rect rectIn, EnumEdgeTypeToResize edgeType)
        {
            // Rect is a value type, so cloneRect keeps the input as it was. It is returned when
            // the edge value matches no case or when an exception is caught.
            Rect cloneRect = rectIn;
            try
            {
                RemoveAllLines();
                if (!IsOpenGirdLine)//计算获取垂直方向
                {
                    // Item mode: each handler runs its own hit tests against lstRects, so only the
                    // edges being dragged can snap.
                    switch (edgeType)
                    {
                        case EnumEdgeTypeToResize.Left:
                            return HitResizeWithLeft(rectIn);
                        case EnumEdgeTypeToResize.Right:
                            return HitResizeWithRight(rectIn);
                        case EnumEdgeTypeToResize.Top:
                            return HitResizeWithTop(rectIn);
                        case EnumEdgeTypeToResize.Bottom:
                            return HitResizeWithBottom(rectIn);
                        case EnumEdgeTypeToResize.LeftTop:
                            return HitResizeWithLeftTop(rectIn);
                        case EnumEdgeTypeToResize.LeftBottom:
                            return HitResizeWithLeftBottom(rectIn);
                        case EnumEdgeTypeToResize.RightTop:
                            return HitResizeWithRightTop(rectIn);
                        case EnumEdgeTypeToResize.RightBottom:
                            return HitResizeWithRightBottom(rectIn);
                    }
                }
                else
                {
                    // Grid mode computes all four edge candidates once, and the matching
                    // DrawResizeWith method uses only the ones it needs; no guide lines are drawn.
                    HitGridLines(rectIn);
                    switch (edgeType)
                    {
                        case EnumEdgeTypeToResize.Left:
                            return DrawResizeWithLeft(rectIn);
                        case EnumEdgeTypeToResize.Right:
                            return DrawResizeWithRight(rectIn);
                        case EnumEdgeTypeToResize.Top:
                            return DrawResizeWithTop(rectIn);
                        case EnumEdgeTypeToResize.Bottom:
                            return DrawResizeWithBottom(rectIn);
                        case EnumEdgeTypeToResize.LeftTop:
                            return DrawResizeWithLeftTop(rectIn);
                        case EnumEdgeTypeToResize.LeftBottom:
                            return DrawResizeWithLefBottom(rectIn);
                        case EnumEdgeTypeToResize.RightTop:
                            return DrawResizeWithRightTop(rectIn);
                        case EnumEdgeTypeToResize.RightBottom:
                            return DrawResizeWithRightBottom(rectIn);
                    }
                }

            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
            return cloneRect;
        }

        #region 绘制直线

        /// <summary>
        /// Replaces the line held in the given field with a new one. The ref lets the field keep
        /// the new Line so that it can be removed later. The line is vertical when x1 equals x2 and
        /// horizontal otherwise.
        /// </summary>
        private void DrawALineToCanvas(double x1, double x2, double y1, double y2, ref Line line)
        {
            RemoveLine(ref line);
            if (x1 == x2)
            {
                // Moves the coordinate to the next whole unit minus half the stroke. For example,
                // 100.3 gives 101 - 0.4 = 100.6, so the 0.8-wide stroke covers 100.2 to 101.0 and
                // its far side sits on a whole-unit boundary.
                x1 = x2 = Math.Ceiling(x2) - lineThicness / 2;
            }
            else
            {
                // For a horizontal line only y1 is used, and y2 is set equal to it.
                y1 = y2 = Math.Ceiling(y1) - lineThicness / 2;
            }

            line = new Line
            {
                X1 = x1,
                X2 = x2,
                Y1 = y1,
                Y2 = y2,
                Stroke = lineBrush,
                StrokeThickness = lineThicness,
                SnapsToDevicePixels = true,
            };
            plReferenceline.Children.Add(line);
        }

        /// <summary>
        /// edgeNo picks the side the marker is drawn beside: 1 left, 2 top, 3 right, 4 bottom. Each
        /// marker is offset 6 units outward from the rectangle, and any other number draws nothing.
        /// </summary>
        private void DrawAEqualLine(Rect rect, int edgeNo)
        {
            switch (edgeNo)
            {
                case 1://左边
                    CreateYaxisEqualLine(rect.Top, rect.Top + rect.Height, rect.Left - 6);

                    break;
                case 2://上边
                    CreateXaxisEqualLine(rect.Left, rect.Left + rect.Width, rect.Top - 6);

                    break;
                case 3://右边
                    CreateYaxisEqualLine(rect.Top, rect.Top + rect.Height, rect.Left + rect.Width + 6);
                    break;
                case 4://下边
                    CreateXaxisEqualLine(rect.Left, rect.Left + rect.Width, rect.Top + rect.Height + 6);

                    break;

            }
        }

        /// <summary>
        /// 绘制大小比例X轴等比例特殊线
        /// </summary>
        /// <param name="x1">起始X坐标</param>
        /// <param name="x2">结束X坐标</param>
        /// <param name="y">绘制该直线的所在点的Y轴坐标</param>
        private void CreateXaxisEqualLine(double x1, double x2, double y)
        {
            // Builds one path from five figures: a 10-unit tick at x1, a closed arrowhead 5 units
            // deep pointing at x1, the span line from x1 to x2, an arrowhead pointing at x2, and a
            // tick at x2. The last figure has no L; in path markup, extra points after M are drawn
            // as lines.
            double step = 5;
            string strPath = string.Format("M {0},{1} L {2},{3} Z " +
                "M {4},{5} L {6},{7} {8},{9} Z " +
                "M {10},{11} L {12},{13} Z " +
                "M {14},{15} L {16},{17} {18},{19} Z " +
                "M {20},{21} {22},{23}Z", x1, y - step, x1, y + step, x1 + step, y - step, x1, y, x1 + step, y + step, x1, y, x2, y, x2 - step, y - step, x2, y, x2 - step, y + step, x2, y - step, x2, y + step);

            // The field keeps the path so that RemoveAllLines can take it off the panel at the
            // start of the next call.
            pathXEqualLine = new Path();
            pathXEqualLine.Data = Geometry.Parse(strPath);
            pathXEqualLine.StrokeThickness = lineThicness;
            pathXEqualLine.Stroke = lineBrush;
            pathXEqualLine.SnapsToDevicePixels = true;
            plReferenceline.Children.Add(pathXEqualLine);
        }

        //绘制大小比例Y轴等比例特殊线
        private void CreateYaxisEqualLine(double y1, double y2, double x)
        {
            // Same five figures turned vertical: ticks across y1 and y2 at x, arrowheads pointing
            // at each end, and the span line between them.
            double step = 5;
            string strPath = string.Format("M {0},{1} L {2},{3} Z " +
                "M {4},{5} L {6},{7} {8},{9} Z " +
                "M {10},{11} L {12},{13} Z " +
                "M {14},{15} L {16},{17} {18},{19} Z " +
                "M {20},{21} {22},{23}Z", x - step, y1, x + step, y1, x - step, y1 + step, x, y1, x + step, y1 + step, x, y1, x, y2, x - step, y2 - step, x, y2, x + step, y2 - step, x - step, y2, x + step, y2);
            pathYEqualLine = new Path();
            pathYEqualLine.Data = Geometry.Parse(strPath);
            pathYEqualLine.StrokeThickness = lineThicness;
            pathYEqualLine.Stroke = lineBrush;
            pathYEqualLine.SnapsToDevicePixels = true;
            plReferenceline.Children.Add(pathYEqualLine);
        }

        /// <summary>
        /// Public, so a caller can clear all guides when a drag ends; both entry points also call
        /// it first. It resets all six candidates to null and removes every stored line and marker
        /// path from the panel.
        /// </summary>
        public void RemoveAllLines()
        {
            LeftLinePosition = null;
            RightLinePosition = null;
            TopLinePosition = null;
            BottomLinePosition = null;
            VerticalMiddlePosition = null;
            HorizonMidllePosition = null;
            RemoveLine(ref lineLeft);
            RemoveLine(ref lineRight);
            RemoveLine(ref lineVmiddle);
            RemoveLine(ref lineTop);
            RemoveLine(ref lineBottom);
            RemoveLine(ref lineHmiddle);
            RemovePath(ref pathXEqualLine);
            RemovePath(ref pathYEqualLine);
        }
        /// <summary>
        /// Takes the line off the panel and nulls the caller's field; a null field is left alone,
        /// so repeated calls do nothing more.
        /// </summary>
        private void RemoveLine(ref Line line)
        {
            if (line != null)
            {
                plReferenceline.Children.Remove(line);
                line = null;
            }
        }
        private void RemovePath(ref Path pathline)
        {
            if (pathline != null)
            {
                plReferenceline.Children.Remove(pathline);
                pathline = null;
            }
        }
        #endregion

        /// <summary>
        /// Tests every stored rectangle against rectIn and keeps, for each edge, the closest match
        /// within precision (2).
        /// </summary>
        private void HitItemLines(Rect rectIn)
        {

            foreach (Rect rectNow in lstRects)
            {
                //判断点是否吸附
                LeftHitLeft(rectIn, rectNow);
                LeftHitRight(rectIn, rectNow);
                RightHitLeft(rectIn, rectNow);
                RightHitRight(rectIn, rectNow);
                // The centre test runs only while no side-edge match exists yet, checked rectangle
                // by rectangle. A centre candidate found earlier stays even if a later rectangle
                // gives a side match, but DrawMoveReferenceline uses the centre only when both
                // side candidates are null.
                if (LeftLinePosition == null && RightLinePosition == null)
                {
                    VerticalHitCenter(rectIn, rectNow);
                }

                TopHitTop(rectIn, rectNow);
                TopHitBottom(rectIn, rectNow);
                BottomHitTop(rectIn, rectNow);
                BottomHitBottom(rectIn, rectNow);

                // Same ordering for the horizontal centre against top and bottom matches.
                if (TopLinePosition == null && BottomLinePosition == null)
                {
                    HorizonHitCenter(rectIn, rectNow);
                }
            }


        }
        /// <summary>
        /// For each of the four edges, finds the nearest multiple of dblGridSize and stores it as a
        /// candidate, with the rounding gap as Distance.
        /// </summary>
        private void HitGridLines(Rect rectIn)
        {
            double dblStep = dblGridSize; //步长 5px
            double dblHalfStep = dblStep / 2;//1/2步长 2.5px

            int backResult = 0;//记录取整的值
            double dblRemainder = 0;//记录余数
            double irrelevant = 0;//记录取较小的m

            //得到左对齐的信息
            backResult = ((int)(rectIn.Left / dblStep));
            dblRemainder = rectIn.Left % dblStep;
            // Distance to the nearer grid line: the remainder itself when rounding down, or the
            // step minus the remainder when rounding up. For a non-negative coordinate this is
            // never above 2.5, so the test below always passes and every edge gets a candidate.
            irrelevant = Math.Min(dblRemainder, Math.Abs(dblRemainder - dblStep));
            if (irrelevant <= dblHalfStep)
            {
                // Rounds to the nearest multiple of 5, with a remainder of exactly 2.5 going up.
                // Left 12 gives remainder 2, so X is 10 at Distance 2; Left 13 gives remainder 3,
                // so X is 15 at Distance 2.
                double tempX1 = dblRemainder < dblStep / 2 ? backResult * dblStep : (backResult + 1) * dblStep;
                // The guide spans only the rectangle's own height, since there is no second
                // rectangle to include.
                FindPosition finfo = new FindPosition() { X1 = tempX1, X2 = tempX1, Y1 = rectIn.Top, Y2 = rectIn.Top + rectIn.Height, Distance = irrelevant };
                LeftLinePosition = finfo;
            }
            //得到右对齐的信息
            backResult = ((int)((rectIn.Left + rectIn.Width) / dblStep));
            // The right edge is Left plus Width, rounded the same way.
            dblRemainder = (rectIn.Left + rectIn.Width) % dblStep;
            irrelevant = Math.Min(dblRemainder, Math.Abs(dblRemainder - dblStep));
            if (irrelevant <= dblHalfStep)
            {
                double tempX1 = dblRemainder < dblStep / 2 ? backResult * dblStep : (backResult + 1) * dblStep;
                FindPosition finfo = new FindPosition() { X1 = tempX1, X2 = tempX1, Y1 = rectIn.Top, Y2 = rectIn.Top + rectIn.Height, Distance = irrelevant };
                RightLinePosition = finfo;
            }

            //得到上对齐的信息
            backResult = ((int)(rectIn.Top / dblStep));
            dblRemainder = rectIn.Top % dblStep;
            irrelevant = Math.Min(dblRemainder, Math.Abs(dblRemainder - dblStep));
            if (irrelevant <= dblHalfStep)
            {
                double tempY1 = dblRemainder < dblStep / 2 ? backResult * dblStep : (backResult + 1) * dblStep;
                // Horizontal candidates store the snapped Y in Y1 and Y2 and span the rectangle's
                // width.
                FindPosition finfo = new FindPosition() { X1 = rectIn.Left, X2 = rectIn.Left + rectIn.Width, Y1 = tempY1, Y2 = tempY1, Distance = irrelevant };
                TopLinePosition = finfo;
            }
            //得到下对齐的信息
            backResult = ((int)((rectIn.Top + rectIn.Height) / dblStep));
            dblRemainder = (rectIn.Top + rectIn.Height) % dblStep;
            irrelevant = Math.Min(dblRemainder, Math.Abs(dblRemainder - dblStep));
            if (irrelevant <= dblHalfStep)
            {
                double tempY1 = dblRemainder < dblStep / 2 ? backResult * dblStep : (backResult + 1) * dblStep;
                FindPosition finfo = new FindPosition() { X1 = rectIn.Left, X2 = rectIn.Left + rectIn.Width, Y1 = tempY1, Y2 = tempY1, Distance = irrelevant };
                BottomLinePosition = finfo;
            }

        }

        /// <summary>
        /// 获取X相同，Y 最大距离
        /// </summary>
        /// <param name="findPosition"></param>
        /// <param name="rectIn"></param>
        /// <param name="rectNow"></param>
        private void CombineHeight(ref FindPosition? findPosition, Rect rectIn, Rect rectNow)
        {
            // Lengthens a stored vertical candidate when another rectangle shares its X. The
            // result keeps Distance and X; Y1 becomes the smaller of the stored Y1 and
            // rectNow.Top, and Y2 the larger of the stored Y2 and rectNow's bottom, because the
            // second assignment in each pair sets the value used. rectIn already lies inside the
            // stored span, since every candidate is created covering it. Example: a stored span of
            // 50..90 plus a rectangle spanning 120..150 gives 50..150.
            double tempY1 = findPosition.Value.Y1 < rectIn.Top ? findPosition.Value.Y1 : rectIn.Top;
            tempY1 = findPosition.Value.Y1 < rectNow.Top ? findPosition.Value.Y1 : rectNow.Top;
            double tempY2 = findPosition.Value.Y2 > (rectIn.Top + rectIn.Height) ? findPosition.Value.Y2 : rectIn.Top + rectIn.Height;
            tempY2 = findPosition.Value.Y2 > (rectNow.Top + rectNow.Height) ? findPosition.Value.Y2 : rectNow.Top + rectNow.Height;
            FindPosition finfo = new FindPosition() { Distance = findPosition.Value.Distance, X1 = findPosition.Value.X1, X2 = findPosition.Value.X2, Y1 = tempY1, Y2 = tempY2 };
            findPosition = finfo;
        }


        /// <summary>
        /// 获取Y相同，X 最大距离
        /// </summary>
        /// <param name="findPosition"></param>
        /// <param name="rectIn"></param>
        /// <param name="rectNow"></param>
        private void CombinWidth(ref FindPosition? findPosition, Rect rectIn, Rect rectNow)
        {
            // Horizontal counterpart: keeps Distance and Y and widens X1..X2 to include rectNow,
            // again with the second assignment in each pair setting the value used. For example, a
            // stored span of 10..60 plus a rectangle at 80 with width 20 gives 10..100.
            double tempX1 = findPosition.Value.X1 < rectIn.Left ? findPosition.Value.X1 : rectIn.Left;
            tempX1 = findPosition.Value.X1 < rectNow.Left ? findPosition.Value.X1 : rectNow.Left;
            double tempX2 = findPosition.Value.X2 > (rectIn.Left + rectIn.Width) ? findPosition.Value.X2 : rectIn.Left + rectIn.Width;
            tempX2 = findPosition.Value.X2 > (rectNow.Left + rectNow.Width) ? findPosition.Value.X2 : rectNow.Left + rectNow.Width;
            FindPosition finfo = new FindPosition() { X1 = tempX1, X2 = tempX2, Y1 = findPosition.Value.Y1, Y2 = findPosition.Value.Y2, Distance = findPosition.Value.Distance };
            findPosition = finfo;
        }

        #region 成比例缩放判断

        /// <summary>
        /// Left-edge drag. A near-square shape, within 1.5 units, is made exactly square and
        /// returned without edge snapping. Otherwise the left edge is tested against all
        /// rectangles, and DrawResizeWithLeft applies the best match.
        /// </summary>
        private Rect HitResizeWithLeft(Rect rectIn)
        {
            Rect back = rectIn;
            double dblGap = rectIn.Width - rectIn.Height;

            if (Math.Abs(dblGap) <= precisionEqual)//宽高近似相等,获取其余形状 比例尺寸
            {
                back.Width = back.Height;
                // Shifting X by the gap keeps the right edge in place. X 10, Width 41 and Height
                // 40 give a gap of 1, so Width becomes 40 and X 11, and the right edge stays at
                // 51.
                back.X += dblGap; //大小缩放过程应为几何中心
                // Markers go on the top and right sides: one X-axis path and one Y-axis path.
                DrawAEqualLine(back, 2);
                DrawAEqualLine(back, 3);
                return back;
            }
            foreach (Rect rectNow in lstRects)
            {
                //判断点是否吸附
                LeftHitLeft(rectIn, rectNow);
                LeftHitRight(rectIn, rectNow);
            }
            return DrawResizeWithLeft(rectIn);
        }

        private Rect HitResizeWithRight(Rect rectIn)
        {
            Rect back = rectIn;
            if (Math.Abs(rectIn.Width - rectIn.Height) <= precisionEqual)//宽高近似相等,获取其余形状 比例尺寸
            {
                // Width follows the height with X unchanged, so the left edge stays put; markers
                // go below the bottom and beside the left side.
                back.Width = back.Height;
                DrawAEqualLine(back, 4);
                DrawAEqualLine(back, 1);
                return back;
            }
            foreach (Rect rectNow in lstRects)
            {
                //判断点是否吸附
                RightHitLeft(rectIn, rectNow);
                RightHitRight(rectIn, rectNow);
            }
            return DrawResizeWithRight(rectIn);
        }

        private Rect HitResizeWithTop(Rect rectIn)
        {
            Rect back = rectIn;
            double dblGap = rectIn.Width - rectIn.Height;
            if (Math.Abs(dblGap) <= precisionEqual)//宽高近似相等,获取其余形状 比例尺寸
            {
                back.Height = back.Width;
                // The gap is Width minus Height, so subtracting it moves the top by the height
                // change and keeps the bottom. Y 10, Width 40 and Height 41 give a gap of -1, so
                // Height becomes 40 and Y 11, and the bottom stays at 51.
                back.Y -= dblGap;//大小缩放过程应为几何中心
                DrawAEqualLine(back, 3);
                DrawAEqualLine(back, 4);
                return back;
            }
            foreach (Rect rectNow in lstRects)
            {
                //判断点是否吸附
                TopHitTop(rectIn, rectNow);
                TopHitBottom(rectIn, rectNow);

            }
            return DrawResizeWithTop(rectIn);
        }

        private Rect HitResizeWithBottom(Rect rectIn)
        {
            Rect back = rectIn;
            if (Math.Abs(rectIn.Width - rectIn.Height) <= precisionEqual)//宽高近似相等,获取其余形状 比例尺寸
            {
                // Height follows the width with Y unchanged, which keeps the top; markers go
                // beside the left and top sides.
                back.Height = back.Width;
                DrawAEqualLine(back, 1);
                DrawAEqualLine(back, 2);
                return back;
            }
            foreach (Rect rectNow in lstRects)
            {
                //判断点是否吸附
                BottomHitTop(rectIn, rectNow);
                BottomHitBottom(rectIn, rectNow);
            }
            return DrawResizeWithBottom(rectIn);
        }

        /// <summary>
        /// Corner drags skip the square check and collect candidates for both dragged edges. The
        /// matching DrawResizeWith corner method then snaps one edge and scales the other dimension
        /// to keep the aspect ratio.
        /// </summary>
        private Rect HitResizeWithLeftTop(Rect rectIn)
        {
            foreach (Rect rectNow in lstRects)
            {
                //判断点是否吸附
                LeftHitLeft(rectIn, rectNow);
                LeftHitRight(rectIn, rectNow);
                TopHitTop(rectIn, rectNow);
                TopHitBottom(rectIn, rectNow);
            }
            return DrawResizeWithLeftTop(rectIn);
        }

        private Rect HitResizeWithLeftBottom(Rect rectIn)
        {
            foreach (Rect rectNow in lstRects)
            {
                //判断点是否吸附
                LeftHitLeft(rectIn, rectNow);
                LeftHitRight(rectIn, rectNow);
                BottomHitTop(rectIn, rectNow);
                BottomHitBottom(rectIn, rectNow);
            }
            return DrawResizeWithLefBottom(rectIn);
        }

        private Rect HitResizeWithRightTop(Rect rectIn)
        {
            foreach (Rect rectNow in lstRects)
            {
                //判断点是否吸附
                RightHitLeft(rectIn, rectNow);
                RightHitRight(rectIn, rectNow);
                TopHitTop(rectIn, rectNow);
                TopHitBottom(rectIn, rectNow);
            }
            return DrawResizeWithRightTop(rectIn);
        }

        private Rect HitResizeWithRightBottom(Rect rectIn)
        {
            foreach (Rect rectNow in lstRects)
            {
                //判断点是否吸附
                RightHitLeft(rectIn, rectNow);
                RightHitRight(rectIn, rectNow);
                BottomHitTop(rectIn, rectNow);
                BottomHitBottom(rectIn, rectNow);
            }
            return DrawResizeWithRightBottom(rectIn);
        }
        #endregion

        #region 尺寸缩放判断

        /// <summary>
        /// Moves the bottom edge onto the candidate line and keeps the top. Height grows by
        /// Distance when the line is below the current bottom and shrinks by it otherwise, and Y is
        /// the line minus the new height. Example: top 10, Height 40 and a line at 51.5 (Distance
        /// 1.5) give Height 41.5 and Y 10.
        /// </summary>
        private Rect DrawResizeWithBottom(Rect rectIn)
        {
            Rect back = rectIn;
            if (BottomLinePosition != null)
            {
                back.Height = BottomLinePosition.Value.Y1 > (rectIn.Top + rectIn.Height) ? BottomLinePosition.Value.Distance + rectIn.Height : (rectIn.Height - BottomLinePosition.Value.Distance);
                back.Y = BottomLinePosition.Value.Y1 - back.Height;
                if (!IsOpenGirdLine)
                {
                    DrawALineToCanvas(BottomLinePosition.Value.X1 - dblOverDrawOffset, BottomLinePosition.Value.X2 + dblOverDrawOffset, BottomLinePosition.Value.Y1, BottomLinePosition.Value.Y2, ref lineBottom);//绘制尺寸缩放参考线
                }

            }
            return back;
        }

        /// <summary>
        /// Puts the top on the line and keeps the bottom. For example, top 10, Height 40 and a line
        /// at 8.5 give Height 41.5 and Y 8.5, with the bottom still at 50.
        /// </summary>
        private Rect DrawResizeWithTop(Rect rectIn)
        {
            Rect back = rectIn;
            if (TopLinePosition != null)
            {
                back.Height = TopLinePosition.Value.Y1 < rectIn.Top ? TopLinePosition.Value.Distance + rectIn.Height : (rectIn.Height - TopLinePosition.Value.Distance);
                back.Y = TopLinePosition.Value.Y1;
                if (!IsOpenGirdLine)
                {
                    DrawALineToCanvas(TopLinePosition.Value.X1 - dblOverDrawOffset, TopLinePosition.Value.X2 + dblOverDrawOffset, TopLinePosition.Value.Y1, TopLinePosition.Value.Y2, ref lineTop);//绘制尺寸缩放参考线
                }

            }
            return back;
        }

        /// <summary>
        /// Puts the right edge on the line with the left edge fixed, X being the line minus the new
        /// width. With no candidate, rectIn comes back as it is.
        /// </summary>
        private Rect DrawResizeWithRight(Rect rectIn)
        {
            Rect back = rectIn;
            if (RightLinePosition != null)
            {
                back.Width = RightLinePosition.Value.X1 > (rectIn.Left + rectIn.Width) ? RightLinePosition.Value.Distance + rectIn.Width : (rectIn.Width - RightLinePosition.Value.Distance);
                back.X = RightLinePosition.Value.X1 - back.Width;
                if (!IsOpenGirdLine)
                {
                    DrawALineToCanvas(RightLinePosition.Value.X1, RightLinePosition.Value.X2, RightLinePosition.Value.Y1 - dblOverDrawOffset, RightLinePosition.Value.Y2 + dblOverDrawOffset, ref lineRight);//绘制尺寸缩放参考线
                }
            }
            return back;
        }

        /// <summary>
        /// Puts the left edge on the line with the right edge fixed, using the same
        /// grow-or-shrink-by-Distance rule as the other three sides.
        /// </summary>
        private Rect DrawResizeWithLeft(Rect rectIn)
        {
            Rect back = rectIn;
            if (LeftLinePosition != null)
            {
                back.Width = LeftLinePosition.Value.X1 < (rectIn.Left) ? LeftLinePosition.Value.Distance + rectIn.Width : (rectIn.Width - LeftLinePosition.Value.Distance);
                back.X = LeftLinePosition.Value.X1;
                if (!IsOpenGirdLine)
                {
                    DrawALineToCanvas(LeftLinePosition.Value.X1, LeftLinePosition.Value.X2, LeftLinePosition.Value.Y1 - dblOverDrawOffset, LeftLinePosition.Value.Y2 + dblOverDrawOffset, ref lineLeft);//绘制尺寸缩放参考线
                }
            }
            return back;
        }

        /// <summary>
        /// Chooses which edge to snap. The left one is used in grid mode, when there is no top
        /// candidate, or when the left match is at least as close; otherwise the top one is used.
        /// The other dimension is then scaled by the input's aspect ratio and placed so the
        /// bottom-right corner stays fixed.
        /// </summary>
        private Rect DrawResizeWithLeftTop(Rect rectIn)
        {
            Rect back = rectIn;

            if (IsOpenGirdLine || TopLinePosition == null || (LeftLinePosition != null && LeftLinePosition.Value.Distance <= TopLinePosition.Value.Distance))
            {
                // If neither candidate exists this branch still runs, and the ratio gives back the
                // same height, so the input comes back unchanged.
                back = DrawResizeWithLeft(rectIn);
                back.Height = rectIn.Height / rectIn.Width * back.Width;
                back.Y = rectIn.Top + rectIn.Height - back.Height;
            }
            else
            {
                back = DrawResizeWithTop(rectIn);
                back.Width = rectIn.Width / rectIn.Height * back.Height;
                back.X = rectIn.Left + rectIn.Width - back.Width;
            }
            return back;
        }

        /// <summary>
        /// Same choice between left and bottom. Snapping left scales the height with the top kept;
        /// snapping bottom scales the width with the right edge kept. Either way the top-right
        /// corner stays fixed.
        /// </summary>
        private Rect DrawResizeWithLefBottom(Rect rectIn)
        {
            Rect back = rectIn;
            if (IsOpenGirdLine || BottomLinePosition == null || (LeftLinePosition != null && LeftLinePosition.Value.Distance <= BottomLinePosition.Value.Distance))
            {
                back = DrawResizeWithLeft(rectIn);
                back.Height = rectIn.Height / rectIn.Width * back.Width;
            }
            else
            {
                back = DrawResizeWithBottom(rectIn);
                back.Width = rectIn.Width / rectIn.Height * back.Height;
                back.X = rectIn.Left + rectIn.Width - back.Width;
            }
            return back;
        }

        /// <summary>
        /// Keeps the bottom-left corner. Snapping right keeps the left edge and then sets Y so the
        /// bottom stays; snapping top keeps the bottom and leaves X for the scaled width.
        /// </summary>
        private Rect DrawResizeWithRightTop(Rect rectIn)
        {
            Rect back = rectIn;
            if (IsOpenGirdLine || TopLinePosition == null || (RightLinePosition != null && RightLinePosition.Value.Distance <= TopLinePosition.Value.Distance))
            {
                back = DrawResizeWithRight(rectIn);
                back.Height = rectIn.Height / rectIn.Width * back.Width;
                back.Y = rectIn.Top + rectIn.Height - back.Height;
            }
            else
            {
                back = DrawResizeWithTop(rectIn);
                back.Width = rectIn.Width / rectIn.Height * back.Height;
            }
            return back;
        }

        /// <summary>
        /// Keeps the top-left corner: either snap leaves X and Y as the side method set them, and
        /// only the scaled dimension changes.
        /// </summary>
        private Rect DrawResizeWithRightBottom(Rect rectIn)
        {
            Rect back = rectIn;
            if (IsOpenGirdLine || BottomLinePosition == null || (RightLinePosition != null && RightLinePosition.Value.Distance <= BottomLinePosition.Value.Distance))
            {
                back = DrawResizeWithRight(rectIn);
                back.Height = rectIn.Height / rectIn.Width * back.Width;
            }
            else
            {
                back = DrawResizeWithBottom(rectIn);
                back.Width = rectIn.Width / rectIn.Height * back.Height;
            }
            return back;
        }
        #endregion

        #region 对齐查找

        //判断左边和左边是否对齐 
        private void LeftHitLeft(Rect rectIn, Rect rectNow)
        {
            // Left edge against rectNow's left edge. Within precision, a strictly closer match
            // replaces the candidate, with the line spanning both rectangles vertically. A match
            // at the stored X, which must have the same distance, lengthens the line through
            // CombineHeight. A different X at an equal distance, such as 98 and 102 around a left
            // edge at 100, is ignored, so the first one found stays.
            double distance = Math.Abs(rectNow.Left - rectIn.Left);
            if (distance <= precision)
            {
                if (LeftLinePosition == null || distance < LeftLinePosition.Value.Distance)
                {
                    FindPosition finfo = new FindPosition()
                    {
                        X1 = rectNow.Left,
                        X2 = rectNow.Left,
                        Y1 = rectNow.Top < rectIn.Top ? rectNow.Top : rectIn.Top,
                        Y2 = rectNow.Top + rectNow.Height > (rectIn.Top + rectIn.Height) ? rectNow.Top + rectNow.Height : rectIn.Top + rectIn.Height,
                        Distance = distance
                    };
                    LeftLinePosition = finfo;
                }
                else if (LeftLinePosition.Value.X1 == rectNow.Left)
                {
                    CombineHeight(ref LeftLinePosition, rectIn, rectNow);
                }
            }
        }

        //判断左边和右边是否对齐
        private void LeftHitRight(Rect rectIn, Rect rectNow)
        {
            // Left edge against rectNow's right edge (Left + Width). It shares LeftLinePosition
            // with LeftHitLeft, so whichever of the two is closer across all rectangles ends up
            // stored.
            double distance = Math.Abs(rectNow.Left + rectNow.Width - rectIn.Left);
            if (distance <= precision)
            {
                if (LeftLinePosition == null || distance < LeftLinePosition.Value.Distance)
                {
                    FindPosition finfo = new FindPosition()
                    {
                        X1 = rectNow.Left + rectNow.Width,
                        X2 = rectNow.Left + rectNow.Width,
                        Y1 = rectNow.Top < rectIn.Top ? rectNow.Top : rectIn.Top,
                        Y2 = rectNow.Top + rectNow.Height > (rectIn.Top + rectIn.Height) ? rectNow.Top + rectNow.Height : rectIn.Top + rectIn.Height,
                        Distance = distance
                    };
                    LeftLinePosition = finfo;
                }
                //获取最大高度相对应的宽
                else if (LeftLinePosition.Value.X1 == rectNow.Left + rectNow.Width)
                {
                    CombineHeight(ref LeftLinePosition, rectIn, rectNow);
                }
            }
        }

        //判断右边和左边是否对齐
        private void RightHitLeft(Rect rectIn, Rect rectNow)
        {
            // Right edge of rectIn against rectNow's left edge. For example, rectIn spanning
            // 10..50 and rectNow starting at 51 give Distance 1 and a line at 51.
            double distance = Math.Abs(rectNow.Left - rectIn.Left - rectIn.Width);

            if (distance <= precision)
            {
                if (RightLinePosition == null || distance < RightLinePosition.Value.Distance)
                {
                    FindPosition finfo = new FindPosition()
                    {
                        X1 = rectNow.Left,
                        X2 = rectNow.Left,
                        Y1 = rectNow.Top < rectIn.Top ? rectNow.Top : rectIn.Top,
                        Y2 = rectNow.Top + rectNow.Height > (rectIn.Top + rectIn.Height) ? rectNow.Top + rectNow.Height : rectIn.Top + rectIn.Height,
                        Distance = distance
                    };
                    RightLinePosition = finfo;
                }
                else if (RightLinePosition.Value.X1 == rectNow.Left)
                {
                    CombineHeight(ref RightLinePosition, rectIn, rectNow);
                }
            }
        }


        //判断右边和右边是否对齐
        private void RightHitRight(Rect rectIn, Rect rectNow)
        {
            // Right edge against right edge, feeding the same RightLinePosition.
            double distance = Math.Abs(rectNow.Left + rectNow.Width - rectIn.Left - rectIn.Width);

            if (distance <= precision)
            {
                if (RightLinePosition == null || distance < RightLinePosition.Value.Distance)
                {
                    FindPosition finfo = new FindPosition()
                    {
                        X1 = rectNow.Left + rectNow.Width,
                        X2 = rectNow.Left + rectNow.Width,
                        Y1 = rectNow.Top < rectIn.Top ? rectNow.Top : rectIn.Top,
                        Y2 = rectNow.Top + rectNow.Height > (rectIn.Top + rectIn.Height) ? rectNow.Top + rectNow.Height : rectIn.Top + rectIn.Height,
                        Distance = distance
                    };
                    RightLinePosition = finfo;
                }
                else if (RightLinePosition.Value.X1 == rectNow.Left + rectNow.Width)
                {
                    CombineHeight(ref RightLinePosition, rectIn, rectNow);
                }
            }
        }


        //判断左边和右边是否对齐，并且只有左右边无对齐时才获取垂直中线对齐
        private void VerticalHitCenter(Rect rectIn, Rect rectNow)
        {
            // Compares the horizontal centres, Left + Width/2, of both rectangles; the line is
            // drawn at rectNow's centre.
            double distance = Math.Abs(rectNow.Left + rectNow.Width / 2 - rectIn.Left - rectIn.Width / 2);

            if (distance <= precision)
            {
                if (VerticalMiddlePosition == null || distance < VerticalMiddlePosition.Value.Distance)
                {
                    FindPosition finfo = new FindPosition()
                    {
                        X1 = rectNow.Left + rectNow.Width / 2,
                        X2 = rectNow.Left + rectNow.Width / 2,
                        Y1 = rectNow.Top < rectIn.Top ? rectNow.Top : rectIn.Top,
                        Y2 = rectNow.Top + rectNow.Height > (rectIn.Top + rectIn.Height) ? rectNow.Top + rectNow.Height : rectIn.Top + rectIn.Height,
                        Distance = distance
                    };
                    VerticalMiddlePosition = finfo;
                }
                else if (VerticalMiddlePosition.Value.X1 == rectNow.Left + rectNow.Width / 2)
                {
                    CombineHeight(ref VerticalMiddlePosition, rectIn, rectNow);
                }
            }
        }

        //判断顶部和顶部是否对齐
        private void TopHitTop(Rect rectIn, Rect rectNow)
        {
            // Top against top. Horizontal candidates store the snap Y in Y1 and Y2 and span the
            // combined width of both rectangles; rectangles sharing that Y are merged through
            // CombinWidth.
            double distance = Math.Abs(rectNow.Top - rectIn.Top);
            if (distance <= precision)
            {
                if (TopLinePosition == null || distance < TopLinePosition.Value.Distance)
                {
                    FindPosition finfo = new FindPosition()
                    {
                        Y1 = rectNow.Top,
                        Y2 = rectNow.Top,
                        X1 = rectNow.Left < rectIn.Left ? rectNow.Left : rectIn.Left,
                        X2 = rectNow.Left + rectNow.Width > (rectIn.Left + rectIn.Width) ? rectNow.Left + rectNow.Width : rectIn.Left + rectIn.Width,
                        Distance = distance
                    };
                    TopLinePosition = finfo;
                }
                else if (TopLinePosition.Value.Y1 == rectNow.Top)
                {
                    CombinWidth(ref TopLinePosition, rectIn, rectNow);
                }
            }
        }
        //判断顶部和底部是否对齐
        private void TopHitBottom(Rect rectIn, Rect rectNow)
        {
            // rectIn's top against rectNow's bottom, so rectIn can sit directly below it.
            double distance = Math.Abs(rectNow.Top + rectNow.Height - rectIn.Top);
            if (distance <= precision)
            {
                if (TopLinePosition == null || distance < TopLinePosition.Value.Distance)
                {
                    FindPosition finfo = new FindPosition()
                    {
                        X1 = rectNow.Left < rectIn.Left ? rectNow.Left : rectIn.Left,
                        X2 = rectNow.Left + rectNow.Width > (rectIn.Left + rectIn.Width) ? rectNow.Left + rectNow.Width : rectIn.Left + rectIn.Width,
                        Y1 = rectNow.Top + rectNow.Height,
                        Y2 = rectNow.Top + rectNow.Height,
                        Distance = distance
                    };
                    TopLinePosition = finfo;
                }
                else if (TopLinePosition.Value.Y1 == rectNow.Top + rectNow.Height)
                {
                    CombinWidth(ref TopLinePosition, rectIn, rectNow);
                }
            }
        }
        //判断底部和顶部是否对齐
        private void BottomHitTop(Rect rectIn, Rect rectNow)
        {
            // rectIn's bottom against rectNow's top, so rectIn can sit directly above it.
            double distance = Math.Abs(rectNow.Top - rectIn.Top - rectIn.Height);
            if (distance <= precision)
            {
                if (BottomLinePosition == null || distance < BottomLinePosition.Value.Distance)
                {
                    FindPosition finfo = new FindPosition()
                    {
                        X1 = rectNow.Left < rectIn.Left ? rectNow.Left : rectIn.Left,
                        X2 = rectNow.Left + rectNow.Width > (rectIn.Left + rectIn.Width) ? rectNow.Left + rectNow.Width : rectIn.Left + rectIn.Width,
                        Y1 = rectNow.Top,
                        Y2 = rectNow.Top,
                        Distance = distance
                    };
                    BottomLinePosition = finfo;
                }
                else if (BottomLinePosition.Value.Y1 == rectNow.Top)
                {
                    CombinWidth(ref BottomLinePosition, rectIn, rectNow);
                }
            }
        }

        //判断底部和底部是否对齐
        private void BottomHitBottom(Rect rectIn, Rect rectNow)
        {
            // Bottom against bottom, sharing BottomLinePosition with BottomHitTop.
            double distance = Math.Abs(rectNow.Top + rectNow.Height - rectIn.Top - rectIn.Height);
            if (distance <= precision)
            {
                if (BottomLinePosition == null || distance < BottomLinePosition.Value.Distance)
                {
                    FindPosition finfo = new FindPosition()
                    {
                        X1 = rectNow.Left < rectIn.Left ? rectNow.Left : rectIn.Left,
                        X2 = rectNow.Left + rectNow.Width > (rectIn.Left + rectIn.Width) ? rectNow.Left + rectNow.Width : rectIn.Left + rectIn.Width,
                        Y1 = rectNow.Top + rectNow.Height,
                        Y2 = rectNow.Top + rectNow.Height,
                        Distance = distance
                    };
                    BottomLinePosition = finfo;
                }
                else if (BottomLinePosition.Value.Y1 == rectNow.Top + rectNow.Height)
                {
                    CombinWidth(ref BottomLinePosition, rectIn, rectNow);
                }
            }
        }


        //判断顶部和底部是否对齐，并且只有上下边无对齐时才获取水平中线对齐
        private void HorizonHitCenter(Rect rectIn, Rect rectNow)
        {
            // Compares the vertical centres, Top + Height/2. HitItemLines calls it only while no
            // top or bottom candidate exists.
            double distance = Math.Abs(rectNow.Top + rectNow.Height / 2 - rectIn.Top - rectIn.Height / 2);

            if (distance <= precision)
            {
                if (HorizonMidllePosition == null || distance < HorizonMidllePosition.Value.Distance)
                {
                    FindPosition finfo = new FindPosition()
                    {
                        X1 = rectNow.Left < rectIn.Left ? rectNow.Left : rectIn.Left,
                        X2 = rectNow.Left + rectNow.Width > (rectIn.Left + rectIn.Width) ? rectNow.Left + rectNow.Width : rectIn.Left + rectIn.Width,
                        Y1 = rectNow.Top + rectNow.Height / 2,
                        Y2 = rectNow.Top + rectNow.Height / 2,
                        Distance = distance
                    };
                    HorizonMidllePosition = finfo;
                }
                else if (HorizonMidllePosition.Value.Y1 == rectNow.Top + rectNow.Height / 2)
                {
                    CombinWidth(ref HorizonMidllePosition, rectIn, rectNow);
                }
            }
        }
        #endregion
    }
}
