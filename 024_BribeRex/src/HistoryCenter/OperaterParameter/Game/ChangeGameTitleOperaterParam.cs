/*
 * Records a game title edit as old and new attribute strings, tagged with the ChangeGameInfo
 * action.
 */
using TalmeRen.Enumerates;
namespace BribeRex.HistoryCenter.OperaterParameter.Game
{
    public class ChangeGameTitleOperaterParam : OperaterParamBase
    {
        public ChangeGameTitleOperaterParam()
        {
            this.Action = SWOperationAction.ChangeGameInfo;
        }

        /// <summary>
        /// Unchanged when both strings hold the same text, so an edit back to the same title
        /// records nothing.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return this.OldAttribute != this.NewAttribute;
        }
    }
}
