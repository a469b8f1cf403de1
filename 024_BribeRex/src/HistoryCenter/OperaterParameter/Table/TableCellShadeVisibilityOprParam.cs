/*
 * Records whether a table cell's shade is shown, storing the row, column and visibility on each
 * side joined by SP. Parse takes the row and column from the old string only, since both sides
 * write the same indices.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>
    /// 单元格遮罩伸缩效果是否显示的记录
    /// </summary>
    public class TableCellShadeVisibilityOprParam : OperaterParamBase
    {
        /// <summary>
        /// 第几行
        /// </summary>
        public int RowIndex { get; set; }
        /// <summary>
        /// 第几列
        /// </summary>
        public int ColumnIndex { get; set; }
        
        /// <summary>
        /// 之前的遮罩状态
        /// </summary>
        public Visibility OldShadeVisibility { get; set; }
        
        /// <summary>
        /// 修改后的遮罩状态
        /// </summary>
        public Visibility NewShadeVisibility { get; set; }


        public TableCellShadeVisibilityOprParam()
        {
            this.Type = SWElementType.TABLE;
            this.Action = SWOperationAction.TABLE_CELL_SHADE;
        }
        public override bool CheckHasChanged()
        {
            // Only visibility decides a change; the row and column are the same on both sides.
            return this.OldShadeVisibility != this.NewShadeVisibility;
        }

        public override void ConvertToHistoryInfo()
        {
            // For example, row 2, column 1 and Collapsed give "2", "1" and "Collapsed" joined by
            // SP.
            this.OldAttribute = this.RowIndex + SP + this.ColumnIndex + SP + this.OldShadeVisibility.ToString();
            this.NewAttribute = this.RowIndex + SP + this.ColumnIndex + SP + this.NewShadeVisibility.ToString();
        }

        public override void Parse()
        {
            try
            {
                string[] arrOld = OldAttribute.SplitArray();

                this.RowIndex = int.Parse(arrOld[0]);
                this.ColumnIndex = int.Parse(arrOld[1]);
                this.OldShadeVisibility = arrOld[2].StringToEnum<Visibility>();

                string[] arrNew = NewAttribute.SplitArray();
                // Index 2 holds the visibility; the new side's row and column are not read.
                this.NewShadeVisibility = arrNew[2].StringToEnum<Visibility>();
            }
            catch(Exception e)
            {
                // Any parse failure is shown with a fixed message, and fields not yet reached keep
                // their values.
                ShowMessageBox.ShowError("单元格遮罩历史记录解析出错", e);
            }
        }
    }
}
