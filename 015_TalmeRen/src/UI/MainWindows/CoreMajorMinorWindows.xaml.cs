/*
 * Code-behind for a window whose constructor only loads the content defined in its XAML.
 */
using System.Windows;

namespace TalmeRen.UI.MainWindows
{
    /// <summary>
    /// CoreMajorMinorWindows.xaml 的交互逻辑
    /// </summary>
    public partial class CoreMajorMinorWindows : Window

    {
        public CoreMajorMinorWindows()
        {
            InitializeComponent();
        }
    }
}
