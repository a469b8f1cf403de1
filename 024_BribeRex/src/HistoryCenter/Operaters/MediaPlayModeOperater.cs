/*
 * Restores the loop, auto-play and keep-playing settings of a video or music list element, for
 * undo and redo. Each direction parses the MediaPlayModeOperaterParam and finds the canvas item by
 * ID. It then calls UpdatePlayMode on the item's element with the param's new or old values, in
 * the order loop, auto-play, keep-playing.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using System;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// MediaPlayModeOperater
    /// </summary>
    public class MediaPlayModeOperater : OperaterBase
    {
        /// <summary>
        /// Redo
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            var param = record as MediaPlayModeOperaterParam;
            param.Parse();
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
            // The recorded Type and the item's runtime class must agree, either Video with
            // VideoItem or Music with MusicListItem. Any other pairing, or a missing item, leaves
            // the element unchanged.
            if (param.Type == SWElementType.Video && item is Designer.DesignerItems.VideoItem)
            {
                ((item as Designer.DesignerItems.VideoItem).SwElement as SWVideo).UpdatePlayMode(param.newLoop, param.newAutoPlay, param.newKeepPlaying);
            }
            else if (param.Type == SWElementType.Music && item is Designer.DesignerItems.MusicListItem)
            {
                ((item as Designer.DesignerItems.MusicListItem).SwElement as SWMusicList).UpdatePlayMode(param.newLoop, param.newAutoPlay, param.newKeepPlaying);
            }
        }
        /// <summary>
        /// Undo
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            var param = record as MediaPlayModeOperaterParam;
            param.Parse();
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
            // Undo applies the old values under the same type checks as Redo.
            if (param.Type == SWElementType.Video && item is Designer.DesignerItems.VideoItem)
            {
                ((item as Designer.DesignerItems.VideoItem).SwElement as SWVideo).UpdatePlayMode(param.oldLoop, param.oldAutoPlay, param.oldKeepPlaying);
            }
            else if (param.Type == SWElementType.Music && item is Designer.DesignerItems.MusicListItem)
            {
                ((item as Designer.DesignerItems.MusicListItem).SwElement as SWMusicList).UpdatePlayMode(param.oldLoop, param.oldAutoPlay, param.oldKeepPlaying);
            }
        }
    }
}
