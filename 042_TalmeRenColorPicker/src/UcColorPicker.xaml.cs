/*
 * Implements a WPF color picker control whose popup offers a color image, ARGB sliders, swatch
 * rectangles, a transparent button and a full-screen eyedropper. SelectedColor is the shared
 * state: slider moves rebuild it in SetColorByARGB, clicks or drags on the image sample a bitmap
 * pixel in UpdateColor, and UpdateTextBoxes writes it back to the sliders and hex label. Three
 * bubbling routed events report progress: Started when the popup opens, Changed on each color
 * change, and End when a choice is committed, which also closes the popup. rectOldColor shows the
 * last committed color, while the live color can differ during a drag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TalmeRen.ColorPicker
{
    /// <summary>
    /// UcColorPicker.xaml 的交互逻辑
    /// </summary>
    public partial class UcColorPicker : UserControl
    {
        /// <summary>
        /// Has no change callback, so assigning it neither refreshes the sliders nor raises events;
        /// every caller follows the assignment with UpdateTextBoxes, SetSelectedColor or
        /// OnColorChanged.
        /// </summary>
        public Color SelectedColor
        {
            get => (Color) GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        /// <summary>
        /// Starts as Transparent and has no change callback, so assigning it directly leaves the
        /// sliders and label as they were.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register(nameof(SelectedColor),
                typeof(Color),
                typeof(UcColorPicker),
                new PropertyMetadata(Colors.Transparent)
                );

        /// <summary>
        /// Defaults to true; only a change to false has any visible effect, through the callback
        /// below.
        /// </summary>
        public static readonly DependencyProperty BoolDisplayColorProperty = DependencyProperty.Register("BoolDisplayColor",
            typeof(bool),
            typeof(UcColorPicker),
            new PropertyMetadata(true, BoolDisplayColorPropertyChangedCallback)
            );

        public bool BoolDisplayColor
        {
            get => (bool) GetValue(BoolDisplayColorProperty);
            set => SetValue(BoolDisplayColorProperty, value);
        }

        #region 颜色选择器事件
        //颜色发生变化
        public static readonly RoutedEvent SelectColorChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectColorChangedEvent",
            RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventArgs<object>),
            typeof(UcColorPicker));

        /// <summary>
        /// The color is carried as the event's source object in a plain RoutedEventArgs, not in the
        /// argument type named at registration, so handlers read it from the args' source.
        /// </summary>
        public virtual void OnColorChanged(Color obj)
        {
            RoutedEventArgs arg = new RoutedEventArgs(SelectColorChangedEvent, obj);
            RaiseEvent(arg);
        }

        /// <summary>
        /// CLR wrapper so handlers can be attached in XAML or code; they are stored on this
        /// element's routed handler list.
        /// </summary>
        public event RoutedEventHandler SelectColorChanged
        {
            add { this.AddHandler(SelectColorChangedEvent, value); }
            remove { this.RemoveHandler(SelectColorChangedEvent, value); }
        }

        //颜色状态发生变化
        public static readonly RoutedEvent SelectColorStartedEvent = EventManager.RegisterRoutedEvent(
            "SelectColorStartedEvent",
            RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventArgs<object>),
            typeof(UcColorPicker));

        /// <summary>
        /// Raised only from Button_Click, with the color current at the moment the popup opens.
        /// </summary>
        public virtual void OnSelectColorStarted(Color obj)
        {
            RoutedEventArgs arg = new RoutedEventArgs(SelectColorStartedEvent, obj);
            RaiseEvent(arg);
        }

        public event RoutedEventHandler SelectColorStarted
        {
            add { this.AddHandler(SelectColorStartedEvent, value); }
            remove { this.RemoveHandler(SelectColorStartedEvent, value); }
        }

        //颜色选择结束
        public static readonly RoutedEvent SelectColorEndEvent = EventManager.RegisterRoutedEvent(
            "SelectColorEndEvent",
            RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventArgs<object>),
            typeof(UcColorPicker));

        /// <summary>
        /// Every committing path (mouse-up, swatch, transparent button, eyedropper) comes here, so
        /// the popup is closed before End handlers run.
        /// </summary>
        public virtual void OnSelectColorEnd(Color obj)
        {
            ShapePopup.IsOpen = false;
            RoutedEventArgs arg = new RoutedEventArgs(SelectColorEndEvent, obj);
            RaiseEvent(arg);
        }

        public event RoutedEventHandler SelectColorEnd
        {
            add { this.AddHandler(SelectColorEndEvent, value); }
            remove { this.RemoveHandler(SelectColorEndEvent, value); }
        }
        #endregion


        /// <summary>
        /// True while UpdateTextBoxes writes the four sliders. Without it, writing sliderAlpha
        /// first would fire Slider_ValueChanged with the old R, G and B, and SelectedColor would be
        /// overwritten before the other sliders were set.
        /// </summary>
        private bool blIgnoreValueChanged;

        /// <summary>
        /// A control created from XAML uses this constructor and starts Transparent.
        /// </summary>
        public UcColorPicker() : this(Colors.Transparent)
        {
        }

        public UcColorPicker(Color initialColor)
        {
            InitializeComponent();
            // Runs before the slider handlers are attached, so the initial slider writes cannot
            // feed back; it still raises a Changed event during construction.
            this.SetSelectedColor(initialColor);
            this.sliderRed.ValueChanged += this.Slider_ValueChanged;
            this.sliderGreen.ValueChanged += this.Slider_ValueChanged;
            this.sliderBlue.ValueChanged += this.Slider_ValueChanged;
            this.sliderAlpha.ValueChanged += this.Slider_ValueChanged;

            // Releasing any slider reuses the image mouse-up handler, so finishing a slider drag
            // commits the color and closes the popup.
            this.sliderRed.PreviewMouseUp += this.canvasImage_MouseUp;
            this.sliderGreen.PreviewMouseUp += this.canvasImage_MouseUp;
            this.sliderBlue.PreviewMouseUp += this.canvasImage_MouseUp;
            this.sliderAlpha.PreviewMouseUp += this.canvasImage_MouseUp;
        }

        private void ShapePopup_Opened(object sender, EventArgs e)
        {
            // Aligns the popup's right edge with the button's right edge; e.g. a 300-wide panel
            // and a 40-wide button give an offset of -260. It reads Width, not ActualWidth, so
            // plColorPicker needs an explicit Width.
            ShapePopup.HorizontalOffset = -(plColorPicker.Width - btnSelect.ActualWidth);
        }

        //图片拖动鼠标事件
        private void CanvasImage_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Plain hovering is ignored; only a drag with the left button pressed keeps sampling.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.UpdateColor();
            }
        }

        //图片点击鼠标事件
        private void CanvasImage_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.UpdateColor();
        }

        //图片鼠标up事件
        private void canvasImage_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Mouse-up is the commit point for image and slider picks, so the committed swatch is
            // updated before End is raised.
            this.rectOldColor.Fill = new SolidColorBrush(SelectedColor);
            OnSelectColorEnd(SelectedColor);
        }

        //最近使用的颜色 标准色 框框点击事件
        private void rectColor_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only Rectangle senders filled with a SolidColorBrush are handled; any other sender
            // or fill returns without changing the color.
            if (!((sender as System.Windows.Shapes.Rectangle)?.Fill is SolidColorBrush solidColorBrush))
            {
                return;
            }

            this.SelectedColor = solidColorBrush.Color;
            this.SetSelectedColor();
            OnSelectColorEnd(SelectedColor);
        }

        /// <summary>
        /// 打开屏幕取色窗口选择颜色
        /// </summary>
        private void btnPicker_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the popup open while the modal eyedropper window takes focus; the finally
            // block restores it.
            ShapePopup.StaysOpen = true;
            this.btnPicker.Visibility = Visibility.Hidden;
            this.rectPicker.Visibility = Visibility.Visible;
            try
            {
                // A new window is made for each pick; its live samples only repaint rectPicker as
                // a preview.
                WinColorPicker win = new WinColorPicker();
                win.ColorChangedEvent += WinColorPicker_ColorChangedEvent;
                // ShowDialog returns true only when the window sets DialogResult after a mouse
                // press; closing it any other way leaves SelectedColor unchanged.
                if (win.ShowDialog() == true)
                {
                    // The mouse press itself publishes no color, so this reads the preview fill
                    // left by the last mouse move before the press.
                    this.SelectedColor = (this.rectPicker.Fill as SolidColorBrush).Color;
                    this.SetSelectedColor();
                    OnSelectColorEnd(SelectedColor);
                }
            }
            finally
            {
                // Runs even if the dialog throws, so the button and its preview rectangle always
                // return to the idle state.
                this.btnPicker.Visibility = Visibility.Visible;
                this.rectPicker.Visibility = Visibility.Hidden;
                this.rectPicker.Fill = Brushes.Transparent;
                ShapePopup.StaysOpen = false;
            }
        }

        /// <summary>
        /// 取色器颜色改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="color"></param>
        private void WinColorPicker_ColorChangedEvent(object sender, Color color)
        {
            this.rectPicker.Fill = new SolidColorBrush(color);
        }

        /// <summary>
        /// 滑动块值发生改变
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.blIgnoreValueChanged)
            {
                return;
            }

            // Slider values are doubles, and the byte casts drop the fraction; e.g. 127.9 becomes
            // 127.
            this.SetColorByARGB((byte) this.sliderAlpha.Value, (byte) this.sliderRed.Value, (byte) this.sliderGreen.Value, (byte) this.sliderBlue.Value);
        }

        private static void BoolDisplayColorPropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            // Static callback shared by all instances, so it has to recover which control changed.
            if (!(dependencyObject is UcColorPicker ucColorPicker))
            {
                return;
            }
            // Only false is acted on: it shows rteGray, and a later change back to true does not
            // hide it here.
            if (!(bool)e.NewValue)
            {
                ucColorPicker.rteGray.Visibility=Visibility.Visible;
            }
            
        }

        /// <summary>
        /// 弹出颜色选择面板
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Opening the popup triggers ShapePopup_Opened, which positions it.
            this.ShapePopup.IsOpen = true;
            OnSelectColorStarted(SelectedColor);
        }

        /// <summary>
        /// 透明色
        /// </summary>
        private void btnTransparent_Click(object sender, RoutedEventArgs e)
        {
            // Transparent is committed at once, with no mouse-up needed.
            SelectedColor = Colors.Transparent;
            this.SetSelectedColor();
            OnSelectColorEnd(SelectedColor);
        }

        #region 颜色改变事件

        #region 根据ARGB确定颜色

        /// <summary>
        /// 根据argb确定颜色
        /// </summary>
        /// <param name="a"></param>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        private void SetColorByARGB(byte a, byte r, byte g, byte b)
        {
            // The sliders are the input here, so they are not rewritten and rectOldColor is left
            // alone. The label shows AARRGGBB, e.g. A=255, R=16, G=32, B=255 gives "#FF1020FF".
            this.SelectedColor = Color.FromArgb(a, r, g, b);
            this.lblColor.Text = string.Format("#{0}{1}{2}{3}", this.SelectedColor.A.ToString("X2"),
                this.SelectedColor.R.ToString("X2"), this.SelectedColor.G.ToString("X2"), this.SelectedColor.B.ToString("X2"));
            OnColorChanged(this.SelectedColor);
        }

        #endregion

        #region 外部设置选择器颜色
        /// <summary>
        /// Public entry point for setting the color from outside: it syncs the sliders and raises
        /// Changed, but unlike the private overload it does not update rectOldColor and raises no
        /// End.
        /// </summary>
        public void SetSelectedColor(Color color)
        {
            this.SelectedColor = color;
            this.UpdateTextBoxes();
            OnColorChanged(this.SelectedColor);
        }
        #endregion

        #region 根据鼠标位置确定颜色

        private void UpdateColor()
        {
            try
            {
                // The cursor position is read relative to canvasImage and truncated. The bounds
                // check compares it with ColorImage's size, so canvas units are treated as bitmap
                // pixel coordinates.
                int x = (int) Mouse.GetPosition(this.canvasImage).X;
                int y = (int) Mouse.GetPosition(this.canvasImage).Y;
                if (x < 0 || y < 0 || x > this.ColorImage.Width - 1 || y > this.ColorImage.Height - 1)
                {
                    return;
                }

                System.Windows.Media.Imaging.CroppedBitmap crop = new System.Windows.Media.Imaging.CroppedBitmap(this.ColorImage.Source as System.Windows.Media.Imaging.BitmapSource, new System.Windows.Int32Rect(x, y, 1, 1));
                byte[] pixel = new byte[4];
                crop.CopyPixels(pixel, 4, 0);
                // Both offsets subtract half the Width, which centres the marker on the cursor
                // only if the ellipse is as tall as it is wide.
                this.ellipsePixel.SetValue(Canvas.LeftProperty,
                    Mouse.GetPosition(this.canvasImage).X - this.ellipsePixel.Width / 2);
                this.ellipsePixel.SetValue(Canvas.TopProperty,
                    Mouse.GetPosition(this.canvasImage).Y - this.ellipsePixel.Width / 2);
                this.canvasImage.InvalidateVisual();
                Color c = Color.FromArgb(pixel[3], pixel[2], pixel[1], pixel[0]);
                // Changed is raised only when the sampled pixel differs, so a drag within one
                // uniform area raises no repeated events.
                if (!c.Equals(this.SelectedColor))
                {
                    this.SelectedColor = c;
                    OnColorChanged(this.SelectedColor);
                }

                // The sliders and label are refreshed on every sample, even when the color is
                // unchanged.
                this.UpdateTextBoxes();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 更新水晶球位置
        /// </summary>
        private void UpdateCursorEllipse(Color searchColor)
        {
            Color c = new Color();
            byte[] pixel = new byte[4];
            int x = 0, y = 0;
            // Candidate pixels below are built with alpha 255, so the search color's alpha is
            // forced to match; translucent colors are then found by RGB alone.
            searchColor.A = 255;
            for (x = 0; x <= this.canvasImage.Width - 1; x++)
            {
                for (y = 0; y <= this.canvasImage.Height - 1; y++)
                {
                    System.Windows.Media.Imaging.CroppedBitmap crop = new System.Windows.Media.Imaging.CroppedBitmap(this.ColorImage.Source as System.Windows.Media.Imaging.BitmapSource, new System.Windows.Int32Rect(y, x, 1, 1));
                    crop.CopyPixels(pixel, 4, 0);
                    c = Color.FromArgb(255, pixel[2], pixel[1], pixel[0]);
                    if (c == searchColor)
                    {
                        break;
                    }
                }

                if (c == searchColor)
                {
                    break;
                }
            }

            // If nothing matches, or the color is black, the marker goes to column 75, row 0.
            if (c != searchColor || searchColor == Colors.Black)
            {
                y = 75;
                x = 0;
            }

            this.ellipsePixel.SetValue(Canvas.LeftProperty, y - this.ellipsePixel.Width / 2);
            this.ellipsePixel.SetValue(Canvas.TopProperty, x - this.ellipsePixel.Width / 2);
        }

        //根据选择的值 更新rgb值
        private void UpdateTextBoxes()
        {
            // Raising the flag before any slider write is what stops Slider_ValueChanged from
            // rebuilding the color from half-updated sliders.
            this.blIgnoreValueChanged = true;
            try
            {
                this.sliderAlpha.Value = this.SelectedColor.A;
                this.sliderRed.Value = this.SelectedColor.R;
                this.sliderGreen.Value = this.SelectedColor.G;
                this.sliderBlue.Value = this.SelectedColor.B;
                this.lblColor.Text = string.Format("#{0}{1}{2}{3}", this.SelectedColor.A.ToString("X2"),
                    this.SelectedColor.R.ToString("X2"), this.SelectedColor.G.ToString("X2"), this.SelectedColor.B.ToString("X2"));
            }
            finally
            {
                // Reset in finally so a throwing slider write cannot leave slider input
                // permanently ignored.
                this.blIgnoreValueChanged = false;
            }
        }

        /// <summary>
        /// 设置颜色颜色
        /// </summary>
        private void SetSelectedColor()
        {
            // Used after a committed choice: besides syncing the sliders it moves the committed
            // swatch, then raises Changed.
            this.UpdateTextBoxes();
            this.rectOldColor.Fill = new SolidColorBrush(this.SelectedColor);
            OnColorChanged(this.SelectedColor);
        }

        #endregion

        #endregion



    }
}
