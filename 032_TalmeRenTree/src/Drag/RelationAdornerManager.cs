/*
 * Runs the relation-drag gesture on the tree's relation canvas. AddRelationAdorner shows the
 * connector and the target highlight, calls TreeLayout.InitBounds, then captures the mouse so
 * moves outside the canvas still arrive. Each move updates the connector end and searches
 * TreeLayout.DictBounds for a node under the mouse. A mouse press or loss of capture ends the
 * gesture: a relation is created if a target was found, and then every adorner and handler is
 * removed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace TalmeRen.Tree.Drag
{
    public class RelationAdornerManager
    {
        private readonly TreeBase treeBase;
        private readonly System.Windows.Controls.Canvas relationGrid;
        private RelationAdorner relationAdorner;
        private NodeBoundsAdorner nodeBoundsAdorner;

        internal NodeBase EndNode;

        public RelationAdornerManager(TreeBase tree)
        {
            treeBase = tree;
            relationGrid = tree.RelationGrid;
        }

        internal void AddRelationAdorner(NodeBase nodeBase)
        {
            if (relationAdorner == null)
            {
                relationAdorner = new RelationAdorner(relationGrid, nodeBase);
            }
            AddBoundsAdorner();
            treeBase.TreeLayout.InitBounds();
            AdornerLayer.GetAdornerLayer(relationGrid).Add(relationAdorner);

            relationGrid.LostMouseCapture += TreeBase_LostMouseCapture;
            relationGrid.MouseDown += TreeBase_MouseDown;
            relationGrid.MouseMove += TreeBase_MouseMove;
            // Capture is set last, after the handlers are attached, so the loss-of-capture handler
            // is in place for any later release.
            Mouse.Capture(relationGrid);
        }

        internal void AddBoundsAdorner()
        {
            if (nodeBoundsAdorner == null)
            {
                nodeBoundsAdorner = new NodeBoundsAdorner(relationGrid);
            }
            AdornerLayer.GetAdornerLayer(relationGrid).Add(nodeBoundsAdorner);
        }

        private void TreeBase_LostMouseCapture(object sender, MouseEventArgs e)
        {
            // RemoveRelationAdorner removes the handlers before Mouse.Capture(null) releases
            // capture. The resulting LostMouseCapture therefore does not run this cleanup a second
            // time.
            RemoveRelationAdorner();
            Mouse.Capture(null);
        }

        private void TreeBase_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RemoveRelationAdorner();
            Mouse.Capture(null);
        }

        private void TreeBase_MouseMove(object sender, MouseEventArgs e)
        {
            if (relationAdorner != null)
            {
                relationAdorner.MousePoint = e.GetPosition(relationGrid);
                CheckEndNode(relationAdorner.MousePoint, relationAdorner.StartNode);
            }
        }

        /// <summary>
        /// Each call clears the previous target, then checks every entry in DictBounds. A rect that
        /// contains the point and does not belong to startNode, or to endNode when one is given,
        /// becomes the target. If rects overlap, the last match in enumeration order wins. A point
        /// over the start node alone leaves EndNode null.
        /// </summary>
        internal void CheckEndNode(Point mousePoint, NodeBase startNode, NodeBase endNode = null)
        {
            if (relationAdorner != null)
            {
                relationAdorner.EndNodeBounds = Rect.Empty;
            }
            if (nodeBoundsAdorner != null)
            {
                nodeBoundsAdorner.NodeBounds = Rect.Empty;
            }
            EndNode = null;

            foreach (KeyValuePair<NodeBase, Rect> keyValuePair in treeBase.TreeLayout.DictBounds)
            {
                if (keyValuePair.Value.Contains(mousePoint) && !keyValuePair.Key.Equals(startNode)
                    && !keyValuePair.Key.Equals(endNode))
                {
                    if (relationAdorner != null)
                        relationAdorner.EndNodeBounds = keyValuePair.Value;
                    if (nodeBoundsAdorner != null)
                        nodeBoundsAdorner.NodeBounds = keyValuePair.Value;
                    EndNode = keyValuePair.Key;
                }
            }

            // The update redraws both adorners with the new end point and highlight.
            AdornerLayer.GetAdornerLayer(relationGrid).Update();
        }

        internal void RemoveRelationAdorner()
        {
            if (relationAdorner != null)
            {
                // A relation is created only when a target was found on the last check, before the
                // adorner is removed.
                if (EndNode != null)
                {
                    treeBase.RelationManager.CreateRelationNode(
                        relationAdorner.StartNode, EndNode);
                }

                AdornerLayer.GetAdornerLayer(relationGrid).Remove(relationAdorner);
                relationAdorner = null;

                relationGrid.LostMouseCapture -= TreeBase_LostMouseCapture;
                relationGrid.MouseDown -= TreeBase_MouseDown;
                relationGrid.MouseMove -= TreeBase_MouseMove;
            }

            // The highlight is removed even when no relation adorner exists, so this method also
            // works as a plain reset.
            RemoveBoundsAdorner();
        }

        internal void RemoveBoundsAdorner()
        {
            if (nodeBoundsAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(relationGrid).Remove(nodeBoundsAdorner);
                nodeBoundsAdorner = null;
            }
        }
    }
}
