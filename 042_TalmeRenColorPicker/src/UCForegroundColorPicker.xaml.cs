/*
 * A WPF popup color picker lets the user choose a color in several ways: clicking or dragging on a
 * color image, moving four ARGB sliders, clicking swatch rectangles, choosing transparent, or
 * accepting a WinColorPicker dialog. SelectedColor is the shared state. Each path writes it and
 * then syncs either the sliders and hex label or only the label, raising SelectColorChanged.
 * Button_Click opens the popup and raises SelectColorStarted. Mouse-up, swatch, transparent and
 * accepted-dialog paths raise SelectColorEnd, which also closes the popup. blIgnoreValueChanged
 * stops slider writes made during syncing from feeding back into SetColorByARGB.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using UserControl = System.Windows.Controls.UserControl;

namespace TalmeRen.ColorPicker
{
    public partial class ForegroundColorPicker : UserControl
    {
        #region Property

        /// <summary>
        /// Assigning this directly neither moves the sliders nor raises SelectColorChanged;
        /// SetSelectedColor(Color) does both.
        /// </summary>
        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// Defaults to true; the change callback reacts only when the new value is false, by
        /// showing rteGray.
        /// </summary>
        public bool BoolDisplayColor
        {
            get { return (bool)GetValue(BoolDisplayColorProperty); }
            set { SetValue(BoolDisplayColorProperty, value); }
        }

        #endregion

        #region DependencyProperty

        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ForegroundColorPicker), new PropertyMetadata(Colors.Transparent));

        public static readonly DependencyProperty BoolDisplayColorProperty =
            DependencyProperty.Register("BoolDisplayColor", typeof(bool), typeof(ForegroundColorPicker), new PropertyMetadata(true, BoolDisplayColorPropertyChangedCallback));

        #endregion

        #region Events

        /// <summary>
        /// 颜色值改变事件
        /// </summary>
        public static readonly RoutedEvent SelectColorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectColorChangedEvent", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(ForegroundColorPicker));

        /// <summary>
        /// The color is passed as the RoutedEventArgs source, so handlers read it from e.Source
        /// rather than from a typed property.
        /// </summary>
        public virtual void OnColorChanged(Color obj)
        {
            var eventArgs = new RoutedEventArgs(SelectColorChangedEvent, obj);
            RaiseEvent(eventArgs);
        }

        public event RoutedEventHandler SelectColorChanged
        {
            add
            {
                AddHandler(SelectColorChangedEvent, value);
            }
            remove
            {
                RemoveHandler(SelectColorChangedEvent, value);
            }
        }

        /// <summary>
        /// 开始选色事件
        /// </summary>
        public static readonly RoutedEvent SelectColorStartedEvent =
            EventManager.RegisterRoutedEvent("SelectColorStartedEvent", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(ForegroundColorPicker));


        public virtual void OnSelectColorStarted(Color obj)
        {
            var eventArgs = new RoutedEventArgs(SelectColorStartedEvent, obj);
            RaiseEvent(eventArgs);
        }

        public event RoutedEventHandler SelectColorStarted
        {
            add
            {
                AddHandler(SelectColorStartedEvent, value);
            }
            remove
            {
                RemoveHandler(SelectColorStartedEvent, value);
            }
        }

        /// <summary>
        /// 停止选色事件
        /// </summary>
        public static readonly RoutedEvent SelectColorEndEvent =
            EventManager.RegisterRoutedEvent("SelectColorEndEvent", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(ForegroundColorPicker));

        /// <summary>
        /// The popup is closed before the event is raised, so handlers already see it closed.
        /// </summary>
        public virtual void OnSelectColorEnd(Color obj)
        {
            ShapePopup.IsOpen = false;
            var eventArgs = new RoutedEventArgs(SelectColorEndEvent, obj);
            RaiseEvent(eventArgs);
        }

        public event RoutedEventHandler SelectColorEnd
        {
            add
            {
                AddHandler(SelectColorEndEvent, value);
            }
            remove
            {
                RemoveHandler(SelectColorEndEvent, value);
            }
        }

        #endregion
        /// <summary>
        /// True only while UpdateTextBoxes writes slider values, so those writes are not treated as
        /// user edits.
        /// </summary>
        private bool blIgnoreValueChanged;

        #region Constructor

        public ForegroundColorPicker() : this(Colors.Black)
        {

        }

        public ForegroundColorPicker(Color initialColor)
        {
            InitializeComponent();

            // The initial sync runs before the ValueChanged handlers are attached, so it cannot
            // round-trip through SetColorByARGB.
            SetSelectedColor(initialColor);

            sliderRed.ValueChanged += Slider_ValueChanged;
            sliderGreen.ValueChanged += Slider_ValueChanged;
            sliderBlue.ValueChanged += Slider_ValueChanged;
            sliderAlpha.ValueChanged += Slider_ValueChanged;

            // Releasing any slider goes through the same handler as releasing on the image, which
            // records the old color and ends the selection.
            sliderRed.PreviewMouseUp += canvasImage_MouseUp;
            sliderGreen.PreviewMouseUp += canvasImage_MouseUp;
            sliderBlue.PreviewMouseUp += canvasImage_MouseUp;
            sliderAlpha.PreviewMouseUp += canvasImage_MouseUp;
        }

        #endregion

        #region Event handlers

        private void ShapePopup_Opened(object sender, EventArgs e)
        {
            // Moves the popup left by how much plColorPicker is wider than btnSelect; a 300-wide
            // panel and a 40-wide button give an offset of -260.
            ShapePopup.HorizontalOffset = -(plColorPicker.Width - btnSelect.ActualWidth);
        }

        private void CanvasImage_MouseMove(object sender, MouseEventArgs e)
        {
            // Sampling happens only while the left button is held, so hovering over the image
            // changes nothing.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                UpdateColor();
            }
        }

        private void CanvasImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            UpdateColor();
        }

        private void canvasImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // rectOldColor keeps the last committed color, shown beside the live one.
            rectOldColor.Fill = new SolidColorBrush(SelectedColor);
            OnSelectColorEnd(SelectedColor);
        }

        private void rectColor_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only swatches filled with a SolidColorBrush are used; any other sender or brush is
            // ignored.
            var brushColor = (sender as Rectangle)?.Fill as SolidColorBrush;
            if (brushColor == null)
                return;
            SelectedColor = brushColor.Color;
            SetSelectedColor();

            OnSelectColorEnd(SelectedColor);
        }

        private void btnPicker_Click(object sender, RoutedEventArgs e)
        {
            // StaysOpen is set so the popup is not dismissed while the modal dialog takes the
            // mouse and focus.
            ShapePopup.StaysOpen = true;
            btnPicker.Visibility = Visibility.Hidden;
            rectPicker.Visibility = Visibility.Visible;

            try
            {
                var pickerWin = new WinColorPicker();
                pickerWin.ColorChangedEvent += WinColorPicker_ColorChangedEvent;
                // The dialog's live color reaches rectPicker only through ColorChangedEvent, and
                // on acceptance the result is read back from that fill.
                if (pickerWin.ShowDialog() == true)
                {
                    SelectedColor = (rectPicker.Fill as SolidColorBrush).Color;
                    SetSelectedColor();

                    OnSelectColorEnd(SelectedColor);
                }
            }
            finally
            {
                // The finally block restores the button, hides and clears the preview, and resets
                // StaysOpen even when the dialog throws, so the next opening starts clean.
                btnPicker.Visibility = Visibility.Visible;
                rectPicker.Visibility = Visibility.Hidden;
                rectPicker.Fill = Brushes.Transparent;
                ShapePopup.StaysOpen = false;
            }
        }

        private void WinColorPicker_ColorChangedEvent(object sender, Color color)
        {
            rectPicker.Fill = new SolidColorBrush(color);
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Slider doubles are truncated by the byte cast, so 127.8 becomes 127.
            if (!blIgnoreValueChanged)
                SetColorByARGB((byte)sliderAlpha.Value, (byte)sliderRed.Value, (byte)sliderGreen.Value, (byte)sliderBlue.Value);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ShapePopup.IsOpen = true;
            OnSelectColorStarted(SelectedColor);
        }

        private void btnTransparent_Click(object sender, RoutedEventArgs e)
        {
            SelectedColor = Colors.Transparent;
            SetSelectedColor();

            OnSelectColorEnd(SelectedColor);
        }

        #endregion

        #region Set Color

        private void SetColorByARGB(byte a, byte r, byte g, byte b)
        {
            // Unlike SetSelectedColor, this leaves the sliders untouched and refreshes only the
            // hex text while a slider is dragged.
            SelectedColor = Color.FromArgb(a, r, g, b);
            // For A=255, R=16, G=32, B=0 the label reads #FF102000.
            lblColor.Text = $"#{SelectedColor.A:X2}{SelectedColor.R:X2}{SelectedColor.G:X2}{SelectedColor.B:X2}";
            OnColorChanged(SelectedColor);
        }

        /// <summary>
        /// This public entry assigns the color, syncs sliders and label, and raises
        /// SelectColorChanged, but unlike the parameterless overload it leaves rectOldColor
        /// unchanged.
        /// </summary>
        public void SetSelectedColor(Color color)
        {
            SelectedColor = color;
            UpdateTextBoxes();
            OnColorChanged(SelectedColor);
        }

        #endregion

        #region Update

        private void UpdateColor()
        {
            // Any exception while sampling is swallowed, leaving whatever steps already ran in
            // place.
            try
            {
                int x = (int)Mouse.GetPosition(canvasImage).X; // must be < canvas width
                int y = (int)Mouse.GetPosition(canvasImage).Y; // must be < canvas height

                // Positions outside the image are ignored; with an image 150 wide, x values 0
                // through 149 are accepted.
                if (x < 0 || y < 0 || x > ColorImage.Width - 1 || y > ColorImage.Height - 1)
                    return;

                CroppedBitmap cb = new CroppedBitmap(ColorImage.Source as BitmapSource, new System.Windows.Int32Rect(x, y, 1, 1));
                byte[] pixels = new byte[4];
                cb.CopyPixels(pixels, 4, 0);

                // The marker is centered on the cursor, and its Width is used for both axis
                // offsets.
                ellipsePixel.SetValue(Canvas.LeftProperty, Mouse.GetPosition(canvasImage).X - ellipsePixel.Width / 2);
                ellipsePixel.SetValue(Canvas.TopProperty, Mouse.GetPosition(canvasImage).Y - ellipsePixel.Width / 2);

                canvasImage.InvalidateVisual();

                Color color = Color.FromArgb(pixels[3], pixels[2], pixels[1], pixels[0]); ;
                // SelectColorChanged fires only when the sampled pixel differs, so dragging across
                // one color does not repeat it, while the sliders and label are still refreshed.
                if (!color.Equals(SelectedColor))
                {
                    SelectedColor = color;
                    OnColorChanged(SelectedColor);
                }

                UpdateTextBoxes();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This scans the image pixel by pixel for the first match of searchColor with alpha forced
        /// opaque, then places the marker there. When nothing matches, or the color is black, it
        /// falls back to left 75, top 0.
        /// </summary>
        private void UpdateCursorEllipse(Color searchColor)
        {
            Color foundColor = new Color();
            byte[] pixels = new byte[4];
            int i = 0;
            int j = 0;

            // Color is a struct, so forcing alpha here changes only the local copy, not the
            // caller's value.
            searchColor.A = 0xFF;


            // The bounds come from canvasImage's size, while the crop uses (j, i) as x and y on
            // ColorImage's source.
            for (i = 0; i <= canvasImage.Width - 1; i++)
            {
                for (j = 0; j <= canvasImage.Height - 1; j++)
                {
                    CroppedBitmap cb = new CroppedBitmap(ColorImage.Source as BitmapSource, new System.Windows.Int32Rect(j, i, 1, 1));
                    cb.CopyPixels(pixels, 4, 0);

                    foundColor = Color.FromArgb(0xFF, pixels[2], pixels[1], pixels[0]);

                    if (foundColor == searchColor)
                        break;
                }
                // This break leaves i and j holding the matching coordinates, which set the marker
                // position.
                if (foundColor == searchColor)
                    break;
            }

            if (foundColor != searchColor || searchColor == Colors.Black)
            {
                j = 75;
                i = 0;
            }

            ellipsePixel.SetValue(Canvas.LeftProperty, j - ellipsePixel.Width / 2);
            ellipsePixel.SetValue(Canvas.TopProperty, i - ellipsePixel.Width / 2);
        }

        private void UpdateTextBoxes()
        {
            // Each slider write fires ValueChanged. Without the flag, the alpha write alone would
            // call SetColorByARGB while red, green and blue still held old values, mixing two
            // colors. The finally block always clears the flag.
            blIgnoreValueChanged = true;
            try
            {
                sliderAlpha.Value = SelectedColor.A;
                sliderRed.Value = SelectedColor.R;
                sliderGreen.Value = SelectedColor.G;
                sliderBlue.Value = SelectedColor.B;

                lblColor.Text = $"#{SelectedColor.A:X2}{SelectedColor.R:X2}{SelectedColor.G:X2}{SelectedColor.B:X2}";
            }

            finally
            {
                blIgnoreValueChanged = false;
            }
        }

        /// <summary>
        /// Used by paths that have already assigned SelectedColor; it also commits the color to
        /// rectOldColor.
        /// </summary>
        private void SetSelectedColor()
        {
            UpdateTextBoxes();

            rectOldColor.Fill = new SolidColorBrush(SelectedColor);
            OnColorChanged(SelectedColor);
        }

        private static void BoolDisplayColorPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            ForegroundColorPicker foreground = dependencyObject as ForegroundColorPicker;
            // A non-ForegroundColorPicker sender or a true value leaves rteGray untouched.
            if (foreground != null && (bool)e.NewValue == false)
            {
                foreground.rteGray.Visibility = Visibility.Visible;
            }
        }

        #endregion
    }
}
