/*
 * Specializes the curve-point handle of a motion path: its drags write undo records tagged with
 * the animation's ID and make the owning mirror redraw the curve. SetData passes the curve point
 * and its front and after control handles to the base class, then stores the owner and the
 * animation that the drag handlers need. At drag start the handle records the old positions of the
 * curve point and of each control handle that exists, giving one to three records. SetNewHistory
 * later completes the record that matches a moved point.
 */
using BribeRex.Controls.Thumns;
using TalmeRen.Animation.Entity.Effects;
using TalmeRen.Entity.Elements.Point;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;

namespace BribeRex.Animation.AnimationMirrors
{
    /// <summary>
    /// 曲线点
    /// </summary>
    public class AnimationCurvePointThumb : CurvePointThumb
    {
        /// <summary>
        /// Animation whose ID tags every history record made by this handle.
        /// </summary>
        private ActionsAnimation animation;

        /// <summary>
        /// Mirror that redraws the curve while this handle is dragged.
        /// </summary>
        internal AnimationMirror Owner;

        public void SetData(AnimationMirror owner, ActionsAnimation animation, SWCurvePoint curvePoint, ControlPointThumb frontPointThumb, ControlPointThumb afterPointThumb)
        {
            // The base class gets the curve point and both neighbouring control handles, either of
            // which may be null.
            SetData(curvePoint, frontPointThumb, afterPointThumb);
            this.Owner = owner;
            this.animation = animation;
        }

        /// <summary>
        /// 拖拽开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                // A new list is made for each drag, so only the points of the current drag are
                // recorded.
                lstHistory = new List<HistoryCenter.OperaterParameter.OperaterParamBase>();
                lstHistory.Add(new HistoryCenter.OperaterParameter.Animations.PathAnimationMirrorPointOperaterParam()
                {
                    ID = this.animation.ID,
                    PointID = this.CurvePoint.ID,
                    DblXOld = this.CurvePoint.DblX,
                    DblYOld = this.CurvePoint.DblY
                });
                // Either neighbour can be missing. For a point with no front handle, only the
                // curve point and the after handle are recorded, which makes two records.
                if (FrontPointThumb != null)
                {
                    lstHistory.Add(new HistoryCenter.OperaterParameter.Animations.PathAnimationMirrorPointOperaterParam()
                    {
                        ID = this.animation.ID,
                        PointID = this.FrontPointThumb.ControlPoint.ID,
                        DblXOld = this.FrontPointThumb.ControlPoint.DblX,
                        DblYOld = this.FrontPointThumb.ControlPoint.DblY
                    });
                }
                // When both handles are present the list ends up with three records: curve point,
                // front control and after control.
                if (AfterPointThumb != null)
                {
                    lstHistory.Add(new HistoryCenter.OperaterParameter.Animations.PathAnimationMirrorPointOperaterParam()
                    {
                        ID = this.animation.ID,
                        PointID = this.AfterPointThumb.ControlPoint.ID,
                        DblXOld = this.AfterPointThumb.ControlPoint.DblX,
                        DblYOld = this.AfterPointThumb.ControlPoint.DblY
                    });
                }
            }
            catch (Exception ex)
            {
                // When building the records fails, the list becomes null and the error is shown
                // rather than rethrown.
                lstHistory = null;
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            base.MoveThumb_DragDelta(sender, e);
            // The whole curve is rebuilt on every delta, so the line tracks the dragged point and
            // its control handles live.
            Owner.DrawCurveLine();
        }
        protected override void SetNewHistory(SWCurvePoint point)
        {
            // Matches by PointID, so the curve point and each of its control points update only
            // their own record from drag start.
            HistoryCenter.OperaterParameter.Animations.PathAnimationMirrorPointOperaterParam history = lstHistory.OfType<HistoryCenter.OperaterParameter.Animations.PathAnimationMirrorPointOperaterParam>().ToList().FirstOrDefault(item => item.PointID == point.ID);
            history.DblXNew = point.DblX;
            history.DblYNew = point.DblY;
        }
    }
}
