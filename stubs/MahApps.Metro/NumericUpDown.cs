// Stand-in for MahApps.Metro's NumericUpDown (not served by any registry here): a text box holding a
// nullable number kept within Minimum..Maximum. Typed text becomes Value when the box loses focus
// (before LostFocus reaches its handlers); Up and Down step the value by Interval. Both set the
// current value, so a one-way binding on Value stays in place.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// Unlike MahApps, whose NumericUpDown is a templated Control with its own up and down buttons
    /// around an inner text box, this stub is itself the TextBox and steps the value only with the
    /// Up and Down keys; it also raises no ValueChanged event.
    /// </summary>
    public class NumericUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(NumericUpDown),
                new PropertyMetadata(double.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(NumericUpDown),
                new PropertyMetadata(double.MaxValue, OnRangeChanged));

        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register("Interval", typeof(double), typeof(NumericUpDown), new PropertyMetadata(1d));

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Interval
        {
            get { return (double)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var box = (NumericUpDown)d;
            var value = (double?)baseValue;
            if (!value.HasValue)
                return null;
            if (value.Value < box.Minimum)
                return box.Minimum;
            if (value.Value > box.Maximum)
                return box.Maximum;
            return value;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var value = (double?)e.NewValue;
            ((NumericUpDown)d).Text = value.HasValue ? value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        private void CommitText()
        {
            if (string.IsNullOrWhiteSpace(Text))
            {
                SetCurrentValue(ValueProperty, null);
            }
            else if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double typed))
            {
                SetCurrentValue(ValueProperty, typed);
            }
            // Text that is no number goes back to the value the box holds.
            var value = Value;
            Text = value.HasValue ? value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            CommitText();
            base.OnLostFocus(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                CommitText();
                double step = e.Key == Key.Up ? Interval : -Interval;
                SetCurrentValue(ValueProperty, (Value ?? 0) + step);
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }
    }
}
