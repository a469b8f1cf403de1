/*
 * Edits an existing polygon by placing a draggable thumb on each of its vertices. The thumbs sit
 * in PointCanvas, a child canvas bound two-way to the element's position, size and rotation, so
 * vertex coordinates are local to the shape and the thumbs move and rotate with it. When a drag
 * starts, the shape is snapshotted. Each drag step moves the vertex and re-runs angle handling.
 * When the drag ends, the element's box is refitted to the new outline and an undo entry is
 * recorded if the points changed. A left or right mouse press on the canvas ends editing and
 * records the change of edit state.
 */
using BribeRex.Controls.Thumns;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Interface;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using BribeRex.Common;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.Utilities;

namespace BribeRex.Controls.Panels
{
    public class EditPolygonCanvas : DrawPolygonCanvas
    {
        /// <summary>
        /// Holds the vertex thumbs; its box mirrors the polygon element, so a thumb's Left and Top
        /// equal the point's local DblX and DblY.
        /// </summary>
        internal Canvas PointCanvas;

        /// <summary>
        /// The point canvas and its bindings must exist before thumbs are added, because AddThumb
        /// puts them into PointCanvas.
        /// </summary>
        public EditPolygonCanvas(PolygonItem polygonItem)
        {
            this.polygonItem = polygonItem;
            InitPointCanvas();
            InitPointThumb();
        }

        public void InitPointCanvas()
        {
            PointCanvas = new Canvas();
            // The 0.5,0.5 origin makes the bound rotation turn the canvas about its middle.
            PointCanvas.RenderTransformOrigin = new Point(0.5, 0.5);
            var rotateTransform = new RotateTransform(0, 0.5, 0.5);
            PointCanvas.RenderTransform = rotateTransform;
            PointCanvas.DataContext = polygonItem.SwElement;
            Binding bindingWidth = new Binding();
            bindingWidth.Path = new PropertyPath("DblWidth");
            bindingWidth.Mode = BindingMode.TwoWay;
            PointCanvas.SetBinding(WidthProperty, bindingWidth);//绑定宽度
            Binding bindingHeight = new Binding();
            bindingHeight.Path = new PropertyPath("DblHeight");
            bindingHeight.Mode = BindingMode.TwoWay;
            PointCanvas.SetBinding(HeightProperty, bindingHeight);//绑定高度
            Binding bindingX = new Binding();
            bindingX.Path = new PropertyPath("DblX");
            bindingX.Mode = BindingMode.TwoWay;
            PointCanvas.SetBinding(Canvas.LeftProperty, bindingX);//绑定X
            Binding bindingY = new Binding();
            bindingY.Path = new PropertyPath("DblY");
            bindingY.Mode = BindingMode.TwoWay;
            PointCanvas.SetBinding(Canvas.TopProperty, bindingY);//绑定Y    
            Binding bindingRotate = new Binding();
            bindingRotate.Path = new PropertyPath("DblRotate");
            bindingRotate.Mode = BindingMode.TwoWay;
            // The rotation is bound on the transform rather than on the canvas, so changing
            // DblRotate turns all thumbs at once.
            BindingOperations.SetBinding(rotateTransform, RotateTransform.AngleProperty, bindingRotate);
            this.Children.Add(PointCanvas);
        }

        /// <summary>
        /// 初始化拖动点
        /// </summary>
        public void InitPointThumb()
        {
            // Creates one thumb per point in LstPoint, in list order.
            SWGeometry swGeometry = polygonItem.SwElement as SWGeometry;
            foreach (SWPoint point in swGeometry.LstPoint)
            {
                AddThumb(point);
            }
        }

        protected override PointThumb AddThumb(SWPoint point)
        {
            // Binding Left and Top to the point two-way means a change to the point moves the
            // thumb, and moving the thumb changes the point.
            PointThumb thumb = new PointThumb(point, false);
            thumb.DataContext = point;
            Binding bindingX = new Binding();
            bindingX.Path = new PropertyPath("DblX");
            bindingX.Mode = BindingMode.TwoWay;
            thumb.SetBinding(Canvas.LeftProperty, bindingX);//绑定X
            Binding bindingY = new Binding();
            bindingY.Path = new PropertyPath("DblY");
            bindingY.Mode = BindingMode.TwoWay;
            thumb.SetBinding(Canvas.TopProperty, bindingY);//绑定Y
            thumb.DragStarted += Thumb_DragStarted;
            thumb.DragDelta += Thumb_DragDelta;
            thumb.DragCompleted += Thumb_DragCompleted;
            PointCanvas.Children.Add(thumb);
            return thumb;

        }

        protected override void Exit()
        {
            base.Exit();
        }

        //释放资源
        public override void Release()
        {
            // Afterwards PointCanvas is null and this canvas holds no children; any exception is
            // shown to the user.
            try
            {
                this.Children.Clear();
                PointCanvas.Children.Clear();
                PointCanvas = null;
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        #region 编辑 

        private void EditingComplete()
        {
            // Popups close first; then the canvas exits and a history entry records the polygon
            // going from editing to not editing.
            ServiceRegistry.WinBase.CloseAllPopup();
            try
            {
                Exit();
                ServiceRegistry.HistoryHelper.AddHistory(new OpenEditCanvasOperaterParam()
                {
                    ID = polygonItem.ID,
                    Type = polygonItem.SwElement.SwElementType,
                    OldEditState = true,
                    NewEditState = false
                });
            }
            catch (Exception ex)
            {
                // Any failure during exit or history recording is shown to the user rather than
                // thrown.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        #endregion



        #region 拖动点
        protected void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                // The snapshot is taken before any movement; the points are stored as JSON so
                // DragCompleted can tell whether anything changed, and the entry keeps the prior
                // state.
                historyParam = new PolygonPointChangeOperaterParam()
                {
                    ID = polygonItem.SwElement.ID,
                    Type = polygonItem.SwElement.SwElementType,
                    OldItemX = polygonItem.SwElement.DblX,
                    OldItemY = polygonItem.SwElement.DblY,
                    OldItemWidth = polygonItem.SwElement.DblWidth,
                    OldItemHeight = polygonItem.SwElement.DblHeight,
                    OldItemRotate = polygonItem.SwElement.DblRotate,
                    OldPointsJson = JsonHelper.ToJson((polygonItem.SwElement as SWGeometry).LstPoint)
                };
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        protected void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                PointThumb thumb = sender as PointThumb;
                // The drag change is added straight to the vertex, and the binding then moves the
                // thumb.
                thumb.SwPoint.DblX = thumb.SwPoint.DblX + e.HorizontalChange;
                thumb.SwPoint.DblY = thumb.SwPoint.DblY + e.VerticalChange;
                SWGeometry geometry = polygonItem.SwElement as SWGeometry;
                // Every point's angle state is reset first, then only the dragged point is
                // corrected, and only after that is EndDrawing called on the item.
                foreach (SWPoint point in geometry.LstPoint)
                {
                    ResetAngular(point);
                }
                (geometry as SWPolygon).CorrectAngle(thumb.SwPoint);
                (polygonItem as IGeomtry).EndDrawing();
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        protected void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                // Nothing is recorded if there is no snapshot or the point JSON is unchanged, for
                // example after a click on a thumb that does not move it.
                if (historyParam != null)
                {
                    if (JsonHelper.ToJson((polygonItem.SwElement as SWGeometry).LstPoint) != historyParam.OldPointsJson)
                    {
                        //调整图形大小
                        Rect rec = polygonItem.PolygonVisual.RenderGeometry.Bounds;
                        // The outline bounds are in the item's local space and need not start at
                        // zero; for example, Left -10, Top 5, Width 120 and Height 80 give a local
                        // center of (50,45).
                        double recCenterX = rec.Width / 2 + rec.Left;
                        double recCenterY = rec.Height / 2 + rec.Top;
                        // TranslatePoint maps through the item's transforms, which places the
                        // local center in designer canvas coordinates.
                        Point normalCenterPoint = polygonItem.TranslatePoint(new Point(recCenterX,
                            recCenterY), ServiceRegistry.DesignerCanvas);

                        // The new box is centered on that point and takes the outline's size; for
                        // the example, with an unrotated item at 0,0, this gives X -10 and Y 5.
                        polygonItem.SwElement.DblX = normalCenterPoint.X - rec.Width / 2;
                        polygonItem.SwElement.DblY = normalCenterPoint.Y - rec.Height / 2;
                        polygonItem.SwElement.DblWidth = rec.Width;
                        polygonItem.SwElement.DblHeight = rec.Height;
                        (polygonItem.SwElement as SWGeometry).TransformPoint(-rec.Left, -rec.Top, 0);
                        historyParam.NewItemX = polygonItem.SwElement.DblX;
                        historyParam.NewItemY = polygonItem.SwElement.DblY;
                        historyParam.NewItemWidth = polygonItem.SwElement.DblWidth;
                        historyParam.NewItemHeight = polygonItem.SwElement.DblHeight;
                        historyParam.NewItemRotate = polygonItem.SwElement.DblRotate;
                        historyParam.NewPointsJson = JsonHelper.ToJson((polygonItem.SwElement as SWGeometry).LstPoint);
                        // The entry is added only after its new values are filled in; historyParam
                        // is then cleared so the same entry is not recorded again.
                        ServiceRegistry.HistoryHelper.AddHistory(historyParam);
                        historyParam = null;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        #endregion

        /// <summary>
        /// Any left or right press that reaches the canvas ends editing.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            EditingComplete();
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            EditingComplete();

        }

        /// <summary>
        /// The mouse move and touch overrides are empty, so these inputs do nothing while editing.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
        }

        protected override void OnTouchDown(TouchEventArgs e)
        {
        }

        protected override void OnTouchMove(TouchEventArgs e)
        {
        }

        protected override void OnTouchUp(TouchEventArgs e)
        {
        }

    }
}
