/*
 * A WPF palette control with three parts: a pen-size slider, a rotating ring of preset colours,
 * and a rotatable thumb that blends between two colours. Picking a ring colour makes the current
 * palette colour the gradient's start and the picked colour its end, and recomputes per-degree
 * channel steps. Changes to the RotateAngle dependency property paint one-degree swatches along
 * the arc and remember each swatch's colour by angle. A mouse-up on the palette border looks those
 * colours up. Tool buttons, slider changes, colour changes and dragging of the whole control are
 * raised as events for the host to handle.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using TalmeRen.Entity;
using TalmeRen.Enumerates;
using TalmeRen.History;
using TalmeRen.Interface;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalmeRen.WritingPaper.UserControls
{
    /// <summary>
    /// UcPalette.xaml 的交互逻辑
    /// </summary>
    public partial class UcPalette : UserControl
    {
        /// <summary>
        /// Tool-selection, undo and picker events are raised with a null EventArgs, so handlers
        /// must not read the argument.
        /// </summary>
        public event EventHandler SelectPencil;
        public event EventHandler SelectInkBrush;
        public event EventHandler SelectBrush;
        public event EventHandler SelectEraser;
        public event EventHandler UndoOperation;
        public event EventHandler PickerOperation;
        /// <summary>
        /// Carries the final pen thickness as a boxed int, raised only when a slider change
        /// completes.
        /// </summary>
        public event EventHandler<object> SliderChanged;
        public event EventHandler<object> ColorChanged;
        public event EventHandler<DragStartedEventArgs> DragStarted;
        public event EventHandler<DragDeltaEventArgs> DragDelta;
        public event EventHandler<DragCompletedEventArgs> DragCompleted;
        /// <summary>
        /// The colour the gradient arithmetic starts from; it is updated together with CurrentColor
        /// whenever the thumb rotates or the border is clicked.
        /// </summary>
        public Color PaletteCurrentColor
        {
            get { return (Color)GetValue(PaletteCurrentColorProperty); }
            set { this.SetValue(PaletteCurrentColorProperty, value); }
        }
        /// <summary>
        /// ColorChanged fires only when this CLR setter is used; a binding or SetValue on
        /// CurrentColorProperty changes the value without raising it.
        /// </summary>
        public Color CurrentColor
        {
            get { return (Color)GetValue(CurrentColorProperty); }
            set
            {
                this.SetValue(CurrentColorProperty, value);
                ColorChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// Gradient start colour; CalculateCurrentColor clamps every channel between this and
        /// _secondColor.
        /// </summary>
        private Color _firstColor = Colors.Black;

        private Color _secondColor = Colors.Red;
        //存储绘制的颜色值信息，以角度为key值，颜色为value
        private readonly Dictionary<int, Color> _colorsContainer = new Dictionary<int, Color>();

        /// <summary>
        /// Per-degree channel increments set by GetChannelDelta; they stay zero until a ring colour
        /// is picked or the border is clicked, so rotation changes nothing before then.
        /// </summary>
        private double _deltaR;
        private double _deltaG;
        private double _deltaB;

        /// <summary>
        /// When false, the next RotateAngle change skips swatch painting; UpdateSwatchColorEllipse
        /// sets it back to true afterwards.
        /// </summary>
        private bool _isContinuous = true;
        /// <summary>
        /// Reference direction pointing straight up, so border clicks are measured clockwise from
        /// twelve o'clock.
        /// </summary>
        private readonly Vector _orignVector = new Vector(0, -1);
        private bool _isPaletteBorderMouseDown;
        /// <summary>
        /// Last thickness computed while the slider moves; it is reported only on
        /// ValueChangeComplete.
        /// </summary>
        private int PenSize = 5;
        /// <summary>
        /// Pending timer thread that hides the size tip; it is replaced on every slider change.
        /// </summary>
        private Thread slidertipsThread;
        /// <summary>
        /// Set by a touch-down on a ring item and cleared on touch-up; TouchMove rotates the ring
        /// only while it is set.
        /// </summary>
        private bool lstTouchDown = false;
        private Point lstCenterPoint;
        private Vector currentVector;

        /// <summary>
        /// Ring entries; CircularColorChanged parses colorValue as eight hex digits in ARGB order,
        /// and the snapping maths divides 360 by this count.
        /// </summary>
        public List<ColorValues> colorsString { get; } = new List<ColorValues>()
        {
            new ColorValues(){colorValue="#FFC214E2",colorName="Red"},//红
            new ColorValues(){colorValue="#FF143BE2",colorName="Vermillion"},//朱红
            new ColorValues(){colorValue="#FF14B4E2",colorName="Amber"},//琥珀色
            new ColorValues(){colorValue="#FF8DE214",colorName="Gold"},//金色
            new ColorValues(){colorValue="#FFE2DB14",colorName="Yellow"},//黄
            new ColorValues(){colorValue="#FFE28314",colorName="Apple"},//苹果绿
            new ColorValues(){colorValue="#FFE21429",colorName="Chartreuse"},//香草色
            new ColorValues(){colorValue="#FFFFFFFF",colorName="Lime"},//石灰
            new ColorValues(){colorValue="#FF888888",colorName="Green"},//绿色
            new ColorValues(){colorValue="#FF000000",colorName="Mint"},//薄荷绿
            new ColorValues(){colorValue="#FFEDEFC9",colorName="Jade"},//玉绿色
            new ColorValues(){colorValue="#FFD5DC4D",colorName="Turquoise"},//绿松石色
            new ColorValues(){colorValue="#FFDCBF6C",colorName="Cyan"},//湖蓝色
            new ColorValues(){colorValue="#FFE4AF2F",colorName="Azure"},//蔚蓝色
            new ColorValues(){colorValue="#FF4DCB69",colorName="Sapphire"},//蓝宝石色
            new ColorValues(){colorValue="#FF55D7BE",colorName="Cobalt"},//钴蓝色
            new ColorValues(){colorValue="#FF62B7EB",colorName="Blue"},//蓝
            new ColorValues(){colorValue="#FF5683E1",colorName="Violet"},//紫罗兰
            new ColorValues(){colorValue="#FF7074E6",colorName="Purple"},//紫色
            new ColorValues(){colorValue="#FFB26FDE",colorName="Orchid"},//兰花色
        };
        public UcPalette()
        {
            InitializeComponent();
            // The control binds to itself, so XAML bindings resolve against its own properties
            // such as colorsString.
            this.DataContext = this;
            this.Loaded += PaletteUserControl_Loaded;
        }
        /// <summary>
        /// Slider handlers are attached on Loaded rather than in the constructor, and ink brush is
        /// checked here so it is the starting tool.
        /// </summary>
        private void PaletteUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.CircularList.ItemsSource = colorsString;
            this.PaintSlider.ValueChanged += PaintSlider_ValueChanged;
            this.PaintSlider.ValueChangeComplete += PaintSlider_ValueChangeComplete;
            this.rdoInkBrush.IsChecked = true;
        }

        /// <summary>
        /// e is the slider's new value; it is parsed through ToString, and any failure is
        /// swallowed, leaving the tip and PenSize unchanged.
        /// </summary>
        private void PaintSlider_ValueChanged(object sender, object e)
        {
            try
            {
                plSliderSize.Visibility = Visibility.Visible;
                int thickness = CaculateThickness(double.Parse(e.ToString()));
                tbSliderSize.Text = thickness.ToString();
                // Aborting the previous hide thread restarts the one-second countdown, so the tip
                // stays visible while the slider keeps moving.
                if (slidertipsThread != null)
                {
                    slidertipsThread.Abort();
                    slidertipsThread = null;
                }
                // The sleep runs off the UI thread, and the visibility change is marshalled back
                // through the Dispatcher.
                slidertipsThread = new Thread(() =>
                {
                    Thread.Sleep(1000);
                    this.Dispatcher.Invoke(() => { plSliderSize.Visibility = Visibility.Hidden; });
                });
                slidertipsThread.IsBackground = true;
                slidertipsThread.Start();
                PenSize = thickness;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Reports only the settled thickness, so the host is not notified on every intermediate
        /// slider value.
        /// </summary>
        private void PaintSlider_ValueChangeComplete(object sender, EventArgs e)
        {
            SliderChanged?.Invoke(this, PenSize);
        }

        /// <summary>
        /// Maps a slider value to a thickness from 1 to 11: values up to 32 give 1, otherwise
        /// (value - 18) / 14 is rounded up and capped. For example, 50 gives 32/14 ≈ 2.29, which
        /// becomes 3, and anything above 172 gives 11.
        /// </summary>
        private int CaculateThickness(double degree)
        {
            int thickness = 1;

            double start = 14;
            double next = 18;

            if (degree <= (next + start))
            {
                return thickness;
            }

            double rem = (degree - next) / start;

            thickness = (int)rem;

            if (rem - (int)rem > 0)
            {
                thickness++;
            }

            if (thickness > 11)
            {
                thickness = 11;
            }

            return thickness;
        }

        private static readonly DependencyProperty PaletteCurrentColorProperty = DependencyProperty.Register(
            "PaletteCurrentColor", typeof(Color), typeof(UcPalette), new PropertyMetadata(Colors.Black));

        private static readonly DependencyProperty CurrentColorProperty = DependencyProperty.Register(
            "CurrentColor", typeof(Color), typeof(UcPalette),
            new PropertyMetadata(Color.FromRgb(51, 51, 51)));

        /// <summary>
        /// Changing RotateAngle drives both swatch painting and colour recalculation through
        /// OnRotateAngleChanged.
        /// </summary>
        private static readonly DependencyProperty RotateAngleProperty = DependencyProperty.Register(
            "RotateAngle", typeof(double), typeof(UcPalette), new PropertyMetadata(0.0, OnRotateAngleChanged));

        private static void OnRotateAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcPalette palette = d as UcPalette;
            double deltaRotateAngle = (double)e.NewValue - ((double)e.OldValue);
            // Swatches are painted before PaletteCurrentColor changes, so every swatch along the
            // arc is computed from the same starting colour.
            palette.UpdateSwatchColorEllipse((double)e.OldValue, deltaRotateAngle);
            // Both colour properties receive the blend for the whole delta, and the CurrentColor
            // setter also raises ColorChanged.
            palette.CurrentColor = palette.PaletteCurrentColor = palette.CalculateCurrentColor(deltaRotateAngle);
        }

        /// <summary>
        /// Steps one degree at a time from the old angle towards the new one. Each step creates a
        /// swatch, records its colour under the whole-degree angle modulo 360, and replaces any
        /// canvas ellipse with the same tag, so each angle holds at most one swatch. A delta of -3
        /// from 10 paints 9, 8 and 7.
        /// </summary>
        private void UpdateSwatchColorEllipse(double oldRotateAngle, double deltaRotateAngle)
        {
            if (_isContinuous)
            {
                // The fractional part of the delta is dropped, so a change smaller than one degree
                // paints nothing.
                int angle = (int)Math.Abs(deltaRotateAngle);
                int step = deltaRotateAngle < 0 ? -1 : 1;
                //根据角度变化区间内依次绘制和存储颜色（每渐变1度）
                for (int i = 1; i <= angle; i++)
                {
                    var fillColor = CalculateCurrentColor(step * i);
                    double roundAngle = Math.Round(oldRotateAngle + step * i, 0);
                    var ellipse = CreateSampleColor(fillColor, roundAngle);
                    var angleVal = Convert.ToInt32(roundAngle) % 360;
                    // Removing before Add keeps one colour per angle, because Dictionary.Add
                    // throws on a duplicate key.
                    if (_colorsContainer.ContainsKey(angleVal))
                    {
                        _colorsContainer.Remove(angleVal);
                    }

                    _colorsContainer.Add(angleVal, fillColor);
                    // The tag is the swatch angle modulo 360, so a later pass over the same angle
                    // finds and removes the earlier ellipse.
                    var tagval = Convert.ToInt32(ellipse.Tag.ToString());
                    for (int j = 0; j < PaletteCanvas.Children.Count; j++)
                    {
                        var item = PaletteCanvas.Children[j] as Ellipse;
                        if (item != null && Convert.ToInt32(item.Tag) == tagval)
                        {
                            PaletteCanvas.Children.RemoveAt(j);
                            break;
                        }
                    }
                    PaletteCanvas.Children.Add(ellipse);
                }
            }
            // Re-enables painting after a skipped pass, so only one RotateAngle change is ever
            // skipped.
            _isContinuous = true;
        }
        //计算色环当前颜色
        private Color CalculateCurrentColor(double deltaRotateAngle)
        {
            // Blends from PaletteCurrentColor by deltaRotateAngle times each channel step.
            // Rotating below the first colour or above the second returns that end colour
            // unchanged.
            var paletteCurrentColor = this.PaletteCurrentColor;
            if (paletteCurrentColor == _firstColor && deltaRotateAngle < 0)
            {
                return _firstColor;
            }
            if (paletteCurrentColor == _secondColor && deltaRotateAngle > 0)
            {
                return _secondColor;
            }

            Color orignColor = new Color() { A = 255 };
            // Only the upper bound is capped; 720 degrees is the span GetChannelDelta spreads the
            // whole gradient over.
            deltaRotateAngle = Math.Min(deltaRotateAngle, 360 * 2);
            orignColor.R = Convert.ToByte(GetChannelValue(paletteCurrentColor.R, _deltaR, deltaRotateAngle,
                Math.Min(_firstColor.R, _secondColor.R), Math.Max(_firstColor.R, _secondColor.R)));
            orignColor.G = Convert.ToByte(GetChannelValue(paletteCurrentColor.G, _deltaG, deltaRotateAngle,
                Math.Min(_firstColor.G, _secondColor.G), Math.Max(_firstColor.G, _secondColor.G)));
            orignColor.B = Convert.ToByte(GetChannelValue(paletteCurrentColor.B, _deltaB, deltaRotateAngle,
               Math.Min(_firstColor.B, _secondColor.B), Math.Max(_firstColor.B, _secondColor.B)));

            return orignColor;
        }

        /// <summary>
        /// For example, from 0 with step 255/720 ≈ 0.354 over 90 degrees: 0 + 31.875 rounds up to
        /// 32, then is clamped into [channelMin, channelMax].
        /// </summary>
        private byte GetChannelValue(byte value, double channelDelta, double deltaRotateAngle, byte channelMin,
            byte channelMax)
        {
            double orignValue = value + (channelDelta * deltaRotateAngle);
            // Rounding away from the starting value makes any nonzero movement change the channel
            // by at least one.
            orignValue = (orignValue > value) ? Math.Ceiling(orignValue) : Math.Floor(orignValue);
            orignValue = Math.Min(orignValue, channelMax);
            orignValue = Math.Max(channelMin, orignValue);
            return Convert.ToByte(orignValue);
        }

        /// <summary>
        /// The swatch copies the rotate thumb's size, margin and transform origin, so rotating it
        /// by the angle places it where the thumb sat at that angle.
        /// </summary>
        private Ellipse CreateSampleColor(Color fillColor, double rotateAngle)
        {
            var ellipse = new Ellipse
            {
                IsHitTestVisible = false,
                Width = RotateThumb.ActualWidth,
                Height = RotateThumb.ActualHeight,
                Fill = new SolidColorBrush(fillColor),
                Margin = RotateThumb.Margin,
                RenderTransformOrigin = RotateThumb.RenderTransformOrigin,
                RenderTransform = new RotateTransform{Angle = rotateAngle}
            };
            // The tag keeps the fractional modulo of the already-rounded angle;
            // UpdateSwatchColorEllipse compares it as an integer.
            ellipse.Tag = rotateAngle % 360;
            return ellipse;
        }

        /// <summary>
        /// Spreads the difference between the two colours over 720 degrees; for example, red going
        /// from 0 to 255 gives about 0.354 per degree.
        /// </summary>
        private void GetChannelDelta()
        {
            _deltaR = (_secondColor.R - _firstColor.R) * 1d / 720;
            _deltaG = (_secondColor.G - _firstColor.G) * 1d / 720;
            _deltaB = (_secondColor.B - _firstColor.B) * 1d / 720;
        }

        /// <summary>
        /// Turns a click position into an angle, takes the colour painted there (or the first
        /// colour if none), and makes it both the current colour and the new gradient start.
        /// </summary>
        private void PaletteBorder_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_isPaletteBorderMouseDown)
            {
                var position = e.GetPosition(TopCanvas);
                // The thumb's Width and Height are subtracted as the centre offset, so the vector
                // points from that point to the click.
                Vector p1 = new Vector(position.X - RotateThumb.Width, position.Y - RotateThumb.Height);
                // AngleBetween is signed from -180 to 180 and is rounded to whole degrees to match
                // the dictionary keys.
                int angle = Convert.ToInt32(Vector.AngleBetween(_orignVector, p1));
                // Negative angles are shifted into 0..359; for example, -90 becomes 270.
                angle = angle < 0 ? 360 + angle : angle;
                CurrentColor = _colorsContainer.ContainsKey(angle) ? _colorsContainer[angle] : _firstColor;
                PaletteCurrentColor = CurrentColor;
                // The clicked colour becomes the new gradient start, so the following rotation
                // blends from it towards _secondColor.
                _firstColor = CurrentColor;
                RotateTransform rotateTransform = RotateThumb.RenderTransform as RotateTransform;
                if (rotateTransform != null)
                {
                    rotateTransform.Angle = angle;
                }
                // The deltas must be recomputed after _firstColor changes, or rotation would keep
                // stepping by the old gradient.
                GetChannelDelta();
                // Stops the next RotateAngle change from painting swatches over the jump to the
                // clicked angle.
                _isContinuous = false;
                _isPaletteBorderMouseDown = false;
            }
        }
        /// <summary>
        /// Only a mouse-up that follows a mouse-down on the border picks a colour.
        /// </summary>
        private void PaletteBorder_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            _isPaletteBorderMouseDown = true;
        }
        /// <summary>
        /// 渐变色环颜色自动选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CircularColorChanged(object sender, SelectionChangedEventArgs e)
        {
            // The hex string is split into alpha, red, green and blue pairs in that order.
            var colorstring = (CircularList.SelectedItem as ColorValues).colorValue.Replace("#", string.Empty);
            byte a = (byte)Convert.ToUInt32(colorstring.Substring(0, 2), 16);
            byte r = (byte)Convert.ToUInt32(colorstring.Substring(2, 2), 16);
            byte g = (byte)Convert.ToUInt32(colorstring.Substring(4, 2), 16);
            byte b = (byte)Convert.ToUInt32(colorstring.Substring(6, 2), 16);
            SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(a, r, g, b));
            // The colour shown now becomes the gradient start and the picked ring colour its end,
            // so rotation blends between them.
            this._firstColor = PaletteCurrentColor;
            if (brush != null)
            {
                this._secondColor = brush.Color;
                this.CurrentColor = this._secondColor;
            }
            GetChannelDelta();
        }

        /// <summary>
        /// Selects the dragged item and records the ring centre and the starting pointer vector,
        /// which DragDelta measures against. Errors are shown in a message box.
        /// </summary>
        private void CircularThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                var thumb = sender as Thumb;
                thumb.CaptureMouse();

                this.CircularList.SelectedItem = thumb.Tag as ColorValues;

                // The centre is half the list's actual size, so the ring is assumed to rotate
                // about its middle.
                lstCenterPoint = new Point(CircularList.ActualWidth / 2, CircularList.ActualHeight / 2);
                currentVector = Point.Subtract((Mouse.GetPosition(CircularList)), lstCenterPoint);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void CircularThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                var currentVector2 = Point.Subtract((Mouse.GetPosition(CircularList)), lstCenterPoint);
                // The rotation added is the angle from the drag-start vector to the current
                // pointer vector, rounded to whole degrees.
                double delta = Math.Round(Vector.AngleBetween(currentVector, currentVector2), 0);
                var list_transform = CircularList.RenderTransform as RotateTransform;
                list_transform.Angle += delta;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Snaps the ring so an item sits centred: with 20 items each slot is 18 degrees, offset by
        /// 9.
        /// </summary>
        private void CircularThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var thumb = sender as Thumb;
            thumb.ReleaseMouseCapture();

            double angle = (CircularList.RenderTransform as RotateTransform).Angle;

            double count_avr = 360 / colorsString.Count;
            double start_angle = count_avr / 2;

            // For example, an angle of 50 gives (50 - 9) / 18 ≈ 2.28; truncating to 2 snaps it to
            // 9 + 36 = 45.
            double rem = (angle - start_angle) / count_avr;

            if (rem != 0)
            {
                // Truncation moves toward zero, so negative angles snap upward, and % 360 keeps
                // the sign; for example, -20 snaps to -9.
                angle = start_angle + count_avr * ((int)rem);
                angle = Convert.ToInt32(angle) % 360;
                (CircularList.RenderTransform as RotateTransform).Angle = angle;
            }
        }

        /// <summary>
        /// The touch counterpart of DragStarted: it selects the item, records the centre and
        /// starting vector, and arms TouchMove.
        /// </summary>
        private void CircularListItemThumb_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            var thumb = sender as Thumb;
            this.CircularList.SelectedItem = thumb.Tag as ColorValues;
            lstTouchDown = true;
            lstCenterPoint = new Point(CircularList.ActualWidth / 2, CircularList.ActualHeight / 2);
            currentVector = Point.Subtract((Mouse.GetPosition(CircularList)), lstCenterPoint);
        }

        /// <summary>
        /// Applies the same rounded-angle rotation as the mouse drag, but uses the touch point
        /// relative to the list.
        /// </summary>
        private void CircularList_TouchMove(object sender, TouchEventArgs e)
        {
            try
            {
                if (lstTouchDown)
                {
                    var currentVector2 = Point.Subtract(e.GetTouchPoint(CircularList).Position, lstCenterPoint);
                    double delta = Math.Round(Vector.AngleBetween(currentVector, currentVector2), 0);
                    var list_transform = CircularList.RenderTransform as RotateTransform;
                    list_transform.Angle += delta;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Clears the touch flag, then snaps to the nearest slot with the same arithmetic as
        /// CircularThumb_DragCompleted.
        /// </summary>
        private void CircularList_TouchUp(object sender, TouchEventArgs e)
        {
            if (lstTouchDown)
            {
                lstTouchDown = false;

                double angle = (CircularList.RenderTransform as RotateTransform).Angle;

                double count_avr = 360 / colorsString.Count;
                double start_angle = count_avr / 2;

                double rem = (angle - start_angle) / count_avr;

                if (rem != 0)
                {
                    angle = start_angle + count_avr * ((int)rem);
                    angle = Convert.ToInt32(angle) % 360;
                    (CircularList.RenderTransform as RotateTransform).Angle = angle;
                }
            }
        }

        /// <summary>
        /// Each radio button's Checked handler only forwards the selection to the host.
        /// </summary>
        private void RdoPencil_Checked(object sender, RoutedEventArgs e)
        {
            SelectPencil?.Invoke(this, null);

        }
        private void RdoBrush_Checked(object sender, RoutedEventArgs e)
        {
            SelectBrush?.Invoke(this, null);
        }
        private void RdoInkBrush_Checked(object sender, RoutedEventArgs e)
        {
            SelectInkBrush?.Invoke(this, null);
        }
        private void RdoEraser_Checked(object sender, RoutedEventArgs e)
        {
            SelectEraser?.Invoke(this, null);
        }

        private void BtnUndo_Click(object sender, RoutedEventArgs e)
        {
            UndoOperation?.Invoke(this, null);
        }

        private void BtnPicker_Click(object sender, RoutedEventArgs e)
        {
            PickerOperation?.Invoke(this, null);
        }
        /// <summary>
        /// While the control is being dragged, everything except the thumb is hidden and the thumb
        /// icon is swapped for its expand variant.
        /// </summary>
        private void CollapseControl()
        {
            this.plRoot.Background = Brushes.Transparent;
            this.plThumb.BorderBrush = Brushes.Black;
            this.plListColor.Visibility = Visibility.Hidden;
            this.plToolsBttton.Visibility = Visibility.Hidden;
            this.PaletteCanvas.Visibility = Visibility.Hidden;
            this.plSlider.Visibility = Visibility.Hidden;
            var icon = this.FindResource("drawingImage_icon_m_move_expand_");
            thumbImg.ImageSource = icon as ImageSource;
        }

        /// <summary>
        /// Restores the background, border, hidden panels and normal move icon that CollapseControl
        /// changed.
        /// </summary>
        private void ShowControl()
        {
            var style = this.FindResource("C6_Brush");
            this.plRoot.Background = style as Brush;
            this.plThumb.BorderBrush = Brushes.White;
            this.plListColor.Visibility = Visibility.Visible;
            this.plToolsBttton.Visibility = Visibility.Visible;
            this.PaletteCanvas.Visibility = Visibility.Visible;
            this.plSlider.Visibility = Visibility.Visible;
            var icon = this.FindResource("drawingImage_icon_m_move_");
            thumbImg.ImageSource = icon as ImageSource;
        }

        /// <summary>
        /// Dragging is forwarded to the host, which moves the control; the palette stays collapsed
        /// for every delta.
        /// </summary>
        private void PaletteThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            CollapseControl();
            DragStarted?.Invoke(this, e);
        }

        private void PaletteThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            CollapseControl();
            DragDelta?.Invoke(this, e);
        }

        /// <summary>
        /// The control reappears only when the drag ends.
        /// </summary>
        private void PaletteThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            ShowControl();
            DragCompleted?.Invoke(this, e);
        }

        /// <summary>
        /// Lets the host enable the undo button only when there is something to undo.
        /// </summary>
        public void UndoEventEnable(bool enable)
        {
            this.btnUndo.IsEnabled = enable;
        }
    }

    /// <summary>
    /// A ring entry: a display name and an ARGB hex string.
    /// </summary>
    public class ColorValues
    {
        public string colorValue { get; set; }
        public string colorName { get; set; }

        public ColorValues()
        {

        }
    }
}
