using System;
using System.Globalization;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using BribeRex.Common;

namespace TalmeRen.Converters
{
    /// <summary>
    /// 工具项的命令名（如 "ProcessStartCommand"）转换为当前文档工具箱视图模型（ToolBarVM）的同名命令，
    /// 工具箱没有时取设计器视图模型（DesignerVM）的同名命令；都没有时为 null
    /// </summary>
    public class ToolBarCommandConverter : IValueConverter
    {
        public static readonly ToolBarCommandConverter Instance = new ToolBarCommandConverter();

        /// <summary>
        /// 代码中创建的工具按钮（DataContext 为工具项）：点击时执行工具项命令名对应的命令，参数为工具项本身
        /// </summary>
        public static void SetCommand(ButtonBase button)
        {
            button.SetBinding(ButtonBase.CommandProperty, new Binding("Command") { Converter = Instance });
            button.SetBinding(ButtonBase.CommandParameterProperty, new Binding());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = value as string;
            var documentVM = ServiceRegistry.DocumentVM;
            if (string.IsNullOrEmpty(name) || documentVM == null)
            {
                return null;
            }
            return GetCommand(documentVM.ToolBarVM, name) ?? GetCommand(documentVM.DesignerVM, name);
        }

        private static ICommand GetCommand(object viewModel, string name)
        {
            return viewModel?.GetType().GetProperty(name)?.GetValue(viewModel) as ICommand;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
