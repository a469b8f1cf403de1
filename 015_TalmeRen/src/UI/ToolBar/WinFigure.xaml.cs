/*
 * A tool panel window that places itself horizontally centred over its owner, near the owner's
 * bottom edge, once it has loaded. It can be dragged with the left button and closed by its
 * button, and it exposes its child tool grid so other code can fill it.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using TalmeRen.Utilities;

namespace TalmeRen.UI.ToolBar
{
    /// <summary>
    /// WinFigure.xaml 的交互逻辑
    /// </summary>
    public partial class WinFigure : Window
    {
        public UniformGrid UniformGridChildToolPanel => uniformGridChildToolPanel;
        public WinFigure()
        {
            InitializeComponent();
            this.Loaded += WinFigure_Loaded;
        }

        private void WinFigure_Loaded(object sender, RoutedEventArgs e)
        {
            // Needs Owner to be set before the window loads, since the DPI transform and the
            // position are both taken from the owner.
            var dpiAware = PresentationSource.FromVisual(this.Owner).CompositionTarget;
            // Turns 100 device pixels into device-independent units for the current DPI, e.g.
            // about 66.7 at 150% scaling; only X is used below.
            var point=dpiAware.TransformFromDevice.Transform(new Point(100,1));
            Left = this.Owner.Width / 2 - this.ActualWidth / 2 + this.Owner.Left;
            // The window's bottom edge sits that converted distance above the owner's bottom edge.
            Top = this.Owner.Height - this.ActualHeight  -  point.X + this.Owner.Top;
            // Stays on top only when a second screen is present.
            this.Topmost = ScreenHelper.Instance.IsDoubleScreen;
        }

        private void Button_Click_Close(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
