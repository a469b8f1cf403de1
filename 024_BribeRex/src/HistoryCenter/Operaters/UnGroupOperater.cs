/*
 * Redoes and undoes the ungrouping of designer items through the selection service. Redo selects
 * the group whose ID is in the record and ungroups the selection. Undo selects the former children
 * listed in LstOldChildID, groups them again and gives the new group the recorded ID. Exceptions
 * are shown in full in an error message box.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using System;
using System.Linq;
using System.Windows.Controls;
using BribeRex.ViewModels.Core;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 解组操作
    /// </summary>
    public class UnGroupOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                var param = record as UnGroupOperaterParam;
                param.Parse();
                UnGroupItems(param);
            }
            catch (Exception excp)
            {
                ShowMessageBox.ShowError(excp.ToString(), excp);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            try
            {
                var param = record as UnGroupOperaterParam;
                param.Parse();
                GroupItems(param);
            }
            catch (Exception excp)
            {
                ShowMessageBox.ShowError(excp.ToString(), excp);
            }
        }

        private void GroupItems(UnGroupOperaterParam operateParam)
        {
            // The selection is cleared first so that only the former children are selected when
            // GroupSelectedItems runs.
            ServiceRegistry.SelectionService.ClearSelection();
            var orginalChildItems = ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().Where(o => operateParam.LstOldChildID.Contains(o.ID)).ToList();
            orginalChildItems.ForEach(o => ServiceRegistry.SelectionService.AddToSelection(o));

            var groupsItem = DesignerVM.GroupSelectedItems();
            // The regrouped item takes the recorded ID and each child's ParentID points to it, so
            // a later Redo, which finds the group by this ID, reaches it again.
            groupsItem.SwElement.ID = operateParam.ID;
            orginalChildItems.ForEach(o => o.ParentID = operateParam.ID);
            ServiceRegistry.SelectionService.SelectItem(groupsItem);
        }

        private void UnGroupItems(UnGroupOperaterParam operateParam)
        {
            Guid groupItemID = operateParam.ID;
            GroupsItem groupsItem = ServiceRegistry.DesignerCanvas.Children.OfType<GroupsItem>().FirstOrDefault(o => o.ID == groupItemID);
            // Ungrouping also works on the selection, so the group is selected first.
            ServiceRegistry.SelectionService.SelectItem(groupsItem);
            DesignerVM.UnGroupSelectedItems();
        }
    }
}
