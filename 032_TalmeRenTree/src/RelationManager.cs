/*
 * Keeps the tree's relation links in step across two stores: the data list SwMapTree.LstSwRelation
 * and the RelationGrid children that draw the links. Creating a link builds an SWRelationNode from
 * two tree nodes, lays it out, adds it to both stores and notifies the owner, while loading from
 * existing data only adds it. The queries scan the grid children by start and end node IDs,
 * matching either links that touch any given node or links whose ends both lie inside a node set.
 * The visibility helpers hide links that touch given nodes and show them again only when both
 * endpoint nodes are visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Entity.Node;
using TalmeRen.Enumerates;
using TalmeRen.Tree.Interface;
using System.Windows.Documents;
using TalmeRen.Utilities;   

namespace TalmeRen.Tree
{
    public class RelationManager
    {
        public const double StartRotate = 40;
        public const double endRotate = 240;
        /// <summary>
        /// Owning tree that supplies the relation grid, the map data, FindNode lookups and the add
        /// notification.
        /// </summary>
        private readonly TreeBase treeBase;

        public RelationManager(TreeBase owner)
        {
            treeBase = owner;
        }
        internal RelationNode FindRelationNode(Guid nodeID)
        {
            // Searches only the drawn grid children, so a link that exists only in the data list
            // is not found and null comes back.
            return treeBase.RelationGrid.Children.OfType<RelationNode>().ToList().FirstOrDefault(node => node.SwRelationNode.ID == nodeID);
        }
        internal void InitRelationNode(List<SWRelationNode> lstSwRelationNode)
        {
            foreach (SWRelationNode swRelationNode in lstSwRelationNode)
            {
                AddRelationNode(swRelationNode);
            }
        }
        internal RelationNode CreateRelationNode(NodeBase startNode, NodeBase endNode)
        {
            SWRelationNode swRelationNode = new SWRelationNode
            {
                StartNodeID = startNode.SwMapTreeNode.ID,
                EndNodeID = endNode.SwMapTreeNode.ID
            };
            RelationNode relationNode = new RelationNode(swRelationNode, treeBase);
            // Layout runs before the element joins the grid, and the owner is notified only after
            // both stores hold the new link.
            relationNode.InitLayout();
            AddRelationNode(relationNode);
            treeBase.OnAddRelationNode(relationNode.SwRelationNode);
            return relationNode;
        }
        internal RelationNode AddRelationNode(SWRelationNode swRelationNode)
        {
            RelationNode relationNode = new RelationNode(swRelationNode, treeBase);
            AddRelationNode(relationNode);
            return relationNode;
        }
        internal void AddRelationNode(RelationNode relationNode)
        {
            // The guard stops a duplicate data entry when the SWRelationNode already came from
            // LstSwRelation during loading; the grid add below has no such guard.
            if (!treeBase.SwMapTree.LstSwRelation.Contains(relationNode.SwRelationNode))
            {
                treeBase.SwMapTree.LstSwRelation.Add(relationNode.SwRelationNode);
            }
            treeBase.RelationGrid.Children.Add(relationNode);
        }
        internal void RemoveRelationNode(RelationNode relationNode)
        {
            // A link is dropped from the data list only when its element is in the grid, so a
            // data-only entry stays.
            if (treeBase.RelationGrid.Children.Contains(relationNode))
            {
                treeBase.SwMapTree.LstSwRelation.Remove(relationNode.SwRelationNode);
                treeBase.RelationGrid.Children.Remove(relationNode);
            }
        }
        internal void RefreshAllRelationNodes()
        {
            List<RelationNode> lstRelationNode = treeBase.RelationGrid.Children.OfType<RelationNode>().ToList();
            if (lstRelationNode.Count > 0)
            {
                lstRelationNode.ForEach(relationNode => relationNode.RefreshLayout());
            }
        }
        internal List<RelationNode> GetRelevantLinks(List<INodeSelectable> lstSubNode)
        {
            List<RelationNode> lstRelationNode = new List<RelationNode>();
            List<RelationNode> list = treeBase.RelationGrid.Children.OfType<RelationNode>().ToList();
            // A link is kept if either end is in the set, so link A→B with set {A} is included;
            // the Contains checks stop a link whose two ends are both in the set from being added
            // twice.
            list.ForEach(relationNode =>
                        {
                            if (lstSubNode.Any(subNode => subNode.SwNode.ID == relationNode.SwRelationNode.StartNodeID))
                            {
                                if (!lstRelationNode.Contains(relationNode))
                                {
                                    lstRelationNode.Add(relationNode);
                                }
                            }
                            if (lstSubNode.Any(subNode => subNode.SwNode.ID == relationNode.SwRelationNode.EndNodeID))
                            {
                                if (!lstRelationNode.Contains(relationNode))
                                {
                                    lstRelationNode.Add(relationNode);
                                }
                            }
                        }
                );
            return lstRelationNode;
        }

        public List<RelationNode> GetRelationNodes(NodeBase subNode)
        {
            List<INodeSelectable> lstSubNode =
                new List<INodeSelectable> { subNode };
            // The set is the node itself plus all its descendants that GetAllChildNode returns for
            // the vertical direction.
            lstSubNode.AddRange(subNode.GetAllChildNode(direction: SWDirection.Vertical));
            return GetRelationNodes(lstSubNode);
        }

        public List<RelationNode> GetRelationNodes(List<INodeSelectable> lstSubNode)
        {
            List<RelationNode> lstRelationNode = new List<RelationNode>();
            List<RelationNode> list = treeBase.RelationGrid.Children.OfType<RelationNode>().ToList();
            list.ForEach(relationNode =>
            {
                // Both ends must be inside the set, unlike GetRelevantLinks: link A→B with {A} is
                // excluded, while {A, B} includes it.
                if (lstSubNode.Any(subNode => subNode.SwNode.ID == relationNode.SwRelationNode.StartNodeID) &&
                    lstSubNode.Any(subNode => subNode.SwNode.ID == relationNode.SwRelationNode.EndNodeID))
                {
                    if (!lstRelationNode.Contains(relationNode))
                    {
                        lstRelationNode.Add(relationNode);
                    }
                }
            });

            return lstRelationNode;
        }

        public void UpdateRelation(SWRelationNodeUpdateInfo relationNodeUpdateInfo)
        {
            // An unknown relation ID is ignored. Otherwise the endpoints and all four control
            // points are overwritten before the link is redrawn.
            RelationNode relationNode = FindRelationNode(relationNodeUpdateInfo.RelationID);
            if (relationNode != null)
            {
                relationNode.SwRelationNode.StartNodeID = relationNodeUpdateInfo.StartNodeID;
                relationNode.SwRelationNode.EndNodeID = relationNodeUpdateInfo.EndNodeID;
                relationNode.SwRelationNode.Point0 = relationNodeUpdateInfo.Point0;
                relationNode.SwRelationNode.Point1 = relationNodeUpdateInfo.Point1;
                relationNode.SwRelationNode.Point2 = relationNodeUpdateInfo.Point2;
                relationNode.SwRelationNode.Point3 = relationNodeUpdateInfo.Point3;
                relationNode.RefreshLayout();
            }
        }
        internal void Hidden(List<INodeSelectable> lstSubNode)
        {
            foreach (var subNode in lstSubNode)
            {
                // For each node, every grid link is rescanned, and a link is hidden when either of
                // its ends matches that node.
                treeBase.RelationGrid.Children.OfType<RelationNode>().ToList().ForEach(relationNode =>
                {
                    if (relationNode.SwRelationNode.StartNodeID == subNode.SwNode.ID ||
                        relationNode.SwRelationNode.EndNodeID == subNode.SwNode.ID)
                    {
                        relationNode.Visibility = Visibility.Hidden;
                    }
                });
            }
        }
        internal void Show(List<INodeSelectable> lstSubNode)
        {
            foreach (var subNode in lstSubNode)
            {
                treeBase.RelationGrid.Children.OfType<RelationNode>().ToList().ForEach(relationNode =>
                {
                    NodeBase startNode = null;
                    NodeBase endNode = null;
                    // When the matched node is not a NodeBase, the cast gives null and the link
                    // stays hidden; a link whose two ends are the same node takes this first
                    // branch.
                    if (relationNode.SwRelationNode.StartNodeID == subNode.SwNode.ID)
                    {
                        startNode = subNode as NodeBase;
                        endNode = treeBase.FindNode(relationNode.SwRelationNode.EndNodeID);
                    }
                    else if (relationNode.SwRelationNode.EndNodeID == subNode.SwNode.ID)
                    {
                        startNode = treeBase.FindNode(relationNode.SwRelationNode.StartNodeID);
                        endNode = subNode as NodeBase;
                    }
                    // The other endpoint must be found and visible too, so a link whose far end is
                    // still hidden, for example under a collapsed parent, stays hidden.
                    if (startNode != null && endNode != null && startNode.IsVisible && endNode.IsVisible)
                        {
                            relationNode.Visibility = Visibility.Visible;
                        }
                });
            }
        }
    }
}
