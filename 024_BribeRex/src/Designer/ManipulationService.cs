/*
 * Drives touch manipulation of one designer item on the canvas. ManipulationStarting records the
 * item and canvas, picks the allowed modes and makes sure the item has a MatrixTransform.
 * ManipulationDelta folds each delta's scale, its rotation and a translation anchored to a contact
 * into that matrix and into the item's stored size and rotation. ManipulationCompleted moves the
 * matrix offset into the stored position and returns history parameters. Delta and Completed do
 * nothing until Starting has set the item and matrix, and the reference contacts, accumulated
 * scale and angle, and contact count are shared across deltas. Groups pass every step down to
 * their child items on the canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using BribeRex.HistoryCenter;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.Designer
{
    public class ManipulationService
    {
        /// <summary>
        /// Set in ManipulationStarting and cleared in ManipulationCompleted's finally block; while
        /// it is null, Delta and Completed return at once.
        /// </summary>
        public DesignerItem manipulationItem { get; set; }

        /// <summary>
        /// Contact positions captured whenever the number of contacts changes; the first entry
        /// anchors the translation in ManipulationDelta.
        /// </summary>
        PointCollection referPointArray = new PointCollection();
        /// <summary>
        /// Contact count from the previous delta; when the current count differs, the reference
        /// state is captured again.
        /// </summary>
        int lastPointCount = 0;

        /// <summary>
        /// The item's matrix offset at the moment the reference contacts were captured.
        /// </summary>
        Point referPoint = new Point();
        /// <summary>
        /// Scale and angle (in degrees) accumulated since the last reference capture; they rotate
        /// and scale the offset from the first contact to the item origin.
        /// </summary>
        double dblScale = 1;
        double dblAngle = 0;

        DesignerCanvas manipulationCanvas;

        RotateTransform _g3DRotateTransform;
        double _g3dOrgOffsetX;
        double _g3dOrgOffsetY;

        /// <summary>
        /// Exceptions here and in the other handlers are caught and shown through
        /// ShowMessageBox.ShowError rather than propagated.
        /// </summary>
        public void ManipulationStarting(DesignerCanvas designerCanvas, DesignerItem designerItem, ManipulationStartingEventArgs e)
        {
            try
            {
                manipulationItem = designerItem;
                manipulationCanvas = designerCanvas;

                // Manipulation data is reported relative to the canvas rather than the moving
                // item, so the item's own transform does not feed back into the deltas.
                e.ManipulationContainer = manipulationCanvas;

                // Translation is always allowed, and scaling and rotation are added only when the
                // item permits them; for example, an item that allows rotation but not resizing
                // gets TranslateX | TranslateY | Rotate.
                if (manipulationItem.AllowResize && manipulationItem.AllowRotate)
                {
                    e.Mode = ManipulationModes.All;
                }
                else if (manipulationItem.AllowResize)
                {
                    e.Mode = ManipulationModes.TranslateX |
                     ManipulationModes.TranslateY |
                     ManipulationModes.Scale;
                }
                else if (manipulationItem.AllowRotate)
                {
                    e.Mode = ManipulationModes.TranslateX |
                     ManipulationModes.TranslateY |
                     ManipulationModes.Rotate;
                }
                else
                {
                    e.Mode = ManipulationModes.Translate;
                }

                // The start hooks run before any transform change, either on the item itself or,
                // for a group, on its descendants.
                NotifySizeChangeStart(manipulationItem);

                // Delta and Completed act only on a MatrixTransform, so any other transform is
                // replaced with a matrix that carries just the stored rotation and a zero offset.
                if (!manipulationItem.RenderTransform.GetType().Equals(typeof(MatrixTransform)))
                {
                    Matrix m = new Matrix();
                    m.Rotate(manipulationItem.SwElement.DblRotate);
                    manipulationItem.RenderTransform = new MatrixTransform(m);
                }

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Recurses through a group's direct children, skipping self-parented entries, and runs the
        /// start hooks only on non-group items. A line segment prepares its own manipulation in
        /// place of the generic size-change start, and the rotation start is signalled separately
        /// when rotation is allowed.
        /// </summary>
        void NotifySizeChangeStart(DesignerItem item)
        {
            if (item.IsGroup)
            {
                var subItems = manipulationCanvas.Children.OfType<DesignerItem>().Where(o => o.ParentID == item.ID && o.ParentID != o.ID);
                foreach (var subItem in subItems)
                {
                    NotifySizeChangeStart(subItem);
                }
            }
            else
            {
                if (item.AllowResize)
                {
                    LineSegmentItem lineItem = item as LineSegmentItem;

                    if (lineItem != null)
                    {
                        lineItem.PrepareStartManipulation();
                    }
                    else
                    {
                        item.OnSizeChangeStart();
                    }
                }

                if (item.AllowRotate)
                {
                    item.OnRotateStart();
                }
            }
        }

        public void ManipulationDelta(ManipulationDeltaEventArgs e)
        {
            try
            {
                if (manipulationItem == null
                || !(manipulationItem.RenderTransform is MatrixTransform))
                {
                    return;  // destination was not initialized on ManipulationStarted
                }

                ManipulationDelta md = e.DeltaManipulation;
                Matrix m = (manipulationItem.RenderTransform as MatrixTransform).Matrix;
       

                // If a press point is recorded, it is replaced with the item's current matrix
                // offset.
                if (ScreenHelper.Instance.PressedPoint.HasValue)
                {
                    ScreenHelper.Instance.PressedPoint = new Vector(m.OffsetX, m.OffsetY);
                }

                // Canvas-relative position of the first contact, handed to the game service for
                // drag items.
                Point? pts = null;

                PointCollection allPointArray = new PointCollection();

                foreach (IManipulator item in e.Manipulators)
                {
                    if (!pts.HasValue)
                    {
                        pts = item.GetPosition(ServiceRegistry.DesignerCanvas);
                    }


                    // Each contact is mapped through the item's current matrix, which puts it in
                    // the same frame as the matrix offset that the translation step compares
                    // against.
                    Point pt = item.GetPosition(manipulationItem);
                    pt = m.Transform(pt);
                    allPointArray.Add(pt);


                }


                int currentPointCount = e.Manipulators.Count();
                // When a finger is added or lifted, the current contacts and offset become the new
                // anchor and the accumulated scale and angle reset, so later translation is
                // measured from the new first contact.
                if (lastPointCount != currentPointCount)
                {

                    referPointArray = allPointArray;
                    referPoint = new Point(m.OffsetX, m.OffsetY);
                    dblScale = 1;
                    dblAngle = 0;
                }



                m = (manipulationItem.RenderTransform as MatrixTransform).Matrix;

                var line = (manipulationItem as LineSegmentItem);
                if (line == null || !line.HasSubLine)
                {
                    // Plain items and lines without sub lines get OnSizeChange with this delta's
                    // factors; lines with sub lines are scaled through
                    // ScaleUcSubLineSegWithoutHistory after the stored size is updated.
                    manipulationItem.OnSizeChange(md.Scale.X, md.Scale.Y);
                }

                // The stored size is multiplied by each delta's factor, so a 100-wide item after
                // deltas of 1.1 and 1.2 is stored as 132 wide.
                manipulationItem.SwElement.DblWidth *= md.Scale.X;
                manipulationItem.SwElement.DblHeight *= md.Scale.Y;

                if (line != null && line.HasSubLine)
                {
                    line.ScaleUcSubLineSegWithoutHistory(md.Scale.X, md.Scale.Y);
                }



                // Only the X factor feeds the accumulated scale, which is treated as uniform both
                // for anchoring and for group children.
                dblScale *= md.Scale.X;


                //move
                Point OldLocation = new Point(manipulationItem.SwElement.DblX + m.OffsetX, manipulationItem.SwElement.DblY + m.OffsetY);


                //rotate
                Point rotateCenter = new Point(manipulationItem.Width / 2, manipulationItem.Height / 2);
                // The rotation centre is the item's middle in local coordinates mapped through the
                // matrix, so the item turns about its visible centre; the same degree delta is
                // added to the stored rotation.
                rotateCenter = m.Transform(rotateCenter);
                m.RotateAt(e.DeltaManipulation.Rotation, rotateCenter.X, rotateCenter.Y);
                dblAngle += e.DeltaManipulation.Rotation;

                manipulationItem.SwElement.DblRotate += e.DeltaManipulation.Rotation;


                // The translation keeps the item origin at a fixed offset from the first contact,
                // rotated and scaled by what has accumulated since the reference capture. Example:
                // a reference contact at (100,100) and an offset of (50,50) give the vector
                // (-50,-50); with scale 2 and angle 0 it becomes (-100,-100), so a current first
                // contact at (120,110) moves the offset to (20,10).
                if (referPointArray.Count > 0)
                {
                    Vector pointVector = referPoint - referPointArray[0];
                    Matrix rotateScaleSubMatrix = new Matrix();
                    rotateScaleSubMatrix.Rotate(dblAngle);
                    rotateScaleSubMatrix.Scale(dblScale, dblScale);

                    Vector tempV = Vector.Multiply(pointVector, rotateScaleSubMatrix);
                    double x = (allPointArray[0].X + tempV.X) - m.OffsetX;
                    double y = (allPointArray[0].Y + tempV.Y) - m.OffsetY;
                    // Translating by the difference from the current offset leaves the offset
                    // exactly at the target.
                    m.Translate(x, y);
                }


                (manipulationItem.RenderTransform as MatrixTransform).Matrix = m;

                // Group children are separate canvas children, so their stored sizes and positions
                // are moved explicitly. This uses OldLocation, taken before this delta's rotation
                // and translation, together with the new location and the group's new centre.
                if (manipulationItem.IsGroup)
                {

                    Point NewLocation = new Point(manipulationItem.SwElement.DblX + m.OffsetX, manipulationItem.SwElement.DblY + m.OffsetY);
                    Point NewCenter = new Point(manipulationItem.SwElement.DblX + m.OffsetX + manipulationItem.SwElement.DblWidth / 2, manipulationItem.SwElement.DblY + m.OffsetY + manipulationItem.SwElement.DblHeight / 2);
                    SetManipulationByParent(manipulationItem, OldLocation, NewLocation, NewCenter, md.Scale.X, e.DeltaManipulation.Rotation);
                }


                // The count is stored only after the delta has been applied, so the next call can
                // detect a change in contacts.
                lastPointCount = currentPointCount;

                // Game drag items report their current rectangle on the canvas (stored position
                // plus matrix offset) and the first contact's position on every delta.
                if (manipulationItem is GameDragItem)
                {
                    Rect location = new Rect(manipulationItem.SwElement.DblX + m.OffsetX, manipulationItem.SwElement.DblY + m.OffsetY,
                       manipulationItem.SwElement.DblWidth, manipulationItem.SwElement.DblHeight);
                    ServiceRegistry.GameService.DragItem(manipulationItem, location, pts);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }


        }

        /// <summary>
        /// Returns a one-element list for a line item that produced a parameter, or the collected
        /// child parameters for a group; otherwise, on an early exit or after a caught exception,
        /// it returns null.
        /// </summary>
        public List<OperaterParamBase> ManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            try
            {
                if (manipulationItem == null
                || !(manipulationItem.RenderTransform is MatrixTransform))
                {
                    return null;
                }

                Matrix md = (manipulationItem.RenderTransform as MatrixTransform).Value;

                // The matrix offset is moved into the stored position only here, at the end of the
                // gesture; for example, a stored X of 40 with an offset of 25 becomes 65.
                manipulationItem.SwElement.DblX += md.OffsetX;
                manipulationItem.SwElement.DblY += md.OffsetY;

                LineSegmentItem lineSegmentItem = manipulationItem as LineSegmentItem;
                if (lineSegmentItem != null && lineSegmentItem.HasSubLine)
                {
                    // Sub line locations are updated after the new position has been stored.
                    lineSegmentItem.UpdateUcSubLineSegLocation();
                }

                manipulationItem.InitRotateTransform();
                manipulationItem.BindingRotate();

                // Line items finalize their rotation themselves and yield a history parameter; a
                // line that yields a non-null parameter returns before the group branch below.
                if (lineSegmentItem != null)
                {
                    OperaterParamBase lineParam;
                    if (lineSegmentItem.HasSubLine)
                    {
                        lineSegmentItem.RotateUcSubLineSegWithoutHistory(lineSegmentItem.SwElement.DblRotate);
                        lineParam = lineSegmentItem.EndManipulation();

                    }
                    else
                    {
                        lineParam = lineSegmentItem.RotateSingleLine(lineSegmentItem.SwElement.DblRotate);
                    }
                    if (lineParam != null)
                    {
                        return new List<OperaterParamBase>() { lineParam };
                    }
                }
                else
                {
                    manipulationItem.OnSizeChangeEnd();
                    manipulationItem.OnRotateEnd();
                }
                // For a group, every descendant is finalized depth-first and the line parameters
                // are collected.
                if (manipulationItem.IsGroup)
                {
                    List<OperaterParamBase> paramList = new List<OperaterParamBase>();

                    ResetChildBounds(this.manipulationItem.ID, ref paramList);
                    return paramList;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }

            finally
            {
                // The finally block runs on every exit, including the early null return. With
                // lastPointCount back at 0, the next gesture's first delta that has contacts
                // captures a new reference, so referPointArray and referPoint need no reset here.
                manipulationCanvas = null;
                manipulationItem = null;
                lastPointCount = 0;
                dblScale = 1;
                dblAngle = 0;
                _g3DRotateTransform = null;
                ScreenHelper.Instance.PressedPoint = null;
            }
            return null;

        }


        /// <summary>
        /// Applies one group delta to the group's direct children and, through recursion, to their
        /// descendants. Each child is scaled uniformly, and its position is scaled about the
        /// parent's moved origin. For example, a parent moving from (100,100) to (110,100) with
        /// scale 2 moves a child at (120,130) to (150,160). A nonzero angle in degrees then rotates
        /// the child's centre about parentCenter.
        /// </summary>
        private void SetManipulationByParent(DesignerItem parentItem, Point oldPoint, Point newPoint, Point parentCenter, double scale, double angle)
        {
            var lstItem = manipulationCanvas.Children.OfType<DesignerItem>().Where(o => o.ParentID == parentItem.ID && o.ParentID != o.ID);

            foreach (var subItem in lstItem)
            {
                subItem.SwElement.DblWidth *= scale;
                subItem.SwElement.DblHeight *= scale;

                var line = (subItem as LineSegmentItem);
                if (line != null && line.HasSubLine)
                {
                    line.ScaleUcSubLineSegWithoutHistory(scale, scale);
                }

                Point subOldPoint = new Point(subItem.SwElement.DblX, subItem.SwElement.DblY);
                subItem.SwElement.DblX = newPoint.X + (subItem.SwElement.DblX - oldPoint.X) * scale;
                subItem.SwElement.DblY = newPoint.Y + (subItem.SwElement.DblY - oldPoint.Y) * scale;
                if (line != null && line.HasSubLine)
                {
                    line.UpdateUcSubLineSegLocation();
                }
                Point subNewPoint = new Point(subItem.SwElement.DblX, subItem.SwElement.DblY);

                // The rotation is computed in radians. The new stored rotation is the old one plus
                // the angle in degrees: a positive total is reduced modulo 360, and a zero or
                // negative total becomes 360 minus the remainder, so -30 gives 330 and 0 gives
                // 360.
                if (angle != 0)
                {
                    var lAngle = angle * Math.PI / 180;
                    Point local = new Point(subItem.SwElement.DblX + subItem.SwElement.DblWidth / 2, subItem.SwElement.DblY + subItem.SwElement.DblHeight / 2);
                    double x = (local.X - parentCenter.X) * Math.Cos(lAngle) - (local.Y - parentCenter.Y) * Math.Sin(lAngle) + parentCenter.X;
                    double y = (local.Y - parentCenter.Y) * Math.Cos(lAngle) + (local.X - parentCenter.X) * Math.Sin(lAngle) + parentCenter.Y;
                    subItem.SwElement.DblX = x - subItem.Width / 2;
                    subItem.SwElement.DblY = y - subItem.Height / 2;

                    if (line != null && line.HasSubLine)
                    {
                        line.UpdateUcSubLineSegLocation();
                    }
                    lAngle = subItem.SwElement.DblRotate + lAngle * 180 / Math.PI;
                    if (lAngle > 0)
                    {
                        lAngle = lAngle % 360;
                    }
                    else
                    {
                        lAngle = (360 - Math.Abs(lAngle) % 360);
                    }
                    subItem.SwElement.DblRotate = lAngle;
                }
                // Lines with sub lines zoom their segment, while other children get the generic
                // size-change hook.
                if (line != null && line.HasSubLine)
                {
                    line.ZoomSingleLineSegment(scale, scale);
                }
                else
                {
                    subItem.OnSizeChange(scale, scale);
                }



                // Grandchildren follow this child's move before rotation (subOldPoint to
                // subNewPoint) and rotate about the child's centre after rotation.
                Point subRotateCenter = new Point(subItem.SwElement.DblX + subItem.SwElement.DblWidth / 2, subItem.SwElement.DblY + subItem.SwElement.DblHeight / 2);
                SetManipulationByParent(subItem, subOldPoint, subNewPoint, subRotateCenter, scale, angle);
            }
        }

        /// <summary>
        /// Depth-first pass over every descendant of parentID that repeats ManipulationCompleted's
        /// end-of-gesture work and appends each non-null line parameter to paramList in visit
        /// order.
        /// </summary>
        private void ResetChildBounds(Guid parentID, ref List<OperaterParamBase> paramList)
        {
            var lstItem = manipulationCanvas.Children.OfType<DesignerItem>().Where(o => o.ParentID == parentID && o.ParentID != o.ID);
            foreach (var subItem in lstItem)
            {
                var line = subItem as LineSegmentItem;

                if (line != null)
                {
                    OperaterParamBase lineParam;
                    if (line.HasSubLine)
                    {
                        line.RotateUcSubLineSegWithoutHistory(line.SwElement.DblRotate);
                        lineParam = line.EndManipulation();
                    }
                    else
                    {
                        lineParam = line.RotateSingleLine(line.SwElement.DblRotate);
                    }
                    if (lineParam != null)
                    {
                        paramList.Add(lineParam);
                    }
                }
                else
                {
                    subItem.OnSizeChangeEnd();
                    subItem.OnRotateEnd();
                }
                ResetChildBounds(subItem.ID, ref paramList);
            }
        }
    }
}
