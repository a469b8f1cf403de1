/*
 * Shows a text tip in the status bar, optionally with a progress bar, and hides both on request.
 */
using System.Windows.Controls;

namespace TalmeRen.UserControls.StatusBar
{
    /// <summary>
    /// UcStatusBar.xaml 的交互逻辑
    /// </summary>
    public partial class UcStatusBar : UserControl
    {
        public UcStatusBar()
        {
            InitializeComponent();
            // Starts with both the tip and the progress bar hidden; Hidden keeps their layout
            // space reserved, unlike Collapsed.
            HiddenTip();
        }

        /// <summary>
        /// 显示提示
        /// </summary>
        public void ShowTip(string tip, int maxValue, int currentValue)
        {
            lblTip.Text = tip;
            // A maxValue of zero or less leaves the progress bar untouched, so it keeps its
            // previous visibility, maximum and value.
            if (maxValue > 0)
            {
                pbProgress.Maximum = maxValue;
                pbProgress.Visibility = System.Windows.Visibility.Visible;
                // Values above the maximum are clamped; for example, maxValue 10 with currentValue
                // 15 shows 10.
                if (currentValue > maxValue)
                {
                    currentValue = maxValue;
                }
                pbProgress.Value = currentValue;
            }
            lblTip.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 隐藏文字提示
        /// </summary>
        public void HiddenTip()
        {
            lblTip.Visibility = System.Windows.Visibility.Hidden;
            pbProgress.Visibility = System.Windows.Visibility.Hidden;
        }
    }
}
