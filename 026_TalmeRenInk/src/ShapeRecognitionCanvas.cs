/*
 * Turns finished pen drawings on an InkCanvas into recognised shapes and reports them through the
 * ShapeRecognition event. Every added stroke goes to an InkAnalyzer as a drawing. Each
 * ResultsUpdated walks the analysis tree, and each drawing node either uses the analyzer's own
 * shape, laid out briefly to get its geometry, or goes to a corner detector. That detector
 * rasterises the node's first stroke into a bitmap, traces its pixels and picks a line, curve,
 * arrow, angle, polygon or raw polyline. The fields geometry, strokePoints, imgPoints and bitmap
 * are shared scratch state: CaculateInflection fills the point lists before any Draw method reads
 * them, and geometry must be set before TransformGeometry runs. Results carry geometry shifted to
 * start at 0,0 plus a placement rectangle, and the recognised strokes are then removed from the
 * canvas.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TalmeRen.Interface.Paint;
using TalmeRen.Utilities.ExEventArgs;
using Drawing = System.Drawing;
using Point = System.Windows.Point;
using Polyline = System.Windows.Shapes.Polyline;

namespace TalmeRen.Ink
{
    public class ShapeRecognitionCanvas : InkCanvas, IWritingEvent
    {
        /// <summary>
        /// Receives every stroke added to the canvas, marked as a drawing stroke; its
        /// ResultsUpdated event drives Recognition. Release disposes and nulls it, after which
        /// stroke changes no longer reach it.
        /// </summary>
        private InkAnalyzer analyzer;
        /// <summary>
        /// Scratch geometry handed from Recognition, DrawArcOrLine and DrawSpecialPolygon to
        /// TransformGeometry, which reads it without a null check, so it must be assigned first.
        /// </summary>
        private Geometry geometry;
        /// <summary>
        /// Canvas-sized raster into which CreateIamge draws one stroke segment at a time so
        /// GetPointsOfLine can follow its pixels.
        /// </summary>
        private Bitmap bitmap;
        /// <summary>
        /// Pixel path of the stroke being classified, in canvas coordinates; filled by
        /// CaculateInflection and read afterwards by DrawArrowLine, DrawArcOrLine and
        /// DrawSpecialPolygon.
        /// </summary>
        private List<Drawing.Point> imgPoints;
        /// <summary>
        /// Stylus points of the first stroke of the node being classified, truncated to whole
        /// pixels; rebuilt on every CaculateInflection call.
        /// </summary>
        private Drawing.Point[] strokePoints;
        public double PenSize { get; set; }
        public System.Windows.Media.Color PenColor { get; set; }

        public event EventHandler<StylusHandleEventArgs> WritingStarted;

        public event EventHandler<StylusHandleEventArgs> WritingVerified;

        public event EventHandler<StylusHandleEventArgs> Writing;

        public event EventHandler<StylusHandleEventArgs> WritingEnd;

        public event EventHandler<ShapeRecognitionHandleEventArgs> ShapeRecognition;

        /// <summary>
        /// Raises WritingStarted on the canvas's dispatcher thread: synchronously when already on
        /// it, otherwise queued with InvokeAsync at Send priority, so a caller on another thread
        /// returns before the handlers run.
        /// </summary>
        public void OnWritingStarted(object sender, StylusHandleEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                WritingStarted?.Invoke(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() =>
                {
                    WritingStarted?.Invoke(sender, e);
                }, System.Windows.Threading.DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// StartedDraw calls this with a null sender and null arguments when a mouse or stylus
        /// press begins, so handlers must accept nulls.
        /// </summary>
        public void OnWritingVerified(object sender, StylusHandleEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                WritingVerified?.Invoke(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() =>
                {
                    WritingVerified?.Invoke(sender, e);
                }, System.Windows.Threading.DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// Unlike the other raisers, a call from another thread is queued at ApplicationIdle
        /// priority, so these handlers run only after higher-priority dispatcher work has been
        /// processed.
        /// </summary>
        public void OnWriting(object sender, StylusHandleEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                Writing?.Invoke(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() =>
                {
                    Writing?.Invoke(sender, e);
                }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// EndDraw calls this with a null sender and null arguments when the press ends.
        /// </summary>
        public void OnWritingEnd(object sender, StylusHandleEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                WritingEnd?.Invoke(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() =>
                {
                    WritingEnd?.Invoke(sender, e);
                }, System.Windows.Threading.DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// Every recognition result leaves the canvas through this method, with the geometry
        /// already shifted to start at 0,0 and the rectangle giving where it belongs.
        /// </summary>
        public void OnShapeRecognition(object sender, ShapeRecognitionHandleEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                ShapeRecognition?.Invoke(sender, e);
            }
            else
            {
                Dispatcher.InvokeAsync(() =>
                {
                    ShapeRecognition?.Invoke(sender, e);
                }, System.Windows.Threading.DispatcherPriority.Send);
            }
        }

        public ShapeRecognitionCanvas(double penSize, System.Windows.Media.Color penColor)
        {
            // A transparent rather than null background makes the whole canvas hit-testable, so
            // presses on empty areas still reach the preview handlers.
            Background = System.Windows.Media.Brushes.Transparent;
            analyzer = new InkAnalyzer(this.Dispatcher);

            DefaultDrawingAttributes.StylusTip = StylusTip.Ellipse;
            // FitToCurve only smooths how ink is rendered; the recognition code still reads the
            // raw stylus points.
            DefaultDrawingAttributes.FitToCurve = true;
            UpdateAttributes(penSize, penColor);
            // Lets the Cursor values set in the stylus and mouse handlers replace InkCanvas's own
            // cursor.
            UseCustomCursor = true;

            // Subscriptions are made last, once the analyzer exists.
            InitEvent();
        }

        private void InitEvent()
        {
            Strokes.StrokesChanged += Strokes_StrokesChanged;
            analyzer.ResultsUpdated += InkAnalyzer_ResultsUpdated;
        }

        /// <summary>
        /// Equal Width and Height on an Ellipse tip give round ink of diameter penSize. PenSize and
        /// PenColor are also read when styling recognised results, so later results use the new
        /// values, while strokes already on the canvas keep their old attributes.
        /// </summary>
        public void UpdateAttributes(double penSize, System.Windows.Media.Color penColor)
        {
            PenSize = penSize;
            PenColor = penColor;
            DefaultDrawingAttributes.Color = PenColor;
            DefaultDrawingAttributes.Width = PenSize;
            DefaultDrawingAttributes.Height = PenSize;
        }

        /// <summary>
        /// Disposes the analyzer and bitmap and drops the scratch data; the null-conditional calls
        /// in Strokes_StrokesChanged keep later stroke edits from failing once the analyzer is
        /// gone.
        /// </summary>
        public void Release()
        {
            analyzer?.Dispose();
            analyzer = null;
            geometry = null;
            bitmap?.Dispose();
            bitmap = null;
            imgPoints?.Clear();
            imgPoints = null;
            strokePoints = null;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            StartedDraw();
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            // A null StylusDevice means the event came from a real mouse rather than being
            // promoted from a stylus, so the pen cursor set on stylus down is replaced with an
            // arrow.
            if (e.StylusDevice == null)
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            EndDraw();
        }

        protected override void OnPreviewStylusDown(StylusDownEventArgs e)
        {
            base.OnPreviewStylusDown(e);
            // The pen cursor is loaded again from the embedded manifest resource on every stylus
            // press.
            string path = "TalmeRen.Ink.Images.PenCursor.cur";
            this.Cursor = new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream(path));
            StartedDraw();
        }

        protected override void OnPreviewStylusUp(StylusEventArgs e)
        {
            base.OnPreviewStylusUp(e);
            EndDraw();
        }

        /// <summary>
        /// Captures both devices so the up event of a press that leaves the canvas still arrives
        /// here and EndDraw runs.
        /// </summary>
        private void StartedDraw()
        {
            this.CaptureMouse();
            this.CaptureStylus();
            OnWritingVerified(null, null);
        }

        /// <summary>
        /// Releases both captures taken in StartedDraw before announcing the end of writing.
        /// </summary>
        private void EndDraw()
        {
            this.ReleaseMouseCapture();
            this.ReleaseStylusCapture();
            OnWritingEnd(null, null);
        }

        /// <summary>
        /// Keeps the analyzer's stroke set in step with the canvas. Additions are marked as drawing
        /// strokes so they are analysed as drawings rather than handwriting. Removals, including
        /// those made by Recognition itself, are withdrawn before a new background pass starts.
        /// </summary>
        private void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            if (e.Added.Count > 0)
            {
                analyzer?.AddStrokes(e.Added);
                analyzer?.SetStrokesType(e.Added, StrokeType.Drawing);
            }

            if (e.Removed.Count > 0)
            {
                analyzer?.RemoveStrokes(e.Removed);
            }

            try
            {
                // Any failure starting the analysis is shown in a message box instead of
                // propagating out of the collection change.
                analyzer?.BackgroundAnalyze();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void InkAnalyzer_ResultsUpdated(object sender, ResultsUpdatedEventArgs e)
        {
            // Each completed analysis pass walks the whole tree again from the root.
            Recognition(analyzer.RootNode);
        }

        /// <summary>
        /// Depth-first walk of the analysis tree. A drawing node is reported either from the
        /// analyzer's own shape or through OtherRecognition, and its strokes are then removed from
        /// the canvas. That removal fires StrokesChanged, which takes the strokes out of the
        /// analyzer and starts another pass.
        /// </summary>
        private void Recognition(ContextNode node)
        {
            if (node is InkDrawingNode)
            {
                InkDrawingNode drawingNode = (InkDrawingNode)node;
                string shapeName = drawingNode.GetShapeName();
                Shape shape = drawingNode.GetShape();
                // Only a concrete shape name together with a Shape object is used; anything named
                // Other goes to the corner-based path.
                if (shapeName != "Other" && shape != null)
                {
                    try
                    {
                        shape.Stroke = new SolidColorBrush(PenColor);
                        shape.StrokeThickness = PenSize;

                        // The shape is added and laid out only so WPF computes its
                        // RenderedGeometry. CloneCurrentValue gives a modifiable copy, which
                        // TransformGeometry needs in order to set a Transform on it.
                        Children.Add(shape);
                        UpdateLayout();
                        geometry = shape.RenderedGeometry.CloneCurrentValue();

                        // Names matching a ShapeType member keep that type; any other name is
                        // reported as ShapeType.Other through the default parameter.
                        if (Enum.TryParse(shapeName, out ShapeType shapeType))
                        {
                            TransformGeometry(node, shapeType);
                        }
                        else
                        {
                            TransformGeometry(node);
                        }
                    }
                    catch (Exception ex)
                    {
                        TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
                    }
                    finally
                    {
                        // Clears every child of the canvas, not just the temporary shape, so
                        // nothing used for measuring stays visible.
                        Children.Clear();
                    }
                }
                else
                {
                    OtherRecognition(node);
                }

                // Runs whichever branch was taken, so the ink is replaced by whatever the
                // ShapeRecognition handlers produce.
                Strokes.Remove(drawingNode.Strokes);
            }

            foreach (ContextNode child in node.SubNodes)
            {
                Recognition(child);
            }
        }

        /// <summary>
        /// Normalises the shared geometry for the event. The pen-inflated bounds give its size, the
        /// geometry is shifted so those bounds start at 0,0, and the rectangle is moved to the
        /// top-left of the first stroke's bounds. Example: bounds at (120,80) sized 60x40 with a
        /// first stroke whose bounds start at (118,79) give a translation by (-120,-80) and the
        /// rectangle (118,79,60,40).
        /// </summary>
        private bool TransformGeometry(ContextNode node, ShapeType paramShapeType = ShapeType.Other)
        {
            //获取几何图形的外包矩形
            Rect rect = geometry.GetRenderBounds(new System.Windows.Media.Pen(new SolidColorBrush(PenColor), PenSize));
            // Empty bounds raise no event and report false to the caller.
            if (rect == Rect.Empty)
                return false;
            Matrix matrix = new Matrix();
            matrix.Translate(-rect.X, -rect.Y);
            geometry.Transform = new MatrixTransform(matrix);
            rect.X = node.Strokes[0].GetBounds().X;
            rect.Y = node.Strokes[0].GetBounds().Y;
            OnShapeRecognition(this, new ShapeRecognitionHandleEventArgs(geometry, PenSize, PenColor, rect, paramShapeType));
            return true;
        }

        /// <summary>
        /// Handles drawings the analyzer calls Other. The size of the list from CaculateInflection,
        /// which holds the stroke start plus one entry per detected corner, picks the drawer: 1
        /// means no corner (line or curve), 2 means one corner (arrow or angle), 4 or more means a
        /// corner outline, and 3 goes straight to the raw polyline. The finally runs DrawPolygon
        /// whenever the chosen drawer reports failure or anything throws, including GetPixel during
        /// tracing.
        /// </summary>
        private void OtherRecognition(ContextNode node)
        {
            //计算拐点
            bool draw = false;
            try
            {
                List<Drawing.Point> inflectionPoints = CaculateInflection(node);
                if (inflectionPoints.Count == 1)
                {
                    draw = !DrawArcOrLine(node);
                }
                else if (inflectionPoints.Count == 2)
                {
                    DrawArrowLine(node, inflectionPoints);
                }
                else if (inflectionPoints.Count >= 4)
                {
                    draw = !DrawSpecialPolygon(node, inflectionPoints);
                }
                else
                {
                    draw = true;
                }
            }
            catch (Exception)
            {
                draw = true;
            }
            finally
            {
                if (draw)
                {
                    DrawPolygon(node);
                }
            }
        }

        private void DrawArrowLine(ContextNode node, List<Drawing.Point> inflectionPoints)
        {
            // The first traced pixel sits one step from the stroke start, because tracing records
            // neighbours but not the pixel it starts from.
            Drawing.Point start = imgPoints[0];
            Drawing.Point end = inflectionPoints[1];

            // a, b and c define ax + by + c = 0 through start and corner, so |ax + by + c| /
            // sqrt(a² + b²) is a point's perpendicular distance. Example: start (0,0) and corner
            // (100,0) give a=0, b=-100, c=0, and the point (150,30) lies 3000/100 = 30 away.
            int a, b, c;
            a = end.Y - start.Y;
            b = start.X - end.X;
            c = end.X * start.Y - start.X * end.Y;
            int max = 0;
            int dis = 0;
            for (int i = 1; i < strokePoints.Length; i++)
            {
                dis = (int)Math.Abs((a * strokePoints[i].X + b * strokePoints[i].Y + c) / Math.Sqrt(a * a + b * b));
                if (dis > max)
                    max = dis;
            }

            // Under 40 pixels the whole stroke, including the part after the corner, stays near
            // one line and is reported as an arrow; a stroke that turns further away becomes an
            // open two-segment angle.
            if (max < 40)
            {
                DrawArrow(node, inflectionPoints);
            }
            else if (inflectionPoints.Count == 2 && strokePoints.Length > 2)
            {
                DrawAngular(node, inflectionPoints);
            }
            else
            {
                DrawPolygon(node);
            }

        }

        /// <summary>
        /// Builds the path start, corner, last stylus point, each offset by the first stroke's
        /// bounds so it starts near 0,0 like the other results. The figure is marked filled but not
        /// closed; the context's Close ends the writing, not the figure.
        /// </summary>
        private void DrawAngular(ContextNode node, List<Drawing.Point> inflectionPoints)
        {
            Rect rect = node.Strokes[0].GetBounds();
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                Point point = new Point(inflectionPoints[0].X - rect.X, inflectionPoints[0].Y - rect.Y);
                ctx.BeginFigure(point, true, false);
                Point point1 = new Point(inflectionPoints[1].X - rect.X, inflectionPoints[1].Y - rect.Y);
                ctx.LineTo(point1, true, true);
                Point point2 = new Point(strokePoints[strokePoints.Length - 1].X - rect.X, strokePoints[strokePoints.Length - 1].Y - rect.Y);
                ctx.LineTo(point2, true, true);
                ctx.Close();
            }
            OnShapeRecognition(this, new ShapeRecognitionHandleEventArgs(streamGeometry, PenSize, PenColor, rect, ShapeType.Other));
        }

        private void DrawArrow(ContextNode node, List<Drawing.Point> inflectionPoints)
        {
            // Only two canvas-coordinate points are sent: the first raw stylus point and the
            // corner. The stroke after the corner is not passed on.
            Drawing.Point pointOne = new Drawing.Point() { X = (int)node.Strokes[0].StylusPoints[0].X, Y = (int)node.Strokes[0].StylusPoints[0].Y };
            Drawing.Point pointTwo = inflectionPoints[1];
            OnShapeRecognition(this, new ShapeRecognitionHandleEventArgs(
                new Point(pointOne.X, pointOne.Y), new Point(pointTwo.X, pointTwo.Y), PenSize, PenColor, node.Strokes[0].GetBounds(), ShapeType.Arrow));
        }

        /// <summary>
        /// Chooses between a straight line and a curve for a stroke with no corner. b, c and d
        /// describe the line through the first and last traced pixels; the loop finds the stylus
        /// point farthest from it and keeps that point as middle. Returns false only when nothing
        /// was traced, and true in both other branches.
        /// </summary>
        private bool DrawArcOrLine(ContextNode node)
        {
            if (imgPoints.Count == 0)
                return false;
            Drawing.Point pointOne = imgPoints[0];
            Drawing.Point pointTwo = imgPoints[imgPoints.Count - 1];

            int a, b, c;
            a = (int)Math.Sqrt((pointOne.X - pointTwo.X) * (pointOne.X - pointTwo.X) + (pointOne.Y - pointTwo.Y) * (pointOne.Y - pointTwo.Y));
            b = pointTwo.Y - pointOne.Y;
            c = pointOne.X - pointTwo.X;
            int d = pointTwo.X * pointOne.Y - pointOne.X * pointTwo.Y;
            int max = 0;
            int dis = 0;
            Point middle = new Point() { X = 0, Y = 0 };
            for (int i = 1; i < strokePoints.Length; i++)
            {
                dis = (int)Math.Abs((b * strokePoints[i].X + c * strokePoints[i].Y + d) / Math.Sqrt(b * b + c * c));
                if (dis > max)
                {
                    max = dis;
                    middle.X = strokePoints[i].X;
                    middle.Y = strokePoints[i].Y;
                }
            }

            // Example: ends (0,0) and (200,0) with the farthest point at (100,25) give a deviation
            // of 25, under 40, so a Line between the traced ends is reported; a farthest point at
            // (100,60) gives a curve instead.
            if (max < 40)
            {
                OnShapeRecognition(this, new ShapeRecognitionHandleEventArgs(new Point(pointOne.X, pointOne.Y), new Point(pointTwo.X, pointTwo.Y), PenSize, PenColor, node.Strokes[0].GetBounds(), ShapeType.Line));
                return true;
            }
            else
            {
                Stroke stroke = node.Strokes[0];

                Path myPath = new Path();
                List<Point> plist = new List<Point>();
                for (int i = 0; i < stroke.StylusPoints.Count; i++)
                    plist.Add(new Point(stroke.StylusPoints[i].X, stroke.StylusPoints[i].Y));
                Point start = plist[0];
                Point end = plist[plist.Count - 1];
                PathFigure figure = new PathFigure();
                figure.StartPoint = start;
                figure.IsClosed = false;
                PathSegmentCollection segments = new PathSegmentCollection();
                // A cubic Bezier whose first control point equals its start. It leaves the start
                // heading toward middle and bends toward that farthest point without generally
                // passing through it. Its ends come from the raw stylus points rather than the
                // traced pixels.
                BezierSegment bs = new BezierSegment();
                bs.Point1 = new Point(start.X, start.Y);
                bs.Point2 = new Point(middle.X, middle.Y);
                bs.Point3 = new Point(end.X, end.Y);
                segments.Add(bs);
                figure.Segments = segments;
                PathFigureCollection lists = new PathFigureCollection();
                lists.Add(figure);
                PathGeometry path = new PathGeometry();
                path.Figures = lists;
                geometry = path;
                TransformGeometry(node, ShapeType.Other);
                return true;
            }
        }

        /// <summary>
        /// Builds a polyline through the detected corners, whose first entry is the stroke start.
        /// It finishes at the start when the stroke ends within 44 pixels of where it began, or at
        /// the last traced pixel otherwise. left ends up as the top-left of the box around the
        /// corners and the last traced pixel, and every point is shifted by it. Returns false on an
        /// exception or empty bounds so OtherRecognition can fall back to DrawPolygon.
        /// </summary>
        private bool DrawSpecialPolygon(ContextNode node, List<Drawing.Point> inflectionPoints)
        {
            Drawing.Point start, left, right, end;

            start = new Drawing.Point() { X = strokePoints[0].X, Y = strokePoints[0].Y };
            end = imgPoints[imgPoints.Count - 1];
            left = new Drawing.Point() { X = end.X, Y = end.Y };
            right = new Drawing.Point() { X = end.X, Y = end.Y };

            Polyline myPath = new Polyline();

            for (int i = 0; i < inflectionPoints.Count; i++)
            {
                if (inflectionPoints[i].X < left.X)
                {
                    left.X = inflectionPoints[i].X;
                }
                if (inflectionPoints[i].Y < left.Y)
                {
                    left.Y = inflectionPoints[i].Y;
                }

                if (inflectionPoints[i].X > right.X)
                {
                    right.X = inflectionPoints[i].X;
                }
                if (inflectionPoints[i].Y > right.Y)
                {
                    right.Y = inflectionPoints[i].Y;
                }
            }

            for (int i = 0; i < inflectionPoints.Count; i++)
            {
                myPath.Points.Add(new Point(inflectionPoints[i].X - left.X, inflectionPoints[i].Y - left.Y));
            }

            // Example: start (100,100) and end (130,120) are sqrt(900 + 400) ≈ 36 apart, under 44,
            // so the outline closes back onto the start; 50 pixels apart would leave it ending at
            // the last traced pixel.
            int sum = (int)Math.Sqrt((start.X - end.X) * (start.X - end.X) + (start.Y - end.Y) * (start.Y - end.Y));
            if (sum < 44)
            {
                myPath.Points.Add(new Point(strokePoints[0].X - left.X, strokePoints[0].Y - left.Y));
            }
            else
            {
                myPath.Points.Add(new Point(end.X - left.X, end.Y - left.Y));
            }
            try
            {
                myPath.Stroke = new SolidColorBrush(PenColor);
                myPath.StrokeThickness = PenSize;
                // Laid out briefly, as in Recognition, to get a modifiable copy of its rendered
                // geometry; the finally removes all canvas children again.
                Children.Add(myPath);
                UpdateLayout();
                geometry = myPath.RenderedGeometry.CloneCurrentValue();
                return TransformGeometry(node);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                Children.Clear();
            }
        }

        /// <summary>
        /// Sends the first stroke of the node as a raw polyline of its stylus points, relative to
        /// that stroke's bounds so it starts near 0,0. Only Strokes[0] is used, and its first point
        /// is both the figure start and the first LineTo target. Errors are shown to the user
        /// rather than thrown, which matters because OtherRecognition calls this from a finally
        /// block.
        /// </summary>
        private void DrawPolygon(ContextNode drawingNode)
        {
            try
            {
                Rect rect = drawingNode.Strokes[0].GetBounds();
                StreamGeometry streamGeometry = new StreamGeometry();
                using (StreamGeometryContext ctx = streamGeometry.Open())
                {
                    Point point = new Point(drawingNode.Strokes[0].StylusPoints[0].X - rect.X, drawingNode.Strokes[0].StylusPoints[0].Y - rect.Y);
                    ctx.BeginFigure(point, true, false);
                    foreach (StylusPoint stylusPoint in drawingNode.Strokes[0].StylusPoints)
                    {
                        point = new Point(stylusPoint.X - rect.X, stylusPoint.Y - rect.Y);
                        ctx.LineTo(point, true, true);
                    }
                    ctx.Close();
                }
                OnShapeRecognition(this, new ShapeRecognitionHandleEventArgs(streamGeometry, PenSize, PenColor, rect, ShapeType.Other));
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// Builds an unfilled open polyline through the given points in canvas coordinates, without
        /// the offsetting the drawers apply; the collection must hold at least one point.
        /// </summary>
        private Geometry GenerateGeometry(StylusPointCollection stylusPointCollection)
        {
            StreamGeometry streamGeometry = new StreamGeometry();

            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                ctx.BeginFigure((Point)stylusPointCollection[0], false, false);

                foreach (var stylusPoint in stylusPointCollection)
                {
                    ctx.LineTo((Point)stylusPoint, true, true);
                }

                ctx.Close();
            }

            return streamGeometry;
        }

        /// <summary>
        /// Finds the corners of the node's first stroke. It copies the stylus points into
        /// strokePoints, traces them into imgPoints with CreateIamge, then samples every fifth
        /// traced pixel and measures the angle there between the pixels five before and five after.
        /// The result starts with the stroke start, followed by each sharp sampled pixel in stroke
        /// order.
        /// </summary>
        private List<Drawing.Point> CaculateInflection(ContextNode node)
        {

            List<Drawing.Point> resultPoint = new List<Drawing.Point>();
            Stroke stroke = node.Strokes[0];
            strokePoints = new Drawing.Point[stroke.StylusPoints.Count];
            for (int i = 0; i < stroke.StylusPoints.Count; i++)
            {
                strokePoints[i].X = (int)stroke.StylusPoints[i].X;
                strokePoints[i].Y = (int)stroke.StylusPoints[i].Y;
            }
            CreateIamge();
            resultPoint.Add(new Drawing.Point() { X = strokePoints[0].X, Y = strokePoints[0].Y });
            int a;
            float a2, b2, c2, value;
            a = 5;
            a2 = 0; b2 = 0; c2 = 0; value = 0;

            // With 10 or fewer traced pixels the loop body never runs, and only the start is
            // returned.
            if (imgPoints.Count > a)
            {
                for (int i = a; i < imgPoints.Count - a; i += a)
                {
                    // a2 and b2 are the squared lengths of the two arms and c2 the squared span,
                    // so by the law of cosines value is the angle at pixel i in radians. Straight
                    // run (0,0),(5,0),(10,0): (25 + 25 - 100) / 50 = -1, angle π. Right angle
                    // (0,0),(5,0),(5,5): 0 / 50, angle π/2.
                    a2 = (imgPoints[i].X - imgPoints[i - a].X) * (imgPoints[i].X - imgPoints[i - a].X) + (imgPoints[i].Y - imgPoints[i - a].Y) * (imgPoints[i].Y - imgPoints[i - a].Y);
                    b2 = (imgPoints[i + a].X - imgPoints[i].X) * (imgPoints[i + a].X - imgPoints[i].X) + (imgPoints[i + a].Y - imgPoints[i].Y) * (imgPoints[i + a].Y - imgPoints[i].Y);
                    c2 = (imgPoints[i + a].X - imgPoints[i - a].X) * (imgPoints[i + a].X - imgPoints[i - a].X) + (imgPoints[i + a].Y - imgPoints[i - a].Y) * (imgPoints[i + a].Y - imgPoints[i - a].Y);
                    value = (float)Math.Acos((a2 + b2 - c2) / (2 * Math.Sqrt(a2) * Math.Sqrt(b2)));
                    // 2.0943951023931953 is 2π/3 radians, or 120 degrees. A zero-length arm makes
                    // value NaN, which fails this test, so repeated pixels never count as a
                    // corner.
                    if (value < 2.0943951023931953)
                    {
                        resultPoint.Add(new Drawing.Point() { X = imgPoints[i].X, Y = imgPoints[i].Y });
                    }
                }
            }

            return resultPoint;
        }

        /// <summary>
        /// Rasterises the stroke one segment at a time. For each stylus point the bitmap is wiped
        /// white, the 1-pixel black segment to the next point is drawn, and GetPointsOfLine follows
        /// it from that point, appending to imgPoints. Each trace therefore sees only one segment.
        /// For the last point nothing is drawn, so its trace finds no black neighbour.
        /// </summary>
        private void CreateIamge()
        {
            if (bitmap == null || bitmap.Width != (int)ActualWidth || bitmap.Height != (int)ActualHeight)
            {
                // The bitmap is sized from the canvas's current ActualWidth/ActualHeight and
                // reused until the canvas size changes, when it is created again at the new size.
                // If the canvas size is zero at that time, the Bitmap constructor
                // throws, and the catch in OtherRecognition falls back to DrawPolygon.
                bitmap?.Dispose();
                bitmap = null;
                bitmap = new Bitmap((int)ActualWidth, (int)ActualHeight);
                imgPoints = new List<Drawing.Point>();
            }
            Graphics graphics = Drawing.Graphics.FromImage(bitmap);
            SolidBrush brush = new SolidBrush(Drawing.Color.White);

            imgPoints.Clear();
            for (int i = 0; i < strokePoints.Length; i++)
            {
                graphics.Clear(Drawing.Color.White);
                if (i + 1 < strokePoints.Length)
                {
                    graphics.DrawLines(Drawing.Pens.Black, new Drawing.Point[] { new Drawing.Point(strokePoints[i].X, strokePoints[i].Y), new Drawing.Point(strokePoints[i + 1].X, strokePoints[i + 1].Y) });
                }
                GetPointsOfLine(strokePoints[i].X, strokePoints[i].Y);
            }
        }

        /// <summary>
        /// Follows a one-pixel black line through the eight neighbours, numbered clockwise from 0 =
        /// right, then down-right, down, down-left, left, up-left, up and up-right (y grows
        /// downward). Each step takes the first black neighbour found, appends it when it lies
        /// inside the bitmap, and stores in prev_n the direction pointing back. GetPixel throws for
        /// a neighbour outside the bitmap, for example a start at x = 0 checking x - 1.
        /// </summary>
        private void GetPointsOfLine(int startx, int starty)
        {
            int n = 0;
            bool first = true;
            int prev_n = 0;
            // size counts misses in the current search; when it equals directionCount, every
            // candidate was white and the walk ends.
            int size = 1;
            int directionCount = 8;
            int preX = startx;
            int preY = starty;
            bool bBreakWhile = false;

            while (!bBreakWhile)
            {
                // Example: after moving right (0), prev_n is 4 (left), so the next search checks
                // 5, 6, 7, 0, 1, 2, 3 and never steps straight back; the first search checks all
                // eight directions.
                n = prev_n + 1;
                size = 0;
                if (first)
                {
                    first = false;
                    directionCount = 8;
                }
                else
                {
                    directionCount = 7;
                }
                for (int j = 0; j < directionCount; j++)
                {
                    // Wraps the direction index from 7 back to 0.
                    if (8 == n)
                    {
                        n = 0;
                    }
                    switch (n)
                    {
                        case 0:
                            // Matches the opaque black the segment was drawn with; white
                            // background pixels never match.
                            if (bitmap.GetPixel(preX + 1, preY).Name == "ff000000")
                            {
                                prev_n = 4;
                                preX++;
                                if (preX >= 0 && preX < bitmap.Width && preY >= 0 && preY < bitmap.Height)
                                {
                                    imgPoints.Add(new Drawing.Point() { X = preX, Y = preY });
                                }
                            }
                            else
                            {
                                n++;
                                size++;
                                continue;
                            }
                            break;
                        case 1:
                            if (bitmap.GetPixel(preX + 1, preY + 1).Name == "ff000000")
                            {
                                prev_n = 5;
                                preX++;
                                preY++;
                                if (preX >= 0 && preX < bitmap.Width && preY >= 0 && preY < bitmap.Height)
                                {
                                    imgPoints.Add(new Drawing.Point() { X = preX, Y = preY });
                                }
                            }
                            else
                            {
                                n++;
                                size++;
                                continue;
                            }
                            break;
                        case 2:
                            if (bitmap.GetPixel(preX, preY + 1).Name == "ff000000")
                            {
                                prev_n = 6;
                                preY++;
                                if (preX >= 0 && preX < bitmap.Width && preY >= 0 && preY < bitmap.Height)
                                {
                                    imgPoints.Add(new Drawing.Point() { X = preX, Y = preY });
                                }
                            }
                            else
                            {
                                n++;
                                size++;
                                continue;
                            }

                            break;
                        case 3:
                            if (bitmap.GetPixel(preX - 1, preY + 1).Name == "ff000000")
                            {
                                prev_n = 7;
                                preY++;
                                preX--;
                                if (preX >= 0 && preX < bitmap.Width && preY >= 0 && preY < bitmap.Height)
                                {
                                    imgPoints.Add(new Drawing.Point() { X = preX, Y = preY });
                                }
                            }
                            else
                            {
                                n++;
                                size++;
                                continue;
                            }

                            break;
                        case 4:
                            if (bitmap.GetPixel(preX - 1, preY).Name == "ff000000")
                            {
                                prev_n = 0;
                                preX--;
                                if (preX >= 0 && preX < bitmap.Width && preY >= 0 && preY < bitmap.Height)
                                {
                                    imgPoints.Add(new Drawing.Point() { X = preX, Y = preY });
                                }
                            }
                            else
                            {
                                n++;
                                size++;
                                continue;
                            }

                            break;
                        case 5:
                            if (bitmap.GetPixel(preX - 1, preY - 1).Name == "ff000000")
                            {
                                prev_n = 1;
                                preX--;
                                preY--;
                                if (preX >= 0 && preX < bitmap.Width && preY >= 0 && preY < bitmap.Height)
                                {
                                    imgPoints.Add(new Drawing.Point() { X = preX, Y = preY });
                                }
                            }
                            else
                            {
                                n++;
                                size++;
                                continue;
                            }

                            break;
                        case 6:
                            if (bitmap.GetPixel(preX, preY - 1).Name == "ff000000")
                            {
                                prev_n = 2;
                                preY--;
                                if (preX >= 0 && preX < bitmap.Width && preY >= 0 && preY < bitmap.Height)
                                {
                                    imgPoints.Add(new Drawing.Point() { X = preX, Y = preY });
                                }
                            }
                            else
                            {
                                n++;
                                size++;
                                continue;
                            }

                            break;
                        case 7:
                            if (bitmap.GetPixel(preX + 1, preY - 1).Name == "ff000000")
                            {
                                prev_n = 3;
                                preX++;
                                preY--;
                                if (preX >= 0 && preX < bitmap.Width && preY >= 0 && preY < bitmap.Height)
                                {
                                    imgPoints.Add(new Drawing.Point() { X = preX, Y = preY });
                                }
                            }
                            else
                            {
                                n++;
                                size++;
                                continue;
                            }

                            break;
                    }
                    // Reached only after a hit: ends the direction search so the while loop
                    // continues from the new pixel.
                    break;
                }
                if (size == directionCount)
                {
                    bBreakWhile = true;
                }
            }
        }
    }
}
