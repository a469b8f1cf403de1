/*
 * Records a drag of a table border as three values: whether a row or a column was dragged, the
 * index of the row above or the column to the left of the border, and the amount moved. The values
 * go into the old text only, joined by SP, and Parse reads them back in the same order.
 */
using System;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using static TalmeRen.Utilities.ExtensionMethods;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>  
    /// 单元格边框拖动操作历史传入参数  
    /// </summary>  
    public class TableCellDragBorderResizeOperaterParam : OperaterParamBase
    {
        public bool IsDragRow { get; set; }
        public int LeftColumnOrTopRowIndex { get; set; }
        public double ChangeValue { get; set; }

        public TableCellDragBorderResizeOperaterParam()
        {
            Type = SWElementType.TableCell;
            Action = SWOperationAction.TableRowColumnResize;
        }

        public override bool CheckHasChanged()
        {
            // Only drags of 3 or more are recorded, so tiny moves add no entry. A negative
            // ChangeValue counts by its size.
            if (Math.Abs(ChangeValue) >= 3)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///     把历史记录对象转化成字符串
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            // NewAttribute is not set, so the whole entry rests on the old text; for example, a
            // column drag at index 1 by -4.5 gives "False", "1" and "-4.5".
            OldAttribute = IsDragRow.ToString() + SP + LeftColumnOrTopRowIndex.ToString() + SP + ChangeValue.ToString();
        }

        public override void Parse()
        {
            try
            {
                //历史记录的信息转换  
                string[] strArr = OldAttribute.SplitArray();
                // Values are parsed in written order, so a failure part-way leaves the earlier
                // ones set, and the catch block only shows a message.
                IsDragRow = bool.Parse(strArr[0]);
                LeftColumnOrTopRowIndex = int.Parse(strArr[1]);
                ChangeValue = double.Parse(strArr[2]);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
