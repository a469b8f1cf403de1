/*
 * Models one drawable line segment on a WPF Canvas and keeps its visuals, selection state, live
 * drawing and intersection records. The persisted properties (endpoints, brush, thickness, type,
 * style, subline flag) feed GetLinePoints, and the Draw methods turn that point list into a
 * Polyline, terminal ellipses and, when shown, a wider transparent polyline that takes input.
 * Interactive drawing goes through the DrawLine overload that takes a point. The first call seeds
 * both endpoints, later calls snap the moving endpoint through FindNewEndPoint against the other
 * lines and refresh intersection markers, and the final call removes the label and markers.
 * Intersections come from intersecting thinly widened geometries and are recorded in the
 * DicIntersectionPoint of both lines involved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Shapes;
using Newtonsoft.Json;
using TalmeRen.Utilities;

namespace TalmeRen.Extension.Controls.SubLineSeg
{
    /// <summary>
    /// Serialized with Newtonsoft.Json: members marked JsonIgnore (visuals, callbacks, canvas,
    /// caches) are skipped, and private fields are not serialized by default. A deserialized
    /// instance therefore has geometry and style but no visuals until LineCanvas is set and a Draw
    /// method runs.
    /// </summary>
    public class BaseLine
    {
        /// <summary>
        /// Raised from Line_LeftMouseDown after the selection has toggled, with this line and its
        /// new selected state.
        /// </summary>
        public delegate void LineSelectedEvent(BaseLine sl, bool bSelected);
        [JsonIgnore]
        public LineSelectedEvent OnLineSelected;

        /// <summary>
        /// Raised by RotateLine with a detached clone of the state before rotation and this
        /// instance after the change.
        /// </summary>
        public delegate void LineChanged(BaseLine blOld, BaseLine blNew);
        [JsonIgnore]
        public LineChanged OnLineChanged;

        /// <summary>
        /// Visible polyline, recreated by each full draw and set to null by RemoveLine, so
        /// references held elsewhere no longer point at the canvas child after a redraw.
        /// </summary>
        [JsonIgnore]
        public Polyline thisLine;
        /// <summary>
        /// Host canvas for every visual of this line; DrawLineAdjust, the point-driven DrawLine and
        /// the marker routines use it without a null check, so it must be set before them.
        /// </summary>
        [JsonIgnore]
        public Canvas LineCanvas;

        /// <summary>
        /// Selection outline built by SelectLine from the widened line geometry; null while
        /// unselected and after RemoveLine.
        /// </summary>
        private Path thisLinePath;
        /// <summary>
        /// Transparent copy of the line points, at least minHitLineThick wide, that receives mouse
        /// and touch input so a thin line is still easy to hit; only DrawLine(true) creates it.
        /// </summary>
        private Polyline polylineForHit;

        /// <summary>
        /// Rebuilt by BuildLineName at the end of each draw from the subline flag and both
        /// endpoints, so an assigned value lasts only until the next draw.
        /// </summary>
        [JsonIgnore]
        public string LineName
        {
            get { return szLineName; }
            set { szLineName = value; }
        }

        /// <summary>
        /// Keys into DicLinePoints and Tag values of the clickable adjust ellipses, telling which
        /// endpoint an ellipse marks.
        /// </summary>
        private const string szStartPointKey = "start";
        private const string szEndPointKey = "end";

        /// <summary>
        /// Length label shown while dragging; created on the first move after the start click and
        /// removed when drawing is done or by RemoveLine.
        /// </summary>
        private DrawingLabel lineDrawLabel;

        [JsonIgnore]
        public Func<double, double> thisLineFunc { get; set; }

        [JsonIgnore]
        public LinkedList<Point> thisLineAllPoints { get; set; }

        [JsonIgnore]
        public string StartPointKey
        {
            get { return szStartPointKey; }
        }

        [JsonIgnore]
        public string EndPointKey
        {
            get { return szEndPointKey; }
        }

        /// <summary>
        /// A NaN coordinate marks a line not started yet; the point-driven DrawLine treats a NaN
        /// start as the first click of a new line.
        /// </summary>
        public Point StartPoint { get; set; } = new Point(double.NaN, double.NaN);

        [JsonIgnore]
        public double LineLength
        {
            // Euclidean distance between the endpoints, e.g. (0,0) to (3,4) gives 5; if any
            // coordinate is NaN the result is 0, not NaN.
            get
            {
                if (!Double.IsNaN(StartPoint.X) && !Double.IsNaN(StartPoint.Y) && !Double.IsNaN(EndPoint.X) && !Double.IsNaN(EndPoint.Y))
                {
                    return System.Math.Sqrt(Math.Pow(EndPoint.X - StartPoint.X, 2) + Math.Pow(EndPoint.Y - StartPoint.Y, 2));
                }
                else
                    return 0;
            }
        }

        public Point EndPoint { get; set; } = new Point(double.NaN, double.NaN);
        public Brush LineBrush { get; set; } = Brushes.Black;
        public double LineThick { get; set; } = 2;
        /// <summary>
        /// Defaults select the TypeFirst point layout in GetLinePoints (ticks at both ends) and,
        /// through StyleSolid, no dash array.
        /// </summary>
        public LineType ThisLineType { get; set; } = LineType.TypeFirst;
        public LineStyle ThisLineStyle { get; set; } = LineStyle.StyleSolid;

        /// <summary>
        /// Sublines get the "subline" name prefix and are left unchanged by SetExpandLine.
        /// </summary>
        public bool IsSubLine { get; set; } = false;

        /// <summary>
        /// Kept in step with the outline by SelectLine and UnselectLine; DrawLine(bool) clears it
        /// when it does not redraw the outline.
        /// </summary>
        [JsonIgnore]
        public bool LineSelected = false;

        /// <summary>
        /// Endpoint ellipses keyed by StartPointKey and EndPointKey. The creating methods use Add,
        /// so the dictionary must be emptied, as RemoveLine does, before they run again.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, Ellipse> DicLinePoints = new Dictionary<string, Ellipse>();

        //key: intersection point
        //value: all lines which contain this point
        [JsonIgnore]
        public Dictionary<Point, List<BaseLine>> DicIntersectionPoint = new Dictionary<Point, List<BaseLine>>();

        //canvasn may choose to show the intersection points all all lines or not
        //key: intersection point
        //value: IntersectionPoints for this point, in charge of point show or hide
        [JsonIgnore]
        public Dictionary<Point, IntersectionPoints> allIntersectionPoints = new Dictionary<Point, IntersectionPoints>();

        //the brush we use when a line is selected
        private Brush LineSelectedBrush = new SolidColorBrush(Color.FromArgb(204, 135, 206, 152));
        //the brush we use when a line is drawing
        private Brush LineDrawingBrush = Application.Current.FindResource("C1_Brush") as Brush;

        //some common line types definitions
        private DoubleCollection DotLine = new DoubleCollection { 8, 8 };
        /// <summary>
        /// These collections are shared by every redraw. WPF scales dash and gap entries by the
        /// stroke thickness, so {15, 5} on the default 2-pixel line gives 30-pixel dashes with
        /// 10-pixel gaps.
        /// </summary>
        private DoubleCollection DashLine = new DoubleCollection { 15, 5 };
        private DoubleCollection DashDotLine = new DoubleCollection { 15, 4, 6, 4 };


        //enable mouse enter mode and this is the colour we use
        private Brush lineBrushMouseEnter = Brushes.DarkGray;

        //this is the wdith of selected outline
        private double LineWidthFactor = 2;

        //when we draw a line, we will add terminal points for this line, this is the default width we need
        private double EllipseWidthHeightFactor = 2;

        //after we draw a line, we will give it a name
        private string szLineName = null;

        //this is for live angle show, when start of a line comes across another line, tolerance
        private double newbyTolerance = 5;

        //angle vertical shows length here
        private double verticalRecAngleLen = 20;
        //brush color we use when we try to show angles
        private Brush verticalRecAngleBrush = Brushes.Red;
        //thickness of angle's thickness in pixels
        private double verticalRecAngleThickness = 1;

        //when a line's new point touches another line fully within tollerance, we can snap it
        private double checkStartEndPointTollerance = 1;

        //polyline for vertical angles
        private List<Polyline> verticalRecAnglePolyline = new List<Polyline>();

        //minimum hit lines now contains enough thickness
        private double minHitLineThick = 8;

        /// <summary>
        /// Endpoint ellipse diameters used by CreateDrawingLinePoint; the larger one applies in
        /// play mode.
        /// </summary>
        private double ellipseWidthOnDrawing = 12;
        private double ellipseWidthOnPlaymode = 20;

        //the width of ellipse for line adjustement
        //ellipses now are for visual only, we'll use a bigger line to hit on
        private double lineBrushOpacityOnEnter = 0.5;
        /// <summary>
        /// Looked up in application resources when the instance is constructed, so
        /// Application.Current must exist then; FindResource throws if the key is not found.
        /// </summary>
        private Brush lineAdjustEllipseFillBrush = Application.Current.FindResource("C1_Brush") as Brush;
        private double LineSelectedOutlineThickness = 2;
        /// <summary>
        /// Inputs to CalculateWidth: tick length is LineThick + LineVerticalWidth and terminal dot
        /// diameter is LineThick*2 + LineTerminalEllipseWidth, giving 17 and 16 for the default
        /// thickness of 2.
        /// </summary>
        private double LineVerticalWidth = 15;
        private double LineTerminalEllipseWidth = 12;
        /// <summary>
        /// Field and property initializers do all the setup; no visual exists until a Draw method
        /// runs.
        /// </summary>
        public BaseLine()
        {
        }

        /// <summary>
        /// Full rebuild from the current properties. With bShow false only the polyline object is
        /// built and nothing is added to the canvas, yet the name is still rebuilt and the
        /// selection flag cleared.
        /// </summary>
        public void DrawLine(bool bShow)
        {
            // Clears the old visuals and DicLinePoints first, so the terminal ellipses below can
            // be added without duplicate keys.
            RemoveLine();
            PointCollection pc = GetLinePoints();

            thisLine = new Polyline();
            thisLine.Stroke = LineBrush;
            thisLine.StrokeThickness = LineThick;
            thisLine.StrokeLineJoin = PenLineJoin.Miter;
            // Null for the solid style, which leaves the stroke continuous.
            thisLine.StrokeDashArray = GetDashArrayFromLineStyle(ThisLineStyle);
            thisLine.Points = pc;
            thisLine.Cursor = Cursors.SizeAll;

            if (bShow)
            {
                polylineForHit = new Polyline();
                polylineForHit.Stroke = Brushes.Transparent;
                // The hit width is the larger of LineThick and minHitLineThick: a 2-pixel line
                // gets an 8-pixel hit area, while a 12-pixel line keeps 12.
                if (LineThick <= minHitLineThick)
                {
                    polylineForHit.StrokeThickness = minHitLineThick;
                }
                else
                {
                    polylineForHit.StrokeThickness = LineThick;
                }
                polylineForHit.MouseLeftButtonDown += Line_LeftMouseDown;
                polylineForHit.MouseRightButtonDown += Line_RightMouseDown;
                polylineForHit.MouseEnter += Line_MouseEnter;
                polylineForHit.MouseLeave += Line_MouseLeave;
                polylineForHit.MouseDown += Line_LeftMouseDown;

                // Touch is routed to the mouse handler; that handler ignores stylus-promoted mouse
                // events, so one touch toggles selection only once.
                polylineForHit.TouchDown += Line_TouchDown;
                polylineForHit.IsManipulationEnabled = true;

                // The hit line shares the same PointCollection as the visible line, so both follow
                // one shape.
                polylineForHit.Points = pc;
                polylineForHit.Cursor = Cursors.SizeAll;
            }


            //Draw terminals
            if (bShow)
            {
                // Only TypeForth gets visible terminal dots at both ends and TypeFifth at the
                // start; the other types show their ends through the points from GetLinePoints.
                if (ThisLineType == LineType.TypeForth)
                {
                    CreateLinePoint(true);
                    CreateLinePoint(false);
                }
                else if (ThisLineType == LineType.TypeFifth)
                {
                    CreateLinePoint(true);
                }

            }

            // The hit line is added last, so it lies on top of the visible line and ellipses and
            // receives input ahead of them.
            if (LineCanvas != null && bShow)
            {
                LineCanvas.Children.Add(thisLine);
                foreach (var iter in DicLinePoints)
                {
                    LineCanvas.Children.Add(iter.Value);
                }

                if (thisLinePath != null)
                {
                    LineCanvas.Children.Add(thisLinePath);
                }
                LineCanvas.Children.Add(polylineForHit);
            }

            // Restores the outline for a line that was selected before the redraw; otherwise the
            // flag is cleared, because RemoveLine has already removed any outline.
            if (LineSelected && LineCanvas != null && bShow)
            {
                SelectLine();
            }
            else
            {
                LineSelected = false;
            }

            BuildLineName();


        }

        /// <summary>
        /// Selection toggles through the mouse handler with null arguments, which skip its stylus
        /// and right-button checks; the touch is then marked handled.
        /// </summary>
        private void Line_TouchDown(object sender, TouchEventArgs e)
        {
            Line_LeftMouseDown(null, null);
            e.Handled = true;
        }


        /// <summary>
        /// 
        /// <para name="bool bShow">show the ellipse or not</para>
        /// <para name="isPlayMode">play mode or not, if play mode, ellipse size will be bigger</para>
        /// </summary>
        /// <param name="bShow"></param>
        /// <param name="isPlayMode">default false</param>
        public void DrawLineAdjust(bool bShow, bool isPlayMode = false)
        {
            // Adjust-mode redraw: the stroke is transparent when hidden, and
            // CreateDrawingLinePoint makes ellipses that take clicks only in that hidden case, so
            // the line can be grabbed by its endpoints. No hit line is created here.
            RemoveLine();

            PointCollection pc = GetLinePoints();
            thisLine = new Polyline();
            if (bShow)
            {
                thisLine.Stroke = LineBrush;
            }
            else
            {
                thisLine.Stroke = Brushes.Transparent;
            }
            thisLine.StrokeThickness = LineThick;
            thisLine.StrokeLineJoin = PenLineJoin.Round;
            thisLine.StrokeDashArray = GetDashArrayFromLineStyle(ThisLineStyle);
            thisLine.Points = pc;

            //show terminals and makes this line semi transparent no matter what
            CreateDrawingLinePoint(bShow, isPlayMode);


            LineCanvas.Children.Add(thisLine);
            foreach (var iter in DicLinePoints)
            {
                LineCanvas.Children.Add(iter.Value);
            }

            BuildLineName();
        }

        /// <summary>
        /// Toggles visibility of a line built by DrawLineAdjust without rebuilding it, so thisLine
        /// must exist. Only stroke and fills change; the ellipses keep the input settings they were
        /// built with.
        /// </summary>
        public void ShowAdjustedLine(bool bShow)
        {
            if (bShow)
            {
                thisLine.Stroke = LineBrush;
                foreach (var iter in DicLinePoints)
                {
                    iter.Value.Fill = lineAdjustEllipseFillBrush;
                }
            }
            else
            {
                thisLine.Stroke = Brushes.Transparent;
                foreach (var iter in DicLinePoints)
                {
                    iter.Value.Fill = Brushes.Transparent;
                }
            }
        }

        /// <summary>
        /// Drives interactive drawing one pointer event at a time. The first call (NaN start) seeds
        /// both endpoints and builds the drawing visuals; later calls move EndPoint, or StartPoint
        /// when bIsEnd is false, through snapping; bDone removes the label and the temporary
        /// markers.
        /// </summary>
        public void DrawLine(Point pPoint, bool bDone, List<BaseLine> allLines, bool bIsEnd = true, bool bAdjustMode = false, bool bIsPlayMode = false)
        {

            //this is first draw line, so show the drawing indicator
            if (double.IsNaN(StartPoint.X) || double.IsNaN(StartPoint.Y))
            {
                // Both endpoints start at the click, giving a zero-length line that later calls
                // stretch.
                StartPoint = pPoint;
                EndPoint = pPoint;

                RemoveLine();
                PointCollection pc = GetLinePoints();
                thisLine = new Polyline();
                //Use drawing brush here
                thisLine.Stroke = LineDrawingBrush;
                thisLine.StrokeThickness = LineThick;
                thisLine.StrokeLineJoin = PenLineJoin.Round;
                thisLine.StrokeDashArray = GetDashArrayFromLineStyle(ThisLineStyle);
                thisLine.Points = pc;

                // Drawing ellipses are shown and disabled here, so they act only as indicators and
                // do not respond to input.
                CreateDrawingLinePoint(true, bIsPlayMode);

                LineCanvas.Children.Add(thisLine);
                foreach (var iter in DicLinePoints)
                {
                    LineCanvas.Children.Add(iter.Value);
                }
            }
            else
            {
                //try get new end point
                Point pNew = FindNewEndPoint(pPoint, allLines, bIsEnd);
                // bIsEnd picks which endpoint follows the pointer; the other stays fixed and
                // anchors the snapping in FindNewEndPoint.
                if (bIsEnd)
                    EndPoint = pNew;
                else
                    StartPoint = pNew;


                PointCollection pc = GetLinePoints();
                // Updates the existing polyline in place instead of recreating it, so it keeps its
                // place among the canvas children during the drag.
                thisLine.Points = pc;
                // Needs both drawing ellipses made by the first call, because
                // UpdateDrawingLinePointPos indexes DicLinePoints directly.
                UpdateDrawingLinePointPos();


                if (lineDrawLabel == null)
                {
                    // The label is parented to the Content of the window that contains LineCanvas,
                    // cast to Panel.
                    var p = VisualHelper.FindParent<Window>(LineCanvas);
                    lineDrawLabel = new DrawingLabel(this, p.Content as Panel);
                }
                else
                {
                    // Created on the first move, then updated on each later move with the endpoint
                    // being dragged.
                    lineDrawLabel.LabelUpdate(bIsEnd);
                }


                //some endpoints may overlap with others
                //list all special points and check if current point endpoints' end point
                //could overlap with other intersection points with proper accuracy, draw
                //a virtual line with different colour direct to that point '
                CalculateAllLineSegmengsIntersectionPoints(allLines);
            }

            if (bDone)
            {
                if (lineDrawLabel != null)
                {
                    lineDrawLabel.Remove();
                    lineDrawLabel = null;
                }

                //end drawing line,remove all red terminal points
                CleanAllIntersectionPointsShow();

                CleanVerticalAngleShow();
            }

            BuildLineName();
        }

        /// <summary>
        /// Call this function after this base line has been removed from the list allLines.
        /// </summary>
        /// <param name="allLines"></param>
        public void ReCalculateAllIntersectionPoints(List<BaseLine> allLines)
        {
            // A null list returns at once and leaves the stored intersection data as it was.
            if (allLines == null)
                return;

            // Only this line's tables are reset; the other lines' DicIntersectionPoint entries are
            // appended to through UpdateIntersectionPoint but not cleared by this call.
            DicIntersectionPoint.Clear();
            allIntersectionPoints.Clear();
            CalculateAllLineSegmentsFixedIntersectionPoints(allLines);
        }

        /// <summary>
        /// Removes the outline only when it is actually on the canvas, and always clears the flag.
        /// </summary>
        public void UnselectLine()
        {
            if (thisLinePath != null && LineCanvas.Children.Contains(thisLinePath))
            {
                LineCanvas.Children.Remove(thisLinePath);
                thisLinePath = null;
            }

            LineSelected = false;
        }



        /// <summary>
        /// Widens the rendered line geometry with a pen of LineThick and strokes that shape's edge,
        /// which draws a thin border around the line in the selection brush.
        /// </summary>
        private void SelectLine()
        {
            Geometry g = thisLine.RenderedGeometry;
            PathGeometry newGeometry = g.GetWidenedPathGeometry(new Pen(LineSelectedBrush, LineThick));

            if (thisLinePath == null)
            {
                thisLinePath = new Path();
            }
            thisLinePath.Stroke = LineSelectedBrush;

            thisLinePath.StrokeThickness = LineSelectedOutlineThickness;
            thisLinePath.Data = newGeometry;
            thisLinePath.Focusable = false;

            // Inserting at thisLine's index puts the outline just beneath the visible line, so the
            // line is drawn over its border.
            int pos = LineCanvas.Children.IndexOf(thisLine);
            LineCanvas.Children.Insert(pos, thisLinePath);

            LineSelected = true;
        }

        /// <summary>
        /// Redraws only on a real change; the full redraw is needed because tick geometry and hit
        /// width both depend on LineThick.
        /// </summary>
        public void SetLineThickness(double thickness)
        {
            if (LineThick != thickness)
            {
                LineThick = thickness;
                DrawLine(true);
            }
        }

        /// <summary>
        /// Stores a clone so later changes to the caller's brush do not reach this line, then
        /// recolours stroke and terminal dots without a full redraw.
        /// </summary>
        public void SetLineBrush(Brush brush)
        {
            if (!brush.Equals(LineBrush))
            {
                LineBrush = brush.Clone();
                UpdateLineBrush();
            }
        }

        /// <summary>
        /// A style change needs a full redraw because the dash array is assigned only when the
        /// polyline is built.
        /// </summary>
        public void SetLineStyle(LineStyle ls)
        {
            if (ls != ThisLineStyle)
            {
                ThisLineStyle = ls;
                DrawLine(true);
            }

        }
        /// <summary>
        /// A type change needs a full redraw because the point layout and terminal dots both depend
        /// on the type.
        /// </summary>
        public void SetLineType(LineType lt)
        {
            if (lt != ThisLineType)
            {
                ThisLineType = lt;
                DrawLine(true);
            }
        }

        /// <summary>
        /// Detaches every visual this line owns from the canvas and resets the references and
        /// DicLinePoints even when there is no canvas. Right-angle markers and intersection markers
        /// are kept in separate lists and are not touched here.
        /// </summary>
        public void RemoveLine()
        {
            if (LineCanvas != null)
            {

                if (thisLinePath != null && LineCanvas.Children.Contains(thisLinePath))
                {
                    LineCanvas.Children.Remove(thisLinePath);
                }


                if (thisLine != null && LineCanvas.Children.Contains(thisLine))
                {
                    LineCanvas.Children.Remove(thisLine);
                }

                foreach (var iter in DicLinePoints)
                {
                    if (LineCanvas.Children.Contains(iter.Value))
                    {
                        LineCanvas.Children.Remove(iter.Value);
                    }
                }


                if (polylineForHit != null && LineCanvas.Children.Contains(polylineForHit))
                {
                    LineCanvas.Children.Remove(polylineForHit);
                }

                if (lineDrawLabel != null)
                {
                    lineDrawLabel.Remove();
                    lineDrawLabel = null;
                }
            }
            thisLinePath = null;
            thisLine = null;
            polylineForHit = null;
            DicLinePoints.Clear();
        }

        /// <summary>
        /// Moves EndPoint to the point LineHelp.GetPointByLength derives from the current endpoints
        /// and dLength, keeping StartPoint, then redraws.
        /// </summary>
        public void SetExpandLine(double dLength)
        {
            if (IsSubLine)
            {
                //do not support expend subline
                return;
            }

            Point pNewEnd = LineHelp.GetPointByLength(StartPoint, EndPoint, dLength);

            System.Console.WriteLine("Old end: [{0}], new end: [{1}], oldLen: {2}, newLen: {3}",
                EndPoint.ToString(),
                pNewEnd.ToString(),
                this.LineLength, dLength);

            EndPoint = pNewEnd;

            DrawLine(true);
        }

        /// <summary>
        /// Copies the persisted properties and builds a new DicIntersectionPoint whose lists hold
        /// bare lines with only their endpoints copied; visuals, callbacks, canvas and
        /// allIntersectionPoints are not carried over.
        /// </summary>
        public BaseLine Clone()
        {
            BaseLine bl = new BaseLine();

            bl.StartPoint = StartPoint;
            bl.EndPoint = EndPoint;
            bl.LineBrush = LineBrush.Clone();
            bl.LineThick = LineThick;
            bl.ThisLineType = ThisLineType;
            bl.ThisLineStyle = ThisLineStyle;
            bl.IsSubLine = IsSubLine;

            bl.DicIntersectionPoint = new Dictionary<Point, List<BaseLine>>();

            foreach (var iter in DicIntersectionPoint)
            {
                List<BaseLine> lsBaseLines = new List<BaseLine>();
                foreach (var iter2 in iter.Value)
                {
                    BaseLine bll = new BaseLine();
                    bll.StartPoint = iter2.StartPoint;
                    bll.EndPoint = iter2.EndPoint;

                    lsBaseLines.Add(bll);
                }

                Point p = iter.Key;
                bl.DicIntersectionPoint.Add(p, lsBaseLines);
            }

            return bl;
        }

        /// <summary>
        /// Points the line at the given angle from StartPoint while keeping its length; Y is
        /// subtracted because canvas Y grows downward, so positive angles turn counterclockwise on
        /// screen. Example: length 10 at 90 degrees puts EndPoint at (StartX, StartY - 10).
        /// </summary>
        public void RotateLine(double degree)
        {
            double length = LineHelp.GetLengthBetweenPoints(StartPoint, EndPoint);

            double dRadian = degree / 180 * Math.PI;

            double xOffset = Math.Cos(dRadian) * length;
            double yOffset = 0 - Math.Sin(dRadian) * length;

            double xNew = StartPoint.X + xOffset;
            double yNew = StartPoint.Y + yOffset;

            // Captured before EndPoint changes so OnLineChanged receives the previous geometry.
            BaseLine oldBL = Clone();

            EndPoint = new Point(xNew, yNew);

            DrawLine(true);

            if (OnLineChanged != null)
            {
                OnLineChanged(oldBL, this);
            }
        }


        /// <summary>
        /// Math.Round with a digit count rounds halves to even, so 44.5 gives 44 and 45.5 gives 46.
        /// </summary>
        public double GetLineDegree()
        {
            double degree = LineHelp.CalculateLineDegree(StartPoint, EndPoint);

            return Math.Round(degree, 0);
        }


        /// <summary>
        /// Plain segment between the stored endpoints, without ticks or dots; the intersection
        /// tests use this form.
        /// </summary>
        private Geometry GetLineGeometry()
        {
            return new LineGeometry(StartPoint, EndPoint);
        }

        private Geometry GetLineGeometry(Point sPoint, Point ePoint)
        {
            return new LineGeometry(sPoint, ePoint);
        }

        /// <summary>
        /// Records that bl passes through p and returns the key actually used. An exact key match
        /// appends bl; otherwise an existing key that PointCompareWithTollerance matches at 0.01
        /// absorbs it, so near-equal points merge; only then is p added as a new key. A line is
        /// never listed twice under one key.
        /// </summary>
        private Point UpdateIntersectionPoint(BaseLine bl, Point p)
        {
            if (DicIntersectionPoint.ContainsKey(p))
            {
                if (!DicIntersectionPoint[p].Contains(bl))
                {
                    DicIntersectionPoint[p].Add(bl);
                }
            }
            else
            {
                //for the raw data of intersection points, they're basically the same ?
                List<Point> allPoints = DicIntersectionPoint.Keys.ToList();
                if (allPoints != null && allPoints.Count > 0)
                {
                    // Ordering by X makes the matching key with the smallest X win when several
                    // keys lie close to p.
                    allPoints = allPoints.OrderBy(op => op.X).ToList();

                    foreach (Point pp in allPoints)
                    {
                        if (LineHelp.PointCompareWithTollerance(pp, p, 0.01))
                        {
                            if (!DicIntersectionPoint[pp].Contains(bl))
                            {
                                DicIntersectionPoint[pp].Add(bl);
                            }
                            return pp;
                        }
                    }
                }
                List<BaseLine> lstBaseLines = new List<BaseLine>{bl};
                DicIntersectionPoint.Add(p, lstBaseLines);


            }

            return p;
        }


        /// <summary>
        /// Solid returns null, meaning no dashes; any style other than solid, dot or dash falls
        /// through to dash-dot.
        /// </summary>
        private DoubleCollection GetDashArrayFromLineStyle(LineStyle lt)
        {
            DoubleCollection dc = null;

            switch (lt)
            {
                case LineStyle.StyleSolid:
                    break;
                case LineStyle.StyleDot:
                    dc = DotLine;
                    break;
                case LineStyle.StyleDash:
                    dc = DashLine;
                    break;
                default:
                    dc = DashDotLine;
                    break;

            }

            return dc;
        }

        /// <summary>
        /// TypeFirst and TypeSecond replace the plain two-point list with a decorated one, and
        /// every other type uses the bare segment. The decorated builders return null when the
        /// endpoints coincide within 0.01, leaving the polyline with no points.
        /// </summary>
        private PointCollection GetLinePoints()
        {
            PointCollection dc = new PointCollection { StartPoint, EndPoint };

            switch (ThisLineType)
            {
                case LineType.TypeFirst:
                    dc = GetFirstLinePoints(EndPoint);
                    break;
                case LineType.TypeSecond:
                    dc = GetSecondLinePoints(EndPoint);
                    break;

            }
            return dc;
        }
        /// <summary>
        /// Builds four points: a perpendicular tick ending at the start, the segment itself, and a
        /// matching tick ending at the end, both ticks on the same side. Each tick tip comes from a
        /// half-thickness offset rotated by angle+90, then a CalculateWidth step rotated by
        /// angle-90 about that offset point.
        /// </summary>
        private PointCollection GetFirstLinePoints(Point pEnd)
        {
            PointCollection pc = null;
            if (!LineHelp.PointCompareWithTollerance(this.StartPoint, pEnd, 0.01))
            {
                double oldx = StartPoint.X;
                double oldy = StartPoint.Y;
                double oldx2 = pEnd.X;
                double oldy2 = pEnd.Y;

                var start = StartPoint;
                var lineThick = LineThick;
                var vWidth = CalculateWidth();
                var lengthRect = MathHelper.GetLineLength(start, pEnd);
                // The angle is measured at start between a horizontal ray of the segment's length
                // and the ray toward pEnd, so the rotations below line up with the segment.
                var angle = MathHelper.GetAngle(start, new Point(start.X + lengthRect, start.Y), pEnd);
                var topVerticalRectStart = MathHelper.RotatePoint(new Point(start.X + lineThick / 2, start.Y), start, angle + 90);
                var topVerticalRectEnd = new Point(topVerticalRectStart.X + vWidth, topVerticalRectStart.Y);
                var topVerticalRectEndPoint = MathHelper.RotatePoint(topVerticalRectEnd, topVerticalRectStart, angle - 90);
                var endPoint = pEnd;
                var verticalRectEnd = MathHelper.RotatePoint(new Point(endPoint.X + lineThick / 2, endPoint.Y), endPoint, angle + 90);
                var vRectEnd = new Point(verticalRectEnd.X + vWidth, verticalRectEnd.Y);
                var vRectEndPoint = MathHelper.RotatePoint(vRectEnd, verticalRectEnd, angle - 90);

                pc = new PointCollection { topVerticalRectEndPoint, new Point(oldx, oldy), new Point(oldx2, oldy2), vRectEndPoint };
            }

            return pc;
        }

        /// <summary>
        /// Same construction as the first type but with only the start tick, giving three points.
        /// </summary>
        private PointCollection GetSecondLinePoints(Point pEnd)
        {
            PointCollection pc = null;
            if (!LineHelp.PointCompareWithTollerance(this.StartPoint, pEnd, 0.01))
            {
                double oldx = StartPoint.X;
                double oldy = StartPoint.Y;
                double oldx2 = pEnd.X;
                double oldy2 = pEnd.Y;

                var start = StartPoint;
                var lineThick = LineThick;
                var vWidth = CalculateWidth();
                var lengthRect = MathHelper.GetLineLength(start, pEnd);
                var angle = MathHelper.GetAngle(start, new Point(start.X + lengthRect, start.Y), pEnd);
                var topVerticalRectStart = MathHelper.RotatePoint(new Point(start.X + lineThick / 2, start.Y), start, angle + 90);
                var topVerticalRectEnd = new Point(topVerticalRectStart.X + vWidth, topVerticalRectStart.Y);
                var topVerticalRectEndPoint = MathHelper.RotatePoint(topVerticalRectEnd, topVerticalRectStart, angle - 90);

                pc = new PointCollection { topVerticalRectEndPoint, new Point(oldx, oldy), new Point(oldx2, oldy2) };
            }

            return pc;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="bEllipse">calculate for ellipse width</param>
        /// <returns></returns>
        private double CalculateWidth(bool bEllipse = false)
        {
            // With the default thickness 2 this gives a tick length of 2+15=17 and a dot diameter
            // of 2*2+12=16.
            if (!bEllipse)
            {
                return (double)LineThick + LineVerticalWidth;
            }
            else
                return LineThick * 2 + LineTerminalEllipseWidth;

        }

        private void RemoveDrawingLinePoint(bool bStart)
        {
            // Removes one endpoint ellipse from the canvas and the dictionary; a missing key
            // changes nothing.
            string strLp = szStartPointKey;
            if (!bStart)
            {
                strLp = szEndPointKey;
            }

            if (DicLinePoints.ContainsKey(strLp))
            {
                if (LineCanvas.Children.Contains(DicLinePoints[strLp]))
                {
                    LineCanvas.Children.Remove(DicLinePoints[strLp]);
                }
                DicLinePoints.Remove(strLp);
            }
        }

        //this one is used when we're drawing a line
        private void CreateDrawingLinePoint(bool bShow, bool isPlayMode)
        {
            //draw start point first
            Ellipse ep1 = new Ellipse();
            // Builds both endpoint ellipses centred on the endpoints. Shown ones are filled and
            // disabled as indicators; hidden ones are transparent but enabled, carry this line in
            // DataContext and the endpoint key in Tag, and listen for left clicks, so a handler
            // can tell which line and which end was hit.
            var width = ellipseWidthOnDrawing;
            if (isPlayMode)
            {
                width = ellipseWidthOnPlaymode;
            }
            ep1.Width = width;
            ep1.Height = width;
            if (bShow)
            {
                ep1.Fill = lineAdjustEllipseFillBrush;
                ep1.Focusable = false;
                ep1.IsEnabled = false;
            }
            else
            {
                ep1.Fill = Brushes.Transparent;
                ep1.MouseLeftButtonDown += new MouseButtonEventHandler(AdjustLine_MouseLeftButtonDown);
                ep1.Focusable = true;
                ep1.IsEnabled = true;
                ep1.DataContext = this;
                ep1.Tag = szStartPointKey;
            }

            ep1.Cursor = Cursors.Pen;

            // SetLeft and SetTop place the top-left corner, so subtracting half the width centres
            // the ellipse: width 12 at (100,50) is placed at (94,44).
            Canvas.SetLeft(ep1, StartPoint.X - width / 2);
            Canvas.SetTop(ep1, StartPoint.Y - width / 2);
            // Add throws if a start ellipse already exists, so callers first empty DicLinePoints
            // through RemoveLine.
            DicLinePoints.Add(szStartPointKey, ep1);

            //draw end point
            Ellipse ep = new Ellipse();

            ep.Width = width;
            ep.Height = width;
            if (bShow)
            {
                ep.Fill = lineAdjustEllipseFillBrush;
                ep.Focusable = false;
                ep.IsEnabled = false;
            }
            else
            {
                ep.Fill = Brushes.Transparent;
                ep.MouseLeftButtonDown += new MouseButtonEventHandler(AdjustLine_MouseLeftButtonDown);
                ep.Focusable = true;
                ep.IsEnabled = true;
                ep.DataContext = this;
                ep.Tag = szEndPointKey;
            }

            ep.Cursor = Cursors.Pen;


            Canvas.SetLeft(ep, EndPoint.X - width / 2);
            Canvas.SetTop(ep, EndPoint.Y - width / 2);
            DicLinePoints.Add(szEndPointKey, ep);
        }

        /// <summary>
        /// cantact this for small reg. indicator, if you wanna draw a eclipse at drawing need
        /// please use CreateDrawingLinePoint
        /// </summary>
        /// <param name="bStart"></param>
        private void CreateLinePoint(bool bStart)
        {

            // One solid dot in the line's own brush, disabled so it takes no input, sized by
            // CalculateWidth(true): 16 pixels for thickness 2.
            string strLp = szEndPointKey;
            Point pPoint = EndPoint;
            if (bStart)
            {
                strLp = szStartPointKey;
                pPoint = StartPoint;
            }

            Ellipse ep = new Ellipse();

            var width = CalculateWidth(true);
            ep.Width = width;
            ep.Height = width;
            ep.Fill = LineBrush;
            ep.Focusable = false;
            ep.IsEnabled = false;

            Canvas.SetLeft(ep, pPoint.X - width / 2);
            Canvas.SetTop(ep, pPoint.Y - width / 2);
            DicLinePoints.Add(strLp, ep);
        }
        /// <summary>
        /// update ellipse's position which indicate to user that can be adjusted
        /// </summary>
        private void UpdateDrawingLinePointPos()
        {
            // Throws KeyNotFoundException unless both drawing ellipses exist; the start ellipse's
            // width is used for both because they are created the same size.
            Ellipse ep1 = DicLinePoints[szStartPointKey];
            Ellipse ep2 = DicLinePoints[szEndPointKey];

            var wH = ep1.Width;
            Canvas.SetLeft(ep1, StartPoint.X - wH / 2);
            Canvas.SetTop(ep1, StartPoint.Y - wH / 2);

            Canvas.SetLeft(ep2, EndPoint.X - wH / 2);
            Canvas.SetTop(ep2, EndPoint.Y - wH / 2);
        }

        private void AdjustLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only logs the click and leaves it unhandled, so the event keeps routing.
            System.Console.WriteLine("A ellipse clicked.");
        }

        private void UpdateLineBrush()
        {
            // Pushes LineBrush to the stroke and to the dots the type created: TypeForth has both,
            // TypeFifth only the start. thisLine must exist.
            thisLine.Stroke = LineBrush;

            if (ThisLineType == LineType.TypeForth || ThisLineType == LineType.TypeFifth)
            {
                Ellipse ep = DicLinePoints[szStartPointKey];
                ep.Fill = LineBrush;
            }

            if (ThisLineType == LineType.TypeForth)
            {
                Ellipse ep = DicLinePoints[szEndPointKey];
                ep.Fill = LineBrush;
            }
        }

        /// <summary>
        /// This returns the moved end or start point, snapped when close to a special point. When
        /// bIsEnd is false the start is being dragged against the fixed EndPoint. Special points
        /// are the endpoints and known intersections of every line the candidate segment crosses,
        /// plus the foot of the perpendicular from the fixed point onto that line. It also redraws the
        /// red right-angle markers as a side effect. With a null list the point is returned
        /// unchanged.
        /// </summary>
        private Point FindNewEndPoint(Point pEnd, List<BaseLine> allLines, bool bIsEnd = true)
        {
            if (allLines == null)
                return pEnd;

            //intersection lines
            List<BaseLine> lstIntersectionLines = new List<BaseLine>();

            // First pass keeps only the lines that the candidate segment, from the fixed endpoint
            // to pEnd, actually crosses; the other lines supply no snap targets.
            foreach (var iter in allLines)
            {
                List<Point> pli = null;
                if (bIsEnd)
                {
                    pli = GetTwoLinesInterections(StartPoint, pEnd, iter);
                }
                else
                {
                    pli = GetTwoLinesInterections(pEnd, EndPoint, iter);
                }

                if (pli != null && pli.Count > 0)
                {
                    lstIntersectionLines.Add(iter);
                }
            }

            //lastly we need a key list for proper vertical point
            Dictionary<double, Point> dicProperVerticalPoints = new Dictionary<double, Point>();

            //for all points in realy related special points, store this point
            //as a dictionary(new Point, origin BaseLine) if not found yet
            Dictionary<Point, BaseLine> dicSpecialPoints = new Dictionary<Point, BaseLine>();

            //if we found a special point but has the same point with a new point, forge the new one
            //allow us to change point's original vertical point

            foreach (var iter in lstIntersectionLines)
            {
                //check end points first, they're our special points, they have the same vertical point with different basline,
                //so add them directly
                if(!dicSpecialPoints.ContainsKey(iter.StartPoint))
                {
                    // A null value marks an endpoint or known intersection with no line attached;
                    // such points can snap but get no right-angle marker.
                    dicSpecialPoints.Add(iter.StartPoint, null);
                }
                if(!dicSpecialPoints.ContainsKey((iter.EndPoint)))
                {
                    dicSpecialPoints.Add(iter.EndPoint, null);
                }
                System.Console.WriteLine("Line {0} with {1} intersection points", iter.LineName, iter.DicIntersectionPoint.Count);
                foreach(var i in iter.DicIntersectionPoint)
                {
                    if (!dicSpecialPoints.ContainsKey(i.Key))
                    {
                        dicSpecialPoints.Add(i.Key, null);
                    }
                }

                // Foot of the perpendicular from the fixed endpoint onto the crossed line; if it
                // lies on that segment it becomes a special point tagged with the line, replacing
                // a null tag, so a marker can be drawn there.
                Point p = LineHelp.GetVerticalPoint(bIsEnd ? StartPoint : EndPoint, iter.StartPoint, iter.EndPoint);
                bool bDone = LineHelp.CheckPointInLine(p, iter.StartPoint, iter.EndPoint);
                if (bDone)
                {
                    if (!dicSpecialPoints.ContainsKey(p))
                    {
                        dicSpecialPoints.Add(p, iter);
                    }
                    else
                    {
                        dicSpecialPoints[p] = iter;
                    }
                }
            }


            //check for proper points here
            //allow overlap, overwrite original key's base line value
            foreach (var iter in dicSpecialPoints)
            {
                Point pvr;
                bool bDone = false;

                // Each special point is projected onto the candidate segment; points whose
                // projection lands on the segment within newbyTolerance (5 pixels) become snap
                // candidates keyed by that distance.
                if (bIsEnd)
                {
                    pvr = LineHelp.GetVerticalPoint(iter.Key, StartPoint, pEnd);
                    bDone = LineHelp.CheckPointInLine(pvr, StartPoint, pEnd);
                }
                else
                {
                    pvr = LineHelp.GetVerticalPoint(iter.Key, pEnd, EndPoint);
                    bDone = LineHelp.CheckPointInLine(pvr, pEnd, EndPoint);

                }
                    
                
                if (bDone)
                {
                    var vlen = LineHelp.GetLengthBetweenPoints(iter.Key, pvr);
                    // Keyed by distance, so of two points at exactly the same distance only the
                    // first found is kept.
                    if (vlen <= newbyTolerance && !dicProperVerticalPoints.ContainsKey(vlen))
                    {
                        dicProperVerticalPoints.Add(vlen, iter.Key);
                    }
                }
            }


            //sort dictionary by value(vlen)
            dicProperVerticalPoints = LineHelp.SortDic(dicProperVerticalPoints);

            // Console diagnostics only; they do not affect the result.
            if (dicProperVerticalPoints.Count > 0)
            {
                System.Console.WriteLine("");
                System.Console.WriteLine("");
                System.Console.WriteLine("Total special point count: {0}, proper count: {1}", dicSpecialPoints.Count, dicProperVerticalPoints.Count);

                foreach (var iter in dicSpecialPoints)
                {
                    System.Console.WriteLine("Point [{0}]", iter.Key.ToString());
                }

                foreach (var iter in dicProperVerticalPoints)
                {
                    System.Console.WriteLine("Point: [{0}] vlen: {1}", iter.Value.ToString(), iter.Key);
                }
                System.Console.WriteLine("");
                System.Console.WriteLine("");
            }

            // Markers from the previous move are removed so only the current candidates are
            // marked.
            CleanVerticalAngleShow();

            if (dicProperVerticalPoints.Count > 0)
            {
                //let's show vertical from current endpoint

                //draw all the indicator angle for these points,each
                //with two lines, the angle check in these two lines
                foreach (var iter in dicProperVerticalPoints)
                {
                    if (dicSpecialPoints[iter.Value] == null)
                        //this is an end point, no need temporarily
                        continue;

                    // The marker sits at the candidate point, with arms toward the crossed line's
                    // start and the fixed endpoint.
                    CreateVerticalAngleShow(iter.Value, dicSpecialPoints[iter.Value].StartPoint, bIsEnd ? StartPoint : EndPoint);
                }

                //分离原则：需要专门分离是否新线条的末点在精确吸附的某个交点范围内。
                //在不满足吸附范围要求的情况下，需要使用顶点坐标作为当前线条的末点坐标，来使画出的新线条严格垂直。
                //总之，需要分离的，严格来说是使用最邻近的那线条未端点取的投影点。

                //if necessary, snap the point to current generating line

                //get the first one,must has
                var proper = dicProperVerticalPoints.First();

                // Snapping keeps the dragged length but aims the segment from the fixed endpoint
                // at the first candidate after SortDic. For a fixed start (0,0), pointer (100,3)
                // and candidate (100,0), pp lies about 100 along toward (100,0), only about 3 from
                // the pointer.
                double vlen = 0;
                Point pp;
                if (bIsEnd)
                {
                    vlen = LineHelp.GetLengthBetweenPoints(StartPoint, pEnd);
                    pp = LineHelp.GetPointByLength(StartPoint, proper.Value, vlen);
                }
                else
                {
                    vlen = LineHelp.GetLengthBetweenPoints(pEnd, EndPoint);
                    pp = LineHelp.GetPointByLength(EndPoint, proper.Value, vlen);
                }
                var vlenUsed = LineHelp.GetLengthBetweenPoints(pp, pEnd);
                // The acceptance radius is four times newbyTolerance, 20 pixels; beyond it the
                // pointer position stands and the markers just drawn are removed.
                if (vlenUsed <= newbyTolerance * 4)
                {
                    pEnd = pp;
                }
                else
                {
                    CleanVerticalAngleShow();
                }
            }
            return pEnd;
        }

        private void CleanVerticalAngleShow()
        {
            // Removes every marker drawn by CreateVerticalAngleShow and empties the list, so a
            // second call finds nothing left to remove.
            foreach (var iter in verticalRecAnglePolyline)
            {
                if (LineCanvas.Children.Contains(iter))
                {
                    LineCanvas.Children.Remove(iter);
                }
            }
            verticalRecAnglePolyline.Clear();
        }

        /// <summary>
        /// draw indication angle
        /// </summary>
        /// <param name="pVer">vertical point on the line: pCurLineStart-pOtherLineStart</param>
        /// <param name="pCurLineStart">curent line's start point</param>
        /// <param name="pOtherLineStart">current an other line's start point, may overlap with other intersection points</param>
        private void CreateVerticalAngleShow(Point pVer, Point pCurLineStart, Point pOtherLineStart)
        {
            // Both arms run verticalRecAngleLen (20 pixels) from pVer toward the two given points;
            // GetVerticalAnglePoint supplies the third point joining the arm ends, drawn as a
            // two-segment red polyline.
            Point p1 = LineHelp.GetPointByLength(pVer, pCurLineStart, verticalRecAngleLen);
            Point p2 = LineHelp.GetPointByLength(pVer, pOtherLineStart, verticalRecAngleLen);

            Point pk = LineHelp.GetVerticalAnglePoint(pVer, p1, p2);

            Polyline p = new Polyline();
            p.Stroke = verticalRecAngleBrush;
            p.StrokeThickness = verticalRecAngleThickness;
            p.Points = new PointCollection { p1, pk, p2 };

            LineCanvas.Children.Add(p);

            // Tracked so that CleanVerticalAngleShow can remove it on the next move or when
            // drawing ends.
            verticalRecAnglePolyline.Add(p);
        }

        private void Line_LeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse events promoted from stylus or touch are ignored here, because Line_TouchDown
            // already toggles for touch; null arguments from that handler skip these checks.
            if(e != null && e.StylusDevice != null)
            {
                return;
            }

            if (e != null && e.RightButton == MouseButtonState.Pressed)
            {
                return;
            }

            // Toggles selection, then reports the new state through OnLineSelected if a handler is
            // attached.
            if (LineSelected)
            {
                UnselectLine();
            }
            else
            {
                SelectLine();
            }

            if (OnLineSelected != null)
            {
                OnLineSelected(this, this.LineSelected);
            }

            Console.WriteLine("Line {0} clicked at {1}", this.szLineName, LineSelected);

            if (e != null)
            {
                e.Handled = true;
            }
            
        }

        private void Line_RightMouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void Line_MouseLeave(object sender, MouseEventArgs e)
        {
            if (e != null && e.StylusDevice != null)
            {
                return;
            }

            // Cloning is needed because a frozen brush, such as the default Brushes.Black, cannot
            // have its opacity changed; the clone then becomes LineBrush.
            Brush b = LineBrush.Clone();
            b.Opacity = 1.0f;
            LineBrush = b;
            UpdateLineBrush();
            e.Handled = true;
        }

        private void Line_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e != null && e.StylusDevice != null)
            {
                return;
            }

            // Hovering dims the stroke and terminal dots to lineBrushOpacityOnEnter, 0.5, through
            // a fresh clone that replaces LineBrush.
            Brush b = LineBrush.Clone();
            b.Opacity = lineBrushOpacityOnEnter;
            LineBrush = b;
            UpdateLineBrush();

            e.Handled = true;
        }


        private List<Point> CombineIntersectionPointsByPath(Geometry g1, Geometry g2)
        {
            // Approximates segment intersections: both geometries are widened by a 1-pixel pen,
            // the outlines intersected, and each resulting figure's bounding-box centre taken as
            // one point. Crossing segments give a small overlap centred on the crossing, collinear
            // overlapping ones a long region centred mid-overlap, and disjoint ones an empty list.
            Geometry g11 = g1.GetWidenedPathGeometry(new Pen(Brushes.Black, 1));
            Geometry g22 = g2.GetWidenedPathGeometry(new Pen(Brushes.Black, 1));

            CombinedGeometry cg = new CombinedGeometry(GeometryCombineMode.Intersect, g11, g22);

            // Flattening turns the combined outline into straight-segment figures, one per
            // separate overlap region.
            PathGeometry pg = cg.GetFlattenedPathGeometry();

            List<Point> points = new List<Point>();


            for (int i = 0; i < pg.Figures.Count; i++)
            {
                Rect rect = new PathGeometry(new[] { pg.Figures[i] }).Bounds;
                Point p = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);

                points.Add(p);
            }


            return points;
        }


        //For intersection calculation required by ALL base lines, we use following implementation
        //This implementation also build up all intersection points between all lines
        private void CalculateAllLineSegmentsFixedIntersectionPoints(List<BaseLine> allLines)
        {
            // Resets this line's tables, then for every other line finds at most one shared point
            // and records it in both lines. The point is registered on the other line first, and
            // the key it returns is reused here, so both dictionaries share one key even when
            // tolerance merging picked an existing point.
            DicIntersectionPoint.Clear();
            allIntersectionPoints.Clear();


            //only us line self only leat 2+ lines
            if (allLines.Count > 1)
            {
                //our geometry
                Geometry g1 = GetLineGeometry();

                foreach (var iter in allLines)
                {
                    if (iter == this)
                        continue;


                    //another line's geometry
                    Geometry g2 = iter.GetLineGeometry();

                    //get all intersection points between our line and the iterator line
                    var points = CombineIntersectionPointsByPath(g1, g2);

                    if (points.Count > 0)
                    {
                        //only accepts one point
                        Point checkedPoint = CheckStartOrEndPoint(iter, points[0]);

                        //update both lines with this point, return value maynot needed here
                        Point existedPoint = iter.UpdateIntersectionPoint(this, checkedPoint);
                        this.UpdateIntersectionPoint(iter, existedPoint);
                    }
                    else
                    {
                        //the segment itself maynot be in...
                        if (LineHelp.CheckPointInLine(StartPoint, iter.StartPoint, iter.EndPoint))
                        {
                            // No overlap found, but this line's start lies on the other segment by
                            // LineHelp's test; the end is tried only when the start does not
                            // match.
                            Point checkedPoint = CheckStartOrEndPoint(iter, StartPoint);
                            Point existedPoint = iter.UpdateIntersectionPoint(this, checkedPoint);
                            this.UpdateIntersectionPoint(iter, existedPoint);
                        }
                        else if (LineHelp.CheckPointInLine(EndPoint, iter.StartPoint, iter.EndPoint))
                        {
                            Point checkedPoint = CheckStartOrEndPoint(iter, EndPoint);
                            Point existedPoint = iter.UpdateIntersectionPoint(this, checkedPoint);
                            this.UpdateIntersectionPoint(iter, existedPoint);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// check for intersection points between this line and all other lines
        /// and update them into all lines' intersection point collection
        /// </summary>
        /// <param name="allLines"></param>
        private void CalculateAllLineSegmengsIntersectionPoints(List<BaseLine> allLines)
        {
            // Rebuilds the drawing-time markers: old markers are removed, one IntersectionPoints
            // marker is made per distinct first crossing with each other line, and the new
            // dictionary replaces the old one. DicIntersectionPoint is not changed here.
            if (allLines == null)
                return ;

            Dictionary<Point, IntersectionPoints> allIntersectionPointsTemp = new Dictionary<Point, IntersectionPoints>() ;

            CleanAllIntersectionPointsShow();

            Geometry g1 = GetLineGeometry();

            foreach (var iter in allLines)
            {
                if (iter == this)
                    continue;

                Geometry g2 = iter.GetLineGeometry();
                var points = CombineIntersectionPointsByPath(g1, g2);
                if (points.Count > 0)
                {
                    // Exact-key check, so two crossings whose coordinates differ slightly each get
                    // a marker.
                    if (!allIntersectionPointsTemp.ContainsKey(points[0]))
                    {
                        allIntersectionPointsTemp.Add(points[0], new IntersectionPoints(points[0], LineCanvas, PointType.NORMAL_TYPE));

                    }
                }
            }

            allIntersectionPoints = allIntersectionPointsTemp;
        }

        private Point CheckThisLineIntersectionWithLine(BaseLine bl)
        {
            // Returns the first crossing with bl, or a NaN point when bl is this line or no
            // crossing exists.
            Point p = new Point(Double.NaN, Double.NaN);
            if (bl == this)
                return p;

            Geometry g1 = GetLineGeometry();
            Geometry g2 = bl.GetLineGeometry();
            var points = CombineIntersectionPointsByPath(g1, g2);
            if(points.Count > 0)
            {
                return points[0];
            }

            return p;
        }

        private List<Point> GetTwoLinesInterections(Point pointStart, Point pointEnd, BaseLine bl)
        {
            List<Point> points = null;
            // Tests an arbitrary candidate segment, not the stored one, against bl's stored
            // segment, so FindNewEndPoint can check a position before committing it.
            Geometry g1 = GetLineGeometry(pointStart, pointEnd);
            Geometry g2 = bl.GetLineGeometry();

            if (g1 != null && g2 != null)
            {
                points = CombineIntersectionPointsByPath(g1, g2);
            }

            return points;
        }


        private void CleanAllIntersectionPointsShow()
        {
            // Asks each marker to remove itself; the dictionary keeps its entries until the next
            // calculation replaces it.
            foreach (var iter in allIntersectionPoints)
            {
                iter.Value.RemovePoint();
            }
        }

        /// <summary>
        /// if intersetion point is on some other line's start point, we need the original point, not the intersection point
        /// </summary>
        /// <param name="bl"></param>
        /// <param name="pIntersectionPoint"></param>
        private Point CheckStartOrEndPoint(BaseLine bl, Point pIntersectionPoint)
        {
            //we should check for this line's start point and end point first, for preventing generating new endpoints
            if (Math.Abs(this.StartPoint.X - pIntersectionPoint.X) < checkStartEndPointTollerance
                && Math.Abs(this.StartPoint.Y - pIntersectionPoint.Y) < checkStartEndPointTollerance)
            {
                // Both coordinates must differ by less than checkStartEndPointTollerance, 1 pixel:
                // a hit at (10.4,20.3) snaps to an endpoint (10,20), but (11,20) does not. This
                // line's endpoints are checked before bl's, start before end, and the first match
                // wins.
                return this.StartPoint;
            }
            else if (Math.Abs(this.EndPoint.X - pIntersectionPoint.X) < checkStartEndPointTollerance
                && Math.Abs(this.EndPoint.Y - pIntersectionPoint.Y) < checkStartEndPointTollerance)
            {
                return this.EndPoint;
            }

            //check the other given base line start point and end point in sequence, do not change
            if (Math.Abs(bl.StartPoint.X - pIntersectionPoint.X) < checkStartEndPointTollerance
                && Math.Abs(bl.StartPoint.Y - pIntersectionPoint.Y) < checkStartEndPointTollerance)
            {
                return bl.StartPoint;
            }
            else if (Math.Abs(bl.EndPoint.X - pIntersectionPoint.X) < checkStartEndPointTollerance
                && Math.Abs(bl.EndPoint.Y - pIntersectionPoint.Y) < checkStartEndPointTollerance)
            {
                return bl.EndPoint;
            }

            //generateate and return a new point
            return pIntersectionPoint;
        }

        private string BuildLineName()
        {
            // The name embeds Point.ToString of both endpoints, so it changes whenever an endpoint
            // moves and follows the current culture's number format.
            if (IsSubLine)
            {
                LineName = "subline [" + StartPoint.ToString() + " " + EndPoint.ToString() + "]";
            }
            else
            {
                LineName = "mainline [" + StartPoint.ToString() + " " + EndPoint.ToString() + "]";
            }

            return LineName;
        }
    }

}
