/*
 * Records a gesture zoom scale before and after, each stored as the scale's own string form.
 */
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 手势缩放操作参数
    /// </summary>
  public  class GestureZoomOperaterParam:OperaterParamBase
    {
        public double OldScale { get; set; }
        public double NewScale { get; set; }
        public GestureZoomOperaterParam()
        {
            Action = TalmeRen.Enumerates.SWOperationAction.GestureZoom;
        }

        /// <summary>
        /// Uses exact double comparison, so any difference in scale, however small, counts as a
        /// change.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return OldScale != NewScale;
        }

        public override void ConvertToHistoryInfo()
        {
             OldAttribute = OldScale.ToString();
             NewAttribute = NewScale.ToString();
        }

        /// <summary>
        /// A null or empty string is skipped, leaving that scale at its current value, which is 0
        /// on a fresh instance.
        /// </summary>
        public override void Parse()
        {
            if (!string.IsNullOrEmpty(OldAttribute))
            {
                OldScale= OldAttribute.ToDouble();
            }
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                NewScale = NewAttribute.ToDouble();
            }
        }
    }
}
