/*
 * Records a line segment's stroke color, thickness, dash style, arrow style and box geometry
 * before and after a style change. ConvertToHistoryInfo writes ten values per side, joined by SP
 * in a fixed order. Parse reads indices 0 to 9 back in that same order, so a new field must go at
 * the same place in both methods. CheckHasChanged compares the style values exactly and the six
 * geometry pairs through Equal with 1.
 */
using System;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using static TalmeRen.Utilities.ExtensionMethods;

namespace BribeRex.HistoryCenter.OperaterParameter.LineSegment
{
    /// <summary>
    ///     线段操作传入参数
    /// </summary>
    public class LineSegmentStyleOperatorParam : OperaterParamBase
    {
        public LineSegmentStyleOperatorParam()
        {
            Action = SWOperationAction.ChangeElementStyleProperty;
        }

        /// <summary>
        /// 线段操作前的文本框x坐标
        /// </summary>
        public double OldX;
        /// <summary>
        /// 线段操作后的文本框x坐标
        /// </summary>
        public double NewX;
        /// <summary>
        /// 线段操作前的文本框y坐标
        /// </summary>
        public double OldY;
        /// <summary>
        /// 线段操作后的文本框y坐标
        /// </summary>
        public double NewY;
        /// <summary>
        /// 线段操作前的文本框宽度
        /// </summary>
        public double OldWidth;
        /// <summary>
        /// 线段操作后的文本框宽度
        /// </summary>
        public double NewWidth;
        /// <summary>
        /// 线段操作前的文本框高度
        /// </summary>
        public double OldHeight;
        /// <summary>
        /// 线段操作后的文本框高度
        /// </summary>
        public double NewHeight;
        /// <summary>
        /// 线段操作前的文本框x坐标终点
        /// </summary>
        public double OldEndPointX;
        /// <summary>
        /// 线段操作后的文本框x坐标终点
        /// </summary>
        public double NewEndPointX;
        /// <summary>
        /// 线段操作前的文本框y坐标终点
        /// </summary>
        public double OldEndPointY;
        /// <summary>
        /// 线段操作后的文本框y坐标终点
        /// </summary>
        public double NewEndPointY;

        /// <summary>
        ///     线段操作之前的颜色
        /// </summary>
        public string StrStrokeColorOld;

        /// <summary>
        ///     线段操作之后的颜色
        /// </summary>
        public string StrStrokeColorNew;

        /// <summary>
        ///     线段操作之前的厚度
        /// </summary>
        public int IntStrokeThicknessOld;

        /// <summary>
        ///     线段操作之后的厚度
        /// </summary>
        public int IntStrokeThicknessNew;

        /// <summary>
        ///     线段操作之前的虚线类型
        /// </summary>
        public SWDottedStyle SwDottedStyleOld;

        /// <summary>
        ///     线段操作之后的虚线类型
        /// </summary>
        public SWDottedStyle SwDottedStyleNew;

        /// <summary>
        ///     线段操作之前的方向箭头类型
        /// </summary>
        public SWArrowStyle SwArrowStyleOld;

        /// <summary>
        ///     线段操作之后的方向箭头类型
        /// </summary>
        public SWArrowStyle SwArrowStyleNew;

        /// <summary>
        /// Color text is compared by ordinal string equality, so two spellings of one color count
        /// as a change, as does any difference in thickness, dash style or arrow style.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return StrStrokeColorOld != StrStrokeColorNew || IntStrokeThicknessOld != IntStrokeThicknessNew
                                                          || SwArrowStyleOld != SwArrowStyleNew ||
                                                          SwDottedStyleOld != SwDottedStyleNew
                                                          || !OldX.Equal(NewX, 1) || !OldY.Equal(NewY, 1)
                                                          || !OldWidth.Equal(NewWidth, 1) || !OldHeight.Equal(NewHeight, 1)
                                                          || !OldEndPointX.Equal(NewEndPointX, 1) ||
                                                          !OldEndPointY.Equal(NewEndPointY, 1);
        }

        public override void ConvertToHistoryInfo()
        {
            // The order is color, thickness, dash style, arrow style, X, Y, width, height, end X
            // and end Y; the enums are written through string concatenation, and a null color
            // becomes empty text.
            OldAttribute = StrStrokeColorOld + SP + IntStrokeThicknessOld + SP + SwDottedStyleOld + SP +
                           SwArrowStyleOld + SP + OldX + SP + OldY + SP + OldWidth + SP + OldHeight + SP + OldEndPointX +
                           SP + OldEndPointY;
            NewAttribute = StrStrokeColorNew + SP + IntStrokeThicknessNew + SP + SwDottedStyleNew + SP +
                           SwArrowStyleNew + SP + NewX + SP + NewY + SP + NewWidth + SP + NewHeight + SP + NewEndPointX +
                           SP + NewEndPointY;
        }

        public override void Parse()
        {
            try
            {
                var strOldArr = OldAttribute.SplitArray();

                // The color is kept as the raw text that was written, with no conversion.
                StrStrokeColorOld = strOldArr[0];
                IntStrokeThicknessOld = strOldArr[1].ToInt32();
                // The enum texts written by concatenation in ConvertToHistoryInfo are turned back
                // with StringToEnum.
                SwDottedStyleOld = strOldArr[2].StringToEnum<SWDottedStyle>();
                SwArrowStyleOld = strOldArr[3].StringToEnum<SWArrowStyle>();
                OldX = strOldArr[4].ToDouble();
                OldY = strOldArr[5].ToDouble();
                OldWidth = strOldArr[6].ToDouble();
                OldHeight = strOldArr[7].ToDouble();
                OldEndPointX = strOldArr[8].ToDouble();
                OldEndPointY = strOldArr[9].ToDouble();

                // The new side is split only after the whole old side has been read, so an error
                // in the old text leaves every new field as it was.
                var strNewArr = NewAttribute.SplitArray();

                StrStrokeColorNew = strNewArr[0];
                IntStrokeThicknessNew = strNewArr[1].ToInt32();
                SwDottedStyleNew = strNewArr[2].StringToEnum<SWDottedStyle>();
                SwArrowStyleNew = strNewArr[3].StringToEnum<SWArrowStyle>();
                NewX = strNewArr[4].ToDouble();
                NewY = strNewArr[5].ToDouble();
                NewWidth = strNewArr[6].ToDouble();
                NewHeight = strNewArr[7].ToDouble();
                NewEndPointX = strNewArr[8].ToDouble();
                NewEndPointY = strNewArr[9].ToDouble();
            }
            catch (Exception ex)
            {
                // Errors show a message and return, and fields read before the failing index keep
                // their parsed values.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
