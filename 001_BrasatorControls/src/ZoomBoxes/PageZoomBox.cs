using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Brasator.Controls.ZoomBoxes
{
    /// <summary>
    /// Zoom bar of the editing page: a slider and the percentage. The scale is laid on the element
    /// handed to SetElement, and the same scale stays when another element is handed in.
    /// </summary>
    public class PageZoomBox : UserControl
    {
        private readonly Slider slider;
        private readonly TextBlock txtScale;
        private readonly ScaleTransform scaleTransform = new ScaleTransform();
        private FrameworkElement element;

        /// <summary>
        /// Raised with the new horizontal and vertical scale.
        /// </summary>
        public event Action<double, double> ZoomScaleChanged;

        public PageZoomBox()
        {
            slider = new Slider { Minimum = 0.1, Maximum = 4, Value = 1, Width = 120, VerticalAlignment = VerticalAlignment.Center };
            txtScale = new TextBlock { Text = "100%", Width = 40, Margin = new Thickness(4, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
            slider.ValueChanged += (s, e) => SetScale(e.NewValue);
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(slider);
            panel.Children.Add(txtScale);
            Content = panel;
        }

        public void SetElement(FrameworkElement element)
        {
            if (this.element != null && this.element.LayoutTransform == scaleTransform)
            {
                this.element.LayoutTransform = Transform.Identity;
            }
            this.element = element;
            if (element != null)
            {
                element.LayoutTransform = scaleTransform;
            }
        }

        /// <summary>
        /// Sets the scale, e.g. the one that fits the page into the editing area.
        /// </summary>
        public void ResetPageScaleSize(double scale)
        {
            slider.Value = scale;
        }

        private void SetScale(double scale)
        {
            scaleTransform.ScaleX = scale;
            scaleTransform.ScaleY = scale;
            txtScale.Text = Math.Round(scale * 100) + "%";
            ZoomScaleChanged?.Invoke(scale, scale);
        }
    }
}
