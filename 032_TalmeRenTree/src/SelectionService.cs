/*
 * Keeps the ordered list of selected items for one TreeBase, sets each item's IsSelected flag as
 * it joins or leaves, and reports the list to TreeBase.OnSelectionChanged. SelectItem empties the
 * list and then adds the one item, while AddSelection prevents tree nodes from staying in a
 * multi-selection.
 */
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;
using TalmeRen.Tree.Interface;
using System.Collections.Generic;

namespace TalmeRen.Tree
{
    public class SelectionService
    {
        private List<INodeSelectable> currentSelection;

        public TreeBase TreeBase { get; set; }

        internal List<INodeSelectable> CurrentSelection { get => currentSelection; }

        public SelectionService(TreeBase owner)
        {
            this.TreeBase = owner;

            currentSelection = new List<INodeSelectable>();
        }

        public void OnSelectionChange()
        {
            this.TreeBase.OnSelectionChanged(currentSelection);
        }

        /// <summary>
        /// Because ClearSelection receives the item, the item keeps its IsSelected flag and no
        /// event is raised there; AddSelection then re-adds it and reports the change.
        /// </summary>
        public void SelectItem(INodeSelectable item)
        {
            this.ClearSelection(item);

            this.AddSelection(item);
        }

        /// <summary>
        /// 1.选中带根结点的结点时，取消其他结点的选择。
        /// 2.再选择不带根结点的结点时，则带根结点的结点失去选择状态。
        /// </summary>
        public void AddSelection(INodeSelectable selectItem)
        {
            // Adding an item that is already present does nothing and reports nothing.
            if (!this.currentSelection.Contains(selectItem))
            {
                selectItem.IsSelected = true;

                this.currentSelection.Add(selectItem);

                // Once two or more items are selected, every item's tools are hidden. If the first
                // item is a tree node, only that item is dropped, so [tree node, relation] becomes
                // [relation]. Otherwise, if the list holds a tree node, the last one found becomes
                // the only selection, so [relation, tree node] becomes [tree node].
                if (this.currentSelection.Count > 1)
                {
                    INodeSelectable node = null;

                    foreach (var i in this.currentSelection)
                    {
                        if (i.SwNode.SwNodeType == SWNodeType.TreeNode)
                        {
                            node = i;
                        }

                        i.SetToolsVisibility(false);
                    }

                    if (node != null)
                    {
                        if (this.currentSelection[0].SwNode.SwNodeType == SWNodeType.TreeNode)
                        {
                            this.currentSelection[0].IsSelected = false;
                            this.currentSelection.Remove(this.currentSelection[0]);
                        }
                        else
                        {
                            this.SelectItem(node);
                        }
                    }
                }

                this.OnSelectionChange();
            }
        }

        public void RemoveFromSelection(INodeSelectable item)
        {
            item.IsSelected = false;

            this.currentSelection.Remove(item);

            this.OnSelectionChange();
        }

        /// <summary>
        /// The ignored item keeps IsSelected but is still removed from the list; when no item is
        /// given, every item is deselected and the change is reported.
        /// </summary>
        public void ClearSelection(INodeSelectable ignoreItem = null)
        {
            foreach (INodeSelectable item in this.currentSelection)
            {
                if (!item.Equals(ignoreItem))
                {
                    item.IsSelected = false;
                }
            }

            this.currentSelection.Clear();

            if (ignoreItem == null)
            {
                this.OnSelectionChange();
            }
        }
    }
}
