namespace BribeRex.UI.Capture
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using BribeRex.Common;
    using TalmeRen.Entity;
    using TalmeRen.Utilities;
    using GlobalVariables = TalmeRen.Entity.GlobalVariables;

    /// <summary>
    /// WinChooseCapture.xaml 的交互逻辑
    /// </summary>
    public partial class WinChooseCapture : Window
    {

        public event EventHandler<int> SelectedCapture;

        public WinChooseCapture()
        {
            InitializeComponent();
            this.Loaded += WinChooseCapture_Loaded;
        }

        private void WinChooseCapture_Loaded(object sender, RoutedEventArgs e)
        {
            Rect workingArea = ScreenHelper.Instance.PrimaryScreen();
            double dpi = ScreenHelper.GetDpiRatio();
            // Working-area pixels are divided by the DPI ratio to get WPF device-independent
            // units, the units Left and Top use.
            double screenHeight = workingArea.Height / dpi;
            double screenWidth = workingArea.Width / dpi;
            // A main window left edge under 10 is treated as being on the first screen; otherwise,
            // when two screens are present, this window is placed one screen width to the right,
            // which assumes a second screen of equal width to the right.
            if (ServiceRegistry.WinBase.Left < 10 || !ScreenHelper.Instance.IsDoubleScreen)
            {
                this.Left = ((screenWidth - this.ActualWidth) / 2) + workingArea.Left / dpi;
                // Centred horizontally, 100 units above the bottom of the working area.
                this.Top = screenHeight - this.ActualHeight - 100 + workingArea.Top / dpi;
            }
            else
            {
                this.Left = ((screenWidth - this.ActualWidth) / 2) + screenWidth + workingArea.Left / dpi;
                this.Top = screenHeight - this.ActualHeight - 100 + workingArea.Top / dpi;
            }

            IniFiles ini = new IniFiles(GlobalVariables.SWAppPath.GetSystemDocumentPath() + "\\TalmeRenConfig\\TalmeRen\\Config.ini");
            string value = ini.IniReadValue("Screenshot", "Default");
            if (!string.IsNullOrEmpty(value))
            {
                bool parsedValue = false;
                // parsedValue receives the parsed value, and parsed tells whether parsing succeeded;
                // IsChecked therefore gets true only when the stored value parses as true. An
                // empty or unparsable value is reset to "false".
                bool parsed = bool.TryParse(value, out parsedValue);
                if (parsedValue)
                {
                    this.cbHideMainWin.IsChecked = parsed;
                }
                else
                {
                    ini.IniWriteValue("Screenshot", "Default", "false");
                    this.cbHideMainWin.IsChecked = false;
                }
            }
            else
            {
                ini.IniWriteValue("Screenshot", "Default", "false");
                this.cbHideMainWin.IsChecked = false;
            }

            // Handlers are attached only after the stored value is loaded, so loading does not
            // write back; removing them first prevents duplicates if Loaded fires again.
            this.cbHideMainWin.Checked -= this.CbHideMainWin_CheckChange;
            this.cbHideMainWin.Checked += this.CbHideMainWin_CheckChange;

            this.cbHideMainWin.Unchecked -= this.CbHideMainWin_CheckChange;
            this.cbHideMainWin.Unchecked += this.CbHideMainWin_CheckChange;

            // Stays on top only when two screens are present.
            this.Topmost = ScreenHelper.Instance.IsDoubleScreen;
        }
        private void Button_Click_Rectangle(object sender, RoutedEventArgs e)
        {
            // Sender is null; 1 means rectangle capture and 2 custom capture.
            this.SelectedCapture?.Invoke(null, 1);
        }

        private void Button_Click_Custom(object sender, RoutedEventArgs e)
        {
            this.SelectedCapture?.Invoke(null, 2);
        }

        public void Button_Click_Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void CbHideMainWin_CheckChange(object sender, RoutedEventArgs e)
        {
            IniFiles ini = new IniFiles(GlobalVariables.SWAppPath.GetSystemDocumentPath() + "\\TalmeRenConfig\\TalmeRen\\Config.ini");
            // Saves "True" or "False", which bool.TryParse reads back on the next load.
            ini.IniWriteValue("Screenshot", "Default", this.cbHideMainWin.IsChecked.ToString());
        }

    }
}
