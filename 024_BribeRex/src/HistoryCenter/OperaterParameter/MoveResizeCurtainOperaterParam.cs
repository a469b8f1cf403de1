/*
 * Records a background curtain's width, height and X, Y location before and after a move or
 * resize. Each side is stored as four SP-joined numbers in the order width, height, X, Y. Parse
 * reads the same indexes back.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 移动缩放背景布的操作参数
    /// </summary>
    public class MoveResizeCurtainOperaterParam : OperaterParamBase
    {
        public MoveResizeCurtainOperaterParam()
        {
            Action = SWOperationAction.MoveResizeCurtain;
        }

        public double DblWidthNew { get; set; }

        public double DblWidthOld { get; set; }

        public double DblHeightNew { get; set; }

        public double DblHeightOld { get; set; }

        public double DblLocationXNew { get; set; }

        public double DblLocationXOld { get; set; }

        public double DblLocationYNew { get; set; }

        public double DblLocationYOld { get; set; }

        /// <summary>
        /// True only when the location changed, so a pure resize that keeps X and Y gives false.
        /// </summary>
        public bool IsMoved { get { return DblLocationXOld != DblLocationXNew || DblLocationYOld != DblLocationYNew; } }

        /// <summary>
        /// Every curtain step is recorded without comparing values; IsMoved is the only comparison
        /// in this class.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = DblWidthOld.ToString() + SP + DblHeightOld.ToString() + SP + DblLocationXOld.ToString() + SP + DblLocationYOld.ToString();
            NewAttribute = DblWidthNew.ToString() + SP + DblHeightNew.ToString() + SP + DblLocationXNew.ToString() + SP + DblLocationYNew.ToString();
        }

        /// <summary>
        /// The new side is read before the old one. If the new string fails, the old fields are
        /// left unread and an error box is shown.
        /// </summary>
        public override void Parse()
        {
            try
            {
                var oldAttr = OldAttribute.SplitArray();
                var newAttr = NewAttribute.SplitArray();
                DblWidthNew = newAttr[0].ToDouble();
                DblHeightNew = newAttr[1].ToDouble();
                DblLocationXNew = newAttr[2].ToDouble();
                DblLocationYNew = newAttr[3].ToDouble();
                DblWidthOld = oldAttr[0].ToDouble();
                DblHeightOld = oldAttr[1].ToDouble();
                DblLocationXOld = oldAttr[2].ToDouble();
                DblLocationYOld = oldAttr[3].ToDouble();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }
    }
}
