/*
 * Restores a game title by passing the record's new attribute on Redo and its old attribute on
 * Undo straight to GameService.ChangeGameTitle.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Game;

namespace BribeRex.HistoryCenter.Operaters.Game
{
    public class ChangeGameTitleOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            // There is no Parse call, empty check or error handling here. The stored text goes
            // through as it is, and any exception reaches the caller.
            ChangeGameTitleOperaterParam param = record as ChangeGameTitleOperaterParam;
            ServiceRegistry.GameService.ChangeGameTitle(param.NewAttribute);
        }

        public override void Undo(OperaterParamBase record)
        {
            ChangeGameTitleOperaterParam param = record as ChangeGameTitleOperaterParam;
            ServiceRegistry.GameService.ChangeGameTitle(param.OldAttribute);
        }
    }
}
