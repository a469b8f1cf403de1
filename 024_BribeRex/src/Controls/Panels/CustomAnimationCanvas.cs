/*
 * Lets the user draw a motion path for a designer item as a Bézier-style curve that starts at the
 * item's center, then returns that path as a CustomAnimation. The points live in lstPoint. Moving
 * the mouse with no button held drags the trailing point. Moving with the left button held pulls
 * mirrored control handles out of the current point, and each left release appends a new trailing
 * point. A right release drops the trailing point, turns every point into an offset from the
 * start, resets the designer mode and reports the result through DrawComplete.
 */
using BribeRex.Common;
using TalmeRen.Animation.Entity.Effects.Actions;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Enumerates;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using BribeRex.Controls.Panels;

namespace BribeRex.Controls.Panels
{
    /// <summary>
    /// 自定义动画画布
    /// </summary>
    public class CustomAnimationCanvas : DrawCurveShapeCanvas
    {

        /// <summary>
        /// Called once the path is finished, with the item and an animation whose points are
        /// offsets from the item's center.
        /// </summary>
        public Action<DesignerItem, CustomAnimation> DrawComplete;
        private DesignerItem designerItem;


        /// <summary>
        /// Clears any animation selection on the item before drawing starts.
        /// </summary>
        public CustomAnimationCanvas(DesignerItem designerItem)
        {
            this.designerItem = designerItem;
            this.designerItem.AnimationView.UnSelectAllAnimation();
            InitData();
        }

        private void InitData()
        {
            // The path origin is the item's center; for example, X 100 with width 40 gives a
            // center X of 120.
            startPoint = new Point()
            {
                X = designerItem.SwElement.DblX + designerItem.SwElement.DblWidth / 2,
                Y = designerItem.SwElement.DblY + designerItem.SwElement.DblHeight / 2
            };
            lstPoint = new List<SWCurvePoint>();
            // Both seed points sit at the center, so the path starts with zero length.
            lstPoint.Add(new SWCurvePoint() { Type = SWCurvePointType.Middle, DblX = startPoint.X, DblY = startPoint.Y });
            lstPoint.Add(new SWCurvePoint() { Type = SWCurvePointType.Corner, DblX = startPoint.X, DblY = startPoint.Y });
            InitControlPoint(startPoint);
            // Only the second handle is kept as middleEllipse, which the no-button branch of mouse
            // move repositions.
            middleEllipse = InitControlPoint(startPoint);
        }


        protected override void DrawCanvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point p = e.GetPosition(drawCanvas);
            // Capturing the mouse keeps move events arriving even when the cursor leaves
            // drawCanvas.
            drawCanvas.CaptureMouse();
            if (e.LeftButton == MouseButtonState.Pressed)//如果是左键被按住
            {
                //上一个点的后控制点为null
                if (lastPoint.AfterPoint == null)
                {
                    // On the first drag step both handles start at the cursor, so the point stays
                    // a sharp corner until the next move.
                    lastPoint.AfterPoint = new SWCurvePoint()
                    {
                        Type = SWCurvePointType.Bezier,
                        DblX = p.X,
                        DblY = p.Y
                    };

                    lastPoint.FrontPoint = new SWCurvePoint()
                    {
                        Type = SWCurvePointType.Bezier,
                        DblX = p.X,
                        DblY = p.Y
                    };

                    InitControlLine(lastPoint.FrontPoint.ToPoint(), lastPoint.ToPoint(), lastPoint.AfterPoint.ToPoint());
                }
                else
                {
                    // The front handle mirrors the after handle across the point, using the after
                    // position from before this move; for example, point (100,100) with after
                    // (120,110) gives front (80,90).
                    lastPoint.FrontPoint.DblX = lastPoint.DblX - (lastPoint.AfterPoint.DblX - lastPoint.DblX);
                    lastPoint.FrontPoint.DblY = lastPoint.DblY - (lastPoint.AfterPoint.DblY - lastPoint.DblY);
                    lastPoint.AfterPoint.DblX = p.X;
                    lastPoint.AfterPoint.DblY = p.Y;
                    UpdateControlLine(lastPoint.FrontPoint.ToPoint(), lastPoint.ToPoint(), lastPoint.AfterPoint.ToPoint());
                    UpdateControlPoint(frontEllipse, lastPoint.FrontPoint.ToPoint());
                    UpdateControlPoint(afterEllipse, lastPoint.AfterPoint.ToPoint());
                }
            }
            else
            {
                // With no button held, the point follows the cursor as a plain corner.
                lastPoint.Type = SWCurvePointType.Corner;
                lastPoint.DblX = p.X;
                lastPoint.DblY = p.Y;
                UpdateControlPoint(middleEllipse, p);
            }
            // The geometry is rebuilt from all points on every move, as an open path.
            bezierPath.Data = SWCurveShape.ToGeometry(lstPoint, false);
        }

        protected override void DrawCanvas_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(drawCanvas);
            // Each left release appends a new corner at the release position, and that corner
            // becomes the one moved next.
            lstPoint.Add(new SWCurvePoint()
            {
                Type = SWCurvePointType.Corner,
                DblX = p.X,
                DblY = p.Y
            });
            middleEllipse = InitControlPoint(p);
        }

        protected override void DrawCanvas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The last point is the one tracking the cursor; it is removed unless only the two
            // seed points remain.
            if (lstPoint.Count > 2)
            {
                lstPoint.RemoveAt(lstPoint.Count - 1);
            }
            // Clearing the after handle and hiding the end point leaves no outgoing segment.
            lastPoint.AfterPoint = null;
            lastPoint.Type = SWCurvePointType.Hide;
            CustomAnimation customAnimation = new CustomAnimation();
            // Points are shifted in place so they are relative to startPoint; for example, start
            // (200,150) and point (260,170) give (60,20), and the handles shift the same way.
            foreach (SWCurvePoint point in lstPoint)
            {
                point.DblX = point.DblX - startPoint.X;
                point.DblY = point.DblY - startPoint.Y;
                if (point.FrontPoint != null)
                {
                    point.FrontPoint.DblX = point.FrontPoint.DblX - startPoint.X;
                    point.FrontPoint.DblY = point.FrontPoint.DblY - startPoint.Y;

                }
                if (point.AfterPoint != null)
                {
                    point.AfterPoint.DblX = point.AfterPoint.DblX - startPoint.X;
                    point.AfterPoint.DblY = point.AfterPoint.DblY - startPoint.Y;
                }
                customAnimation.LstPoint.Add(point);
            }

            // Drawing ends here: the designer returns to the default operation, the item is
            // reselected and the listener receives the finished path.
            ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.Default);
            ServiceRegistry.SelectionService.SelectItem(designerItem);
            DrawComplete.Invoke(designerItem, customAnimation);
            designerItem = null;
            e.Handled = true;
        }
    }
}
