/*
 * Moves a point of a motion animation's path to a recorded position on Redo and back to the
 * earlier position on Undo. The record names the animation and, for custom motion, a point ID. For
 * a PathCustom animation, the single OffsetPoint gets X, Y and angle. For a CustomMotion
 * animation, the point list is searched for the point, or one of its FrontPoint or AfterPoint,
 * with the matching ID, and only X and Y are set. Either way the owning item's mirror view is
 * redrawn afterwards.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter.Animations;

using TalmeRen.Animation.Entity.Effects.Actions;
using TalmeRen.Animation.Enumerates;

namespace BribeRex.HistoryCenter.Operaters.Animations
{
    public class PathAnimationMirrorPointOperater : OperaterBase
    {
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            PathAnimationMirrorPointOperaterParam iop = record as PathAnimationMirrorPointOperaterParam;
            if (iop != null)
            {
                iop.Parse();
                var animation = ServiceRegistry.Animation.GetItemAnimationById(iop.ID);
                if (animation != null)
                {
                    // The owning designer item is looked up first. When it is not on the canvas,
                    // nothing changes, even though the animation itself exists.
                    var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(animation.OwnerID);
                    if (item != null)
                    {
                        // Effects other than PathCustom and CustomMotion skip both branches and
                        // only reach the redraw.
                        if (animation.Effect == AnimationEffect.PathCustom)
                        {
                            var pa = animation as PathAnimation;
                            if (pa != null)
                            {
                                // In this branch only the offset point moves. PointID is not read,
                                // and the angle is set together with X and Y.
                                pa.OffsetPoint.DblX = iop.DblXNew;
                                pa.OffsetPoint.DblY = iop.DblYNew;
                                pa.OffsetPoint.DblAngle = iop.DblAngleNew;
                            }
                        }
                        else if (animation.Effect == AnimationEffect.CustomMotion)
                        {
                            var ca = animation as CustomAnimation;
                            // Each list point is checked in turn: first the point itself, then its
                            // FrontPoint, then its AfterPoint. The first match is updated and the
                            // loop stops, so if IDs repeat, only the earliest match in that order
                            // changes. Example: if the ID belongs to the third point's AfterPoint,
                            // all three positions of the first two points are checked, then the
                            // third point and its FrontPoint, and then that AfterPoint gets the
                            // new X and Y.
                            foreach(var p in ca.LstPoint)
                            {
                                if (p.ID == iop.PointID)
                                {
                                    p.DblX        = iop.DblXNew;
                                    p.DblY        = iop.DblYNew;
                                    break;
                                }

                                // FrontPoint and AfterPoint may be null, so each is tested before
                                // its ID is compared.
                                if (p.FrontPoint != null && p.FrontPoint.ID == iop.PointID)
                                {
                                    p.FrontPoint.DblX = iop.DblXNew;
                                    p.FrontPoint.DblY = iop.DblYNew;
                                    break;
                                }

                                if (p.AfterPoint != null && p.AfterPoint.ID == iop.PointID)
                                {
                                    p.AfterPoint.DblX = iop.DblXNew;
                                    p.AfterPoint.DblY = iop.DblYNew;
                                    break;
                                }
                            }
                        }

                        // Mirror may be null, in which case there is no redraw, but the data
                        // change still stands.
                        item.AnimationView.Mirror?.ReDraw();
                    }
                }
            }
        }

        /// <summary>
        /// Undo repeats Redo's lookup and search step by step, writing the Old values instead, so
        /// both directions find the same point.
        /// </summary>
        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            PathAnimationMirrorPointOperaterParam iop = record as PathAnimationMirrorPointOperaterParam;
            if (iop != null)
            {
                iop.Parse();
                var animation = ServiceRegistry.Animation.GetItemAnimationById(iop.ID);
                if (animation != null)
                {
                    var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(animation.OwnerID);
                    if (item != null)
                    {
                        if (animation.Effect == AnimationEffect.PathCustom)
                        {
                            var pa = animation as PathAnimation;
                            if (pa != null)
                            {
                                pa.OffsetPoint.DblX = iop.DblXOld;
                                pa.OffsetPoint.DblY = iop.DblYOld;
                                pa.OffsetPoint.DblAngle = iop.DblAngleOld;
                            }
                        }
                        else if (animation.Effect == AnimationEffect.CustomMotion)
                        {
                            var ca = animation as CustomAnimation;
                            foreach (var p in ca.LstPoint)
                            {
                                if (p.ID == iop.PointID)
                                {
                                    p.DblX        = iop.DblXOld;
                                    p.DblY        = iop.DblYOld;
                                    break;
                                }

                                if (p.FrontPoint != null && p.FrontPoint.ID == iop.PointID)
                                {
                                    p.FrontPoint.DblX = iop.DblXOld;
                                    p.FrontPoint.DblY = iop.DblYOld;
                                    break;
                                }

                                if (p.AfterPoint != null && p.AfterPoint.ID == iop.PointID)
                                {
                                    p.AfterPoint.DblX = iop.DblXOld;
                                    p.AfterPoint.DblY = iop.DblYOld;
                                    break;
                                }
                            }
                        }

                        // The redraw runs whichever effect branch was taken, as in Redo.
                        item.AnimationView.Mirror?.ReDraw();
                    }
                }
            }
        }
    }
}
