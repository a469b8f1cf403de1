/*
 * Replays a background style change on a game element. Redo applies the parsed new style and Undo
 * the parsed old one, both through GameService and keyed by the record's ID. The record must be a
 * ChangeGameDIBgOperaterParam, and Parse must run before the style properties are read.
 */
using System;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Game;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters.Game
{
    public class ChangeGameDIBgOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                ChangeGameDIBgOperaterParam param = record as ChangeGameDIBgOperaterParam;
                param.Parse();
                // A side with no style has nothing to apply, so the call is skipped and the
                // element keeps its current style.
                if (param.NewStyle != null)
                {
                    ServiceRegistry.GameService.ChangeGameDIStyleHistory(record.ID, param.NewStyle);
                }
            }
            catch (Exception e)
            {
                // Errors are shown with the full exception text instead of reaching the history
                // caller. This includes a record of another type, where the as-cast leaves param
                // null.
                ShowMessageBox.ShowError(e.ToString(), e);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            try
            {
                ChangeGameDIBgOperaterParam param = record as ChangeGameDIBgOperaterParam;
                param.Parse();
                if (param.OldStyle != null)
                {
                    ServiceRegistry.GameService.ChangeGameDIStyleHistory(record.ID, param.OldStyle);
                }
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.ToString(), e);
            }
        }
    }
}
