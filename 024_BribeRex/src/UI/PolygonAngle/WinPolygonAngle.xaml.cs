/*
 * Edits a polygon's angles through PolygonAngleViewModel, which receives the polygon and this
 * window. The code-behind filters keystrokes in the angle boxes and passes text and focus changes
 * to the view model's commands.
 */
using System.Windows;
using System.Windows.Controls;

using System.Windows.Input;
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.PolygonAngle;

namespace BribeRex.UI.PolygonAngle
{
    /// <summary>
    /// WinPolygonAngle.xaml 的交互逻辑
    /// </summary>
    public partial class WinPolygonAngle : MahApps.Metro.Controls.MetroWindow
    {

        public WinPolygonAngle(PolygonItem sWPolygon)
        {
            InitializeComponent();
            // The view model receives the window itself as well as the polygon.
            PolygonAngleViewModel vm = new PolygonAngleViewModel(sWPolygon, this);
            //数据源绑定
            this.DataContext = vm;
        }


        private void tbAngle_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Digits from the main row or the numpad, plus Backspace, Left and Right, are allowed
            // only without modifiers. For example, Shift+D5 is blocked. Tab and Delete always
            // pass, and every other key, such as minus or a decimal point, is swallowed.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                e.Key == Key.Back || e.Key == Key.Left || e.Key == Key.Right)
            {
                if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                {
                    e.Handled = true;
                }
            }
            else if (e.Key != Key.Tab && e.Key != Key.Delete)
            {
                e.Handled = true;
            }
        }

        // Each angle box hands itself (its Tag is the point's ID) to the view model's angle commands.
        private void tbAngle_TextChanged(object sender, TextChangedEventArgs e)
        {
            (DataContext as PolygonAngleViewModel)?.AngleChangedCommand.Execute(sender);
        }

        /// <summary>
        /// The focus commands receive the box's Tag, while the text-changed command receives the
        /// box itself.
        /// </summary>
        private void tbAngle_GotFocus(object sender, RoutedEventArgs e)
        {
            (DataContext as PolygonAngleViewModel)?.AngleGotFocusCommand.Execute((sender as TextBox).Tag);
        }

        private void tbAngle_LostFocus(object sender, RoutedEventArgs e)
        {
            (DataContext as PolygonAngleViewModel)?.AngleLostFocusCommand.Execute((sender as TextBox).Tag);
        }

        /// <summary>
        ///     窗口拖动
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        /// <summary>
        /// 绑定关闭按钮
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
