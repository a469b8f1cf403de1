/*
 * Handles the top menu bar commands: unlocking selected items, setting the row or column count of
 * a table item, setting and clearing hyperlinks, and moving selected items in stacking order. Each
 * command is an Executed method gated by an _Enabled or _Enable predicate, and both read the
 * shared selection from ServiceRegistry. Commands that change state record undo history: lock and
 * z-order changes sit between OpacityLayerLockHistoryStarted and OpacityLayerLockHistoryEnd, and
 * table size changes add a ChsEnTableSetingOperaterParam through HistoryHelper. The z-order
 * commands return at once if a GameItem is selected, and they leave locked items where they are.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Threading;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Entity.Pages;
using TalmeRen.Enumerates;

namespace BribeRex.ViewModels.Core
{
    public partial class DesignerVM : NotificationObject
    {
        #region 顶部菜单栏 "静态" 命令

        private void UnlockExecuted()
        {
            // Game items are left out and the Select passes each item through unchanged. The query
            // is deferred, so it is enumerated twice, once for the history list and once in the
            // loop. The filter does not read IsLock, so both passes yield the same items.
            var selectedList = ServiceRegistry.Selection.OfType<DesignerItem>().Where(
               (p) =>
               {
                   return !(p is GameItem);
               }).Select((item) => item);//选中的一定是选中项

            // History starts before any IsLock is cleared and ends after the loop, so the recorded
            // change spans the whole unlock.
            OpacityLayerLockHistoryStarted(selectedList.ToList());

            foreach (var item in selectedList)
            {
                item.SwElement.IsLock = false;
            }

            // The flag becomes true as soon as at least one selected item is unlocked. If the
            // selection is empty, All returns true and the flag stays false. The cast assumes
            // every selection entry is a DesignerItem.
            this.CanOperateUnderLockSate = !ServiceRegistry.Selection.All(p => (p as DesignerItem).SwElement.IsLock);
            OpacityLayerLockHistoryEnd();
            // Lock states just changed, so the command predicates are evaluated again.
            this.RefreshCanExecute();
        }

        private bool UnLock_Enabled()
        {
            if (ServiceRegistry.DesignerPage == null) { return false; }
            var selectedItems = ServiceRegistry.Selection.OfType<DesignerItem>().Where((item) => item.SwElement.IsLock == true);
            // Any tree, node remark or game item in the selection disables Unlock, even when
            // locked items are also selected.
            var numIsItemContainer = ServiceRegistry.Selection.OfType<DesignerItem>()
              .Where((item) => (item is TreeBaseItem) || (item is NodeRemarkItem) || (item is GameItem))
              .Count();//判断是否是不包含Item是否是容器
            bool isItemContainer = ServiceRegistry.Selection.Any(p => p is GameItem);//是否包含游戏

            // Example: two locked items plus one TreeBaseItem give a count of 1, so the result is
            // false.
            return (selectedItems.Count() > 0) && numIsItemContainer == 0 && !isItemContainer;//必须是禁用的对象
        }

        /// <summary>
        /// Only CurrentSelection[0] is read. The nullable argument is used through .Value with no
        /// null check. Old and new row, column and foreground values go into one history entry, and
        /// nothing is recorded when the count does not change.
        /// </summary>
        private void UcChsTableRowExecuted(double? ucChsTableRowCount)
        {
            ChsEnTableSetingOperaterParam opParam = new ChsEnTableSetingOperaterParam();
            ChsTableItem item = ServiceRegistry.SelectionService.CurrentSelection[0] as ChsTableItem;
            SWChsTable table = item.DataContext as SWChsTable;
            // The cast truncates, so with IntRow at 3 any value from 3.0 to 3.9 counts as no
            // change and returns before any history is made.
            if (Math.Abs(table.IntRow - (int)ucChsTableRowCount.Value) < 1)
            {
                return;
            }
            opParam.ID = item.ID;
            opParam.Type = SWElementType.ChsTable;
            // The old values must be captured before the assignment below; otherwise the new row
            // count would be recorded as the old one.
            opParam.OldRowCount = table.IntRow;
            opParam.OldColumnCount = table.IntColumn;
            opParam.OldForeground = table.Foreground;
            table.IntRow = (int)ucChsTableRowCount.Value;
            // The new values are read back from the table after the setter runs. The column count
            // and foreground are recorded as the table holds them, even though only the row count
            // was set.
            opParam.NewRowCount = table.IntRow;
            opParam.NewColumnCount = table.IntColumn;
            opParam.NewForeground = table.Foreground;
            ServiceRegistry.HistoryHelper.AddHistory(opParam);
        }

        private bool UcChsTableRow_Enabled(double? ucChsTableRowCount)
        {
            // A value below 1, such as 0.5, disables the command whatever is selected.
            if (ucChsTableRowCount.Value < 1 || ServiceRegistry.DesignerPage == null)
            {
                return false;
            }
            // Only the element type and a non-empty selection are checked. Execute reads just
            // CurrentSelection[0].
            return ServiceRegistry.Selection.Count > 0 && ServiceRegistry.Selection.All(p => p is ChsTableItem);
        }

        /// <summary>
        /// Same steps as the row command, except that IntColumn is the value compared and set.
        /// </summary>
        private void UcChsTableRowColumnExecuted(double? ucChsTableColumnCount)
        {
            ChsEnTableSetingOperaterParam opParam = new ChsEnTableSetingOperaterParam();
            ChsTableItem item = ServiceRegistry.SelectionService.CurrentSelection[0] as ChsTableItem;
            SWChsTable table = item.DataContext as SWChsTable;

            if (Math.Abs(table.IntColumn - (int)ucChsTableColumnCount.Value) < 1)
            {
                return;
            }
            opParam.ID = item.ID;
            opParam.Type = SWElementType.ChsTable;
            opParam.OldRowCount = table.IntRow;
            opParam.OldColumnCount = table.IntColumn;
            opParam.OldForeground = table.Foreground;
            table.IntColumn = (int)ucChsTableColumnCount.Value;

            opParam.NewRowCount = table.IntRow;
            opParam.NewColumnCount = table.IntColumn;
            opParam.NewForeground = table.Foreground;
            ServiceRegistry.HistoryHelper.AddHistory(opParam);
        }

        private bool UcChsTableColumn_Enabled(double? ucChsTableColumnCount)
        {
            if (ucChsTableColumnCount.Value < 1 || ServiceRegistry.DesignerPage == null)
            {
                return false;
            }
            return ServiceRegistry.Selection.Count > 0 && ServiceRegistry.Selection.All(p => p is ChsTableItem);
        }

        /// <summary>
        /// Only top-level items (ParentID of Guid.Empty) are counted. A selected child does not
        /// stop the link from being set on its single top-level item, but two top-level items stop
        /// it.
        /// </summary>
        private void SetLinkExecuted()
        {
            if (ServiceRegistry.Selection.Any(p => p is GameItem))
                return;
            List<DesignerItem> items = ServiceRegistry.Selection.OfType<DesignerItem>().Where(
                    (p) =>
                    {
                        return p.ParentID == Guid.Empty;//只考虑了顶层
                    }).ToList();
            if (items.Count != 1)
                return;
            items.ElementAt(0).SetHyperlinks();
        }

        private bool SetLink_Enabled()
        {
            if (ServiceRegistry.DesignerPage == null)
            {
                return false;
            }

            // Must match the top-level filter in SetLinkExecuted, which needs exactly one such
            // item.
            var unParentCounts = ServiceRegistry.Selection.OfType<DesignerItem>().Where(
               (p) =>
               {
                   return p.ParentID == Guid.Empty;
               }).Count();
            // Any, not All: one selected item that is not a node remark, table or game item is
            // enough to pass.
            var notClass = ServiceRegistry.Selection.OfType<DesignerItem>().Any(
               (p) =>
               {
                   return !(p is NodeRemarkItem) && !(p is TableItem) && !(p is GameItem);
               });
            bool sonflag = true;

            // When exactly one TreeBaseItem is selected, its own AllSelection must hold exactly
            // one entry.
            if (ServiceRegistry.Selection.OfType<TreeBaseItem>().Count() > 0 && ServiceRegistry.Selection.OfType<TreeBaseItem>().Count() == 1
                && ServiceRegistry.Selection.OfType<TreeBaseItem>().First().AllSelection.Count != 1)
            {
                sonflag = false;
            }
            return unParentCounts == 1 && notClass && sonflag;
        }

        /// <summary>
        /// Uses the same single top-level item rule as SetLinkExecuted. Unlike that method, it does
        /// not return early when a GameItem is selected.
        /// </summary>
        public void ClearLinkExecuted()
        {
            List<DesignerItem> items = ServiceRegistry.Selection.OfType<DesignerItem>().Where(
                    (p) =>
                    {
                        return p.ParentID == Guid.Empty;
                    }).ToList();
            if (items.Count() != 1)
                return;
            items.ElementAt(0).ClearHyperlinks();
        }

        private void BringForwardExecuted()
        {
            if (ServiceRegistry.Selection.Any(p => p is GameItem))
            {
                return;
            }
            SWPage currentPage = ServiceRegistry.DesignerPage.SwPage;
            // Items are taken highest first, so each one steps up before a lower selected item
            // moves.
            List<UIElement> selectionByZIndex = ServiceRegistry.Selection.OrderByDescending(item => Panel.GetZIndex(item as UIElement)).Select(item => item as UIElement).ToList();
            //历史层次操作

            List<DesignerItem> lockItems = new List<DesignerItem>();
            // Collects every unlocked DesignerItem on the canvas, not only the selection, because
            // the neighbour passed to UpdateLevelIndex can be any item.
            foreach (var item in ServiceRegistry.DesignerPage.DesignerCanvas.Children)
            {
                if (item is DesignerItem)
                {
                    DesignerItem designerItem = (DesignerItem)item;
                    if (!designerItem.SwElement.IsLock)
                    {
                        lockItems.Add(designerItem);
                    }
                }
            }
            OpacityLayerLockHistoryStarted(lockItems);

            foreach (var element in selectionByZIndex)
            {
                DesignerItem item = element as DesignerItem;
                if (!item.SwElement.IsLock)
                {
                    SWElement canMove = currentPage.LstSwElement.CanLevelUp(item.SwElement);
                    // Once an item has no level above it, the loop stops, so lower selected items
                    // stay put. Example: with selected z-indexes 5 and 3 and a top level of 5,
                    // nothing moves.
                    if (canMove == null)
                        break;
                    currentPage.LstSwElement.UpdateLevelIndex(item.SwElement, canMove);
                }
            }
            OpacityLayerLockHistoryEnd();
        }

        /// <summary>
        /// Returns false if any selected item cannot move up. Unlike the execute method, this check
        /// includes locked items.
        /// </summary>
        private bool BringForward_Enable()
        {
            if (ServiceRegistry.DesignerPage == null || ServiceRegistry.Selection.Count == 0)
            { return false; }
            var currentPage = ServiceRegistry.DesignerPage.SwPage;
            var selectionByZIndex = ServiceRegistry.Selection.OrderByDescending(item => Panel.GetZIndex(item as UIElement)).Select(item => item as UIElement).ToList();
            foreach (var element in selectionByZIndex)
            {
                DesignerItem item = element as DesignerItem;
                SWElement canMove = currentPage.LstSwElement.CanLevelUp(item.SwElement);
                if (canMove == null)
                    return false;
            }
            return true;
        }

        private void BringToFrontExecuted()
        {
            BringToFront();
        }

        private bool BringToFront_Enable()
        {
            if (ServiceRegistry.DesignerPage == null)
            { return false; }
            var maxIndex = ServiceRegistry.DesignerPage.SwPage.LstSwElement.GetCurrentMaxLevel();
            // Sorted ascending, so the last entry has the highest Panel z-index. That entry's
            // IntZIndex is then compared with the page maximum.
            var selectionByZIndex = ServiceRegistry.Selection.OrderBy(item => Panel.GetZIndex(item as UIElement)).Select(item => item as UIElement).ToList();

            if (selectionByZIndex.Count == 0)
                return false;
            else if ((selectionByZIndex[selectionByZIndex.Count - 1] as DesignerItem).SwElement.IntZIndex == maxIndex)
                return false;
            return true;
        }

        /// <summary>
        /// Static, so it reaches the view model through ServiceRegistry.DesignerVM for the history
        /// calls.
        /// </summary>
        public static void BringToFront()
        {
            if (ServiceRegistry.Selection.Any(p => p is GameItem))
            {
                return;
            }
            var maxIndex = ServiceRegistry.DesignerPage.SwPage.LstSwElement.GetCurrentMaxLevel();
            // Ascending order with ++maxIndex keeps the selected items' relative order above
            // everything else. Example: with a maximum of 10 and selected items at 2 and 7, they
            // become 11 and 12.
            var selectionByZIndex = ServiceRegistry.Selection.OrderBy(item => Panel.GetZIndex(item as UIElement)).Select(item => item as UIElement).ToList();

            List<DesignerItem> lockItems = new List<DesignerItem>();
            foreach (var item in ServiceRegistry.DesignerPage.DesignerCanvas.Children)
            {
                if (item is DesignerItem)
                {
                    DesignerItem designerItem = (DesignerItem)item;
                    if (!designerItem.SwElement.IsLock)
                    {
                        lockItems.Add(designerItem);
                    }
                }
            }
            ServiceRegistry.DesignerVM.OpacityLayerLockHistoryStarted(lockItems);
            foreach (var element in selectionByZIndex)
            {
                DesignerItem item = element as DesignerItem;
                if (!item.SwElement.IsLock)
                    item.SwElement.IntZIndex = ++maxIndex;
            }
            ServiceRegistry.DesignerVM.OpacityLayerLockHistoryEnd();
        }

        private void SendBackwardExecuted()
        {
            if (ServiceRegistry.Selection.Any(p => p is GameItem))
            {
                return;
            }
            SWPage currentPage = ServiceRegistry.DesignerPage.SwPage;
            // Lowest first, so the bottom selected item steps down before a higher selected item
            // moves toward its slot.
            List<UIElement> selectionByZIndex = ServiceRegistry.Selection.OrderBy(item => Panel.GetZIndex(item as UIElement)).Select(item => item as UIElement).ToList();

            List<DesignerItem> lockItems = new List<DesignerItem>();
            foreach (var item in ServiceRegistry.DesignerPage.DesignerCanvas.Children)
            {
                if (item is DesignerItem)
                {
                    DesignerItem designerItem = (DesignerItem)item;
                    if (!designerItem.SwElement.IsLock)
                    {
                        lockItems.Add(designerItem);
                    }
                }
            }
            OpacityLayerLockHistoryStarted(lockItems);
            foreach (var element in selectionByZIndex)
            {
                DesignerItem item = element as DesignerItem;
                if (!item.SwElement.IsLock)
                {
                    SWElement canMove = currentPage.LstSwElement.CanLevelDown(item.SwElement);
                    // If the lowest unlocked item cannot go down, the loop stops and no higher
                    // item moves.
                    if (canMove == null)
                        break;
                    currentPage.LstSwElement.UpdateLevelIndex(item.SwElement, canMove);
                }
            }
            OpacityLayerLockHistoryEnd();
        }

        private bool SendBackward_Enable()
        {
            if (ServiceRegistry.DesignerPage == null || ServiceRegistry.Selection.Count == 0)
            { return false; }
            var currentPage = ServiceRegistry.DesignerPage.SwPage;
            var selectionByZIndex = ServiceRegistry.Selection.OrderBy(item => Panel.GetZIndex(item as UIElement)).Select(item => item as UIElement).ToList();
            foreach (var element in selectionByZIndex)
            {
                DesignerItem item = element as DesignerItem;
                // Locked items are not checked here, so a locked item at the bottom does not
                // disable the command.
                if (!item.SwElement.IsLock && currentPage.LstSwElement.CanLevelDown(item.SwElement) == null)//CanMove为NULL说明没有可以移动的元素
                    return false;
            }
            return true;
        }

        private void SendToBackExecuted()
        {
            if (ServiceRegistry.Selection.Any(p => p is GameItem))
            {
                return;
            }
            var minIndex = ServiceRegistry.DesignerPage.SwPage.LstSwElement.GetCurrentMinLevel();
            // Descending order with --minIndex keeps the relative order below everything else.
            // Example: with a minimum of 1 and selected items at 8 and 4, they become 0 and -1, so
            // indexes can go below zero.
            var selectionByZIndex = ServiceRegistry.Selection.OrderByDescending(item => Panel.GetZIndex(item as UIElement)).Select(item => item as UIElement).ToList();
            //历史层次操作

            List<DesignerItem> lockItems = new List<DesignerItem>();
            foreach (var item in ServiceRegistry.DesignerPage.DesignerCanvas.Children)
            {
                if (item is DesignerItem)
                {
                    DesignerItem designerItem = (DesignerItem)item;
                    if (!designerItem.SwElement.IsLock)
                    {
                        lockItems.Add(designerItem);
                    }
                }
            }
            OpacityLayerLockHistoryStarted(lockItems);
            foreach (var element in selectionByZIndex)
            {
                DesignerItem item = element as DesignerItem;
                // As in BringToFront, a locked item keeps its index and does not use up a level.
                if (!item.SwElement.IsLock)
                    item.SwElement.IntZIndex = --minIndex;
            }
            // Closes the history entry that was opened with the same unlocked canvas items.
            OpacityLayerLockHistoryEnd();
        }

        #endregion 顶部菜单栏 "静态" 命令
    }
}
