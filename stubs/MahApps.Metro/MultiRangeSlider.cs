// Stand-in for the MultiRangeSlider of the MahApps.Metro controls namespace (not served by any registry
// here): a track with a lower (left) and an upper (right) thumb over 0..1. Pressing a thumb selects it
// (the other one is deselected) and dragging moves it; each raises RangeSelectionChanged, and the drags
// are handed on as Lower/UpperThumbDrag* events.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MahApps.Metro.Controls
{
    public class RangeSelectionChangedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>A thumb of MultiRangeSlider that can be the selected one.</summary>
    public class RangeThumb : Thumb
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(RangeThumb),
                new PropertyMetadata(false, (d, e) => ((RangeThumb)d).Opacity = (bool)e.NewValue ? 1 : 0.6));

        public RangeThumb()
        {
            Opacity = 0.6;
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
    }

    public class MultiRangeSlider : Grid
    {
        private const double ThumbWidth = 10;

        public static readonly DependencyProperty LowerValueProperty =
            DependencyProperty.Register("LowerValue", typeof(double), typeof(MultiRangeSlider),
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty UpperValueProperty =
            DependencyProperty.Register("UpperValue", typeof(double), typeof(MultiRangeSlider),
                new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public event EventHandler<RangeSelectionChangedEventArgs> RangeSelectionChanged;
        public event DragStartedEventHandler LowerThumbDragStarted;
        public event DragDeltaEventHandler LowerThumbDragDelta;
        public event DragCompletedEventHandler LowerThumbDragCompleted;
        public event DragStartedEventHandler UpperThumbDragStarted;
        public event DragDeltaEventHandler UpperThumbDragDelta;
        public event DragCompletedEventHandler UpperThumbDragCompleted;

        public MultiRangeSlider()
        {
            Height = 20;
            Children.Add(new Rectangle { Height = 4, Fill = Brushes.Gray, Margin = new Thickness(ThumbWidth / 2, 0, ThumbWidth / 2, 0) });
            LeftSelectedThumb = AddThumb(true);
            RightSelectedThumb = AddThumb(false);
            SizeChanged += (s, e) => PlaceThumbs();
        }

        public RangeThumb LeftSelectedThumb { get; }

        public RangeThumb RightSelectedThumb { get; }

        /// <summary>Position of the left thumb, 0..UpperValue.</summary>
        public double LowerValue
        {
            get { return (double)GetValue(LowerValueProperty); }
            set { SetValue(LowerValueProperty, value); }
        }

        /// <summary>Position of the right thumb, LowerValue..1.</summary>
        public double UpperValue
        {
            get { return (double)GetValue(UpperValueProperty); }
            set { SetValue(UpperValueProperty, value); }
        }

        private RangeThumb AddThumb(bool lower)
        {
            var thumb = new RangeThumb { Width = ThumbWidth, HorizontalAlignment = HorizontalAlignment.Left };
            thumb.DragStarted += (s, e) =>
            {
                Select(thumb);
                (lower ? LowerThumbDragStarted : UpperThumbDragStarted)?.Invoke(this, e);
            };
            thumb.DragDelta += (s, e) =>
            {
                double track = ActualWidth - ThumbWidth;
                if (track > 0)
                {
                    if (lower)
                        LowerValue = Math.Max(0, Math.Min(UpperValue, LowerValue + e.HorizontalChange / track));
                    else
                        UpperValue = Math.Max(LowerValue, Math.Min(1, UpperValue + e.HorizontalChange / track));
                    RangeSelectionChanged?.Invoke(this, new RangeSelectionChangedEventArgs());
                }
                (lower ? LowerThumbDragDelta : UpperThumbDragDelta)?.Invoke(this, e);
            };
            thumb.DragCompleted += (s, e) => (lower ? LowerThumbDragCompleted : UpperThumbDragCompleted)?.Invoke(this, e);
            Children.Add(thumb);
            return thumb;
        }

        private void Select(RangeThumb thumb)
        {
            if (thumb.IsSelected)
                return;
            LeftSelectedThumb.IsSelected = thumb == LeftSelectedThumb;
            RightSelectedThumb.IsSelected = thumb == RightSelectedThumb;
            RangeSelectionChanged?.Invoke(this, new RangeSelectionChangedEventArgs());
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MultiRangeSlider)d).PlaceThumbs();
        }

        private void PlaceThumbs()
        {
            if (LeftSelectedThumb == null || RightSelectedThumb == null)
                return;
            double track = Math.Max(0, ActualWidth - ThumbWidth);
            LeftSelectedThumb.Margin = new Thickness(LowerValue * track, 0, 0, 0);
            RightSelectedThumb.Margin = new Thickness(UpperValue * track, 0, 0, 0);
        }
    }
}
