/*
 * A draggable handle bound to one point of a motion animation. Its canvas position is two-way
 * bound to the point's DblX and DblY, and it rotates with the mirrored element's DblRotate.
 * SetMirrorData must run before any drag, because the handlers use the owner, animation and point
 * it stores. A drag records the old coordinates and angle, moves the point by each delta, asks the
 * owner to ReDraw, and shows an angle tip at the mouse. When the drag completes, the handle
 * removes the tip and adds one history record with the new values.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using BribeRex.Designer.Adorners;
using TalmeRen.Animation.Entity.Effects;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace BribeRex.Animation.AnimationMirrors
{
    public class MirrorPointThumb : Thumb
    {
        /// <summary>
        /// Holds the mirrored element. SetMirrorData reads that element's DataContext as the source
        /// of the rotation binding.
        /// </summary>
        public static readonly DependencyProperty MirrorVisualProperty = DependencyProperty.Register("MirrorVisual", typeof(Visual), typeof(MirrorPointThumb), new PropertyMetadata(null));


        /// <summary>
        /// 获取或设置镜像的模型
        /// </summary>
        public Visual MirrorVisual
        {
            get { return (Visual)GetValue(MirrorVisualProperty); }
            set { SetValue(MirrorVisualProperty, value); }
        }

        public MirrorPointThumb()
        {
            // The template is applied in the constructor, so the handle's visuals exist before
            // SetMirrorData binds it.
            Template = (ControlTemplate)FindResource("AnimationMirrorPointTemplate");
            ApplyTemplate();
            DragStarted += MoveThumb_DragStarted;
            DragDelta += MoveThumb_DragDelta;
            DragCompleted += MoveThumb_DragCompleted;
        }

        private ActionsAnimation animation;
        private AnimationMirror owner;
        /// <summary>
        /// Becomes true on the first delta of a drag and is reset when the drag completes.
        /// </summary>
        private bool isDragStarted = false;
        /// <summary>
        /// Undo record for the current drag. It is null when drag start failed, and then completion
        /// adds no history.
        /// </summary>
        private PathAnimationMirrorPointOperaterParam history;
        private SWCurvePoint mirrorPoint;
        private TipAdorner _tipAdorner;


        public void SetMirrorData(AnimationMirror owner, ActionsAnimation animation, SWCurvePoint mirrorPoint, Visual mirrorVisual)
        {
            this.owner = owner;
            this.animation = animation;
            this.MirrorVisual = mirrorVisual;
            this.mirrorPoint = mirrorPoint;
            // The point becomes the DataContext, so the two bindings below, which name only a
            // path, resolve against it.
            DataContext = this.mirrorPoint;
            Binding offsetPointXBindig = new Binding
            {
                Path = new PropertyPath("DblX"),
                Mode = BindingMode.TwoWay,
            };
            // Two-way: moving the point updates Canvas.Left, and a change to Canvas.Left writes
            // back to DblX.
            SetBinding(Canvas.LeftProperty, offsetPointXBindig);
            Binding offsetPointYBindig = new Binding
            {
                Path = new PropertyPath("DblY"),
                Mode = BindingMode.TwoWay
            };
            SetBinding(Canvas.TopProperty, offsetPointYBindig);
            // The rotation starts at 0 and is then bound one-way to the element's DblRotate, so
            // the handle turns with the element.
            RotateTransform rotateTransform = new RotateTransform(0, 0.5, 0.5);
            Binding anglePointDblRotateBinding = new Binding
            {
                Source = (MirrorVisual as FrameworkElement).DataContext as TalmeRen.Entity.Elements.SWElement,
                Path = new PropertyPath("DblRotate"),
                Mode = BindingMode.OneWay,
            };
            BindingOperations.SetBinding(rotateTransform, RotateTransform.AngleProperty, anglePointDblRotateBinding);
            TransformGroup transformGroup = new TransformGroup();

            transformGroup.Children.Add(rotateTransform);

            RenderTransform = transformGroup;
        }



        private void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                // Old X, Y and angle are captured before any delta changes the point.
                history = new PathAnimationMirrorPointOperaterParam();
                history.ID = this.animation.ID;
                history.PointID = this.mirrorPoint.ID;
                history.DblXOld = this.mirrorPoint.DblX;
                history.DblYOld = this.mirrorPoint.DblY;
                history.DblAngleOld = this.mirrorPoint.DblAngle;
            }
            catch (Exception ex)
            {
                history = null;
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
            // The tip is shown at drag start even when building the record failed.
            UpdateTips(this.mirrorPoint.ToPoint());
        }

        /// <summary>
        /// 当拖拽一旦开始
        /// </summary>
        private void ThumbDragStarted()
        {
            isDragStarted = true;
        }
        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // ThumbDragStarted only sets the flag, so it runs once per drag, on the first delta.
            if (!isDragStarted)
            {
                ThumbDragStarted();
            }
            // Deltas are added straight to the point. For example, a change of (5,-3) moves
            // (100,50) to (105,47), and the owner then redraws from the moved point.
            mirrorPoint.DblX += e.HorizontalChange;
            mirrorPoint.DblY += e.VerticalChange;
            owner.ReDraw();
            UpdateTips(mirrorPoint.ToPoint());
        }

        private void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (_tipAdorner != null)
            {
                // The tip is removed from the same adorner layer of the main window's content
                // panel that InitialTipAdorner added it to.
                AdornerLayer.GetAdornerLayer(ServiceRegistry.WinBase.Content as Panel).Remove(_tipAdorner);
                _tipAdorner = null;
            }
            if (history != null)
            {
                history.DblXNew = this.mirrorPoint.DblX;
                history.DblYNew = this.mirrorPoint.DblY;
                history.DblAngleNew = this.mirrorPoint.DblAngle;
                // One record per drag, holding the old and new X, Y and angle of the point.
                ServiceRegistry.HistoryHelper.AddHistory(history);
            }
            isDragStarted = false;
        }
        private void InitialTipAdorner()
        {
            // The adorner is created lazily, by the first UpdateTips call of a drag.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(ServiceRegistry.WinBase.Content as Panel);
            _tipAdorner = new TipAdorner(ServiceRegistry.WinBase.Content as Panel);
            layer.Add(_tipAdorner);
        }

        private void UpdateTips(Point currentDragPoint)
        {
            if (_tipAdorner == null)
            {
                InitialTipAdorner();
            }
            // The angle is measured at the origin, from the reference point (100,0) on the
            // positive X axis to the dragged point. The cast to int truncates, so 44.9 becomes 44.
            Point startPointAngle = new Point(100, 0);
            int angle = (int)MathHelper.GetAngle(new Point(0, 0), startPointAngle, currentDragPoint);
            // The tip is placed at the mouse position on the content panel, not at the point's
            // position.
            _tipAdorner.Update(Mouse.GetPosition(ServiceRegistry.WinBase.Content as Panel), string.Format("角度: {0}°", angle));
        }
    }
}
