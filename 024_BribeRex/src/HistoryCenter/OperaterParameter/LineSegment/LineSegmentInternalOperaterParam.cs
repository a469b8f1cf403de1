/*
 * Holds a line segment's data text before and after an internal edit, tagged as a code change, for
 * the history list. CheckHasChanged decides whether the edit is kept, ConvertToHistoryInfo copies
 * both texts into the stored attributes, and Parse copies them back.
 */
using System;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.OperaterParameter.LineSegment
{
    /// <summary>
    ///     内部的操作传入参数
    /// </summary>
    public class LineSegmentInternalOperaterParam : OperaterParamBase
    {
        public LineSegmentInternalOperaterParam()
        {
            Action = SWOperationAction.CodeChanged;
        }

        /// <summary>
        ///     原有的线段数据
        /// </summary>
        public string StrOldData { get; set; }

        /// <summary>
        ///     现有线段的数据
        /// </summary>
        public string StrNewData { get; set; }

        public override bool CheckHasChanged()
        {
            // Spaces and letter case are ignored, so "A b" equals "ab"; two nulls compare equal,
            // while one null against a text does not.
            return StrOldData?.Replace(" ", "")
                .ToLower() != StrNewData?.Replace(" ", "").ToLower();
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = StrOldData;
            NewAttribute = StrNewData;
        }

        public override void Parse()
        {
            try
            {
                StrOldData = OldAttribute;
                StrNewData = NewAttribute;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
