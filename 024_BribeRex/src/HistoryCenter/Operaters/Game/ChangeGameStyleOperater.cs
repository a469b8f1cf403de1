/*
 * Replays a change of game style by handing the new attribute on Redo, or the old one on Undo, to
 * GameService.ChangeGameStyleHistory. No element ID is passed, so the call is not tied to one
 * designer item. Parse runs first, though only the raw attribute text is used.
 */
using System;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Game;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters.Game
{
    public class ChangeGameStyleOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                ChangeGameStyleOperaterParam param = record as ChangeGameStyleOperaterParam;
                param.Parse();
                // An empty attribute skips the call and leaves the current style in place.
                if (!string.IsNullOrEmpty(param.NewAttribute))
                {
                    ServiceRegistry.GameService.ChangeGameStyleHistory(param.NewAttribute);
                }
            }
            catch (Exception e)
            {
                // Any exception is reported with its full text and swallowed, including one caused
                // by the null param from a record of the wrong type.
                ShowMessageBox.ShowError(e.ToString(), e);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            try
            {
                ChangeGameStyleOperaterParam param = record as ChangeGameStyleOperaterParam;
                param.Parse();
                if (!string.IsNullOrEmpty(param.OldAttribute))
                {
                    ServiceRegistry.GameService.ChangeGameStyleHistory(param.OldAttribute);
                }
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.ToString(), e);
            }
        }
    }
}
