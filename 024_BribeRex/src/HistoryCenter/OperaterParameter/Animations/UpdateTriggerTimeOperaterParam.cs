/*
 * Records a change of an animation's trigger time as an old and a new enum value. The values are
 * stored in OldAttribute and NewAttribute as enum names and read back by name in Parse.
 */
using TalmeRen.Animation.Enumerates;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Animations
{
    public class UpdateTriggerTimeOperaterParam : OperaterParamBase
    {
        public AnimationTriggerTime OldTriggerTime { get; set; }
        public AnimationTriggerTime NewTriggerTime { get; set; }

        public UpdateTriggerTimeOperaterParam()
        {
            Action = SWOperationAction.UpdateTriggerTime;
        }

        public override bool CheckHasChanged()
        {
            // Unlike most of these records, this check compares values: equal old and new trigger
            // times yield false.
            return OldTriggerTime != NewTriggerTime;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OldTriggerTime.ToString() ;
            NewAttribute = NewTriggerTime.ToString();
        }


        public override void Parse()
        {
            try
            {
                // Enum.Parse accepts the names written by ToString. If the old name fails, the new
                // line is skipped and the error is shown and swallowed.
                OldTriggerTime = (AnimationTriggerTime)System.Enum.Parse(typeof(AnimationTriggerTime), OldAttribute);
                NewTriggerTime = (AnimationTriggerTime)System.Enum.Parse(typeof(AnimationTriggerTime), NewAttribute);
            }
            catch(System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
