/*
 * Records a change to a table cell's background brush, with the cell given by row and column.
 * ConvertToHistoryInfo writes the row, the column and the brush text for each side, using
 * Transparent for a null brush. Parse rebuilds both brushes as new SolidColorBrush objects through
 * ColorConverter and takes the row and column from the old text only.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System.Windows.Media;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    #region 表格单元格背景色改变

    /// <summary>  
    /// 表格单元格背景色改变传入参数基本类  
    /// </summary>  
    public class TableCellBackgroundOperaterParam : OperaterParamBase
    {
        /// <summary>  
        /// 行索引  
        /// </summary>  
        public int RowIndex { get; set; }
        /// <summary>  
        /// 列索引  
        /// </summary>  
        public int ColumnIndex { get; set; }
        /// <summary>  
        /// 旧的刷子  
        /// </summary>  
        public Brush OldBackground { get; set; }
        /// <summary>  
        /// 新的刷子  
        /// </summary>  
        public Brush NewBackground { get; set; }

        public TableCellBackgroundOperaterParam()
        {
            Type = SWElementType.TableCell;
            Action = SWOperationAction.TableCellBackgroundChanged;
        }

        public override bool CheckHasChanged()
        {
            // Brushes are compared by reference, so two distinct brushes of the same color still
            // count as a change.
            if (OldBackground != NewBackground)
                return true;
            return false;
        }

        /// <summary>
        ///     把历史记录对象转化成字符串
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            // A null brush is written as Transparent so that index 2 always holds a color text; a
            // SolidColorBrush's text is its color, which ColorConverter reads back.
            OldAttribute = RowIndex.ToString() + SP + ColumnIndex.ToString() + SP + (OldBackground ?? Brushes.Transparent).ToString();
            NewAttribute = RowIndex.ToString() + SP + ColumnIndex.ToString() + SP + (NewBackground ?? Brushes.Transparent).ToString();
        }

        public override void Parse()
        {
            try
            {
                //历史记录的信息转换  
                var oldAttr = OldAttribute.SplitArray();
                RowIndex = int.Parse(oldAttr[0]);
                ColumnIndex = int.Parse(oldAttr[1]);
                // A fresh brush is built here, so a background that was null before comes back as
                // a transparent brush rather than null.
                OldBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(oldAttr[2]));

                var newAttr = NewAttribute.SplitArray();
                // Only the brush is taken from the new text; the row and column in it are not
                // read.
                NewBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(newAttr[2]));
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError("单元格背景历史记录解析出错", ex);
            }
        }
    }

    #endregion
}
