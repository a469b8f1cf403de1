/*
 * Navigation buttons: pre and next run the previous and next page commands, looking up the
 * document's page controller through ServiceRegistry on each click.
 */
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using System.Windows.Controls;

namespace BrabeRen.UserControls.PageList
{
    /// <summary>
    /// UcPageOperation.xaml 的交互逻辑
    /// </summary>
    public partial class UcPageOperation : UserControl
    {
        public UcPageOperation()
        {
            InitializeComponent();
            pre.Click += (sender, e) =>
            {
                ServiceRegistry.DocumentVM.PageControllerVM.PreviousPageCommand.Execute();
            };
            next.Click += (sender, e) =>
            {
                ServiceRegistry.DocumentVM.PageControllerVM.NextPageCommand.Execute();
            };
        }
    }
}
