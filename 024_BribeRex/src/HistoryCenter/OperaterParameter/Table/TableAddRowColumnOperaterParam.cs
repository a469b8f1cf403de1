/*
 * Records the insertion of a table row or column, given by its index, a row-or-column flag and its
 * initial height or width. Both stored texts carry the same three values joined by SP, Parse reads
 * only the old text, and CheckHasChanged always returns true, so every insertion becomes an entry.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using static TalmeRen.Utilities.ExtensionMethods;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>  
    /// 表格添加行列传入参数  
    /// </summary>  
    public class TableAddRowColumnOperaterParam : OperaterParamBase
    {
        /// <summary>  
        /// 行列的索引  
        /// </summary>  
        public int Index { get; set; }

        /// <summary>  
        /// 是否是行的添加  
        /// </summary>  
        public bool IsAddRow { get; set; }
        /// <summary>  
        /// 添加行高或列宽的初始值  
        /// </summary>  
        public double GridLength { get; set; }

        public TableAddRowColumnOperaterParam()
        {
            Type = SWElementType.TableCell;
            Action = SWOperationAction.TableAddRowOrColumn;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        /// <summary>
        ///     把历史记录对象转化成字符串
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            // Old and new texts are identical because an insertion has a single set of values; for
            // example, index 2, a row and 30 give "2", "True" and "30" joined by SP.
            OldAttribute = Index.ToString() + SP + IsAddRow.ToString() + SP + GridLength.ToString();
            NewAttribute = Index.ToString() + SP + IsAddRow.ToString() + SP + GridLength.ToString();
        }

        public override void Parse()
        {
            try
            {
                //历史记录的信息转换  
                var array = OldAttribute.SplitArray();
                // ToString and double.Parse both use the current culture, so a length such as 30.5
                // round-trips only when it is read under the culture it was written in.
                Index = int.Parse(array[0]);
                IsAddRow = bool.Parse(array[1]);
                GridLength = double.Parse(array[2]);
            }
            catch (System.Exception ex)
            {
                // Any parse failure shows a fixed error message and leaves the values parsed
                // before it in place.
                ShowMessageBox.ShowError("添加行列历史记录解析出错", ex);
            }
        }
    }
}
