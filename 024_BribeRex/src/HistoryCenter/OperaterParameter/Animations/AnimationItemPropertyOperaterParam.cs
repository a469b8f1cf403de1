/*
 * Extends the animation property record with a delay, so one entry holds duration, audio and delay
 * for both the old and the new state. Each attribute is built in a fixed order of duration, audio
 * as JSON, then delay, and Parse reads the fields back by positions 0, 1 and 2.
 */
using System;
using TalmeRen.Animation.Entity;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Animations
{
    /// <summary>
    /// 动画全局属性
    /// </summary>
    public class AnimationItemPropertyOperaterParam : AnimationPropertyOperaterParam
    {
        public double DblDelayOld;
        public double DblDelayNew;

        /// <summary>
        /// The base constructor runs first and sets Action to AnimationProperty; this assignment
        /// then replaces it with ItemAnimationProperty.
        /// </summary>
        public AnimationItemPropertyOperaterParam()
        {
            this.Action = TalmeRen.Enumerates.SWOperationAction.ItemAnimationProperty;
        }

        public override void ConvertToHistoryInfo()
        {
            // The delay is appended as a third field after the two fields the base class writes,
            // and CheckHasChanged is inherited, so every entry counts as changed.
            this.OldAttribute = DblDurationOld + SP + JsonHelper.ToJson(AudioOld) + SP + DblDelayOld;
            this.NewAttribute = DblDurationNew + SP + JsonHelper.ToJson(AudioNew) + SP + DblDelayNew;
        }

        public override void Parse()
        {
            try
            {
                string[] str = this.OldAttribute.SplitArray();
                DblDurationOld = str[0].ToDouble();
                AudioOld = JsonHelper.ToObject<AnimationAudio>(str[1]);
                DblDelayOld = str[2].ToDouble();

                str = this.NewAttribute.SplitArray();
                DblDurationNew = str[0].ToDouble();
                AudioNew = JsonHelper.ToObject<AnimationAudio>(str[1]);
                DblDelayNew = str[2].ToDouble();
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.Message, e, "", "", "");
            }
        }
    }
}
