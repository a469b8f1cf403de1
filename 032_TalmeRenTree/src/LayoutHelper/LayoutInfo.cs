/*
 * Per-node drop snapshot: container size, content rectangle within the container, and drop hints
 * keyed by direction.
 */
using System.Collections.Generic;
using System.Windows;

namespace TalmeRen.Tree.LayoutHelper
{
    class LayoutInfo
    {
        internal Size ContainerSize;
        internal Rect ContentBounds;
        internal Dictionary<TalmeRen.Enumerates.SWDirection, DragTips> DictDragTips;
        public LayoutInfo()
        {

        }
    }
}
