/*
 * Same previous and next buttons as UcPageOperation, plus a page number text. On template
 * application, Tag selects what tb_PageIndex binds to: "1" or "2" binds the current index, "3" or
 * "4" the previous-page text, and any other value binds nothing. Then the previous slide's picture
 * names are filled in asynchronously if they are still empty.
 */
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.Entity;
using BrabeRen.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

namespace BrabeRen.UserControls.PageList
{
    /// <summary>
    /// UcPageOperation1.xaml 的交互逻辑
    /// </summary>
    public partial class UcPageOperation1 : UserControl
    {
        public UcPageOperation1()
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
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Tag must be set, and DataContext must be a DocumentVM whose controller is a
            // PPTPageControllerVM; otherwise the calls below throw.
            string tag = Tag.ToString();
            switch (tag)
            {
                case "1":
                case "2":
                    {
                        var binding = new Binding();
                        binding.Source = DataContext;
                        binding.Path = new PropertyPath("PageControllerVM.IntPageIndex");
                        tb_PageIndex.SetBinding(TextBlock.TextProperty, binding);
                        break;
                    }
                case "3":
                case "4":
                    {
                        var binding = new Binding();
                        binding.Source = DataContext;
                        binding.Path = new PropertyPath("PageControllerVM.StringPreviousPageIndex");
                        tb_PageIndex.SetBinding(TextBlock.TextProperty, binding);
                        break;
                    }
                default:
                    break;
            }
            PPTPageControllerVM vm = (DataContext as DocumentVM).PageControllerVM as PPTPageControllerVM;
            int prveIndex = vm.IntPageIndex - 1;
            // Example: IntPageIndex 5 gives "4", while 1 or 0 give "0".
            vm.StringPreviousPageIndex =prveIndex<0?"0": prveIndex.ToString();
            // Converts only indexes 1 to PageCount - 1, and only while the big picture name is
            // empty, so a slide converted once is not converted again.
            if (prveIndex > 0 && prveIndex < vm.PageCount && string.IsNullOrEmpty(vm.PreviousSlideBigPicName))
            {
                // Queued on the dispatcher instead of run inline. Failures are ignored and leave
                // the names empty, so the next template application tries again.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    try
                    {
                        // Item1 holds the small picture name and Item2 the big one.
                        var item = (ServiceRegistry.DocumentVM.PageControllerVM as PPTPageControllerVM).ConvertDirectPPTPage(prveIndex);
                        vm.PreviousSlideBigPicName = item.Item2;
                        vm.PreviousSlidePicName = item.Item1;
                    }
                    catch
                    {
                    }
                }));
            }
        }
    }
}
