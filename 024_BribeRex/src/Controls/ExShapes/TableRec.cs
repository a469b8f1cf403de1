using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace BribeRex.Controls.ExShapes
{
    /// <summary>
    /// 插入表格的行列选择：鼠标在格子上移动选出行数和列数，点击后以 {行数, 列数} 执行 Command
    /// （工具箱的 AddTableCommand），再调用 AddTableAction
    /// </summary>
    public class TableRec : UserControl
    {
        private const int MaxRows = 8;
        private const int MaxColumns = 10;

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(TableRec));

        /// <summary>
        /// 插入表格的命令，参数为 int[] {行数, 列数}
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// 插入表格之后的回调（如关闭表格工具）
        /// </summary>
        public Action AddTableAction { get; set; }

        private readonly UniformGrid grid = new UniformGrid { Rows = MaxRows, Columns = MaxColumns };
        private readonly TextBlock tbSize = new TextBlock { Margin = new Thickness(4) };
        private int rows;
        private int columns;

        public TableRec()
        {
            for (int i = 0; i < MaxRows * MaxColumns; i++)
            {
                grid.Children.Add(new Border { Width = 20, Height = 20, Margin = new Thickness(1), BorderThickness = new Thickness(1), BorderBrush = Brushes.Gray, Background = Brushes.White });
            }
            grid.MouseMove += Grid_MouseMove;
            grid.MouseLeftButtonUp += Grid_MouseLeftButtonUp;
            var panel = new StackPanel { Background = Brushes.White };
            panel.Children.Add(tbSize);
            panel.Children.Add(grid);
            Content = panel;
            Select(0, 0);
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            var index = grid.Children.IndexOf(e.OriginalSource as UIElement);
            if (index < 0) return;
            Select(index / MaxColumns + 1, index % MaxColumns + 1);
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (rows == 0 || columns == 0) return;
            var rowColumn = new[] { rows, columns };
            if (Command != null && Command.CanExecute(rowColumn))
            {
                Command.Execute(rowColumn);
            }
            AddTableAction?.Invoke();
            Select(0, 0);
        }

        /// <summary>
        /// 选中左上角 rowCount 行 columnCount 列的格子
        /// </summary>
        private void Select(int rowCount, int columnCount)
        {
            rows = rowCount;
            columns = columnCount;
            for (int i = 0; i < grid.Children.Count; i++)
            {
                var selected = i / MaxColumns < rowCount && i % MaxColumns < columnCount;
                ((Border)grid.Children[i]).Background = selected ? Brushes.LightSkyBlue : Brushes.White;
            }
            tbSize.Text = rowCount == 0 ? "插入表格" : rowCount + " × " + columnCount;
        }
    }
}
