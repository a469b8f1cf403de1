/*
 * Lets the user rotate the thumb by dragging around a pivot. On drag start it finds its parent
 * Canvas, computes the pivot at RenderTransformOrigin in canvas coordinates and records the vector
 * from the pivot to the mouse. Each drag delta measures the signed angle from that vector to the
 * current one, rounds it to whole degrees and adds it to both the RotateTransform and RotateAngle.
 * Changing RotateAngle updates IsClockwiseRotate according to whether the value went up or down.
 * DragDelta relies on DragStarted having found a Canvas and installed a RotateTransform; without a
 * Canvas parent, drags do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;

namespace TalmeRen.WritingPaper.UserControls
{
    public class RotateThumb : Thumb
    {
        /// <summary>
        /// Rounded angle applied by the latest drag delta, in degrees.
        /// </summary>
        private static readonly DependencyProperty DeltaRotateAngleProperty =
            DependencyProperty.Register("DeltarotateAngle",
            typeof(double),
            typeof(RotateThumb),
            new PropertyMetadata(0.0)
                                );

        /// <summary>
        /// Running total of the thumb's rotation in degrees, seeded from the transform at each drag
        /// start.
        /// </summary>
        private static readonly DependencyProperty RotateAngleProperty =
            DependencyProperty.Register("RotateAngle",
            typeof(double),
            typeof(RotateThumb),
            new PropertyMetadata(0.0, OnRotateAngleChanged)
                                );

        public double DeltaRotateAngle
        {
            get
            {
                return (double)GetValue(DeltaRotateAngleProperty);
            }
            set
            {
                SetValue(DeltaRotateAngleProperty, value);
            }
        }

        public double RotateAngle
        {
            get
            {
                return (double)GetValue(RotateAngleProperty);
            }
            set
            {
                SetValue(RotateAngleProperty, value);
            }
        }

        private static void OnRotateAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RotateThumb thumb = d as RotateThumb;
            if (thumb != null)
            {
                // An unchanged value counts as clockwise; a decrease sets counterclockwise.
                if ((double)e.NewValue >= (double)e.OldValue)
                    thumb.IsClockwiseRotate = true;
                else
                    thumb.IsClockwiseRotate = false;
            }
        }


        private Point _centerPoint;
        private Canvas _canvas;
        private Vector _currentVector;

        /// <summary>
        /// 是否顺时针旋转
        /// </summary>
        public bool IsClockwiseRotate { get; set; } = true;

        public RotateThumb()
        {
            this.DragDelta += new DragDeltaEventHandler(this.RotateThumb_DragDelta);
            this.DragStarted += new DragStartedEventHandler(this.RotateThumb_DragStarted);
        }

        private void RotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            this._canvas = VisualTreeHelper.GetParent(this) as Canvas;

            if (this._canvas != null)
            {
                // The pivot is the RenderTransformOrigin fraction of the thumb's Width and Height,
                // mapped into canvas coordinates; for example, (0.5, 0.5) on a 20×20 thumb is (10,
                // 10).
                this._centerPoint = this.TranslatePoint((
                    new Point((this.Width * this.RenderTransformOrigin.X),
                    (this.Height * this.RenderTransformOrigin.Y))),
                    this._canvas
                );
                this._currentVector = Point.Subtract(Mouse.GetPosition(_canvas), this._centerPoint);

                // Any other transform is replaced so DragDelta can always cast to RotateTransform;
                // the existing angle then becomes RotateAngle's starting value.
                if (this.RenderTransform as RotateTransform == null)
                {
                    this.RenderTransform = new RotateTransform(0);
                }
                this.RotateAngle = (this.RenderTransform as RotateTransform).Angle;
            }
        }

        private void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (this._canvas != null)
            {
                Vector point = Point.Subtract(Mouse.GetPosition(this._canvas), this._centerPoint);

                // Vector.AngleBetween gives a signed angle in degrees; in screen coordinates a
                // positive value is a clockwise turn, matching RotateTransform's sign. Movements
                // that round to 0 leave _currentVector in place, so small steps accumulate until
                // they reach a whole degree.
                this.DeltaRotateAngle = Math.Round(Vector.AngleBetween(this._currentVector, point), 0);

                (this.RenderTransform as RotateTransform).Angle += this.DeltaRotateAngle;
                this.RotateAngle += this.DeltaRotateAngle;

                // Once the thumb has turned, the next delta is measured from this mouse position,
                // not from where the drag started.
                if (this.DeltaRotateAngle != 0)
                    this._currentVector = point;
            }
        }
    }
}
