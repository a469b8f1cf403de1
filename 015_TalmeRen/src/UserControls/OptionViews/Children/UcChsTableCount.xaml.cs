using System.Windows;
using System.Windows.Controls;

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
            // The row count goes to sldRow and the column count to sldCollum. Values outside a
            // slider's Minimum and Maximum are coerced into that range.
            this.sldRow.Value = rowCount;
            this.sldCollum.Value = ColumnCount;
        }
    }
}
