/*
 * Records a custom shape's appearance before and after a change: border color, fill color, stroke
 * thickness, point count and inner radius. ConvertToHistoryInfo writes each side as five parts
 * joined with OperaterParamBase.SP, and Parse reads them back by the same indices, so the order
 * must be changed in both places together. Color strings are stored as they are, without
 * conversion.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Shape
{
    /// <summary>
    /// 图形操作参数
    /// </summary>
    public class CustomShapeOperaterParam : OperaterParamBase
    {
        /// <summary>
        /// 边框色
        /// </summary>
        public string CurrentCustomShapeBorderColorOld;
        /// <summary>
        /// 边框色
        /// </summary>
        public string CurrentCustomShapeBorderColorNew;
        /// <summary>
        /// 填充色
        /// </summary>
        public string CurrentCustomShapeFillColorOld;
        /// <summary>
        /// 填充色
        /// </summary>
        public string CurrentCustomShapeFillColorNew;
        /// <summary>
        /// 线宽
        /// </summary>
        public double IntStrokeThicknessOld;
        /// <summary>
        /// 线宽
        /// </summary>
        public double IntStrokeThicknessNew;
        /// <summary>
        /// 旧有角数
        /// </summary>
        public double DblPointCountOld;
        /// <summary>
        /// 新有角数
        /// </summary>
        public double DblPointCountNew;

        /// <summary>
        /// 旧内接圆半径
        /// </summary>
        public double DblInnerRadiusOld;

        /// <summary>
        /// 新内接圆半径
        /// </summary>
        public double DblInnerRadiusNew;

        public CustomShapeOperaterParam()
        {
            Action = SWOperationAction.CustomShapeChangeColor;
        }



        /// <summary>
        /// Reports a change unconditionally, so every instance is treated as changed whatever its
        /// old and new values are.
        /// </summary>
        public override bool CheckHasChanged()
        {

            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // The order is border, fill, thickness, point count, inner radius. For example,
            // thickness 2, five points and radius 0.5 give "2", "5" and "0.5" as the last three
            // parts. A null color adds an empty part, so the positions stay intact.
            OldAttribute = CurrentCustomShapeBorderColorOld + OperaterParamBase.SP +
                CurrentCustomShapeFillColorOld + OperaterParamBase.SP +
                IntStrokeThicknessOld.ToString() + OperaterParamBase.SP +
                DblPointCountOld.ToString() + OperaterParamBase.SP +
                DblInnerRadiusOld.ToString();
            // The new side mirrors the old layout exactly, so Parse can use the same indices on
            // both.
            NewAttribute = CurrentCustomShapeBorderColorNew + OperaterParamBase.SP +
                CurrentCustomShapeFillColorNew + OperaterParamBase.SP +
                IntStrokeThicknessNew.ToString() + OperaterParamBase.SP +
                DblPointCountNew.ToString() + OperaterParamBase.SP +
                DblInnerRadiusNew.ToString();
        }

        public override void Parse()
        {
            try
            {
                // A string with fewer than five parts throws inside the try. Fields read before
                // the failing index keep their newly parsed values.
                var arr = OldAttribute.SplitArray();
                CurrentCustomShapeBorderColorOld = arr[0].ToString();
                CurrentCustomShapeFillColorOld = arr[1];
                // Thickness is a double and is read back as a double.
                IntStrokeThicknessOld = arr[2].ToDouble();
                DblPointCountOld = arr[3].ToDouble();
                DblInnerRadiusOld = arr[4].ToDouble();

                arr = NewAttribute.SplitArray();
                CurrentCustomShapeBorderColorNew = arr[0].ToString();
                CurrentCustomShapeFillColorNew = arr[1];
                IntStrokeThicknessNew = arr[2].ToDouble();
                DblPointCountNew = arr[3].ToDouble();
                DblInnerRadiusNew = arr[4].ToDouble();
            }
            catch (Exception ex)
            {
                // Parsing errors are shown through the error box and not rethrown, so the caller
                // cannot tell from Parse whether it succeeded.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }


    }
}
