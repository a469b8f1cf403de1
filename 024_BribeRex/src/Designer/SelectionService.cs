/*
 * Keeps the canvas's list of selected items and mirrors it in each item's IsSelected flag.
 * Selecting a group member or a GroupsItem selects the whole tree, found by following ParentID
 * links up to the root and then down through its children. CheckItemSelection gates SelectItem,
 * AddToSelection and SelectAll. OnSelectionChange passes the list to the canvas, refreshes command
 * states and shows an edit decorator for a single item of certain kinds. ClearSelection raises no
 * change, while ClearAndCallSelectionChanged does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using BribeRex.Designer.SelectorDecorator;
using TalmeRen.Enumerates;

namespace BribeRex.Designer
{
    public class SelectionService
    {
        DesignerCanvas designerCanvas;

        List<ISelectable> currentSelection;
        /// <summary>
        /// The list is created on first access, so code that goes through the property never gets
        /// null.
        /// </summary>
        internal List<ISelectable> CurrentSelection
        {
            get
            {
                if (currentSelection == null)
                {
                    currentSelection = new List<ISelectable>();
                }
                return currentSelection;
            }
        }


        public SelectionService(DesignerCanvas canvas)
        {
            designerCanvas = canvas;
        }

        
        /// <summary>
        /// Replaces the list without checking items, setting IsSelected or raising a change;
        /// SelectAll sets the flags and notifies afterwards.
        /// </summary>
        public void SelectItems(List<DesignerItem> selectables)
        {
            ClearSelection();
            CurrentSelection.AddRange(selectables);
        }

        /// <summary>
        /// Makes item the only selection: it is marked first, every other selected item is
        /// unmarked, and AddToSelection then expands it to its group and raises the change.
        /// </summary>
        public void SelectItem(ISelectable item)
        {
            if (!CheckItemSelection(item))
            {
                return;
            }

            item.IsSelected = true;

            designerCanvas.SetSelectorDecorator(false);
            foreach (ISelectable i in CurrentSelection)
            {
                if (i != item)
                {
                    i.IsSelected = false;
                }
            }

            CurrentSelection.Clear();
            AddToSelection(item);
            ServiceRegistry.DocumentVM.PageControllerVM.UpdateShortCutStatus(false);
        }

        internal void AddToSelection(ISelectable item)
        {
            if (!CheckItemSelection(item))
            {
                return;
            }
            // An item with a parent, or a group item, brings in every member of its root's tree.
            // Each member is marked and added without its own selectability check, and
            // AddSelection skips duplicates.
            if ((item as IGroupable).ParentID != Guid.Empty ||
                item is GroupsItem)
            {
                foreach (ISelectable isover in GetGroupMembers(item as IGroupable))
                {
                    isover.IsSelected = true;
                    AddSelection(isover);
                }
            }
            else
            {
                AddSelection(item);
                item.IsSelected = true;
            }
            OnSelectionChange();
        }

        void AddSelection(ISelectable selectItem)
        {
            if (!CurrentSelection.Contains(selectItem)) CurrentSelection.Add(selectItem);
        }

        internal void RemoveFromSelection(ISelectable item)
        {
            // The whole group tree is removed the same way, then the item itself, which also
            // covers an item that has no group.
            if ((item as IGroupable).ParentID != Guid.Empty ||
                item is GroupsItem)
            {
                foreach (ISelectable isover in GetGroupMembers(item as IGroupable))
                {
                    isover.IsSelected = false;
                    CurrentSelection.Remove(isover);
                }
            }
            item.IsSelected = false;
            CurrentSelection.Remove(item);
            OnSelectionChange();
        }

        
        /// <summary>
        /// Hides the selector and edit decorators and unmarks all items, but raises no selection
        /// change.
        /// </summary>
        public void ClearSelection()
        {
            designerCanvas.SetSelectorDecorator(false);
            CurrentSelection.ForEach(o => o.IsSelected = false);
            CurrentSelection.Clear();
            HideEditDecorator();
        }

        public void SelectAll()
        {
            List<DesignerItem> lstItem = new List<DesignerItem>();
            List<DesignerItem> itemList = null;

            // The remaining items are filtered by CheckItemSelection without group expansion. The
            // selector decorator is shown and a change is raised even when no item qualified.
            if (StartupManager.Instance.Mode == AppStartupMode.GameMode)
            {
                //不选中游戏场景
                itemList = designerCanvas.Children.OfType<DesignerItem>().Where(p => !(p is GameItem)).ToList();
            }
            else
            {
                itemList = designerCanvas.Children.OfType<DesignerItem>().ToList();
            }

            foreach (DesignerItem item in itemList)
            {
                if (CheckItemSelection(item))
                {
                    lstItem.Add(item);
                }
            }
            if (lstItem.Count > 0)
            {
                SelectItems(lstItem);
                lstItem.ForEach(item => item.IsSelected = true);
            }
            designerCanvas.SetSelectorDecorator(true);
            OnSelectionChange();
        }

        /// <summary>
        /// An item marked as not selectable is always rejected. In teaching mode, laser pen strokes
        /// and locked, teaching-hidden or animation-hidden items are rejected as well.
        /// </summary>
        public bool CheckItemSelection(ISelectable item)
        {
            if (!item.CanSelection)
            {
                return false;
            }
            if (StartupManager.Instance.IsTeaching)
            {
                if (item is LaserPenStrokeItem || (item as DesignerItem).IsLock ||
                    (item as DesignerItem).IsHiddenInTeaching || (item as DesignerItem).IsAnimationHidden)
                {
                    return false;
                }
            }
            return true;
        }

        public void OnSelectionChange()
        {
            // Reading CurrentSelection here creates the list if needed, so the field read below is
            // never null.
            designerCanvas.OnSelectionChanged(CurrentSelection);
            ServiceRegistry.DesignerVM.RefreshCanExecute();

            // The edit decorator appears only when exactly one item of these four kinds is
            // selected; any other selection hides it.
            if (currentSelection.Count == 1 && (currentSelection[0] is MathFunctionItem || currentSelection[0] is ExternalFormulaItem ||
                currentSelection[0] is ExternalChemistryItem || currentSelection[0] is VerticalTextItem))
            {
                ShowEditDecorator(currentSelection[0] as DesignerItem);
            }
            else
            {
                HideEditDecorator();
            }
        }

        private void ShowEditDecorator(DesignerItem designerItem)
        {
            EditDecorator editDecorator = ServiceRegistry.Get<ElementManager>().Get<EditDecorator>();
            // Nothing happens when no decorator is registered or when it is already visible for
            // this item.
            if (editDecorator == null || (editDecorator.CurrentItem == designerItem && editDecorator.Visibility == System.Windows.Visibility.Visible))
            {
                return;
            }

            editDecorator.Show(designerItem);
        }

        private void HideEditDecorator()
        {
            EditDecorator editDecorator = ServiceRegistry.Get<ElementManager>().Get<EditDecorator>();
            if (editDecorator == null)
            {
                return;
            }
            if (editDecorator.Visibility == System.Windows.Visibility.Visible)
            {
                editDecorator.Close();
            }
        }

        public void ClearAndCallSelectionChanged()
        {
            ClearSelection();
            OnSelectionChange();
        }

        /// <summary>
        /// Returns the whole tree that contains item: the root first, then its descendants in
        /// depth-first order.
        /// </summary>
        internal List<IGroupable> GetGroupMembers(IGroupable item)
        {
            IEnumerable<IGroupable> list = designerCanvas.Children.OfType<IGroupable>();
            IGroupable root = GetRoot(list, item);
            return GetGroupMembers(list, root);
        }

        internal IGroupable GetGroupRoot(IGroupable item)
        {
            IEnumerable<IGroupable> list = designerCanvas.Children.OfType<IGroupable>();
            return GetRoot(list, item);
        }

        /// <summary>
        /// Follows ParentID links through list and stops at an item with no parent, a self-parented
        /// item, or a parent ID not present in list, returning the last item reached.
        /// </summary>
        public IGroupable GetRoot(IEnumerable<IGroupable> list, IGroupable node)
        {
            if (node == null || node.ParentID == Guid.Empty || node.ParentID == node.ID)
            {
                return node;
            }

            foreach (IGroupable child in list)
            {
                if (child.ID == node.ParentID)
                {
                    return GetRoot(list, child);
                }
            }

            return node;
        }

        /// <summary>
        /// Pre-order walk that adds the parent, then each child's subtree; self-parented entries
        /// are skipped so they do not recurse into themselves.
        /// </summary>
        private List<IGroupable> GetGroupMembers(IEnumerable<IGroupable> list, IGroupable parent)
        {
            List<IGroupable> nodes = new List<IGroupable>();
            nodes.Add(parent);

            foreach (IGroupable node in list.Where(node => node.ParentID == parent.ID && node.ParentID != node.ID))
            {
                nodes.AddRange(GetGroupMembers(list, node));
            }
            return nodes;
        }

        
    }
}
