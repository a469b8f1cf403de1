/*
 * Specializes the control-point handle of a motion path so that its drags write undo records for
 * the owning animation and redraw the owner's curve. SetData must run before any drag, because the
 * drag handlers read the animation's ID and call back into Owner. At drag start the handle records
 * the old coordinates of its own point. If it has an opposite handle, it records that handle's
 * point as well. SetNewHistory later writes the new coordinates into the record whose PointID
 * matches the moved point.
 */
using BribeRex.Animation.AnimationMirrors;
using TalmeRen.Animation.Entity.Effects;
using TalmeRen.Entity.Elements.Point;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;

namespace BribeRex.Animation.AnimationMirrors
{
    /// <summary>
    /// 控制点
    /// </summary>
    public class AnimationControlPointThumb : Controls.Thumns.ControlPointThumb
    {
        /// <summary>
        /// Animation whose ID is put on every history record this handle makes. It is set only
        /// through SetData.
        /// </summary>
        private ActionsAnimation animation;

        /// <summary>
        /// Mirror whose curve is redrawn on every drag delta of this handle.
        /// </summary>
        internal AnimationMirror Owner;

        public void SetData(AnimationMirror owner, ActionsAnimation animation, SWCurvePoint controlPoint, SWCurvePoint curvePoint)
        {
            // Gives the base class the control point and the curve point it hangs from, then
            // stores the owner and the animation.
            SetData(controlPoint, curvePoint);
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
                // A new list is made at each drag start, so records from an earlier drag are never
                // reused. The records below hold only old coordinates until SetNewHistory fills in
                // the new ones.
                lstHistory = new List<HistoryCenter.OperaterParameter.OperaterParamBase>();
                lstHistory.Add(new HistoryCenter.OperaterParameter.Animations.PathAnimationMirrorPointOperaterParam()
                {
                    ID = this.animation.ID,
                    PointID = this.ControlPoint.ID,
                    DblXOld = this.ControlPoint.DblX,
                    DblYOld = this.ControlPoint.DblY
                });
                // The opposite handle of the same curve point is recorded too, so one history
                // entry covers both handles of the pair.
                if (OppositePointThumb != null)
                {
                    lstHistory.Add(new HistoryCenter.OperaterParameter.Animations.PathAnimationMirrorPointOperaterParam()
                    {
                        ID = this.animation.ID,
                        PointID = this.OppositePointThumb.ControlPoint.ID,
                        DblXOld = this.OppositePointThumb.ControlPoint.DblX,
                        DblYOld = this.OppositePointThumb.ControlPoint.DblY
                    });
                }
            }
            catch (Exception ex)
            {
                // When building the records fails, the list is set to null and the error is shown
                // to the user instead of being rethrown.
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
            // Base drag handling runs first, then the owner rebuilds the curve from the updated
            // points, so the line follows the handle while it moves.
            base.MoveThumb_DragDelta(sender, e);
            Owner.DrawCurveLine();
        }
        protected override void SetNewHistory(SWCurvePoint point)
        {
            // Finds the record by PointID, so each handle of a pair updates only its own entry.
            // For example, when the front handle is dragged, the first record gets its new X and
            // Y, and the second record belongs to its opposite.
            HistoryCenter.OperaterParameter.Animations.PathAnimationMirrorPointOperaterParam history = lstHistory.OfType<HistoryCenter.OperaterParameter.Animations.PathAnimationMirrorPointOperaterParam>().ToList().FirstOrDefault(item => item.PointID == point.ID);
            history.DblXNew = point.DblX;
            history.DblYNew = point.DblY;
        }
    }
}
