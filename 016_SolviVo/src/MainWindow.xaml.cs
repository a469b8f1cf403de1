/*
 * Window passed to App.Run; its constructor only loads its XAML.
 */
using System.Windows;

namespace SolviVo
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
