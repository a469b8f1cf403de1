/*
 * Lets the user edit the points of a curve shape through an overlay. The overlay holds a child
 * canvas bound two-way to the element's position, size and rotation, so the point handles sit on
 * the shape and turn with it. The constructor marks the item as editing and builds one handle per
 * curve point, plus handles for any front and after control points; control handles appear only
 * while their curve point is selected. ResetCurveShape refits the element's box to the geometry
 * after points move, and DragDropStarted and DragDropCompleted record the element before and after
 * a drag for undo. Release clears the handles and sets CurvePointCanvas to null, which
 * ResetCurveShape and RefreshControlLine need.
 */
using BribeRex.Common;
using BribeRex.Controls.Thumns;
using BribeRex.Controls.Thumns.CurveShapeThumb;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Entity.Elements.Shape;
using System.Linq;
using BribeRex.Designer.DesignerItems;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BribeRex.HistoryCenter;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Utilities;

namespace BribeRex.Controls.Panels
{
    /// <summary>
    /// 带编辑区域的画布
    /// </summary>
    public class EditCurveShapeCanvas : Canvas
    {
        /// <summary>
        /// Shape under edit; its curve model's LstPoint supplies the handles and is serialised into
        /// undo records.
        /// </summary>
        private CurveShapeItem curvedShapeItem;
        private SWCurveShape swCurveShape;
        /// <summary>
        /// Child canvas that holds all handles and control lines and is kept over the shape by
        /// bindings; it is null after Release.
        /// </summary>
        internal Canvas CurvePointCanvas;

        public EditCurveShapeCanvas(CurveShapeItem curvedShapeItem)
        {
            this.Background = Brushes.Transparent;
            this.curvedShapeItem = curvedShapeItem;
            // Editing is switched on before the handles are built, and Release switches it off
            // again.
            this.curvedShapeItem.IsEditing = true;
            this.swCurveShape = curvedShapeItem.SwCurveShape;
            this.InitCurvePointCanvas();
            this.InitCurvePointThumb();
            this.InitEvent();
        }
        #region "Init"
        private void InitEvent()
        {
            this.MouseUp += EditCurveShapeCanvas_MouseUp;
        }

        /// <summary>
        /// A mouse release on the overlay re-applies the current operation type, selects the shape,
        /// opens its option panel, and records the edit state going from on to off as an undo step.
        /// </summary>
        private void EditCurveShapeCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ServiceRegistry.DesignerMode.SetOperationType(ServiceRegistry.DesignerMode.OperationType);
            ServiceRegistry.SelectionService.SelectItem(curvedShapeItem);
            ServiceRegistry.DocumentVM.ToolBarVM.AutoOpenOptionPanel?.Invoke();
            ServiceRegistry.HistoryHelper.AddHistory(
                new OpenEditCanvasOperaterParam()
                {
                    ID = curvedShapeItem.ID,
                    Type = curvedShapeItem.SwElement.SwElementType,
                    OldEditState = true,
                    NewEditState = false
                });
        }

        public void Release()
        {
            // Unhooks the release handler so the overlay stops recording history, then drops every
            // handle.
            curvedShapeItem.IsEditing = false;
            this.MouseUp -= EditCurveShapeCanvas_MouseUp;
            this.Children.Clear();
            this.CurvePointCanvas.Children.Clear();
            this.CurvePointCanvas = null;
        }

        /// <summary>
        /// 初始化操作画布
        /// </summary>
        private void InitCurvePointCanvas()
        {
            this.CurvePointCanvas = new Canvas();

            // RenderTransformOrigin puts the pivot at the canvas centre, so the bound DblRotate
            // angle turns the handles about the shape's centre.
            this.CurvePointCanvas.RenderTransformOrigin = new Point(0.5d, 0.5d);
            var rotateTransform = new RotateTransform(0, 0.5, 0.5);
            this.CurvePointCanvas.RenderTransform = rotateTransform;
            // With the element as DataContext, the two-way bindings below keep the canvas's Left,
            // Top, Width and Height in step with DblX, DblY, DblWidth and DblHeight.
            this.CurvePointCanvas.DataContext = curvedShapeItem.SwElement;
            this.CurvePointCanvas.SetBinding(WidthProperty, new Binding()
            {
                Path = new PropertyPath("DblWidth"),
                Mode = BindingMode.TwoWay
            });

            this.CurvePointCanvas.SetBinding(HeightProperty, new Binding()
            {
                Path = new PropertyPath("DblHeight"),
                Mode = BindingMode.TwoWay
            });

            this.CurvePointCanvas.SetBinding(Canvas.LeftProperty, new Binding()
            {
                Path = new PropertyPath("DblX"),
                Mode = BindingMode.TwoWay
            });

            this.CurvePointCanvas.SetBinding(Canvas.TopProperty, new Binding()
            {
                Path = new PropertyPath("DblY"),
                Mode = BindingMode.TwoWay
            });
            var binding = new Binding() { Path = new PropertyPath("DblRotate"), Mode = BindingMode.TwoWay };
            BindingOperations.SetBinding(rotateTransform, RotateTransform.AngleProperty, binding);
            this.Children.Add(this.CurvePointCanvas);
        }



        private void InitCurvePointThumb()
        {
            // Each curve point gets a handle, added before its control handles so those draw above
            // it.
            for (var i = 0; i < swCurveShape.LstPoint.Count; i++)
            {
                var curvePoint = swCurveShape.LstPoint[i];
                ShapeCurvePointThumb curvePointThumb = new ShapeCurvePointThumb();
                this.CurvePointCanvas.Children.Add(curvePointThumb);
                ShapeControlPointThumb frontControlPointThumb = null;
                if (curvePoint.FrontPoint != null)
                {
                    frontControlPointThumb = CreateControlPoint(curvePointThumb, curvePoint.FrontPoint, curvePoint);
                }
                ShapeControlPointThumb afterControlPointThumb = null;
                if (curvePoint.AfterPoint != null)
                {
                    afterControlPointThumb = CreateControlPoint(curvePointThumb, curvePoint.AfterPoint, curvePoint);
                }
                // Front and after control handles are linked as each other's opposite; either may
                // be null when the point lacks that control point.
                frontControlPointThumb?.SetOppositePoint(afterControlPointThumb);
                afterControlPointThumb?.SetOppositePoint(frontControlPointThumb);
                curvePointThumb.SetData(this, curvedShapeItem, curvePoint, frontControlPointThumb, afterControlPointThumb);
                // Releasing a point handle selects it and deselects all others; through the
                // visibility bindings, only that point's control handles are then shown.
                curvePointThumb.PreviewMouseUp += (sender, e) =>
                {
                    var pointThumb = sender as ShapeCurvePointThumb;
                    this.CurvePointCanvas.Children.OfType<ShapeCurvePointThumb>().ToList().ForEach(item =>
                    {
                        item.IsSelected = item == pointThumb;
                    });
                };
            }
        }

        /// <summary>
        /// Builds one control-point handle. Its control line is added first so the handle draws
        /// above it. Its visibility follows IsSelected on the owning curve-point handle through
        /// BooleanToVisibilityConverter, so it collapses when that is false.
        /// </summary>
        private ShapeControlPointThumb CreateControlPoint(ShapeCurvePointThumb curvePointThumb, SWCurvePoint controlPoint, SWCurvePoint curvePoint)
        {
            ShapeControlPointThumb controlPointThumb = new ShapeControlPointThumb();
            controlPointThumb.SetData(this, curvedShapeItem, controlPoint, curvePoint);
            this.CurvePointCanvas.Children.Add(controlPointThumb.ControlLine);
            this.CurvePointCanvas.Children.Add(controlPointThumb);
            Binding visibilityBinding = new Binding
            {
                Source = curvePointThumb,
                Converter = new BooleanToVisibilityConverter(),
                Path = new PropertyPath("IsSelected"),
                Mode = BindingMode.OneWay
            };
            controlPointThumb.SetBinding(UIElement.VisibilityProperty, visibilityBinding);
            return controlPointThumb;
        }

        #endregion

        /// <summary>
        /// Refits the element to its geometry after points change. The centre of the bounds is
        /// converted from handle-canvas coordinates to designer-canvas coordinates, which includes
        /// the rotation, and the box is placed around that centre. The points are then shifted so
        /// the bounds start at the origin. Example: bounds with left -10, top 5 and size 120 by 80
        /// give a local centre of (50,45), a width of 120 and a height of 80, and every point moves
        /// by (10,-5).
        /// </summary>
        internal void ResetCurveShape()
        {
            var rect = curvedShapeItem.CurveShape.RenderGeometry.Bounds;
            var centerX = rect.Width / 2 + rect.Left;
            var centerY = rect.Height / 2 + rect.Top;
            var newCenter = CurvePointCanvas.TranslatePoint(new Point(centerX, centerY), ServiceRegistry.DesignerCanvas);
            curvedShapeItem.SwElement.DblX = newCenter.X - rect.Width / 2;
            curvedShapeItem.SwElement.DblY = newCenter.Y - rect.Height / 2;
            curvedShapeItem.SwElement.DblWidth = rect.Width;
            curvedShapeItem.SwElement.DblHeight = rect.Height;
            curvedShapeItem.SwCurveShape.TransformPoint(-rect.Left, -rect.Top);
            curvedShapeItem.ReDraw();
            // Control lines are redrawn after the points have shifted.
            RefreshControlLine();
        }

        public void RefreshControlLine()
        {
            this.CurvePointCanvas.Children.OfType<ShapeControlPointThumb>().ToList().ForEach(p =>
            {
                p.DrawControlLine();
            });
        }

        /// <summary>
        /// Called when a handle drag begins; it captures the position, size, rotation and points
        /// (as JSON) as the old state.
        /// </summary>
        internal OperaterParamBase DragDropStarted()
        {
            return new CurvePointChangeOperaterParam()
            {
                ID = this.curvedShapeItem.SwElement.ID,
                Type = this.curvedShapeItem.SwElement.SwElementType,
                OldItemX = this.curvedShapeItem.SwElement.DblX,
                OldItemY = this.curvedShapeItem.SwElement.DblY,
                OldItemWidth = this.curvedShapeItem.SwElement.DblWidth,
                OldItemHeight = this.curvedShapeItem.SwElement.DblHeight,
                OldItemRotate = this.curvedShapeItem.SwElement.DblRotate,
                OldPointsJson = JsonHelper.ToJson(this.curvedShapeItem.SwCurveShape.LstPoint)
            };
        }

        /// <summary>
        /// Fills the new state into the object returned by DragDropStarted; a parameter of any
        /// other type makes the cast yield null and the first assignment throws.
        /// </summary>
        internal void DragDropCompleted(OperaterParamBase operaterParam)
        {
            (operaterParam as CurvePointChangeOperaterParam).NewItemX = this.curvedShapeItem.SwElement.DblX;
            (operaterParam as CurvePointChangeOperaterParam).NewItemY = this.curvedShapeItem.SwElement.DblY;
            (operaterParam as CurvePointChangeOperaterParam).NewItemWidth = this.curvedShapeItem.SwElement.DblWidth;
            (operaterParam as CurvePointChangeOperaterParam).NewItemHeight = this.curvedShapeItem.SwElement.DblHeight;
            (operaterParam as CurvePointChangeOperaterParam).NewItemRotate = this.curvedShapeItem.SwElement.DblRotate;
            (operaterParam as CurvePointChangeOperaterParam).NewPointsJson = JsonHelper.ToJson(this.curvedShapeItem.SwCurveShape.LstPoint);
        }
    }
}
