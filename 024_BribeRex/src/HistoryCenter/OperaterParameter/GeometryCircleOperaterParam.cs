/*
 * Keeps a geometric circle's border color, fill color, stroke thickness, dash style and angle
 * before and after a style change. ConvertToHistoryInfo joins the five values per side with SP in
 * the order border, fill, thickness, dash style, angle. Parse restores them by those indexes. The
 * dash style goes out through ToString and comes back through StringToEnum.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 几何圆操作参数
    /// </summary>
    public class GeometryCircleOperaterParam : OperaterParamBase
    {
        /// <summary>
        /// Colors stay as strings, so they are compared as text and never parsed into colors.
        /// </summary>
        public String BorderColorOld { get; set; }
        public String BorderColorNew { get; set; }

        public String FillColorOld { get; set; }
        public String FillColorNew { get; set; }

        public double IntStrokeThicknessOld { get; set; }
        public double IntStrokeThicknessNew { get; set; }

        public SWDottedStyle SwDottedStyleOld { get; set; }
        public SWDottedStyle SwDottedStyleNew { get; set; }

        public double AngleOld { get; set; }
        public double AngleNew { get; set; }
        public GeometryCircleOperaterParam()
        {
            Action = SWOperationAction.GeometryCircle;
        }
        /// <summary>
        /// Angle and thickness pass through Equal with 0.1 as its second argument, while the colors
        /// and dash style must match exactly. A difference in any one of the five marks a change.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return BorderColorOld != BorderColorNew
                || !AngleOld.Equal(AngleNew, 0.1)
            || FillColorOld != FillColorNew
                || !IntStrokeThicknessOld.Equal(IntStrokeThicknessNew, 0.1)
            || SwDottedStyleOld != SwDottedStyleNew;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = BorderColorOld + SP + FillColorOld + SP + IntStrokeThicknessOld.ToString() + SP + SwDottedStyleOld.ToString() + SP + AngleOld.ToString();
            NewAttribute = BorderColorNew + SP + FillColorNew + SP + IntStrokeThicknessNew.ToString() + SP + SwDottedStyleNew.ToString() + SP + AngleNew.ToString();
        }

        /// <summary>
        /// On a failure an error box is shown, and the fields assigned before it keep their new
        /// values.
        /// </summary>
        public override void Parse()
        {
            try
            {
                var oldAttr = OldAttribute.SplitArray();
                BorderColorOld = oldAttr[0];
                FillColorOld = oldAttr[1];
                IntStrokeThicknessOld = oldAttr[2].ToDouble();
                SwDottedStyleOld = oldAttr[3].StringToEnum<SWDottedStyle>();
                AngleOld = oldAttr[4].ToDouble();

                var newAttr = NewAttribute.SplitArray();
                BorderColorNew = newAttr[0];
                FillColorNew = newAttr[1];
                IntStrokeThicknessNew = newAttr[2].ToDouble();
                SwDottedStyleNew = newAttr[3].StringToEnum<SWDottedStyle>();
                AngleNew = newAttr[4].ToDouble();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }
    }
}
