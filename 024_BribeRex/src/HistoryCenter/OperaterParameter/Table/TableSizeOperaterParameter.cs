/*
 * Records a table size change for each side: the overall width and height, a map of row heights, a
 * map of column widths and a list of row size records. ConvertToHistoryInfo joins these five parts
 * with '!', and Parse splits on '!' and reads indices 0 to 4 in the same order. CheckHasChanged
 * always returns true, so every resize is kept.
 */
using System.Collections.Generic;
using TalmeRen.Entity.Table;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>  
    /// 表格尺寸改变操作历史传入参数  
    /// </summary>  
    public class TableSizeOperaterParameter : OperaterParamBase
    {
        /// <summary>  
        /// 旧宽度  
        /// </summary>  
        public double OldWidth { get; set; }

        /// <summary>  
        /// 新宽度  
        /// </summary>  
        public double NewWidth { get; set; }

        /// <summary>  
        /// 旧高度  
        /// </summary>  
        public double OldHeight { get; set; }

        /// <summary>  
        /// 新高度  
        /// </summary>  
        public double NewHeight { get; set; }

        /// <summary>  
        /// 旧的行尺寸记录  
        /// </summary>  
        public List<RowSizeRecord> OldRowSizeRecords { get; set; }

        /// <summary>  
        /// 新的行尺寸记录  
        /// </summary>  
        public List<RowSizeRecord> NewRowSizeRecords { get; set; }

        /// <summary>  
        /// 旧的行高度记录  
        /// </summary>  
        public Dictionary<int, double> OldRowHeightRecords { get; set; }

        /// <summary>  
        /// 新的行高度记录  
        /// </summary>  
        public Dictionary<int, double> NewRowHeightRecords { get; set; }

        /// <summary>  
        /// 旧的列宽度记录  
        /// </summary>  
        public Dictionary<int, double> OldColumnWidthRecords { get; set; }

        /// <summary>  
        /// 新的列宽度记录  
        /// </summary>  
        public Dictionary<int, double> NewColumnWidthRecords { get; set; }

        public TableSizeOperaterParameter()
        {
            Type = SWElementType.TableCell;
            Action = SWOperationAction.TableCellMerged;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        /// <summary>  
        /// 得到历史记录对象  
        /// </summary>  
        public override void Parse()
        {
            // The split gives the right five parts only while no part contains '!'; for example,
            // "100!50!{...}!{...}![...]" splits into five. Parse errors are not caught here and
            // reach the caller.
            string[] oldinfoArray = OldAttribute.Split('!');
            string[] newinfoArray = NewAttribute.Split('!');

            // double.Parse reads the width in the same culture ToString wrote it in; a decimal
            // comma does not disturb the split because '!' is the separator.
            OldWidth = double.Parse(oldinfoArray[0]);
            OldHeight = double.Parse(oldinfoArray[1]);
            // The dictionary keys are row or column indices stored in JSON form.
            OldRowHeightRecords = oldinfoArray[2].ToObject<Dictionary<int, double>>();
            OldColumnWidthRecords = oldinfoArray[3].ToObject<Dictionary<int, double>>();
            OldRowSizeRecords = oldinfoArray[4].ToObject<List<RowSizeRecord>>();

            NewWidth = double.Parse(newinfoArray[0]);
            NewHeight = double.Parse(newinfoArray[1]);
            NewRowHeightRecords = newinfoArray[2].ToObject<Dictionary<int, double>>();
            NewColumnWidthRecords = newinfoArray[3].ToObject<Dictionary<int, double>>();
            NewRowSizeRecords = newinfoArray[4].ToObject<List<RowSizeRecord>>();
        }

        /// <summary>  
        /// 把历史记录对象转化成字符串  
        /// </summary>  
        public override void ConvertToHistoryInfo()
        {
            // The order is width, height, row-height map, column-width map and row size list, and
            // Parse depends on this order.
            OldAttribute = OldWidth.ToString() + "!" + OldHeight.ToString() +
                           "!" + OldRowHeightRecords.ToJson() + "!" + OldColumnWidthRecords.ToJson() +
                           "!" + OldRowSizeRecords.ToJson();
            NewAttribute = NewWidth.ToString() + "!" + NewHeight.ToString() +
                           "!" + NewRowHeightRecords.ToJson() + "!" + NewColumnWidthRecords.ToJson() +
                           "!" + NewRowSizeRecords.ToJson();
        }
    }
}
