/*
 * Redoes a grouping by rebuilding it through the selection. The stored child items are selected
 * and grouped by the view model, and the new group takes the ID held in the record. Undo finds the
 * group with that ID, selects it and ungroups it, so both directions depend on the group keeping
 * the recorded ID. Errors from either direction are shown in an error box.
 */
using System;
using System.Linq;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.ViewModels.Core;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters
{
    public class GroupOperater : OperaterBase
    {
        /// <summary>
        /// 组合重做操作
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                var operateParam = record as GroupOperaterParam;
                operateParam.Parse();
                GroupItems(operateParam);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 组合撤销操作
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            try
            {
                var operateParam = record as GroupOperaterParam;
                operateParam.Parse();
                UnGroupItems(operateParam);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 组合
        /// </summary>
        /// <param name="operateParam"></param>
        private void GroupItems(GroupOperaterParam operateParam)
        {
            // Clearing first leaves the selection holding only the items added below when
            // GroupSelectedItems runs.
            ServiceRegistry.SelectionService.ClearSelection();

            // Only DesignerItem children of the canvas whose ID is in LstNewChildID are taken, so
            // IDs with no such item are skipped.
            var allItems = ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().Where(o => operateParam.LstNewChildID.Contains(o.ID)).ToList();
            allItems.ToList().ForEach(o => { ServiceRegistry.SelectionService.AddToSelection(o); });
            var groupedItem = DesignerVM.GroupSelectedItems();
            // Giving the group the recorded ID keeps it findable by UnGroupItems and by later
            // records that name it.
            groupedItem.SwElement.ID = operateParam.ID;
            // Each child's ParentID is set to the group's ID.
            allItems.ForEach(o => { o.ParentID = operateParam.ID; });
            ServiceRegistry.SelectionService.SelectItem(groupedItem);
        }

        /// <summary>
        /// 反组合
        /// </summary>
        /// <param name="operateParam"></param>
        private void UnGroupItems(GroupOperaterParam operateParam)
        {
            var groupId = operateParam.ID;
            // FirstOrDefault yields null when no group on the canvas has this ID.
            var group = ServiceRegistry.DesignerCanvas.Children.OfType<GroupsItem>().FirstOrDefault(o => o.ID == groupId);
            ServiceRegistry.SelectionService.SelectItem(group);
            DesignerVM.UnGroupSelectedItems();
        }
    }
}
