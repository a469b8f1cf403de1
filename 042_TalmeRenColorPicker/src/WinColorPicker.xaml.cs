/*
 * Runs a modal eyedropper window stretched over the whole virtual desktop. Each mouse move
 * converts the cursor position to physical screen pixels and samples the screen through
 * ColorPickerManager.GetColor, publishing the result on ColorChangedEvent. A mouse press sets
 * DialogResult to true, which ends ShowDialog for the caller.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TalmeRen.ColorPicker
{
    /// <summary>
    /// 取色器
    /// </summary>
    public partial class WinColorPicker : Window
    {
        /// <summary>
        /// Recomputed on every sample, so a DPI change between moves is picked up.
        /// </summary>
        private double scale = 1.0;


        public delegate void ColorChangedEventHandler(object sender, Color obj);
        public event ColorChangedEventHandler ColorChangedEvent;
        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        public virtual void OnColorChanged(Color obj)
        {
            if (ColorChangedEvent != null)
            {
                ColorChangedEvent(this, obj);
            }
        }

        public WinColorPicker()
        {
            InitializeComponent();
            this.Loaded += WinColorPicker_Loaded;
            // Preview (tunnelling) handlers on plRoot run before any child element can handle the
            // mouse input.
            this.plRoot.PreviewMouseDown += this.PlRoot_PreviewMouseDown;
            this.plRoot.PreviewMouseMove += this.PlRoot_PreviewMouseMove;

        }

        private void WinColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            // Spans the whole virtual desktop from its top-left corner so every clickable point lands on
            // this window.
            Width = SystemParameters.VirtualScreenWidth;
            Height = SystemParameters.VirtualScreenHeight;
            Left = SystemParameters.VirtualScreenLeft;
            Top = SystemParameters.VirtualScreenTop;
        }
       
        private void PlRoot_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The sampled color is discarded and not published, so the caller keeps the value from
            // the last mouse move.
            this.GetSreenColor(e);
            DialogResult = true;
        }

        private void PlRoot_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Color color = this.GetSreenColor(e);
            OnColorChanged(color);
        }

        /// <summary>
        /// 获取鼠标位置
        /// </summary>
        private Color GetSreenColor(MouseEventArgs e)
        {
            var point = e.GetPosition(this.plRoot);
            using (System.Drawing.Graphics gfx = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero))
            {
                // Converts from WPF's 96-DPI units; e.g. a DpiX of 144 gives a scale of 1.5. Only
                // the horizontal DPI is read, and it is applied to both axes.
                scale = gfx.DpiX / 96f;
            }
            // The window-relative point is shifted by the virtual desktop origin and then scaled;
            // e.g. a point of (100, 40) with origin (0, 0) at a scale of 1.5 samples physical
            // pixel (150, 60).
            point.X = (point.X + SystemParameters.VirtualScreenLeft) * scale; point.Y = (point.Y + SystemParameters.VirtualScreenTop) * scale;
            System.Drawing.Color color = ColorPickerManager.GetColor((int)point.X, (int)point.Y);
            // Alpha is dropped, so the result is always opaque.
            return Color.FromRgb(color.R, color.G, color.B);
        }
    }
}
