/*
 * Replays or reverts an edit to one entry in the music selection part list held by the canvas's
 * music selection part item. Redo and Undo each parse the record, compare old and new values, and
 * apply only what differs: list position, then start and end time, then play interval. Redo
 * applies the new values and Undo the old ones, so the two mirror each other over the same
 * parameter object. Each helper looks the canvas item up again, finds the entry by its ID, and
 * reports any exception in an error message box instead of letting it escape.
 */
using System;
using System.Linq;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.MusicSelPart;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters.MusicSelPart
{
    public class UpdateMusicSelPartItemOperate:OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            UpdateMusicSelPartItemOperaterParam param = record as UpdateMusicSelPartItemOperaterParam;
            param.Parse();
            // Only a changed position triggers a move; for example, OldIndex 2 and NewIndex 0
            // moves the entry to the head of the list.
            if(param.NewIndex != param.OldIndex)
            {
                this.ChangeIndex(param.ID,param.OldIndex,param.NewIndex);
            }

            // A change at either end of the range rewrites both times together, because
            // EditMusicPart also recomputes the selected length from the pair.
            if(param.NewStartTime != param.OldStartTime || param.NewEndTime != param.OldEndTime)
            {
                this.EditMusicPart(param.ID,param.NewStartTime,param.NewEndTime);
            }

            if(param.OldPlayInterval != param.NewPlayInterval)
            {
                this.ChangeMusicPartPlayInterval(param.ID,param.NewPlayInterval);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            UpdateMusicSelPartItemOperaterParam param = record as UpdateMusicSelPartItemOperaterParam;
            param.Parse();

            if (param.NewIndex != param.OldIndex)
            {
                // Undo swaps the index arguments, so the entry is put back at OldIndex.
                this.ChangeIndex(param.ID, param.NewIndex, param.OldIndex);
            }

            if (param.NewStartTime != param.OldStartTime || param.NewEndTime != param.OldEndTime)
            {
                this.EditMusicPart(param.ID, param.OldStartTime, param.OldEndTime);
            }

            if (param.OldPlayInterval != param.NewPlayInterval)
            {
                this.ChangeMusicPartPlayInterval(param.ID, param.OldPlayInterval);
            }
        }

        /// <summary>
        /// Moves the entry with the given ID by removing it from the list and inserting it again at
        /// target. The target counts positions in the list after removal: in [A,B,C,D], moving B to
        /// 2 gives [A,C,D] and then [A,C,B,D].
        /// </summary>
        private void ChangeIndex(Guid id, int source, int target)
        {
            try
            {
                var item = ServiceRegistry.DesignerCanvas.FindMusicSelPartItem();

                if (item != null)
                {
                    var data = item.SwElement as TalmeRen.Entity.Elements.Media.SWMusicPartList;

                    var odata = data.LstSwMusicPart.FirstOrDefault(p => p.ID == id);

                    data.LstSwMusicPart.Remove(odata);

                    data.LstSwMusicPart.Insert(target, odata);

                    // The item's displayed list is refreshed once the underlying list has been
                    // reordered.
                    item.RefreshList();
                }
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        private void EditMusicPart(Guid id, double startTime, double endTime)
        {
            try
            {
                var item = ServiceRegistry.DesignerCanvas.FindMusicSelPartItem();

                if (item != null)
                {
                    var data = (item.SwElement as TalmeRen.Entity.Elements.Media.SWMusicPartList);

                    // An ID that matches no entry leaves the list unchanged.
                    var currdata = data.LstSwMusicPart.FirstOrDefault(p => p.ID == id);

                    if (currdata != null)
                    {
                        currdata.DblStartTimePoint = startTime;

                        currdata.DblEndTimePoint = endTime;

                        // The selected length is derived rather than stored separately; for
                        // example, start 12.5 and end 20 give 7.5, so it stays in step whenever
                        // the range is restored.
                        currdata.DblSelPartTime = endTime - startTime;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Sets the play interval of the entry with the given ID; an unknown ID changes nothing.
        /// </summary>
        private void ChangeMusicPartPlayInterval(Guid id, decimal interval)
        {
            try
            {
                var item = ServiceRegistry.DesignerCanvas.FindMusicSelPartItem();
                if (item != null)
                {
                    var data = (item.SwElement as TalmeRen.Entity.Elements.Media.SWMusicPartList);

                    var currdata = data.LstSwMusicPart.FirstOrDefault(p => p.ID == id);

                    if (currdata != null)
                    {
                        currdata.DecPlayInterval = interval;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
