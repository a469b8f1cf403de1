/*
 * Replays edits to game data and game entity through one GameService call, EditGameHistory, which
 * takes the from and to values as pairs. Redo passes old then new and Undo swaps each pair, so the
 * same service method moves the game either way.
 */
using System;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Game;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters.Game
{
    public class EditGameDataOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                EditGameDataOperaterParam param = record as EditGameDataOperaterParam;
                param.Parse();
                // The parsed values are passed on without a null check; errors are shown in a box
                // rather than thrown.
                ServiceRegistry.GameService.EditGameHistory(param.OldData, param.NewData, param.OldEntity, param.NewEntity);
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.ToString(), e);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            try
            {
                EditGameDataOperaterParam param = record as EditGameDataOperaterParam;
                param.Parse();
                ServiceRegistry.GameService.EditGameHistory(param.NewData, param.OldData, param.NewEntity, param.OldEntity);
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.ToString(), e);
            }
        }
    }
}
