/*
 * Records an image frame's style, border color and stroke thickness before and after. They are
 * joined with SP in that field order, and Parse splits each string and reads the same three
 * indexes back.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 图片边框设置操作参数
    /// </summary>
    public class ImageFrameOperaterParam : OperaterParamBase
    {
        /// <summary>
        /// Public fields that callers set before conversion. Thickness is an int, so it round-trips
        /// as whole numbers only.
        /// </summary>
        public string BorderColorOld;
        public string BorderColorNew;
        public int StrokeThicknessOld;
        public int StrokeThicknessNew;
        public SWImageFrameStyle SwFrameStyleOld;
        public SWImageFrameStyle SwFrameStyleNew;
        public ImageFrameOperaterParam()
        {
            Action = SWOperationAction.ImageFrame;
        }

        /// <summary>
        /// Every frame edit is recorded unconditionally.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = SwFrameStyleOld.ToString() + SP + BorderColorOld + SP + StrokeThicknessOld.ToString();
            NewAttribute = SwFrameStyleNew.ToString() + SP + BorderColorNew + SP + StrokeThicknessNew.ToString();
        }

        /// <summary>
        /// On a failure the error box is shown, and the remaining fields keep whatever they held.
        /// </summary>
        public override void Parse()
        {
            try
            {
                var oldAttr = OldAttribute.SplitArray();
                SwFrameStyleOld = oldAttr[0].StringToEnum<SWImageFrameStyle>();
                BorderColorOld = oldAttr[1];
                StrokeThicknessOld = oldAttr[2].ToInt32();
                var newAttr = NewAttribute.SplitArray();
                SwFrameStyleNew = newAttr[0].StringToEnum<SWImageFrameStyle>();
                BorderColorNew = newAttr[1];
                StrokeThicknessNew = newAttr[2].ToInt32();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }
    }
}
