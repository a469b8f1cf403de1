/*
 * Marks a page-animation update with only its action set and CheckHasChanged returning true;
 * conversion and parsing are inherited from OperaterParamBase.
 */
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
 
namespace BribeRex.HistoryCenter.OperaterParameter.Animations
{
    public class UpdatePageAnimationOperaterParam : OperaterParamBase
    {
        public UpdatePageAnimationOperaterParam()
        {
            Action = TalmeRen.Enumerates.SWOperationAction.UpdatePageAnimation;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }
    }
}
