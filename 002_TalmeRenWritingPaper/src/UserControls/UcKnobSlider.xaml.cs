/*
 * Circular knob slider. Dragging an ellipse sets knob.Value from the pointer's angle around a
 * template canvas and copies that value into CurrentValue. ValueChanged reports each change as an
 * int, and ValueChangeComplete marks the end of a drag. A press flag is set on mouse down and
 * cleared on mouse up, or on a move without the left button; it brackets each drag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using TalmeRen.WritingPaper.Utility;

namespace TalmeRen.WritingPaper.UserControls
{
    /// <summary>
    /// UcKnobSlider.xaml 的交互逻辑
    /// </summary>
    public partial class UcKnobSlider : UserControl
    {
        public event EventHandler<object> ValueChanged;
        public event EventHandler ValueChangeComplete;
        /// <summary>
        /// Starts at 0 and is not synced with the knob's initial value from Loaded; it changes only
        /// during a drag or by direct assignment.
        /// </summary>
        private double currentValue = 0;
        /// <summary>
        ///     当前值
        /// </summary>
        public double CurrentValue
        {
            get { return currentValue; }
            set
            {
                if (currentValue != value)
                {
                    currentValue = value;
                    // Equal values raise nothing, and the payload is truncated, so 85.9 is sent as
                    // 85.
                    ValueChanged?.Invoke(this, (int)currentValue);
                }
            }
        }

        public UcKnobSlider()
        {
            InitializeComponent();
            this.Loaded += UcKnobSlider_Loaded;
        }

        private void UcKnobSlider_Loaded(object sender, RoutedEventArgs e)
        {
            // The range 0 to 360 matches the full-turn mapping in the move handler.
            knob.Maximum = 360;
            knob.Minimum = 0;
            knob.Value = 85;
        }

        #region --Event Region --

        private bool _isPressed = false;
        private Canvas _templateCanvas = null;
        private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as Ellipse).CaptureMouse();
            _isPressed = true;
        }

        private void Ellipse_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isPressed)
            {
                ValueChangeComplete?.Invoke(this, null);
            }
            _isPressed = false;
            (sender as Ellipse).ReleaseMouseCapture();
        }

        private void Ellipse_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isPressed && e.LeftButton == MouseButtonState.Pressed)
            {
                // The canvas is found once and cached; the slider point sits one Canvas deeper, so
                // its search climbs two levels.
                if (_templateCanvas == null)
                {
                    if ((sender as Ellipse).Name == "eSliderPoint")
                    {
                        Canvas cTrack = (e.Source as Ellipse).FindParent<Canvas>();
                       _templateCanvas = cTrack.FindParent<Canvas>();
                    }
                    else
                    {
                        _templateCanvas = (e.Source as Ellipse).FindParent<Canvas>();
                        if (_templateCanvas == null)
                        {
                            return;
                        }
                    }
                }
                double angle = SliderHelper.GetAngleR(e.GetPosition(_templateCanvas), 100);
                // GetAngleR's result is taken as radians over a full turn: with range 0 to 360, an
                // angle of π gives 180.
                knob.Value = (knob.Maximum - knob.Minimum) * angle / (2 * Math.PI);
                CurrentValue = knob.Value;

            }
            else
            {
                // A move without the left button while still flagged counts as the end of the
                // drag, covering a release the up handler did not see.
                if (_isPressed)
                {
                    ValueChangeComplete?.Invoke(this, null);
                }
                _isPressed = false;
            }
        }


        #endregion
    }
}
