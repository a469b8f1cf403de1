/*
 * Maps a screen cursor position to a reordering slot in a node's media grid. InitLayoutInfo
 * snapshots each item's vertical screen band at drag start. GetLayoutInfo, called during
 * QueryContinueDrag, picks the band under the cursor and rejects slots that leave the dragged item
 * where it is.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TalmeRen.Enumerates;
using TalmeRen.Tree.UserControls;

namespace TalmeRen.Tree.LayoutHelper
{
    public class MediaListLayout
    {
        private readonly NodeBase nodeBase;

        private List<MediaItemLayoutInfo> lstInfo = new List<MediaItemLayoutInfo>();
        private int dragIndex;
        private int itemCount;

        public MediaListLayout(NodeBase nodeBase)
        {
            this.nodeBase = nodeBase;
        }
        
        internal void InitLayoutInfo(MediaItem dragItem)
        {
            this.lstInfo.Clear();
            this.dragIndex = nodeBase.MediaGrid.Children.IndexOf(dragItem);
            this.itemCount = nodeBase.MediaGrid.Children.OfType<MediaItem>().Count();
            foreach (var item in nodeBase.MediaGrid.Children.OfType<MediaItem>())
            {
                // The first item's band is open upward and the last item's is open downward, so a
                // cursor above or below the list still hits an item; a lone item takes the first
                // branch.
                double top=double.MinValue;
                double bottom= double.MaxValue;
                var index = nodeBase.MediaGrid.Children.IndexOf(item);
                if (index == 0)
                {
                    bottom = item.PointToScreen(new Point(0, item.ActualHeight)).Y;
                }
                else if(index==itemCount - 1)
                {
                    top = item.PointToScreen(new Point(0, 0)).Y;
                    
                }
                else
                {
                    top = item.PointToScreen(new Point(0, 0)).Y;
                    bottom = item.PointToScreen(new Point(0, item.ActualHeight)).Y;
                }
                lstInfo.Add(new MediaItemLayoutInfo()
                {
                    Top = top,
                    Bottom = bottom,
                    Index = index,
                    MediaItem = item
                });
            }
        }

        internal MediaItemLayoutInfo GetLayoutInfo(Point movePoint)
        {
            foreach (var item in lstInfo)
            {
                var layoutindex = -1;
                if (item.Top < movePoint.Y && item.Bottom > movePoint.Y)
                {
                    // && binds before ||, so the Bottom edge is chosen in the lower 30 units of a
                    // band, or anywhere past 10 units into the last item, whose Bottom is
                    // unbounded. For example, a band from 100 to 160 gives slot Index+1 at Y=140
                    // and slot Index at Y=120.
                    if (item.Index == itemCount -1 && item.Top + 10 < movePoint.Y || item.Bottom - 30 < movePoint.Y)
                    {
                        layoutindex = item.Index+1;
                        item.LayoutDirection = SWDirection.Bottom;
                    }
                    else
                    {
                        layoutindex = item.Index;
                        item.LayoutDirection = SWDirection.Top;
                    }
                }
                // Slots dragIndex and dragIndex+1 both mean no move, so they yield null and no
                // line is drawn; the first qualifying band wins.
                if (layoutindex != -1 && layoutindex - 1 != dragIndex && layoutindex != dragIndex)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
