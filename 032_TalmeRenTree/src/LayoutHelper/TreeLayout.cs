/*
 * Base for tree-specific drop layouts: it holds the owning tree and the per-node snapshots, and
 * its virtual methods do nothing, so a tree without an override gets no hints.
 */
using System.Collections.Generic;
using System.Windows;

namespace TalmeRen.Tree.LayoutHelper
{
    class TreeLayout
    {
        internal TreeBase TreeBase;
        internal Dictionary<System.Guid, LayoutInfo> DictInfo;
        internal Dictionary<NodeBase, Rect> DictBounds;
        protected TreeLayout(TreeBase owner)
        {
            TreeBase = owner;
        }

        internal virtual void InitLayoutInfo()
        {
        }

        internal virtual void InitBounds()
        {

        }

        internal virtual DragTips GetLayoutInfo(NodeBase nodeBase, Point movePoint)
        {
            
            return null;
        }

    }
}
