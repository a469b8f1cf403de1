/*
 * Lets the user build a polygon point by point with the mouse or touch. The first click creates a
 * working PolygonItem the size of the page, and each accepted point adds a PointThumb marker.
 * Moving the pointer drags a temporary thumb and shows the angle and length in a tip adorner.
 * Clicking near the first point once three points exist, or right-clicking, turns the working
 * polygon into a page item sized to its points. That step also records a history entry and clears
 * the canvas. Release removes the tip adorner.
 */
using BribeRex.Common;
using BribeRex.Controls.Thumns;
using BribeRex.Designer;
using BribeRex.Designer.Adorners;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Interface;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace BribeRex.Controls.Panels
{
    public class DrawPolygonCanvas : Canvas
    {
        /// <summary>
        /// 多边形可以被闭合的最小距离，就是上一个点到这一点小于minArea的时候可以闭合图形
        /// </summary>
        protected readonly double minArea = 10;

        /// <summary>
        /// 历史记录
        /// </summary>
        protected PolygonPointChangeOperaterParam historyParam;

        /// <summary>
        /// 正在绘制的多边形
        /// </summary>
        protected PolygonItem polygonItem;

        /// <summary>
        /// 临时点
        /// </summary>
        protected PointThumb tempThumb;

        /// <summary>
        /// 提示延伸
        /// </summary>
        protected TipAdorner adorner;

        public DrawPolygonCanvas()
        {
            if (!StartupManager.Instance.IsTeaching)
            {
                Cursor = Cursors.Hand;
            }
            // A transparent rather than null background lets clicks on empty areas reach this
            // canvas.
            Background = Brushes.Transparent;
        }

        protected virtual PointThumb AddThumb(SWPoint point)
        {
            // The first PointThumb on the canvas becomes the start marker. The temporary thumb is
            // only created once a point exists, so it never takes this role.
            var isStartPoint = Children.OfType<PointThumb>().Count() == 0 ? true : false;
            PointThumb thumb = new PointThumb(point, isStartPoint);

            // Thumbs ignore hit testing, so clicks and touches over them still reach the canvas
            // handlers.
            thumb.IsHitTestVisible = false;

            SetLeft(thumb, point.DblX);
            SetTop(thumb, point.DblY);
            this.Children.Add(thumb);
            return thumb;
        }

        /// <summary>
        /// 绘制多边形
        /// </summary>
        /// <param name="point"></param>
        protected void DrawGeomtry(Point point)
        {
            //第一次进来点击会创建多边形
            if (polygonItem == null)
            {
                // While the polygon is being drawn it sits at the origin with the page's size, so
                // canvas coordinates can be stored as its points unchanged; CreateItem later
                // shrinks it to its bounds. The stroke colour is the toolbar's pen colour for the
                // page background, or the element's own colour when that returns null.
                polygonItem = DesignerItem.CreateDesignerItemByType(SWElementType.PolygonItem) as PolygonItem;
                polygonItem.SwElement.StrStrokeColor = (ServiceRegistry.DocumentVM.ToolBarVM.GetPenColorByPageBackground(ServiceRegistry.DesignerPage.SwPage, false) ?? ColorHelper.ConvertToColor(polygonItem.SwElement.StrStrokeColor)).ToString();
                polygonItem.SwElement.DblX = 0;
                polygonItem.SwElement.DblY = 0;
                polygonItem.SwElement.DblWidth = ServiceRegistry.DesignerPage.Width;
                polygonItem.SwElement.DblHeight = ServiceRegistry.DesignerPage.Height;
                polygonItem.IsHitTestVisible = false;
                Children.Add(polygonItem);
            }
            var geo = polygonItem.SwElement as SWGeometry;
            // Closing needs at least three points and a click within minArea (10) of the first
            // point on both axes, which tests a square rather than a circle. The closing click
            // adds no point. Example: with the first point at (100,100), a click at (106,95)
            // closes the polygon, while a click at (112,100) adds a fourth point.
            if (geo.LstPoint.Count > 2 && Math.Abs(geo.LstPoint[0].DblX - point.X) < minArea && Math.Abs(geo.LstPoint[0].DblY - point.Y) < minArea)
            {
                //创建对象
                CreateItem();
            }
            else
            {
                var p = new SWPoint
                {
                    DblX = point.X,
                    DblY = point.Y
                };
                AddThumb(p);
                (polygonItem as IGeomtry).AddPoint(p);
            }
        }

        /// <summary>
        /// 临时点
        /// </summary>
        /// <param name="point"></param>
        protected void UpdateTempThumb(Point point)
        {
            // The temporary thumb and the tip adorner are created together on the first move and
            // reused after that. The adorner is added to the adorner layer of the window's content
            // panel, not to this canvas.
            if (tempThumb == null)
            {
                var p = new SWPoint
                {
                    DblX = point.X,
                    DblY = point.Y
                };
                tempThumb = AddThumb(p);
                //获取绘制的范围
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(ServiceRegistry.WinBase.Content as Panel);
                //绘制一个tip框提示
                adorner = new TipAdorner(ServiceRegistry.WinBase.Content as Panel);
                layer.Add(adorner);
            }
            // The temporary thumb follows the pointer, and the polygon's Drawing receives the same
            // position before the tip text is refreshed.
            Canvas.SetLeft(tempThumb, point.X);
            Canvas.SetTop(tempThumb, point.Y);
            (polygonItem as IGeomtry).Drawing(point);
            UpdateTips(point);
        }

        /// <summary>
        /// 创建图形
        /// </summary>
        protected void CreateItem()
        {
            // Only a working polygon with more than two points becomes an item. With fewer points
            // the drawing is dropped, and in every case Exit clears the canvas.
            if (polygonItem == null) { return; }
            var geo = polygonItem.SwElement as SWGeometry;
            if (geo.LstPoint.Count > 2)
            {
                (polygonItem as IGeomtry).EndDrawing();
                // The points are shifted so the top-left of their bounds becomes their origin, and
                // the item takes that position and size instead. Example: bounds at (50,80) turn a
                // point at (60,90) into (10,10) and set DblX 50 and DblY 80.
                var rect = geo.GetBounds();
                //矫正点位置
                (polygonItem as IGeomtry).TransformPoint(-rect.X, -rect.Y, 0);
                polygonItem.SwElement.DblRotate = 0;
                polygonItem.SwElement.DblX = rect.X;
                polygonItem.SwElement.DblY = rect.Y;
                polygonItem.SwElement.DblWidth = rect.Width;
                polygonItem.SwElement.DblHeight = rect.Height;
                polygonItem.SwElement.StrFillColor = "Transparent";
                // The item is taken off this canvas before it is added to the designer page,
                // because a WPF element can have only one parent. Hit testing is turned back on
                // for it there.
                Children.Remove(polygonItem);
                polygonItem.IsHitTestVisible = true;
                ServiceRegistry.DesignerPage.AddDesignerItem(polygonItem);

                (polygonItem as IGeomtry).InitAngular();

                // A history entry with no old element and a Clone(true) copy as the new one
                // records the creation.
                ServiceRegistry.HistoryHelper.AddHistory(new CreateDeleteItemOperaterParam
                {
                    ID = polygonItem.ID,
                    PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                    Type = polygonItem.SwElement.SwElementType,
                    SWElementOld = null,
                    SWElementNew = polygonItem.SwElement.Clone(true)
                });
            }
            Exit();
        }

        /// <summary>
        /// 更新提示信息
        /// </summary>
        /// <param name="lastPoint">最后一个点</param>
        protected void UpdateTips(Point lastPoint)
        {
            // Needs at least one stored point. With two or more points, the angle comes from
            // MathHelper.GetAngle over the last point, the pointer and the second-to-last point,
            // rounded half away from zero, so 44.5 becomes 45. With one point the angle stays 0.
            // The length from the last point to the pointer is truncated, so 12.9 shows as 12.
            int length = 0, angular = 0;
            var geo = (polygonItem.SwElement as SWGeometry);
            var last = geo.LstPoint[geo.LstPoint.Count - 1];

            /*
             n个点存在n-1条线，角度由最后两个点计算得出
             */

            if (geo.LstPoint.Count >= 2)
            {
                
                var last2 = geo.LstPoint[geo.LstPoint.Count - 2];
                angular = (int)Math.Round(MathHelper.GetAngle(new Point(last.DblX, last.DblY), lastPoint, new Point(last2.DblX, last2.DblY)), MidpointRounding.AwayFromZero);
            }

            //线长度，点就是最后一个点
            
            length = (int)MathHelper.GetLineLength(new Point(last.DblX, last.DblY), lastPoint);
            adorner.Update(Mouse.GetPosition(ServiceRegistry.WinBase.Content as Panel), "角度：" + angular.ToString() + "  长度：" + length.ToString());

        }

        /// <summary>
        /// 重新设置角度，主要用来脱离绘图状态的时候矫正数据
        /// </summary>
        /// <param name="current"></param>
        protected void ResetAngular(SWPoint current)
        {
            // Moving a vertex changes the angle at that vertex and at both of its neighbours, so
            // all three are recalculated.
            var geo = (polygonItem.SwElement as SWGeometry);
            var next = geo.GetNextPoint(current);
            var pre = geo.GetPreviousPoint(current);
            geo.SetAngle(current);
            geo.SetAngle(next);
            geo.SetAngle(pre);
        }

        protected virtual void Exit()
        {
            // Clearing removes every thumb, and also the working polygon if it was not moved to
            // the page.
            Children.Clear();
            //设置模式为选择模式
            ServiceRegistry.DesignerMode.SetOperationType(ServiceRegistry.DesignerMode.OperationType);
        }

        public virtual void Release()
        {
            try
            {
                if (adorner != null)
                    AdornerLayer.GetAdornerLayer(ServiceRegistry.WinBase.Content as Panel).Remove(adorner);
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        #region 重写panel事件
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {

            //检查点击的是不是笔还是鼠标
            ServiceRegistry.WinBase.CloseAllPopup();
            try
            {
                // Mouse events promoted from stylus or touch carry a StylusDevice and are skipped.
                // Touch input is then handled only by the touch overrides, so points are not added
                // twice.
                if (e.StylusDevice == null)
                {
                    var point = e.GetPosition(this);
                    DrawGeomtry(point);
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }

        }

        protected override void OnMouseMove(MouseEventArgs e)
        {

            try
            {
                // Moves are ignored until the first point has created the polygon.
                if (e.StylusDevice == null && polygonItem != null)
                {
                    var point = e.GetPosition(this);
                    UpdateTempThumb(point);
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        //右击，生成元素
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {

            try
            {
                // Right-click finishes the polygon, or discards it when it has fewer than three
                // points.
                CreateItem();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        protected override void OnTouchDown(TouchEventArgs e)
        {
            base.OnTouchDown(e);
            ServiceRegistry.WinBase.CloseAllPopup();
            try
            {
                // A touch down only starts the polygon; every later point is added when the finger
                // lifts.
                if (polygonItem == null)
                {
                    var point = e.TouchDevice.GetTouchPoint(this).Position;
                    DrawGeomtry(point);
                }
            }
            catch (Exception ex)
            {

                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }

        }

        protected override void OnTouchMove(TouchEventArgs e)
        {
            base.OnTouchMove(e);
            try
            {
                if (polygonItem != null)
                {
                    var point = e.TouchDevice.GetTouchPoint(this).Position;
                    UpdateTempThumb(point);
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        protected override void OnTouchUp(TouchEventArgs e)
        {
            base.OnTouchUp(e);
            try
            {
                if (this.Children.Count > 0 && polygonItem != null)
                {
                    var point = e.TouchDevice.GetTouchPoint(this).Position;
                    //精度提高，一个点的时候不添加
                    var geo = (polygonItem.SwElement as SWGeometry);
                    // With only the starting point, a lift within minArea of it is ignored so the
                    // tap that created it adds no duplicate. Example: a touch down at (100,100)
                    // and a lift at (103,102) leave one point.
                    if (geo.LstPoint.Count == 1)
                    {
                        if (Math.Abs(geo.LstPoint[0].DblX - point.X) < minArea && Math.Abs(geo.LstPoint[0].DblY - point.Y) < minArea)
                        {
                            return;
                        }
                    }
                    DrawGeomtry(point);
                }
            }
            catch (Exception ex)
            {

                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        #endregion
    }
}
