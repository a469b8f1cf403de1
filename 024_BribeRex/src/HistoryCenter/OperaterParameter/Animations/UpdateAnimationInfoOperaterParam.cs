/*
 * Records one edit to an animation's settings: the trigger, the target's ID and name, the trigger
 * time and the index, each kept as an old and a new value. ConvertToHistoryInfo flattens each side
 * into one string joined with SP and stores it in OldAttribute or NewAttribute. Parse rebuilds the
 * properties from those strings by position, so the two methods must agree on field order.
 */
using System;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
 
namespace BribeRex.HistoryCenter.OperaterParameter.Animations
{
    public class UpdateAnimationInfoOperaterParam : OperaterParamBase
    {
        public AnimationTrigger OldTrigger { get; set; }
        public Guid OldTargetID { get; set; }
        public string OldTargetName { get; set; }
        public int OldIndex { get; set; }
        public AnimationTriggerTime OldTriggerTime { get; set; }

        public AnimationTrigger NewTrigger { get; set; }
        public Guid NewTargetID { get; set; }
        public string NewTargetName { get; set; }
        public int NewIndex { get; set; }
        public AnimationTriggerTime NewTriggerTime { get; set; }

        public UpdateAnimationInfoOperaterParam()
        {
            Action = SWOperationAction.UpdateAnimationInfo;
        }

        public override void ConvertToHistoryInfo()
        {
            // The order is trigger, target ID, target name, trigger time, index. With index 3, the
            // last piece of the string is "3".
            OldAttribute = OldTrigger + SP + OldTargetID + SP + OldTargetName + SP + OldTriggerTime + SP + OldIndex;
            NewAttribute = NewTrigger + SP + NewTargetID + SP + NewTargetName + SP + NewTriggerTime + SP + NewIndex;
        }

        /// <summary>
        /// Returns true unconditionally, so the record is kept even when every old value equals its
        /// new one.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void Parse()
        {
            try
            {
                // Indexes 0 to 4 follow the order written in ConvertToHistoryInfo. Enums come back
                // by name through Enum.Parse and the ID through Guid.Parse.
                string[] arrOld = OldAttribute.SplitArray();
                OldTrigger = (AnimationTrigger)Enum.Parse(typeof(AnimationTrigger), arrOld[0]);
                OldTargetID = Guid.Parse(arrOld[1]);
                OldTargetName = arrOld[2];
                OldTriggerTime = (AnimationTriggerTime)Enum.Parse(typeof(AnimationTriggerTime), arrOld[3]);
                OldIndex = arrOld[4].ToInt32();

                string[] arrNew = NewAttribute.SplitArray();
                NewTrigger = (AnimationTrigger)Enum.Parse(typeof(AnimationTrigger), arrNew[0]);
                NewTargetID = Guid.Parse(arrNew[1]);
                NewTargetName = arrNew[2];
                NewTriggerTime = (AnimationTriggerTime)Enum.Parse(typeof(AnimationTriggerTime), arrNew[3]);
                NewIndex = arrNew[4].ToInt32();
            }
            catch (Exception ex)
            {
                // A failure at any step is shown to the user and swallowed. Properties parsed
                // before the failure keep their parsed values, and the rest keep whatever they
                // held.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
