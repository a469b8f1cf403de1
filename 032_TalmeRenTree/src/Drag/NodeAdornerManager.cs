/*
 * Holds at most one NodeAdorner in the tree's adorner layer during a node drag. AddNodeAdorner
 * creates it only if none exists. UpdateNodeAdorner and SetDragTips pass the mouse position and
 * drop hint to it, and RemoveNodeAdorner takes it away. Calls made while no adorner is active are
 * ignored, and DragTips then reads as null.
 */
using System.Windows;
using System.Windows.Documents;
using TalmeRen.Tree.LayoutHelper;

namespace TalmeRen.Tree.Drag
{
    public class NodeAdornerManager
    {
        internal DragTips DragTips
        {
            get
            {
                if (currentAdorner != null)
                    return this.currentAdorner.DragTips;
                return null;
            }
        }

        private readonly TreeBase treeBase;
        private NodeAdorner currentAdorner;
        public bool IsDragging;

        public NodeAdornerManager(TreeBase tree)
        {
            this.treeBase = tree;
        }

        internal void AddNodeAdorner(NodeBase nodeBase, Point downPos)
        {
            if (currentAdorner == null)
            {
                currentAdorner = new NodeAdorner(this.treeBase, nodeBase, downPos);
                AdornerLayer.GetAdornerLayer(treeBase).Add(currentAdorner);
            }
        }

        internal void RemoveNodeAdorner()
        {
            if (currentAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(treeBase).Remove(currentAdorner);
                currentAdorner = null;
            }
        }

        internal void UpdateNodeAdorner(Point mousePos)
        {
            if (currentAdorner != null)
            {
                currentAdorner.MousePos = mousePos;

                // After MousePos is set, the layer is updated so the adorner redraws at the new
                // position.
                AdornerLayer.GetAdornerLayer(treeBase).Update();
            }
        }

        internal void SetDragTips(DragTips dragTips)
        {
            if (currentAdorner != null)
            {
                currentAdorner.SetDragTips(dragTips);
            }
        }
    }
}
