/*
 * Replays an edit of a game entity. Redo calls GameService.EditGameHistory with the old entity
 * then the new, and Undo calls it with the two swapped. Both directions parse the record first and
 * show any exception in an error box instead of rethrowing it.
 */
using System;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Game;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters.Game
{
    public class EditGameOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                EditGameOperaterParam param = record as EditGameOperaterParam;
                param.Parse();
                // Both entities must be present; if either is null after parsing, the step does
                // nothing.
                if (param.OldEntity != null && param.NewEntity != null)
                {
                    ServiceRegistry.GameService.EditGameHistory(param.OldEntity, param.NewEntity);
                }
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
                EditGameOperaterParam param = record as EditGameOperaterParam;
                param.Parse();
                if (param.OldEntity != null && param.NewEntity != null)
                {
                    // The same null rule as Redo applies, with the arguments reversed so the
                    // service moves from the new entity back to the old.
                    ServiceRegistry.GameService.EditGameHistory(param.NewEntity, param.OldEntity);
                }
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.ToString(), e);
            }
        }
    }
}
