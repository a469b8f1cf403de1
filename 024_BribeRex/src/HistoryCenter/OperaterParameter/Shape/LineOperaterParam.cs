/*
 * Captures a straight line's stroke color, integer stroke thickness, dash style and arrow style
 * before and after a property change. ConvertToHistoryInfo joins the four values for each side
 * with OperaterParamBase.SP. Parse restores them by index, converting the two styles back from
 * their enum names with StringToEnum.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Shape
{
    /// <summary>
    /// 直线
    /// </summary>
    public class LineOperaterParam : OperaterParamBase
    {
     

        public string StrStrokeColorOld;

        public string StrStrokeColorNew;

        public int IntStrokeThicknessOld;

        public int IntStrokeThicknessNew;

        public SWDottedStyle SwDottedStyleOld;

        public SWDottedStyle SwDottedStyleNew;

        /// <summary>
        /// 箭头
        /// </summary>
        public SWArrowStyle SwArrowStyleOld;

        /// <summary>
        ///箭头
        /// </summary>
        public SWArrowStyle SwArrowStyleNew;

        public LineOperaterParam()
        {
            Action = SWOperationAction.LineChangeProperty;
        }



        /// <summary>
        /// Always reports a change; the old and new values are never compared.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // The order is color, thickness, dash style, arrow style. Enum values are written by
            // name through ToString, which is the form StringToEnum reads back.
            OldAttribute = StrStrokeColorOld + OperaterParamBase.SP +
                 IntStrokeThicknessOld.ToString() + OperaterParamBase.SP +
                 SwDottedStyleOld.ToString() + OperaterParamBase.SP +
                 SwArrowStyleOld.ToString();

            NewAttribute = StrStrokeColorNew + OperaterParamBase.SP +
                IntStrokeThicknessNew.ToString() + OperaterParamBase.SP +
                SwDottedStyleNew.ToString() + OperaterParamBase.SP +
                SwArrowStyleNew.ToString();
        }

        public override void Parse()
        {
            try
            {

                var arr = OldAttribute.SplitArray();
                StrStrokeColorOld = arr[0];
                // Thickness is read with ToInt32 to match the int field.
                IntStrokeThicknessOld = arr[1].ToInt32();
                SwDottedStyleOld = arr[2].StringToEnum<SWDottedStyle>();
                SwArrowStyleOld = arr[3].StringToEnum<SWArrowStyle>();

                arr = NewAttribute.SplitArray();
                StrStrokeColorNew = arr[0];
                IntStrokeThicknessNew = arr[1].ToInt32();
                SwDottedStyleNew = arr[2].StringToEnum<SWDottedStyle>();
                SwArrowStyleNew = arr[3].StringToEnum<SWArrowStyle>();
            }
            catch (Exception ex)
            {
                // Any failure is shown through the error box, and fields parsed before it keep
                // their new values.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }


    }
}
