/*
 * Code-behind whose constructor only loads its XAML; EditDecorator adds one instance of it beside
 * the selected item.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements;

namespace BribeRex.Designer.SelectorDecorator
{
    /// <summary>
    /// EditDecoratorTools.xaml 的交互逻辑
    /// </summary>
    public partial class EditDecoratorTools : UserControl
    {
        public EditDecoratorTools()
        {
            InitializeComponent();
        }
    }
}
