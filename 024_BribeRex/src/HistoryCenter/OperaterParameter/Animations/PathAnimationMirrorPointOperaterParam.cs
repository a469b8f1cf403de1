/*
 * Records the move of one animation path point, keeping its X, Y and angle before and after the
 * edit. Both attribute strings carry the point's Guid followed by X, Y and angle, and Parse reads
 * them back at positions 0 to 3. The Guid is written into both strings and assigned twice in
 * Parse, so the value that remains comes from NewAttribute.
 */
using System;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Animations
{
    /// <summary>
    /// 移动路径点
    /// </summary>
    public class PathAnimationMirrorPointOperaterParam : OperaterParamBase
    {
        /// <summary>
        /// Identifies the edited point; one ID serves both the old and the new state.
        /// </summary>
        public Guid PointID;
        public double DblXOld;
        public double DblYOld;
        public double DblXNew;
        public double DblYNew;
        public double DblAngleOld;
        public double DblAngleNew;

        public PathAnimationMirrorPointOperaterParam() : base()
        {
            this.Action = TalmeRen.Enumerates.SWOperationAction.EditAnimationPathOperation;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // The field order here is ID, X, Y, angle, and Parse reads by the same positions, so
            // both sides must change together.
            this.OldAttribute = PointID.ToString() + SP + DblXOld + SP + DblYOld + SP + DblAngleOld;
            this.NewAttribute = PointID.ToString() + SP + DblXNew + SP + DblYNew + SP + DblAngleNew;
        }

        public override void Parse()
        {
            try
            {
                string[] strOldAttribute = this.OldAttribute.SplitArray();
                PointID = Guid.Parse(strOldAttribute[0]);
                DblXOld = strOldAttribute[1].ToDouble();
                DblYOld = strOldAttribute[2].ToDouble();
                DblAngleOld = strOldAttribute[3].ToDouble();

                string[] strNewAttribute = this.NewAttribute.SplitArray();
                // This overwrites the ID just read from OldAttribute; ConvertToHistoryInfo writes
                // the same ID into both strings.
                PointID = Guid.Parse(strNewAttribute[0]);
                DblXNew = strNewAttribute[1].ToDouble();
                DblYNew = strNewAttribute[2].ToDouble();
                DblAngleNew = strNewAttribute[3].ToDouble();
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.Message, e, "", "","");
            }
        }
    }
}
