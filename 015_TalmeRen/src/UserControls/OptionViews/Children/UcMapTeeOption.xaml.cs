/*
 * Backs the options panel for mind-map tree items in the designer. InitData clears the view
 * model's option element and enables or disables the add, move, media and remark buttons through
 * SetAddState. It then loads the style lists and expand-mode buttons from the selected SWMapTree,
 * or resets them when the selection is not a single item. The three style lists apply changes in
 * pairs of mouse events: the press runs a Started command, and the release passes the chosen index
 * or tag to a change command and then runs the End command. These handlers only work once
 * AddHistoryChangeEvent has attached them.
 */
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;
using TalmeRen.UserControls.OptionViews.Interface;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using BribeRex.Designer.DesignerItems;

namespace TalmeRen.UserControls.OptionViews.Children
{
    public partial class UcMapTreeOption : UserControl, IOptionView
    {
        #region Property
        /// <summary>
        /// Null when DataContext is not a DesignerVM; every use below dereferences it without a
        /// check.
        /// </summary>
        private DesignerVM DesignerVM => DataContext as DesignerVM;
        #endregion

        #region Constructor
        public UcMapTreeOption()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Method
        public void AddValueChangeEvent()
        {
        }

        public void RemoveValueChangeEvent()
        {
        }

        public void AddHistoryChangeEvent()
        {
            // Each handler is removed before it is added, and removing one that is not attached
            // does nothing. Because InitData calls this on every load, this keeps exactly one
            // subscription per event.
            lstMapTreeStylesBox.PreviewMouseDown -= LstMapTreeStylesBox_PreviewMouseDown;
            lstMapTreeStylesBox.PreviewMouseUp -= LstMapTreeStylesBox_PreviewMouseUp;
            lstMapTreeStylesBox.PreviewMouseDown += LstMapTreeStylesBox_PreviewMouseDown;
            lstMapTreeStylesBox.PreviewMouseUp += LstMapTreeStylesBox_PreviewMouseUp;

            lstContentStyleBox.PreviewMouseDown -= LstContentStyleBox_PreviewMouseDown;
            lstContentStyleBox.PreviewMouseUp -= LstContentStyleBox_PreviewMouseUp;
            lstContentStyleBox.PreviewMouseDown += LstContentStyleBox_PreviewMouseDown;
            lstContentStyleBox.PreviewMouseUp += LstContentStyleBox_PreviewMouseUp;

            lstBranchStyleBox.PreviewMouseDown -= LstBranchStyleBox_PreviewMouseDown;
            lstBranchStyleBox.PreviewMouseUp -= LstBranchStyleBox_PreviewMouseUp;
            lstBranchStyleBox.PreviewMouseDown += LstBranchStyleBox_PreviewMouseDown;
            lstBranchStyleBox.PreviewMouseUp += LstBranchStyleBox_PreviewMouseUp;
        }

        public void InitData(List<ISelectable> lstSelection)
        {
            RemoveValueChangeEvent();
            AddHistoryChangeEvent();
            // The view model's option element is cleared before the new selection is read.
            DesignerVM.SetMapTreeOptionElement(null);
            SetAddState(lstSelection);
            if (lstSelection.Count == 1)
            {
                // This assumes the single selected item is a DesignerItem whose SwElement is an
                // SWMapTree; otherwise a null is dereferenced.
                SWMapTree treeElement = (lstSelection[0] as DesignerItem).SwElement as SWMapTree;
                // The enum's integer value is used as the list index, so list order must match
                // enum order. For example, a style value of 2 selects the third item.
                lstMapTreeStylesBox.SelectedIndex = (int)treeElement.SwMapTreeStyle;
                lstBranchStyleBox.SelectedIndex = (int)treeElement.SwBranchStyle;
                if (treeElement.SwExpandMode == SWExpandMode.StepByStep)
                {
                    btnStepByStep.IsChecked = true;
                }
                else
                {
                    btnOneByOne.IsChecked = true;
                }
            }
            else
            {
                // With zero or several items selected, neither expand-mode button is checked and
                // both style lists show their first entry.
                btnStepByStep.IsChecked = false;
                btnOneByOne.IsChecked = false;
                lstMapTreeStylesBox.SelectedIndex = 0;
                lstBranchStyleBox.SelectedIndex = 0;
            }
            // The content style is not read from the element, so this list always starts at its
            // first entry.
            lstContentStyleBox.SelectedIndex = 0;
            AddValueChangeEvent();
        }

        private void SetAddState(List<ISelectable> lstSelection)
        {
            // Several selected items disable every button. An empty selection returns without
            // changing any IsEnabled state.
            if (lstSelection.Count > 1)
            {
                DisableAll();
                return;
            }
            if (lstSelection.Count == 1)
            {
                // ToList()[0] throws if the single selected item is not a TreeBaseItem.
                TreeBaseItem item = lstSelection.OfType<TreeBaseItem>().ToList()[0];
                // Every button is disabled when the tree's AllSelection holds more entries than
                // its Selection.
                if (item.TreeBase.AllSelection.Count > item.TreeBase.Selection.Count)
                {
                    DisableAll();
                    return;
                }
                // singleSelection is true only when at most one node is selected. Media, remark and moves need
                // that.
                bool singleSelection = item.TreeBase.Selection.Count > 1 ? false : true;
                btnConnection.IsEnabled = true;
                btnAddRight.IsEnabled = true;
                bool rootNotSelected = true;
                // rootNotSelected becomes false when the level-0 node is selected. SingleOrDefault throws if
                // two selected nodes have level 0.
                if (item.TreeBase.Selection.SingleOrDefault(o => o.SwMapTreeNode.IntLevel == 0) != null)
                {
                    rootNotSelected = false;
                }
                // Example: with two non-root nodes selected, rootNotSelected is true and
                // singleSelection is false. The add-left, add-down and summary buttons are
                // enabled, while media, remark and both move buttons are disabled.
                btnAddLeft.IsEnabled = rootNotSelected;
                btnAddDown.IsEnabled = rootNotSelected;
                btnSummary.IsEnabled = rootNotSelected;
                btnMedia.IsEnabled = singleSelection;
                btnRemark.IsEnabled = singleSelection;
                btnMoveUp.IsEnabled = rootNotSelected && singleSelection;
                btnMoveDown.IsEnabled = rootNotSelected && singleSelection;
            }
        }

        private void DisableAll()
        {
            btnAddDown.IsEnabled = false;
            btnAddLeft.IsEnabled = false;
            btnAddRight.IsEnabled = false;
            btnMedia.IsEnabled = false;
            btnRemark.IsEnabled = false;
            btnConnection.IsEnabled = false;
            btnSummary.IsEnabled = false;
            btnMoveUp.IsEnabled = false;
            btnMoveDown.IsEnabled = false;
        }

        /// <summary>
        /// PreviewMouseDown fires before the ListBoxItem handles the click, so the Started command
        /// runs while the old selection is still in place.
        /// </summary>
        private void LstBranchStyleBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.BranchStyleStartedCommand.Execute();
        }

        private void LstBranchStyleBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // By mouse-up the clicked item has become selected, so the new index is applied first
            // and the End command runs after it.
            DesignerVM.BranchStyleChangeCommand.Execute(lstBranchStyleBox.SelectedIndex);
            DesignerVM.BranchStyleEndCommand.Execute();
            // Unchecking the branch toggle button once the choice is applied.
            tgbtnBranch.IsChecked = false;
        }

        private void LstContentStyleBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.NodeContentStyleStartedCommand.Execute();
        }

        private void LstContentStyleBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The Tag of the selected Image is passed, not its index; if SelectedItem is not an
            // Image, the cast yields null and reading Tag throws.
            DesignerVM.ContentStyleChangeCommand.Execute((lstContentStyleBox.SelectedItem as Image).Tag);
            DesignerVM.NodeContentStyleEndCommand.Execute();
            tgbtnStyle.IsChecked = false;
        }

        private void LstMapTreeStylesBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DesignerVM.MapTreeStyleStartedCommand.Execute();
        }

        private void LstMapTreeStylesBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The new tree-style index is applied, then the End command runs; the tree-style list
            // has no toggle button to uncheck here.
            DesignerVM.MapTreeStyleChangeCommand.Execute(lstMapTreeStylesBox.SelectedIndex);
            DesignerVM.MapTreeStyleEndCommand.Execute();
        }

        public void SetDefaultValue()
        {
        }
        #endregion
    }
}
