using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TalmeRen.ColorPicker
{
    public partial class WinTouchColorPicker : Window
    {
        /// <summary>
        /// 完成吸取制定屏幕的颜色的事件
        /// </summary>
        public event ColorChangedEventHandler ColorChangedEvent;
        public delegate void ColorChangedEventHandler(object sender, System.Windows.Media.Color obj);
        public virtual void OnColorChanged(System.Windows.Media.Color obj)
        {
            ColorChangedEvent?.Invoke(this, obj);
        }
        private double scale = 1.0;
        public System.Windows.Media.Color pickingColor;
        private System.Windows.Media.Color oldColor;
        private WinTouchColorPicker()
        {

        }
       
        public WinTouchColorPicker(System.Windows.Media.Color color)
        {
            InitializeComponent();
            oldColor = color;
            Loaded += WinTouchColorPicker_Loaded;
        }
        private void WinTouchColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            /*获取设备dpi*/
            using (var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                // The system DPI over the 96 DPI baseline; 120 DPI gives a scale of 1.25.
                scale = g.DpiX / 96.0;
            }
            // The window covers the whole virtual screen from its top-left corner, so Canvas
            // coordinates plus the window position give screen coordinates.
            Width = SystemParameters.VirtualScreenWidth;
            Height = SystemParameters.VirtualScreenHeight;
            Left = SystemParameters.VirtualScreenLeft;
            Top = SystemParameters.VirtualScreenTop;

            var pickerLeft = (Width / 2 - plPicker.Width / 2);
            var pickerTop = (Height / 2 - plPicker.Height / 2);
            Canvas.SetTop(plPicker, pickerTop);
            Canvas.SetLeft(plPicker, pickerLeft);
            // Sets the previous colour only after the template exists; the picker stays collapsed
            // until it is positioned.
            UpdateImageColor(this.preColorImg, oldColor);
            plPicker.PreviewMouseMove += PlPicker_PreviewMouseMove;
            plPicker.PreviewMouseUp += PlPicker_PreviewMouseUp;
            plPicker.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 当松开时完成检测
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlPicker_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            OnColorChanged(pickingColor);
            // Setting DialogResult closes the window, so the window must be shown with ShowDialog.
            this.DialogResult = true;
        }
        /// <summary>
        /// 拖动检测到的颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlPicker_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var t = plPicker.RenderTransform; //grid本身的transform
                double offsetX = t.Value.OffsetX;
                double offsetY = t.Value.OffsetY;
                // The sampled point is the picker's centre: Canvas position plus any
                // RenderTransform translation plus half its size. Without the transform offset, a
                // picker moved by its transform would sample where it started.
                var pointx = Canvas.GetLeft(plPicker) + offsetX + plPicker.ActualWidth / 2;
                var pointy = Canvas.GetTop(plPicker) + offsetY + plPicker.ActualHeight / 2;
                pickingColor = GetSreenColor(new Point(pointx, pointy));
                UpdateImageColor(this.pickingColorImg, pickingColor);
            }
        }
        /// <summary>
        /// 更新预览图片
        /// </summary>
        /// <param name="image"></param>
        /// <param name="color"></param>
        private void UpdateImageColor(System.Windows.Controls.Image image, System.Windows.Media.Color color)
        {
            // Assumes each Image source is a DrawingImage whose DrawingGroup holds only
            // GeometryDrawings, as declared in the XAML.
            foreach (var child in (((DrawingImage)image.Source).Drawing as DrawingGroup).Children)
            {
                (child as GeometryDrawing).Brush = new SolidColorBrush(color);
            }
        }
        /// <summary>
        /// 获取屏幕颜色
        /// </summary>
        /// <param name="screenPoint"></param>
        /// <returns></returns>
        private System.Windows.Media.Color GetSreenColor(System.Windows.Point screenPoint)
        {
            // Canvas coordinates are device-independent units; multiplying by the DPI scale from
            // load time gives physical pixels. At 144 DPI, scale is 1.5, so with the window at the
            // origin point (100, 40) samples pixel (150, 60).
            var x = (screenPoint.X + Left) * scale;
            var y = (screenPoint.Y + Top) * scale;
            var illColor = ColorPickerManager.GetColor((int)x, (int)y);
            // Alpha is dropped, so the reported colour is always opaque.
            return System.Windows.Media.Color.FromRgb(illColor.R, illColor.G, illColor.B);
        }
        
    }
}
