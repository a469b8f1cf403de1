/*
 * Swaps a game element's image on Redo and Undo by passing the new or old attribute string, with
 * the record's ID, to the designer view model. Parse is called first, but the value handed on is
 * the raw attribute text itself.
 */
using System;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Game;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters.Game
{
    public class ChangeGameImgOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                ChangeGameImgOperaterParam param = record as ChangeGameImgOperaterParam;
                param.Parse();
                // An empty attribute means there is no image to go to, so nothing changes in that
                // direction.
                if (!string.IsNullOrEmpty(param.NewAttribute))
                {
                    ServiceRegistry.DesignerVM.ChangeGameImg(record.ID, param.NewAttribute);
                }
            }
            catch (Exception e)
            {
                // Failures are shown in an error box with the full exception text and are not
                // rethrown. This includes a record that is not a ChangeGameImgOperaterParam, which
                // leaves param null.
                ShowMessageBox.ShowError(e.ToString(), e);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            try
            {
                ChangeGameImgOperaterParam param = record as ChangeGameImgOperaterParam;
                param.Parse();
                if (!string.IsNullOrEmpty(param.OldAttribute))
                {
                    ServiceRegistry.DesignerVM.ChangeGameImg(record.ID, param.OldAttribute);
                }
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.ToString(), e);
            }
        }
    }
}
