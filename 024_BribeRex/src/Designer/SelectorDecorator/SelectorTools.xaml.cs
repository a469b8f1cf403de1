using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BribeRex.Designer.SelectorDecorator
{
    /// <summary>
    /// SelectorTools.xaml 的交互逻辑
    /// </summary>
    public partial class SelectorTools : UserControl
    {
        /// <summary>
        /// Toolbar of per-type edit buttons and their popups.
        /// </summary>
        public SelectorTools()
        {
            InitializeComponent();
        }
    }
}
