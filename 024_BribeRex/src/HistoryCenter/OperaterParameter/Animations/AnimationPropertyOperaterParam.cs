/*
 * Records an edit of an animation's duration and audio settings as a before-and-after history
 * entry. ConvertToHistoryInfo joins the duration and the audio, serialized as JSON, with the SP
 * separator. Parse splits each string and reads the duration at index 0 and the audio at index 1.
 * A derived class appends a delay as a third field to this layout.
 */
using System;
using TalmeRen.Animation.Entity;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Animations
{
    /// <summary>
    /// 动画属性
    /// </summary>
    public class AnimationPropertyOperaterParam : OperaterParamBase
    {
        //动画属性
        public double DblDurationOld;
        public double DblDurationNew;
        public AnimationAudio AudioOld;
        public AnimationAudio AudioNew;

        public AnimationPropertyOperaterParam() : base()
        {
            this.Action = TalmeRen.Enumerates.SWOperationAction.AnimationProperty;
        }

        public override bool CheckHasChanged()
        {
            // Always reports a change, so an entry is kept even when the old and new values are
            // equal.
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = DblDurationOld + SP + JsonHelper.ToJson(AudioOld);
            this.NewAttribute = DblDurationNew + SP + JsonHelper.ToJson(AudioNew);
        }

        public override void Parse()
        {
            try
            {
                string[] strOldAttribute = this.OldAttribute.SplitArray();
                DblDurationOld = strOldAttribute[0].ToDouble();
                AudioOld = JsonHelper.ToObject<AnimationAudio>(strOldAttribute[1]);

                string[] strNewAttribute = this.NewAttribute.SplitArray();
                DblDurationNew = strNewAttribute[0].ToDouble();
                AudioNew = JsonHelper.ToObject<AnimationAudio>(strNewAttribute[1]);
            }
            catch (Exception e)
            {
                // Failures from splitting, number conversion or JSON conversion are shown in a
                // message box; fields assigned before the failure keep their new values.
                ShowMessageBox.ShowError(e.Message, e, "", "", "");
            }
        }
    }
}
