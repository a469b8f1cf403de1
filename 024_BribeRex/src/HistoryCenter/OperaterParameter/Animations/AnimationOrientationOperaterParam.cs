/*
 * Records a change of an animation's orientation as a history entry that holds the value before
 * and after the edit. ConvertToHistoryInfo stores each AnimationOrientation as its enum name, and
 * Parse turns the first field of each split attribute back into the enum, so both methods depend
 * on the same one-field layout.
 */
using System;
using TalmeRen.Animation.Entity;
using TalmeRen.Animation.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Animations
{
    /// <summary>
    /// 纵横式动画方向
    /// </summary>
    public class AnimationOrientationOperaterParam : OperaterParamBase
    {
        //纵横式
        public AnimationOrientation OrientationOld;
        public AnimationOrientation OrientationNew;

        public AnimationOrientationOperaterParam() : base()
        {
            this.Action = TalmeRen.Enumerates.SWOperationAction.AnimationOrientation;
        }

        public override bool CheckHasChanged()
        {
            // Reports a change only when the orientations differ, so reapplying the current
            // orientation records nothing.
            return !(OrientationOld == OrientationNew);
        }

        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = OrientationOld.ToString();
            this.NewAttribute = OrientationNew.ToString();
        }

        public override void Parse()
        {
            try
            {
                string[] str = this.OldAttribute.SplitArray();
                OrientationOld = str[0].StringToEnum<AnimationOrientation>();

                str = this.NewAttribute.SplitArray();
                OrientationNew = str[0].StringToEnum<AnimationOrientation>();
            }
            catch (Exception e)
            {
                // Parse errors are shown to the user instead of thrown; an orientation that was
                // not yet read keeps its prior value.
                ShowMessageBox.ShowError(e.Message, e, "", "", "");
            }
        }
    }
}
