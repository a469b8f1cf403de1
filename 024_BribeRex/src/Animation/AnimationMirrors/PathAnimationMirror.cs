/*
 * Shows a path motion as a straight line from the origin to the animation's offset point, with an
 * arrow at that point and a mirror handle on it. The constructor applies the template first so
 * that OnApplyTemplate can find the named parts, then binds the handle to OffsetPoint and draws.
 * Dragging the handle moves OffsetPoint and calls ReDraw, which rebuilds the line and the arrow.
 * DrawCurveLine does the same thing.
 */
using BribeRex.Controls;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Entity.Effects.Actions;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Entity.Elements.Shape;
using System;
using BribeRex.Controls.Thumns;
using BribeRex.Controls.Panels;
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Utilities;
using System.Windows.Shapes;
using TalmeRen.Animation.Entity;

namespace BribeRex.Animation.AnimationMirrors
{
    /// <summary>
    /// 寻路动画虚拟镜像
    /// </summary>
    public class PathAnimationMirror : AnimationMirror
    {
        private Path pathView;
        private Path pathArrow;
        private Ellipse endPoint;
        private MirrorPointThumb mirrorPoint;
        private PathAnimation pathAnimation;

        /// <summary>
        /// Drops references only. This mirror has no handle canvas to clear.
        /// </summary>
        public override void Release()
        {
            pathAnimation = null;
            mirrorPoint = null;
            endPoint = null;
            pathArrow = null;
            pathView = null;
        }

        public PathAnimationMirror(PathAnimation pathAnimation, FrameworkElement visual)
        {
            Template = (ControlTemplate)FindResource("PathAnimationMirrorTemplate");
            // Applying the template here fills pathView, pathArrow, endPoint and mirrorPoint
            // before SetMirrorData and ReDraw use them.
            ApplyTemplate();
            this.pathAnimation = pathAnimation;
            DataContext = this.pathAnimation;
            // The handle keeps its hit testing, so the offset point is edited by dragging it
            // directly.
            mirrorPoint.SetMirrorData(this, pathAnimation, this.pathAnimation.OffsetPoint, visual);
            ReDraw();
        }

        /// <summary>
        /// 重写绑定
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            pathView = Template.FindName("PathView", this) as Path;
            if (pathView == null)
            {
                throw new Exception("PathView template is missing!");
            }
            pathArrow = Template.FindName("PathArrow", this) as Path;
            if (pathArrow == null)
            {
                throw new Exception("PathArrow template is missing!");
            }
            endPoint = Template.FindName("EndPoint", this) as Ellipse;
            if (pathArrow == null)
            {
                throw new Exception("EndPoint template is missing!");
            }
            mirrorPoint = Template.FindName("MirrorPoint", this) as MirrorPointThumb;
            if (mirrorPoint == null)
            {
                throw new Exception("MirrorPoint template is missing!");
            }
        }

        public override void ReDraw()
        {
            // The direction points from the offset point back to the origin. For example, an
            // offset of (30,40) gives (-30,-40), which Normalize turns into (-0.6,-0.8).
            Vector direction = new Point(0, 0) - pathAnimation.OffsetPoint.ToPoint();
            direction.Normalize();
            pathArrow.Data = GeometryHelper.GetRelationArrow(direction, 10, pathAnimation.OffsetPoint.ToPoint() - 0 * direction);
            // The line always starts at (0,0) and ends at the current offset point.
            pathView.Data = GeometryHelper.GetLine(new Point(0, 0), new Point(pathAnimation.OffsetPoint.DblX, pathAnimation.OffsetPoint.DblY));
        }

        public override void DrawCurveLine()
        {
            ReDraw();
        }
    }
}
