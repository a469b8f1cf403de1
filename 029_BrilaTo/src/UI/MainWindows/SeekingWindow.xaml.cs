/*
 * Window for the seeking view that keeps any `DataContext` already supplied, such as one set in
 * XAML, and otherwise creates a new `SeekingViewModel`.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using BrilaTo.ViewModel;
using MahApps.Metro.Controls;

namespace BrilaTo.UI.MainWindows
{
    /// <summary>
    /// SeekingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SeekingWindow : MetroWindow
    {
        public SeekingWindow()
        {
            InitializeComponent();

            DataContext = DataContext ?? new SeekingViewModel();
        }
    }
}
