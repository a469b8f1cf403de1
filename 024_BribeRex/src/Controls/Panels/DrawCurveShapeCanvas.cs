/*
 * Lets the user click out a polygon or curve, optionally dragging Bézier handles from each point,
 * and then turns the points into a designer item. Mouse input arrives only on the transparent top
 * canvas. The preview path and the dashed handle lines sit on the bottom canvas and the point
 * markers on the middle one, and neither of those receives input. lstPoint holds the fixed points
 * plus one trailing point that follows the cursor. A left release fixes the trailing point and
 * appends a new one, and a pressed drag after the first release gives the trailing point handles.
 * Drawing ends on a double-click, a right-click, or a click on the snapped start point.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BribeRex.Controls.Panels
{
    public class DrawCurveShapeCanvas : Grid
    {
        /// <summary>
        /// Points in drawing order, where the last entry is the one the cursor moves. The list is
        /// null until InitStartPoint runs and again after Release.
        /// </summary>
        protected List<SWCurvePoint> lstPoint;
        /// <summary>
        /// Throws when lstPoint is null or empty, so it is read only once isBeginDraw is true or a
        /// double-click has found more than one entry.
        /// </summary>
        protected SWCurvePoint lastPoint => this.lstPoint[this.lstPoint.Count - 1];

        protected Canvas drawCanvas;
        protected Canvas lineCanvas;
        protected Canvas pointCanvas;
        protected Path bezierPath;
        /// <summary>
        /// controlLine is the dashed front–anchor–after polyline of the point whose handles are
        /// being dragged, and front/afterEllipse are its handle markers. middleEllipse is the
        /// marker that follows the cursor.
        /// </summary>
        protected Path controlLine;
        protected Ellipse middleEllipse;
        protected Ellipse frontEllipse;
        protected Ellipse afterEllipse;

        protected Point startPoint;
        /// <summary>
        /// Set by InitStartPoint. It decides whether mouse events extend the current shape or start
        /// a new one.
        /// </summary>
        private bool isBeginDraw;
        /// <summary>
        /// Becomes true after the first left release. Until then, the press that started drawing is
        /// handled as a plain move rather than a handle drag.
        /// </summary>
        private bool hasBeenUp;
        /// <summary>
        /// Time of the last left release that was not part of a double-click. It is compared
        /// against a 500 ms window.
        /// </summary>
        private DateTime lastTime;

        public DrawCurveShapeCanvas()
        {
            // InitView must run first, because InitEvent subscribes to drawCanvas, which InitView
            // creates.
            this.InitView();
            this.InitEvent();
        }

        protected virtual void InitEvent()
        {
            drawCanvas.MouseMove += DrawCanvas_MouseMove;
            drawCanvas.MouseLeftButtonUp += DrawCanvas_MouseLeftButtonUp;
            drawCanvas.MouseRightButtonUp += DrawCanvas_MouseRightButtonUp;
        }

        protected virtual void InitView()
        {
            this.lineCanvas = new Canvas();
            this.lineCanvas.IsHitTestVisible = false;
            Panel.SetZIndex(this.lineCanvas, 0);
            this.Children.Add(lineCanvas);

            this.pointCanvas = new Canvas();
            this.pointCanvas.IsHitTestVisible = false;
            Panel.SetZIndex(this.pointCanvas, 1);
            this.Children.Add(pointCanvas);

            // Top layer. Its Transparent (non-null) background makes its whole area hit-testable,
            // so it receives the mouse events over the two layers below it.
            this.drawCanvas = new Canvas();
            this.drawCanvas.Cursor = Cursors.Pen;
            this.drawCanvas.Background = Brushes.Transparent;
            Panel.SetZIndex(this.drawCanvas, 2);
            this.Children.Add(drawCanvas);

            this.bezierPath = new Path();
            this.bezierPath.Stroke = Application.Current.FindResource("C2_Brush") as System.Windows.Media.Brush;
            this.bezierPath.StrokeThickness = 2.0;
            this.lineCanvas.Children.Add(bezierPath);
        }

        /// <summary>
        /// Detaches the handlers and drops the point list and visual references. Each canvas's
        /// children are cleared before its field is nulled, and the Grid's own children are cleared
        /// last. Nothing recreates the canvases, so the instance cannot draw again afterwards.
        /// </summary>
        public void Release()
        {
            drawCanvas.MouseMove -= DrawCanvas_MouseMove;
            drawCanvas.MouseLeftButtonUp -= DrawCanvas_MouseLeftButtonUp;
            drawCanvas.MouseRightButtonUp -= DrawCanvas_MouseRightButtonUp;
            drawCanvas.ReleaseMouseCapture();

            lstPoint?.Clear();
            lstPoint = null;

            drawCanvas = null;

            lineCanvas.Children.Clear();
            lineCanvas = null;

            pointCanvas.Children.Clear();
            pointCanvas = null;

            bezierPath = null;
            controlLine = null;
            afterEllipse = null;
            frontEllipse = null;
            middleEllipse = null;

            this.Children.Clear();
        }

        /// <summary>
        /// Builds the dashed line through a point's front handle, anchor and after handle, plus two
        /// handle markers. These become the current controlLine, frontEllipse and afterEllipse,
        /// replacing the earlier references.
        /// </summary>
        protected void InitControlLine(Point frontPoint, Point middlePoint, Point afterPoint)
        {
            Path controlLine = new Path();
            controlLine.Stroke = Application.Current.FindResource("C1_Brush") as System.Windows.Media.Brush;
            controlLine.StrokeDashArray = new System.Windows.Media.DoubleCollection(new List<double>() { 2, 2 });
            controlLine.StrokeThickness = 1.0;
            controlLine.Data = GeometryHelper.GetLine(new List<Point>() { frontPoint, middlePoint, afterPoint });
            this.lineCanvas.Children.Add(controlLine);
            this.controlLine = controlLine;

            this.frontEllipse = this.InitControlPoint(frontPoint);
            this.afterEllipse = this.InitControlPoint(afterPoint);
        }
        /// <summary>
        /// Creates a 14 px circle centred on the point by shifting it back half its size; for (50,
        /// 40) this gives Left = 43 and Top = 33.
        /// </summary>
        protected Ellipse InitControlPoint(Point point)
        {
            Ellipse ellipse = new Ellipse();
            ellipse.Width = 14.0;
            ellipse.Height = 14.0;
            ellipse.VerticalAlignment = VerticalAlignment.Top;
            ellipse.HorizontalAlignment = HorizontalAlignment.Left;
            ellipse.StrokeThickness = 2.0;
            ellipse.Fill = Brushes.White;
            ellipse.Stroke = Application.Current.FindResource("C1_Brush") as System.Windows.Media.Brush;
            Canvas.SetLeft(ellipse, point.X - ellipse.Width / 2.0);
            Canvas.SetTop(ellipse, point.Y - ellipse.Height / 2.0);
            pointCanvas.Children.Add(ellipse);

            return ellipse;
        }
        /// <summary>
        /// Reuses the existing path and markers on every drag move instead of adding new visuals.
        /// </summary>
        protected void UpdateControlLine(Point frontPoint, Point middlePoint, Point afterPoint)
        {
            controlLine.Data = GeometryHelper.GetLine(new List<Point>() { frontPoint, middlePoint, afterPoint });
        }
        protected void UpdateControlPoint(Ellipse ellipsePoint, Point point)
        {
            Canvas.SetLeft(ellipsePoint, point.X - ellipsePoint.Width / 2.0);
            Canvas.SetTop(ellipsePoint, point.Y - ellipsePoint.Height / 2.0);
        }

        /// <summary>
        /// Re-applies DesignerMode's current OperationType. Every path in this class that cancels
        /// or finishes drawing goes through here.
        /// </summary>
        private void Exit()
        {
            ServiceRegistry.DesignerMode.SetOperationType(ServiceRegistry.DesignerMode.OperationType);
        }
        /// <summary>
        /// Starts the list with two entries at the press position: index 0 is the fixed start and
        /// index 1 is the trailing point.
        /// </summary>
        private void InitStartPoint(Point point)
        {
            startPoint = new Point() { X = point.X, Y = point.Y };
            lstPoint = new List<SWCurvePoint>();
            lstPoint.Add(new SWCurvePoint() { Type = SWCurvePointType.line, DblX = startPoint.X, DblY = startPoint.Y });
            lstPoint.Add(new SWCurvePoint() { Type = SWCurvePointType.move, DblX = startPoint.X, DblY = startPoint.Y });
            // This marker is not stored, so it stays on the start point; only middleEllipse moves
            // with the cursor.
            this.InitControlPoint(startPoint);
            this.middleEllipse = this.InitControlPoint(startPoint);
            isBeginDraw = true;
        }
        /// <summary>
        /// Called when exactly three entries exist, meaning two placed points plus the trailing
        /// one. Only indices 0 and 1 become the line; the trailing point is dropped.
        /// </summary>
        private void CreateLineItem()
        {
            DesignerItem designer = DesignerItem.CreateDesignerItemByType(SWElementType.SWLine0);
            Point start = lstPoint[0].ToPoint();
            Point end = lstPoint[1].ToPoint();
            designer.SetItemRect(start, end);
            CreateItem(designer);
        }
        /// <summary>
        /// Adds the item to the page and records a create entry with no old state and a clone of
        /// the element as the new state. It then leaves draw mode before selecting the item.
        /// </summary>
        private void CreateItem(DesignerItem designerItem)
        {
            ServiceRegistry.DesignerPage.AddDesignerItem(designerItem);
            ServiceRegistry.HistoryHelper.AddHistory(new HistoryCenter.OperaterParameter.CreateDeleteItemOperaterParam() { ID = designerItem.ID, PageID = ServiceRegistry.DesignerPage.SwPage.Guid, Type = designerItem.SwElement.SwElementType, SWElementOld = null, SWElementNew = designerItem.SwElement.Clone(true) });
            Exit();
            ServiceRegistry.SelectionService.SelectItem(designerItem);
            ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel?.Invoke();
        }
        private void CreateItem(bool isClosed = false)
        {
            SWCurveShape swCurveShape = SWElementFactory.Create(SWElementType.SWCurveShape) as SWCurveShape;
            // A closed shape's last point was snapped onto index 0 and duplicates it, so it is
            // left out. An open shape keeps every entry, including the trailing point.
            int count = isClosed ? lstPoint.Count - 1 : lstPoint.Count;
            for (int i = 0; i < count; i++)
            {
                swCurveShape.LstPoint.Add(this.lstPoint[i]);
            }
            // Shifts the points by minus the bounds' top-left so the element is stored relative to
            // its own origin, and places the item at those bounds. For example, with bounds at
            // (120, 80), a point at (150, 90) becomes (30, 10).
            Rect rect = SWCurveShape.ToGeometry(swCurveShape.LstPoint, isClosed).Bounds;
            swCurveShape.TransformPoint(-rect.Left, -rect.Top);
            DesignerItem designerItem = DesignerItemFactory.Create(swCurveShape);
            designerItem.SetItemRect(rect);
            if (isClosed)
            {
                swCurveShape.IsClosed = true;
                // Uses the same C4_Brush resource as the closing hint in the move preview.
                swCurveShape.StrFillColor = ColorHelper.ConvertToStrByBrush(System.Windows.Application.Current.Resources["C4_Brush"] as System.Windows.Media.Brush);
            }
            else
            {
                swCurveShape.StrFillColor = null;
            }
            this.CreateItem(designerItem);
        }

        protected virtual void DrawCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (isBeginDraw == true)
            {
                Point newPoint = e.GetPosition(drawCanvas);
                // A left drag after at least one release shapes handles on the last point.
                // Otherwise the last point simply follows the cursor.
                if (e.LeftButton == MouseButtonState.Pressed && hasBeenUp == true)
                {
                    // On the first drag event for this point, both handles start at the cursor and
                    // their visuals are created.
                    if (lastPoint.AfterPoint == null)
                    {
                        lastPoint.AfterPoint = new SWCurvePoint() { Type = SWCurvePointType.arc, DblX = newPoint.X, DblY = newPoint.Y };
                        lastPoint.FrontPoint = new SWCurvePoint() { Type = SWCurvePointType.arc, DblX = newPoint.X, DblY = newPoint.Y };
                        this.InitControlLine(lastPoint.FrontPoint.ToPoint(), lastPoint.ToPoint(), lastPoint.AfterPoint.ToPoint());
                    }
                    else
                    {
                        // The front handle is the after handle reflected through the anchor, using
                        // the AfterPoint value from before this event. For example, anchor (100,
                        // 100) and after (120, 90) give front (80, 110). The after handle then
                        // moves to the cursor.
                        lastPoint.FrontPoint.DblX = lastPoint.DblX - (lastPoint.AfterPoint.DblX - lastPoint.DblX);
                        lastPoint.FrontPoint.DblY = lastPoint.DblY - (lastPoint.AfterPoint.DblY - lastPoint.DblY);
                        lastPoint.AfterPoint.DblX = newPoint.X;
                        lastPoint.AfterPoint.DblY = newPoint.Y;

                        this.UpdateControlLine(lastPoint.FrontPoint.ToPoint(), lastPoint.ToPoint(), lastPoint.AfterPoint.ToPoint());
                        this.UpdateControlPoint(this.frontEllipse, lastPoint.FrontPoint.ToPoint());
                        this.UpdateControlPoint(this.afterEllipse, lastPoint.AfterPoint.ToPoint());
                    }
                }
                else
                {
                    //从起点出发且拖拽点数大于3个点时，为了闭合，需要自动吸过去
                    if (lstPoint.Count > 3)
                    {
                        // The cursor snaps only when at least two placed points follow the start.
                        // Within 10 px on both axes, for example a start at (100, 100) and a
                        // cursor at (106, 95), the cursor is moved exactly onto the start. That
                        // makes the exact equality tests on release and on finishing succeed, and
                        // the preview gets a fill as a closing hint.
                        if (Math.Abs(newPoint.X - lstPoint[0].DblX) < 10 && Math.Abs(newPoint.Y - lstPoint[0].DblY) < 10)
                        {
                            newPoint.X = lstPoint[0].DblX;
                            newPoint.Y = lstPoint[0].DblY;
                            this.bezierPath.Fill = System.Windows.Application.Current.Resources["C4_Brush"] as System.Windows.Media.Brush;
                        }
                        else
                        {
                            this.bezierPath.Fill = null;
                        }
                    }

                    lastPoint.Type = SWCurvePointType.move;
                    lastPoint.DblX = newPoint.X;
                    lastPoint.DblY = newPoint.Y;
                    this.UpdateControlPoint(this.middleEllipse, newPoint);
                }
                // The preview is rebuilt from the whole list on every move and is drawn open;
                // closing is shown only by the fill.
                bezierPath.Data = SWCurveShape.ToGeometry(this.lstPoint, false);
            }
            else
            {
                // Before drawing has begun, a pressed move starts the shape at the cursor.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Point point = e.GetPosition(this.drawCanvas);
                    this.InitStartPoint(point);
                }
            }
        }
        /// <summary>
        /// Finishes on a double-click, closes the shape on the snapped start point, or fixes the
        /// trailing point and appends a new one.
        /// </summary>
        protected virtual void DrawCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A second release counts as a double-click when it comes within 500 ms and lands
            // within 10 px on both axes of the second-to-last entry, which is the point placed by
            // the first click.
            var now = DateTime.Now;
            Point point = e.GetPosition(this);

            //双击，第二次的鼠标点击没有被标记为hasBeenUp=false，故会在双击第二下自动画上点，造成3个点
            if (now - lastTime < TimeSpan.FromMilliseconds(500) && lstPoint.Count > 1 && Math.Abs(point.X - this.lstPoint[this.lstPoint.Count - 2].DblX) < 10 && Math.Abs(point.Y - this.lstPoint[this.lstPoint.Count - 2].DblY) < 10)
            {
                // With only the start and the trailing point there is nothing to keep, so drawing
                // is cancelled instead of creating an item.
                if (lstPoint.Count == 2)
                {
                    this.Exit();
                }
                else
                {
                    this.CreateItem();
                }
                return;
            }
            else
            {
                // Only releases that are not part of a double-click restart the timer.
                lastTime = DateTime.Now;
            }

            Point newPoint = e.GetPosition(drawCanvas);
            if (isBeginDraw == true)
            {
                //闭合
                if (lstPoint.Count > 3 && lstPoint[0].DblX == lastPoint.DblX && lstPoint[0].DblY == lastPoint.DblY)
                {
                    // The exact comparison works because the move handler copied index 0's
                    // coordinates into the last point when it snapped.
                    this.CreateItem(true);
                }
                else
                {
                    //自动画线
                    this.lstPoint.Add(new SWCurvePoint() { Type = SWCurvePointType.move, DblX = newPoint.X, DblY = newPoint.Y });
                    // The new trailing point gets its own marker, and the previous middleEllipse
                    // stays where its point was fixed.
                    this.middleEllipse = this.InitControlPoint(newPoint);
                }
            }
            else
            {
                // A release before any pressed move starts the shape here instead.
                this.InitStartPoint(newPoint);
            }
            this.hasBeenUp = true;
        }

        /// <summary>
        /// Cancels when nothing is being drawn or only the start and trailing point exist;
        /// otherwise it builds an item from the points so far.
        /// </summary>
        protected virtual void DrawCanvas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!isBeginDraw || lstPoint.Count == 2)
            {
                this.Exit();
            }
            else
            {
                this.CreateItem();
            }
        }

        /// <summary>
        /// Three entries mean one placed segment plus the trailing point, so a plain line item is
        /// made; longer lists become a curve shape.
        /// </summary>
        private void CreateItem()
        {
            if (lstPoint.Count == 3)
            {
                CreateLineItem();
            }
            else
            {
                bool isClosed = false;
                //闭合
                if (lstPoint.Count > 3 && lstPoint[0].DblX == lastPoint.DblX && lstPoint[0].DblY == lastPoint.DblY)
                {
                    // Closed only when the last point sits exactly on the start, which happens
                    // after a snap.
                    isClosed = true;
                }
                this.CreateItem(isClosed);
            }
        }
    }
}
