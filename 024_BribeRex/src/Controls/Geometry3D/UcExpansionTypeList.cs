using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalmeRen.Enumerates;

namespace BribeRex.Controls.Geometry3D
{
    /// <summary>
    /// 长方体的展开方式列表：每项的 DataContext 是一个 Geometry3DExpansionTypeItem，
    /// 点击一项时以该鼠标事件执行 Command（选项面板的 Cube3DExpansionTypeItemClickCommand）
    /// </summary>
    public class UcExpansionTypeList : ListBox
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(UcExpansionTypeList));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public UcExpansionTypeList()
        {
            // 每种展开方式一项（别名与原值相同，只取一次），不含 None
            ItemsSource = Enum.GetValues(typeof(Cube3DExpansionType)).Cast<Cube3DExpansionType>()
                .Distinct().Where(t => t != Cube3DExpansionType.None)
                .Select(t => new Geometry3DExpansionTypeItem { ExpansionType = t }).ToList();
            DisplayMemberPath = "ExpansionType";
            SelectedValuePath = "ExpansionType";
            PreviewMouseLeftButtonUp += UcExpansionTypeList_PreviewMouseLeftButtonUp;
        }

        private void UcExpansionTypeList_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // 命令从 e.Source 的 DataContext 取展开方式：以被点击的列表项为 Source 另建事件参数（路由中的 e.Source 不可改）
            var container = e.OriginalSource is DependencyObject d ? ContainerFromElement(d) as ListBoxItem : null;
            if (container != null) e = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton) { RoutedEvent = e.RoutedEvent, Source = container };
            if (Command != null && Command.CanExecute(e))
            {
                Command.Execute(e);
            }
        }
    }
}
