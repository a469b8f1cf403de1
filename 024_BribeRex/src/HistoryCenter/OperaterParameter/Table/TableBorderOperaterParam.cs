using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Windows.Media;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>
    /// 表格样式变更参数类
    /// </summary>
    public class TableBorderOperaterParam : OperaterParamBase
    {


        /// <summary>
        /// 预设线条类型 书上标记的边框样式，老参数
        /// </summary>
        public SWDottedStyle OldTableBorderStyle;
        /// <summary>
        /// 预设线条类型 书上标记的边框样式 新参数
        /// </summary>
        public SWDottedStyle NewTableBorderStyle;

        /// <summary>
        /// 边框颜色老颜色
        /// </summary>
        public Brush OldTableBorderBrush;
        /// <summary>
        /// 边框颜色新颜色
        /// </summary>
        public Brush NewTableBorderBrush;

        /// <summary>
        /// 边框粗细
        /// </summary>
        public double OldTableBorderThiness;
        /// <summary>
        /// 边框粗细
        /// </summary>
        public double NewTableBorderThiness;

        public TableBorderOperaterParam()
        {
            this.Type = SWElementType.TABLE;
            this.Action = SWOperationAction.TABLE_BORDER;
        }
        /// <summary>
        /// Brushes compare by reference, so two separate brushes of the same color still count as a
        /// change.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return this.OldTableBorderStyle != this.NewTableBorderStyle ||
                   this.OldTableBorderBrush != this.NewTableBorderBrush ||
                   !this.OldTableBorderThiness.Equal(this.NewTableBorderThiness);
        }
        public override void ConvertToHistoryInfo()
        {
            //书上边框样式+颜色+粗细
            this.OldAttribute = this.OldTableBorderStyle.ToString() + SP + this.OldTableBorderBrush?.ToString() + SP + this.OldTableBorderThiness;
            // A null brush writes an empty middle field, which Parse reads back as a null brush.
            this.NewAttribute = this.NewTableBorderStyle.ToString() + SP + this.NewTableBorderBrush?.ToString() + SP + this.NewTableBorderThiness;
        }

        /// <summary>
        /// Style must be a SWDottedStyle name and the brush a color string or empty; any failure is shown
        /// and leaves later fields unread.
        /// </summary>
        public override void Parse()
        {
            try
            {
                string[] arrOld = OldAttribute.SplitArray();
                string styleOld = arrOld[0];
                OldTableBorderStyle = (SWDottedStyle)Enum.Parse(typeof(SWDottedStyle), styleOld);
                OldTableBorderBrush = string.IsNullOrEmpty(arrOld[1]) ? null : new SolidColorBrush((Color)ColorConverter.ConvertFromString(arrOld[1].ToString()));
                OldTableBorderThiness = arrOld[2].ToDouble();

                string[] arrNew = NewAttribute.SplitArray();
                string styleNew = arrNew[0];
                NewTableBorderStyle = (SWDottedStyle)Enum.Parse(typeof(SWDottedStyle), styleNew);
                NewTableBorderBrush = string.IsNullOrEmpty(arrNew[1]) ? null : new SolidColorBrush((Color)ColorConverter.ConvertFromString(arrNew[1]));
                NewTableBorderThiness = arrNew[2].ToDouble();

            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
