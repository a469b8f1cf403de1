/*
 * A toolbar control that shows or hides three screen-mode buttons according to the integer
 * returned by ScreenModeHelper.GetScreen(). When the control loads, 0 hides all three buttons, 1
 * shows only btn_Extend, and 2 shows btn_Change and btn_Copy. The copy and extend click handlers
 * swap between those last two layouts when GetScreen() matches and ProcessHelper does not report a
 * process named BrasatorRecorder. Exceptions during construction or loading are reported through
 * ShowMessageBox.ShowError.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Utilities;
using TalmeRen.ExMessageBox;
namespace TalmeRen.UserControls.ToolBar
{
    /// <summary>
    /// UcSwitchScreen.xaml 的交互逻辑
    /// </summary>
    public partial class UcSwitchScreen : UserControl
    {
        public UcSwitchScreen()
        {
            try
            {
                InitializeComponent();
                // The visibility logic is attached to Loaded instead of running here, so it runs
                // after InitializeComponent has created the named buttons.
                InitEvent();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }
        private void InitEvent()
        {
            this.Loaded += new RoutedEventHandler(WinTeaching_Loaded);            
        }
        private void WinTeaching_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // GetScreen() is called again for each test, so a value change between calls could
                // apply a later block too; any value other than 0, 1 or 2 leaves the visibility
                // set in XAML.
                if (TalmeRen.Utilities.ScreenModeHelper.GetScreen() == 0)
                {
                    btn_Change.Visibility = Visibility.Collapsed;
                    btn_Copy.Visibility = Visibility.Collapsed;
                    btn_Extend.Visibility = Visibility.Collapsed;
                }
                if (TalmeRen.Utilities.ScreenModeHelper.GetScreen() == 1)
                {
                    btn_Change.Visibility = Visibility.Collapsed;
                    btn_Copy.Visibility = Visibility.Collapsed;
                    btn_Extend.Visibility = Visibility.Visible;
                }
                if (TalmeRen.Utilities.ScreenModeHelper.GetScreen() == 2)
                {
                    btn_Change.Visibility = Visibility.Visible;
                    btn_Copy.Visibility = Visibility.Visible;
                    btn_Extend.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }
        private void btn_ChangeMode(object sender, RoutedEventArgs e)
        { 
            
        }
        private void btn_CopyMode(object sender, RoutedEventArgs e)
        {
            // Acts only while GetScreen() returns 2 and no BrasatorRecorder process is reported;
            // afterwards the buttons match the layout used for 1.
            if (TalmeRen.Utilities.ScreenModeHelper.GetScreen() == 2 && !TalmeRen.Utilities.ProcessHelper.Instance.Check("BrasatorRecorder"))
            {
                btn_Change.Visibility = Visibility.Collapsed;
                btn_Copy.Visibility = Visibility.Collapsed;
                btn_Extend.Visibility = Visibility.Visible;
            }
        }
        private void btn_ExtendMode(object sender, RoutedEventArgs e)
        {
            // This is the reverse of btn_CopyMode: with GetScreen() at 1 and no BrasatorRecorder
            // reported, it switches to the layout used for 2. Both handlers only change button
            // visibility.
            if (TalmeRen.Utilities.ScreenModeHelper.GetScreen() == 1 && !TalmeRen.Utilities.ProcessHelper.Instance.Check("BrasatorRecorder"))
            {
                btn_Change.Visibility = Visibility.Visible;
                btn_Copy.Visibility = Visibility.Visible;
                btn_Extend.Visibility = Visibility.Collapsed;
            }
        }
    }
}
