/*
 * Replays an align step from the history. The record is parsed into an AlignOperaterParam, and the
 * designer item with that ID is found on the current canvas. The recorded old or new point is then
 * written into the element's DblX and DblY. Only the position changes, and any exception is shown
 * in an error box instead of propagating.
 */
using System;
using System.Windows;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters
{
    public class AlignOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                var operateParam = record as AlignOperaterParam;
                operateParam.Parse();

                // Redo is skipped when NewAttribute is null or empty, so NewPoint is only applied
                // when the attribute has text.
                if (!string.IsNullOrEmpty(operateParam.NewAttribute))
                {
                    UpdateLocation(operateParam.ID, operateParam.NewPoint);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            try
            {
                var operateParam = record as AlignOperaterParam;
                operateParam.Parse();

                // Undo follows the same rule with OldAttribute, so OldPoint is only applied when
                // that text is present.
                if (!string.IsNullOrEmpty(operateParam.OldAttribute))
                {
                    UpdateLocation(operateParam.ID, operateParam.OldPoint);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        void UpdateLocation(Guid id, Point point)
        {
            // The lookup goes through ServiceRegistry.DesignerCanvas, so the item must be on the
            // canvas held there.
            DesignerItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id);

            item.SwElement.DblX = point.X;
            item.SwElement.DblY = point.Y;
        }
    }
}
