/*
 * Hosts a polygon element on the design canvas and keeps its drawing in step with the SWPolygon it
 * wraps. The constructor hands the element to PolygonVisual and binds the visual's fill, stroke,
 * thickness and dotted style to the element's properties. Vertex coordinates live in the polygon's
 * LstPoint and are changed in place by resizing and by page-ratio conversion, after which
 * PolygonVisual redraws. The drawing calls pass straight through to PolygonVisual. InitAngular
 * rebuilds one AngularShape per vertex on angularCanvas, and each shape's show-angle toggle is
 * written to the shared history helper.
 */
using BribeRex.Common;
using BribeRex.Controls.ExShapes;
using BribeRex.Designer.DesignerItems.Interface;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Enumerates;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// PolygonItem.xaml 的交互逻辑
    /// </summary>
    public partial class PolygonItem : DesignerItem, IGeomtry
    {
        public PolygonItem(TalmeRen.Entity.Elements.Geometry.SWPolygon swPolygon)
        {
            this.InitializeComponent();
            // SwElement must be set before SetBinding and SetPolygon run. The bindings in
            // SetBinding carry only a path, so they resolve against the item's DataContext rather
            // than a fixed source.
            this.SwElement = swPolygon;
            this.PolygonVisual.SetPolygon(swPolygon);
            this.SetBinding();
        }

        public override Size GetDefaultSize()
        {
            return new Size(200, 200);
        }

        /// <summary>
        /// Gives the polygon's axis-aligned bounds in canvas coordinates. It applies the element's
        /// rotation and position to a copy of the drawn geometry.
        /// </summary>
        public override Rect GetBounds(double offsetX = 0, double offsetY = 0)
        {
            // The geometry is cloned so that setting Transform below leaves the visual's own
            // geometry untouched.
            Geometry geometry = this.PolygonVisual.RenderGeometry.Clone();

            TransformGroup transformGroup = new TransformGroup();
            // Rotation comes first, about the centre of the element's box, and the result is then
            // moved to (DblX, DblY). For example, a 100×50 element is turned about (50, 25) before
            // it is offset.
            transformGroup.Children.Add(new RotateTransform(this.SwElement.DblRotate, this.SwElement.DblWidth / 2, this.SwElement.DblHeight / 2));
            transformGroup.Children.Add(new TranslateTransform(this.SwElement.DblX, this.SwElement.DblY));

            geometry.Transform = transformGroup;

            return geometry.Bounds;
        }
        /// <summary>
        /// Each binding is TwoWay, so a value pushed into the visual is also written back to the
        /// element.
        /// </summary>
        public override void SetBinding()
        {
            base.SetBinding();
            Binding fillBinding = new Binding();
            fillBinding.Path = new PropertyPath("StrFillColor");
            fillBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(this.PolygonVisual, Shape.FillProperty, fillBinding);

            Binding strokeBinding = new Binding();
            strokeBinding.Path = new PropertyPath("StrStrokeColor");
            strokeBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(this.PolygonVisual, Shape.StrokeProperty, strokeBinding);

            Binding strokeThicknessBinding = new Binding();
            strokeThicknessBinding.Path = new PropertyPath("IntStrokeThickness");
            strokeThicknessBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(this.PolygonVisual, Shape.StrokeThicknessProperty, strokeThicknessBinding);

            Binding dottedStyleBinding = new Binding();
            dottedStyleBinding.Path = new PropertyPath("SwDottedStyle");
            dottedStyleBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(this.PolygonVisual, GeometryPolygon.SwDottedStyleProperty, dottedStyleBinding);
        }

        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();

            // The angle markers are rebuilt after the base assignment, so they reflect the current
            // vertex list.
            this.InitAngular();
        }

        public override void OnSizeChange(double widthScale, double heightScale)
        {
            base.OnSizeChange(widthScale, heightScale);
            // Only widthScale is passed on. Both coordinates of every vertex are multiplied by it,
            // and heightScale is not applied to the points.
            this.ScalePolygonSize(widthScale);
        }

        public override void OnSizeChangeEnd()
        {
            base.OnSizeChangeEnd();
        }

        /// <summary>
        /// Each smaller/larger conversion scales the box and the vertices together. The two cases
        /// undo each other. Y = 100 becomes (100 + 180) × 0.75 = 210 going to smaller, and (210 −
        /// 135) × 4/3 = 100 going back. The Standard cases shift X by −240 and +240.
        /// </summary>
        public override void ConvertRatio(PageConvertRatioType type)
        {
            switch (type)
            {
                case PageConvertRatioType.LargerConvertToStandard:
                    SwElement.DblX = SwElement.DblX - 240;
                    break;
                case PageConvertRatioType.LargerConvertToSmaller:
                    SwElement.DblWidth = SwElement.DblWidth * 0.75;
                    SwElement.DblHeight = SwElement.DblHeight * 0.75;
                    SwElement.DblY = (SwElement.DblY + 180) * 0.75;
                    SwElement.DblX = SwElement.DblX * 0.75;
                    ScalePolygonSize(0.75);
                    break;
                case PageConvertRatioType.SmallerConvertToStandard:
                    SwElement.DblX = SwElement.DblX + 240;
                    break;
                case PageConvertRatioType.SmallerConvertToLarger:
                    SwElement.DblX = SwElement.DblX * 4 / 3;
                    SwElement.DblY = (SwElement.DblY - 135) * 4 / 3;
                    SwElement.DblWidth = SwElement.DblWidth * 4 / 3;
                    SwElement.DblHeight = SwElement.DblHeight * 4 / 3;
                    ScalePolygonSize(4.0 / 3);
                    break;
            }
        }

        /// <summary>
        /// Multiplies every vertex of LstPoint in place, so positions are measured relative to the
        /// element's origin. The visual is then redrawn once the whole list has been changed.
        /// </summary>
        internal void ScalePolygonSize(double dblScale)
        {
            foreach (SWPoint swPoint in (SwElement as TalmeRen.Entity.Elements.Geometry.SWPolygon).LstPoint)
            {
                swPoint.DblX = swPoint.DblX * dblScale;
                swPoint.DblY = swPoint.DblY * dblScale;
            }
            this.PolygonVisual.ReDraw(true);
        }

        #region 多边形的Shape 图形化调用方法
        /// <summary>
        /// The point is appended to the element's own list, so it becomes part of the saved
        /// polygon, not just the drawing.
        /// </summary>
        public void AddPoint(SWPoint point)
        {
            (SwElement as TalmeRen.Entity.Elements.Geometry.SWPolygon).LstPoint.Add(point);
            this.PolygonVisual.ReDraw(false);
        }

        public void Drawing(Point drawingPoint)
        {
            this.PolygonVisual.Drawing(drawingPoint);
        }

        public void EndDrawing()
        {
            this.PolygonVisual.EndDrawing();
            // UpdateLayout forces a layout pass, so the visual's size is current as soon as
            // drawing ends.
            this.PolygonVisual.UpdateLayout();
        }

        public void TransformPoint(double offsetX, double offsetY, double rotate)
        {
            this.PolygonVisual.TransformPoint(offsetX, offsetY, rotate);
        }

        /// <summary>
        /// Clears and recreates one AngularShape for every vertex. Each shape is given its vertex,
        /// the next vertex and the previous one, wrapping around at both ends. With four points, i
        /// = 0 gets (p0, p1, p3) and i = 3 gets (p3, p0, p2). SetAngle runs for each vertex as it
        /// is visited, and CorrectAngle runs once on the first vertex after the loop.
        /// </summary>
        public void InitAngular()
        {
            angularCanvas.Children.Clear();
            var polygon = (SwElement as TalmeRen.Entity.Elements.Geometry.SWPolygon);
            var swpoints = polygon.LstPoint;
            for (int i = 0; i < swpoints.Count; i++)
            {
                AngularShape angularShape = null;
                if (i == 0)
                {
                    angularShape = new AngularShape(swpoints[i], swpoints[i + 1], swpoints[swpoints.Count - 1]);
                }
                else if (i == swpoints.Count - 1)
                {
                    angularShape = new AngularShape(swpoints[i], swpoints[0], swpoints[i - 1]);
                }
                else
                {
                    angularShape = new AngularShape(swpoints[i], swpoints[i + 1], swpoints[i - 1]);
                }
                // The angle label takes the polygon's stroke colour at the time it is built.
                angularShape.SwAnglePoint.StrFontColor = this.SwElement.StrStrokeColor;
                polygon.SetAngle(swpoints[i]);
                angularCanvas.Children.Add(angularShape);
                angularShape.ShowAngleChangedEvent += AngularShape_ShowAngleChangedEvent;
            }
            polygon.CorrectAngle(polygon.LstPoint[0]);
        }

        /// <summary>
        /// Records a show-angle toggle as an undoable step. The old value is taken as the negation
        /// of the current flag, so the flag must already have been flipped when this event fires.
        /// Both the old and new point IDs name the same vertex.
        /// </summary>
        private void AngularShape_ShowAngleChangedEvent(object sender, bool isShow)
        {
            var shape = sender as AngularShape;
            ShowAngleOperaterParam param = new ShowAngleOperaterParam()
            {
                ID = SwElement.ID,
                Type = SwElement.SwElementType,
                OldPointID = shape.SwAnglePoint.ID,
                OldShowAngle = !shape.SwAnglePoint.IsShowAngle,
                NewPointID = shape.SwAnglePoint.ID,
                NewShowAngle = shape.SwAnglePoint.IsShowAngle
            };
            ServiceRegistry.HistoryHelper.AddHistory(param);
        }

        /// <summary>
        /// Looks up the marker by its vertex ID. Nothing happens when no marker on angularCanvas
        /// matches.
        /// </summary>
        public void SelectAngularShape(Guid pointID, bool isSelected)
        {
            var shape = angularCanvas.Children.OfType<AngularShape>().FirstOrDefault(s => s.SwAnglePoint.ID == pointID);
            if (shape != null)
            {
                shape.IsSelected = isSelected;
            }
        }
        #endregion
    }
}
