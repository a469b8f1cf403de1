/*
 * Shows a custom motion path as an editable overlay: the curve, an arrow at its end, a handle for
 * each curve point with its control handles, and a mirror handle on the end point. The constructor
 * applies the template first, because OnApplyTemplate looks up the named parts that every other
 * method uses. It then builds the handles from the animation's point list, makes the last point
 * the offset point, and draws the curve. Handles call DrawCurveLine while they are dragged, and
 * ReDraw also refreshes each control line. Release clears the handle canvas and drops all
 * references.
 */
using BribeRex.Controls;
using BribeRex.Controls.Thumns;
using TalmeRen.Animation.Entity.Effects;
using TalmeRen.Animation.Entity.Effects.Actions;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

namespace BribeRex.Animation.AnimationMirrors
{
    /// <summary>
    /// 自定义动画虚拟镜像
    /// </summary>
    public class CustomAnimationMirror : AnimationMirror
    {
        private Path pathView;
        private Path pathArrow;
        private Ellipse endPoint;
        private Canvas curvePointCanvas;
        /// <summary>
        /// Animation whose LstPoint list is both drawn and edited. Its last point becomes
        /// OffsetPoint in the constructor.
        /// </summary>
        private CustomAnimation customAnimation;
        /// <summary>
        /// Handle placed on the end point. The constructor makes it ignore mouse input.
        /// </summary>
        private MirrorPointThumb mirrorPoint;

        public override void Release()
        {
            mirrorPoint = null;
            customAnimation = null;
            // Clearing the canvas children detaches every curve handle, control handle and control
            // line before the canvas reference is dropped.
            curvePointCanvas.Children.Clear();
            curvePointCanvas = null;
            endPoint = null;
            pathArrow = null;
            pathView = null;
        }

        public CustomAnimationMirror(CustomAnimation customAnimation, FrameworkElement visual)
        {
            // Setting and applying the template here makes OnApplyTemplate fill pathView,
            // pathArrow, endPoint, mirrorPoint and curvePointCanvas before the next lines use
            // them.
            Template = (ControlTemplate)FindResource("CustomAnimationMirrorTemplate");
            ApplyTemplate();
            this.customAnimation = customAnimation;
            DataContext = this.customAnimation;
            InitCurvePointThumb();
            // The last entry of LstPoint becomes the offset point. With five points it is
            // LstPoint[4], which is the same point the last curve handle edits.
            this.customAnimation.OffsetPoint = this.customAnimation.LstPoint[this.customAnimation.LstPoint.Count - 1];
            mirrorPoint.SetMirrorData(this, customAnimation, this.customAnimation.OffsetPoint, visual);
            // The mirror handle only shows the end point's position here. The end point is dragged
            // through its curve-point handle instead.
            mirrorPoint.IsHitTestVisible = false;
            DrawCurveLine();
        }

        /// <summary>
        /// 重写绑定
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Each named part is required, and a missing one stops construction with an exception.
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
            curvePointCanvas = Template.FindName("CurvePointCanvas", this) as Canvas;
            if (curvePointCanvas == null)
            {
                throw new Exception("CurvePointCanvas template is missing!");
            }
        }

        /// <summary>
        /// 初始化曲线点
        /// </summary>
        private void InitCurvePointThumb()
        {
            // Starts at index 1, so the first point gets no handle. With four points, handles are
            // made for indices 1, 2 and 3.
            for (int i = 1, length = customAnimation.LstPoint.Count; i < length; i++)
            {
                SWCurvePoint curvePoint = customAnimation.LstPoint[i];
                AnimationCurvePointThumb curvePointThumb = new AnimationCurvePointThumb();
                AnimationControlPointThumb frontPointThumb = null;
                if (curvePoint.FrontPoint != null)
                {
                    frontPointThumb = CreateControlPoint(curvePointThumb, curvePoint.FrontPoint, curvePoint);
                }
                AnimationControlPointThumb afterPointThumb = null;
                if (curvePoint.AfterPoint != null)
                {
                    afterPointThumb = CreateControlPoint(curvePointThumb, curvePoint.AfterPoint, curvePoint);
                }
                // Each control handle is told about its opposite on the same curve point. A
                // missing side passes null, so a lone handle has no opposite.
                frontPointThumb?.SetOppositePoint(afterPointThumb);
                afterPointThumb?.SetOppositePoint(frontPointThumb);
                curvePointThumb.SetData(this, customAnimation, curvePoint, frontPointThumb, afterPointThumb);
                // A mouse release on a curve handle marks that handle selected and every other
                // curve handle unselected. The binding in CreateControlPoint ties selection to
                // control-handle visibility.
                curvePointThumb.PreviewMouseUp += (sender, e) =>
                {
                    AnimationCurvePointThumb pointThumb = sender as AnimationCurvePointThumb;
                    curvePointCanvas.Children.OfType<AnimationCurvePointThumb>().ToList().ForEach(item =>
                    {
                        item.IsSelected = (item == pointThumb);
                    });
                };
                curvePointCanvas.Children.Add(curvePointThumb);
            }
        }

        /// <summary>
        /// 创建控制点
        /// </summary>
        /// <param name="curvePointThumb"></param>
        /// <param name="controlPoint"></param>
        /// <param name="curvePoint"></param>
        /// <returns></returns>
        private AnimationControlPointThumb CreateControlPoint(AnimationCurvePointThumb curvePointThumb, SWCurvePoint controlPoint, SWCurvePoint curvePoint)
        {
            AnimationControlPointThumb controlPointThumb = new AnimationControlPointThumb();
            controlPointThumb.SetData(this, customAnimation, controlPoint, curvePoint);
            // The control line is added before the handle, so on the canvas the handle is drawn on
            // top of its line.
            curvePointCanvas.Children.Add(controlPointThumb.ControlLine);
            curvePointCanvas.Children.Add(controlPointThumb);
            // Visibility follows the owning curve handle's IsSelected: true shows the control
            // handle, false collapses it. As a result, only the selected point's control handles
            // are visible.
            Binding controlPointVisibilityBinding = new Binding
            {
                Source = curvePointThumb,
                Converter = new BooleanToVisibilityConverter(),
                Path = new PropertyPath("IsSelected"),
                Mode = BindingMode.OneWay
            };
            controlPointThumb.SetBinding(Canvas.VisibilityProperty, controlPointVisibilityBinding);
            return controlPointThumb;
        }

        /// <summary>
        /// 画曲线
        /// </summary>
        public override void DrawCurveLine()
        {
            // The arrow aims from the end point toward the previous point, or toward the end
            // point's front control if it has one. For example, with the end at (100,0) and the
            // previous point at (0,0), the direction is (-100,0), which Normalize turns into
            // (-1,0).
            Point point = customAnimation.LstPoint[customAnimation.LstPoint.Count - 2].ToPoint();
            if (customAnimation.OffsetPoint.FrontPoint != null)
            {
                point = customAnimation.OffsetPoint.FrontPoint.ToPoint();
            }
            Vector direction = point - customAnimation.OffsetPoint.ToPoint();
            direction.Normalize();
            pathArrow.Data = GeometryHelper.GetRelationArrow(direction, 10, customAnimation.OffsetPoint.ToPoint() - 0 * direction);
            // The full curve geometry is rebuilt from LstPoint on every call.
            pathView.Data = SWCurveShape.ToGeometry(customAnimation.LstPoint, false);
        }

        public override void ReDraw()
        {
            DrawCurveLine();
            // Control lines are not touched by DrawCurveLine, so ReDraw refreshes each of them as
            // well.
            curvePointCanvas.Children.OfType<AnimationControlPointThumb>().ToList().ForEach(item =>
            {
                item.DrawControlLine();
            });
        }
    }
}
