/*
 * Records a polygon's border color, fill color, stroke thickness and dash style before and after a
 * property change. Each side is stored as four parts joined with OperaterParamBase.SP. Parse reads
 * them back in the same order, converting thickness to a double and the dash style from its enum
 * name. Nothing is compared, so every instance counts as a change.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Shape
{
    /// <summary>
    /// 多边形操作参数
    /// </summary>
    public class PolygonOperaterParam : OperaterParamBase
    {
        /// <summary>
        /// 边框色
        /// </summary>
        public string CurrentPolygonBorderColorOld;
        /// <summary>
        /// 边框色
        /// </summary>
        public string CurrentPolygonBorderColorNew;
        /// <summary>
        /// 填充色
        /// </summary>
        public string CurrentPolygonFillColorOld;
        /// <summary>
        /// 填充色
        /// </summary>
        public string CurrentPolygonFillColorNew;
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
        public PolygonOperaterParam()
        {
            Action = SWOperationAction.PolygonChangeProperty;
        }
        public override bool CheckHasChanged()
        {

           return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // The part order is border color, fill color, thickness, dash style. A thickness of
            // 1.5 is kept as "1.5", since the field is a double.
            OldAttribute = CurrentPolygonBorderColorOld + OperaterParamBase.SP +
                 CurrentPolygonFillColorOld +OperaterParamBase.SP +
                 IntStrokeThicknessOld.ToString() + OperaterParamBase.SP +
                 SwDottedStyleOld.ToString();

            // The new side uses the identical four-part order, so one set of indices serves both
            // sides in Parse.
            NewAttribute = CurrentPolygonBorderColorNew + OperaterParamBase.SP +
                  CurrentPolygonFillColorNew + OperaterParamBase.SP +
                IntStrokeThicknessNew.ToString() + OperaterParamBase.SP +
                SwDottedStyleNew.ToString();
        }

        public override void Parse()
        {
            try
            {

                // The old and new sides are parsed in turn, so a failure on the new side leaves
                // the old fields already restored.
                var arr = OldAttribute.SplitArray();
                CurrentPolygonBorderColorOld = arr[0];
                CurrentPolygonFillColorOld = arr[1];
                IntStrokeThicknessOld = arr[2].ToDouble();
                SwDottedStyleOld = arr[3].StringToEnum<SWDottedStyle>();

                arr = NewAttribute.SplitArray();
                CurrentPolygonBorderColorNew = arr[0];
                CurrentPolygonFillColorNew = arr[1];
                IntStrokeThicknessNew = arr[2].ToDouble();
                SwDottedStyleNew = arr[3].StringToEnum<SWDottedStyle>();
            }
            catch (Exception ex)
            {
                // Exceptions from splitting, indexing or conversion are shown through the error
                // box and not rethrown.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
