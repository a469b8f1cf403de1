/*
 * Records a shape's corner value, border color, fill color, stroke thickness and dash style before
 * and after a property change. Each side is written as five parts joined with OperaterParamBase.SP
 * and read back by Parse at the same indices, so the two methods share one order.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Shape
{
    /// <summary>
    /// 图形操作参数
    /// </summary>
    public class ShapeOperaterParam : OperaterParamBase
    {
        /// <summary>
        /// 图形的角
        /// </summary>
        public double DblOffsetPointOld;
        /// <summary>
        /// 图形的角
        /// </summary>
        public double DblOffsetPointNew;
        /// <summary>
        /// 边框色
        /// </summary>
        public string CurrentShapeBorderColorOld;
        /// <summary>
        /// 边框色
        /// </summary>
        public string CurrentShapeBorderColorNew;
        /// <summary>
        /// 填充色
        /// </summary>
        public string CurrentShapeFillColorOld;
        /// <summary>
        /// 填充色
        /// </summary>
        public string CurrentShapeFillColorNew;
        /// <summary>
        /// 线宽
        /// </summary>
        public double IntStrokeThicknessOld;
        /// <summary>
        /// 线宽
        /// </summary>
        public double IntStrokeThicknessNew;
        /// <summary>
        /// 线型
        /// </summary>
        public SWDottedStyle SwDottedStyleOld;
        /// <summary>
        /// 线型
        /// </summary>
        public SWDottedStyle SwDottedStyleNew;
        public ShapeOperaterParam()
        {
            Action = SWOperationAction.ShapeChangeProperty;
        }
        /// <summary>
        /// Always reports a change; the old and new values are not compared.
        /// </summary>
        public override bool CheckHasChanged()
        {

          return  true;
        }

        public override void ConvertToHistoryInfo()
        {
            // The order is corner value, border color, fill color, thickness, dash style. For
            // example, corner 8 and thickness 2 give "8" as the first part and "2" as the fourth,
            // with the colors between them. Null colors become empty parts, so the positions hold.
            OldAttribute = DblOffsetPointOld.ToString()+ OperaterParamBase.SP + 
                CurrentShapeBorderColorOld + OperaterParamBase.SP +
                 CurrentShapeFillColorOld + OperaterParamBase.SP +
                 IntStrokeThicknessOld.ToString() + OperaterParamBase.SP +
                 SwDottedStyleOld.ToString();

            NewAttribute = DblOffsetPointNew.ToString() + OperaterParamBase.SP +
                CurrentShapeBorderColorNew + OperaterParamBase.SP +
                 CurrentShapeFillColorNew + OperaterParamBase.SP +
                 IntStrokeThicknessNew.ToString() + OperaterParamBase.SP +
                SwDottedStyleNew.ToString();
        }

        public override void Parse()
        {
            try
            {
                // Index 0 is the corner value rather than a color, which is where this layout
                // differs from the polygon parameter.
                var arr = OldAttribute.SplitArray();
                DblOffsetPointOld = arr[0].ToDouble();
                CurrentShapeBorderColorOld = arr[1];
                CurrentShapeFillColorOld = arr[2];
                IntStrokeThicknessOld = arr[3].ToDouble();
                SwDottedStyleOld = arr[4].StringToEnum<SWDottedStyle>();
                // The new side is parsed only after the old side succeeds. An exception here
                // leaves the old fields restored and the new ones partly set.
                arr = NewAttribute.SplitArray();
                DblOffsetPointNew = arr[0].ToDouble();
                CurrentShapeBorderColorNew = arr[1];
                CurrentShapeFillColorNew = arr[2];
                IntStrokeThicknessNew = arr[3].ToDouble();
                SwDottedStyleNew = arr[4].StringToEnum<SWDottedStyle>();
            }
            catch (Exception ex)
            {
                // Errors are shown through the error box and not rethrown.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
