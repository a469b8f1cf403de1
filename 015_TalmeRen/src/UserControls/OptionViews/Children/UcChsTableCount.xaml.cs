/*
 * Moves the row and column sliders to given counts, and hands a slider's value to the matching
 * DesignerVM command when that slider is released. SetColumnAndRow only sets the slider values, so
 * filling them in never runs a command; only the mouse-up handlers do.
 */
using BribeRex.ViewModels.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalmeRen.UserControls.OptionViews.Children
{
    /// <summary>
    /// UcChsTableCount.xaml 的交互逻辑
    /// </summary>
    public partial class UcChsTableCount : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public UcChsTableCount()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置行列
        /// </summary>
        /// <param name="rowCount">
        /// 行
        /// </param>
        /// <param name="ColumnCount">
        /// 列
        /// </param>
        public void SetColumnAndRow(int rowCount, int ColumnCount)
        {
            this.sldRow.Value = rowCount;
            this.sldCollum.Value = ColumnCount;
        }

        // 松开滑块时以滑块值设置田字格的行、列（填入行列时不触发）
        private void sldRow_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The DataContext must be a DesignerVM: any other value makes the `as` cast null, and
            // reading the command from it throws. The command runs only if CanExecute accepts the
            // slider value.
            var command = (DataContext as DesignerVM).UcChsTableRowCommand;
            if (command.CanExecute(sldRow.Value)) command.Execute(sldRow.Value);
        }

        private void sldCollum_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var command = (DataContext as DesignerVM).UcChsTableColumnCommand;
            if (command.CanExecute(sldCollum.Value)) command.Execute(sldCollum.Value);
        }
    }
}
