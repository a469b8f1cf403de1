/*
 * Records a change of an animation's flow direction as an undoable history entry that holds the
 * direction before and after the edit. ConvertToHistoryInfo writes each AnimationFlowDirection as
 * its enum name into OldAttribute and NewAttribute. Parse reads the direction back from the first
 * field of each split string, so the two methods must stay in step.
 */
using System;
using TalmeRen.Animation.Entity;
using TalmeRen.Animation.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Animations
{
    /// <summary>
    /// 动画方向
    /// </summary>
    public class AnimationDirectionOperaterParam : OperaterParamBase
    {
        //动画方向
        public AnimationFlowDirection DirectionOld;
        public AnimationFlowDirection DirectionNew;

        public AnimationDirectionOperaterParam() : base()
        {
            this.Action = TalmeRen.Enumerates.SWOperationAction.AxisAnimationFlowDirection;
        }

        public override bool CheckHasChanged()
        {
            // A change is reported only when the two directions differ, so setting the same
            // direction again produces no entry.
            return !(DirectionOld == DirectionNew);
        }

        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = DirectionOld.ToString();
            this.NewAttribute = DirectionNew.ToString();
        }

        public override void Parse()
        {
            try
            {
                string[] str = this.OldAttribute.SplitArray();
                DirectionOld = str[0].StringToEnum<AnimationFlowDirection>();

                str = this.NewAttribute.SplitArray();
                DirectionNew = str[0].StringToEnum<AnimationFlowDirection>();
            }
            catch (Exception e)
            {
                // A malformed attribute is shown in a message box and not rethrown; a direction
                // that was not reached keeps its previous value.
                ShowMessageBox.ShowError(e.Message, e, "", "", "");
            }
        }
    }
}
