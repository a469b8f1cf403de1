/*
 * Records a line segment's width, height, position and moved flag before and after a move or
 * resize. ConvertToHistoryInfo joins these values into one text per side using SP and a fixed
 * marker text, and Parse reads them back by position, so the two methods must keep the same field
 * order. CheckHasChanged passes 5 to Equal for the coordinates and 1 for the sizes, while IsMoved
 * passes 0.001, so the two checks can disagree on the same values.
 */
using System;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using static TalmeRen.Utilities.ExtensionMethods;

namespace BribeRex.HistoryCenter.OperaterParameter.LineSegment
{
    /// <summary>
    ///     线段移动缩放传入参数
    /// </summary>
    public class LineSegmentMoveResizeOperaterParam : OperaterParamBase
    {
        public LineSegmentMoveResizeOperaterParam()
        {
            Action = SWOperationAction.ChangeElementRect;
        }

        /// <summary>
        ///     操作后线段宽度属性
        /// </summary>
        public double DblWidthNew;

        /// <summary>
        ///     操作前线段宽度属性
        /// </summary>
        public double DblWidthOld;

        /// <summary>
        ///     操作后线段高度属性
        /// </summary>
        public double DblHeightNew;

        /// <summary>
        ///     操作前线段高度属性
        /// </summary>
        public double DblHeightOld;

        /// <summary>
        ///     操作后线段横坐标
        /// </summary>
        public double DblLocationXNew;

        /// <summary>
        ///     操作前线段横坐标
        /// </summary>
        public double DblLocationXOld;

        /// <summary>
        ///     操作后线段纵坐标
        /// </summary>
        public double DblLocationYNew;

        /// <summary>
        ///     操作前线段纵坐标
        /// </summary>
        public double DblLocationYOld;

        /// <summary>
        ///     操作前是否被移动
        /// </summary>
        public bool IsMovedOld;

        /// <summary>
        ///     操作后是否被移动
        /// </summary>
        public bool IsMovedNew;

        /// <summary>
        /// True when X or Y fails the Equal check at 0.001 between before and after; width and
        /// height play no part.
        /// </summary>
        public bool IsMoved
        {
            get { return !DblLocationXOld.Equal(DblLocationXNew, 0.001) || !DblLocationYOld.Equal(DblLocationYNew, 0.001); }
        }

        public override bool CheckHasChanged()
        {
            // The entry is kept when X or Y fails Equal with 5, width or height fails Equal with
            // 1, or the moved flags differ.
            return !DblLocationXOld.Equal(DblLocationXNew, 5) || !DblLocationYOld.Equal(DblLocationYNew, 5)
                   || !DblWidthOld.Equal(DblWidthNew, 1) || !DblHeightOld.Equal(DblHeightNew, 1)
                   || IsMovedOld != IsMovedNew;
        }

        public override void ConvertToHistoryInfo()
        {
            // Width, height, X and Y are joined with SP, followed by the marker text and the flag;
            // for example, 10, 20, 3, 4 and True give those four numbers, then the marker, then
            // "True".
            OldAttribute = DblWidthOld
                           + SP + DblHeightOld
                           + SP + DblLocationXOld
                           + SP + DblLocationYOld
                           + "!0%o#!!0%o#!"
                           + IsMovedOld;
            NewAttribute = DblWidthNew
                           + SP + DblHeightNew
                           + SP + DblLocationXNew
                           + SP + DblLocationYNew
                           + "!0%o#!!0%o#!"
                           + IsMovedNew;
        }

        public override void Parse()
        {
            try
            {
                //历史记录的信息转换
                var strOldArr = OldAttribute.SplitArray();
                var strNewArr = NewAttribute.SplitArray();
                // Indices 0 to 3 hold width, height, X and Y in the order ConvertToHistoryInfo
                // wrote them, and the flag is taken from index 5 of the split new text.
                DblWidthNew = strNewArr[0].ToDouble();
                DblHeightNew = strNewArr[1].ToDouble();
                DblLocationXNew = strNewArr[2].ToDouble();
                DblLocationYNew = strNewArr[3].ToDouble();
                IsMovedNew = strNewArr[5].ToBool();
                DblWidthOld = strOldArr[0].ToDouble();
                DblHeightOld = strOldArr[1].ToDouble();
                DblLocationXOld = strOldArr[2].ToDouble();
                DblLocationYOld = strOldArr[3].ToDouble();
                IsMovedOld = false;
            }
            catch (Exception ex)
            {
                // A failed conversion or a text with too few parts shows an error instead of
                // throwing, and fields already assigned keep their new values.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
