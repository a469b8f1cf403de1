/*
 * Adds or removes one playback location mark on a music or video element, for undo and redo. The
 * MediaPositionOperaterParam records whether the original edit was an add, the location value and,
 * for music, the track's file name. Undoing an add removes the mark, undoing a removal adds it
 * back, and redo repeats the original edit. Any element whose type is not Music is treated as an
 * SWVideo.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using System;
using System.Linq;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// MediaLocationOperater 记录媒体定位信息
    /// </summary>
    public class MediaLocationOperater : OperaterBase
    {
        /// <summary>
        /// 撤销操作
        /// </summary>
        public override void Undo(OperaterParamBase record)
        {
            var operateParam = record as MediaPositionOperaterParam;
            operateParam.Parse();
            // The element comes from the current page model's element list, matched on the
            // record's ID, not from the canvas items.
            var element = ServiceRegistry.DesignerPage.SwPage.LstSwElement.FirstOrDefault(p => p.ID == record.ID);
            if (operateParam.IsAdd)
            {
                //增加的撤销为删除
                if (element.SwElementType == SWElementType.Music)
                {
                    // In a music list, the track is chosen by an exact, case-sensitive match of
                    // StrFileName against MediaName, and that track's own location list is the one
                    // edited.
                    var lstLocation = (element as SWMusicList).LstSwMusic.FirstOrDefault(p => string.Equals(p.StrFileName, operateParam.MediaName)).LstLocation;
                    foreach (var location in lstLocation)
                    {
                        // Locations are doubles, so a match is any value within 0.0001 of the
                        // recorded one. For 12.5, the list [3.0, 12.50004, 12.5] loses 12.50004,
                        // because it comes first.
                        if (Math.Abs(location - operateParam.Location) < 0.0001)
                        {
                            lstLocation.Remove(location);
                            // Breaking right after Remove means only the first match is removed,
                            // and the loop ends before the changed list is enumerated again.
                            break;
                        }
                    }
                }
                else
                {
                    var lstLocation = (element as SWVideo).LstLocation;
                    foreach (var location in lstLocation)
                    {
                        if (Math.Abs(location - operateParam.Location) < 0.0001)
                        {
                            lstLocation.Remove(location);
                            break;
                        }
                    }
                }
            }
            else
            {
                //删除的撤销为增加
                if (element.SwElementType == SWElementType.Music)
                {
                    (element as SWMusicList).LstSwMusic.FirstOrDefault(p => string.Equals(p.StrFileName, operateParam.MediaName)).LstLocation.Add(operateParam.Location);
                }
                else
                {
                    (element as SWVideo).LstLocation.Add(operateParam.Location);
                }
            }
        }
        /// <summary>
        /// 重做操作
        /// </summary>
        public override void Redo(OperaterParamBase record)
        {
            var operateParam = record as MediaPositionOperaterParam;
            operateParam.Parse();
            var element = ServiceRegistry.DesignerPage.SwPage.LstSwElement.FirstOrDefault(p => p.ID == record.ID);
            // Redo repeats the original edit: for an add, the location is passed to the list's Add
            // call rather than put back at a chosen index.
            if (operateParam.IsAdd)
            {
                //增加的重做是添加
                if (element.SwElementType == SWElementType.Music)
                {
                    (element as SWMusicList).LstSwMusic.FirstOrDefault(p => string.Equals(p.StrFileName, operateParam.MediaName)).LstLocation.Add(operateParam.Location);
                }
                else
                {
                    (element as SWVideo).LstLocation.Add(operateParam.Location);
                }
            }
            else
            {
                //删除的重做是删除
                if (element.SwElementType == SWElementType.Music)
                {
                    var lstLocation = (element as SWMusicList).LstSwMusic.FirstOrDefault(p => string.Equals(p.StrFileName, operateParam.MediaName)).LstLocation;
                    foreach (var location in lstLocation)
                    {
                        if (Math.Abs(location - operateParam.Location) < 0.0001)
                        {
                            lstLocation.Remove(location);
                            break;
                        }
                    }
                }
                else
                {
                    var lstLocation = (element as SWVideo).LstLocation;
                    foreach (var location in lstLocation)
                    {
                        if (Math.Abs(location - operateParam.Location) < 0.0001)
                        {
                            lstLocation.Remove(location);
                            break;
                        }
                    }
                }
            }
        }
    }
}
