/*
 * Page list for a camera document, built on the `pagesContainer` ListBox, that works in one of two
 * modes. In single mode, list clicks go through `UpdateSelectedObject` and raise
 * `SelectionChanged`. In multi mode, each click toggles the item in `MultiSelectedItems`, raises
 * `MultiSelectionChanged`, and the ListBox highlight is cleared so clicks act as toggles;
 * `SetMultiMode` and `SetSingleMode` switch between the modes. The panel slides in and out through
 * storyboards, and `CheckShowCamera` decides from panel state, scroll offset, mode and selection
 * whether the `extendCamera` button shows. The button bars swap between simple, save, export and
 * compare states, and compare mode also drives the main `WinCamera` window through
 * `ServiceRegistry`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using BribeRex.Common;
using BribeRex.ViewModels.Page;
using System.Windows.Media.Animation;
using BribeRex;
using TalmeRen.ExMessageBox;

namespace BrilaTo.UserControls.PageList
{
    /// <summary>
    /// UCCameraPagesController.xaml 的交互逻辑
    /// </summary>
    public partial class UcCameraPagesController : UserControl
    {
        /// <summary>
        /// 是否展示页面
        /// </summary>
        bool isShowPage;

        /// <summary>
        /// 当前ListBox容器显示的第一项确切的索引值
        /// </summary>
        int topIndex;

        /// <summary>
        /// 修复分屏对比造成的页面选择问题
        /// </summary>
        bool isLimitMaxSelectionNum;

        /// <summary>
        /// 增加Doc是否可变属性
        /// </summary>
        public static readonly DependencyProperty IsMultiTypeProperty = DependencyProperty.Register("IsMultiType", typeof(bool), typeof(UcCameraPagesController), new PropertyMetadata(false));

        /// <summary>
        /// 用于横屏批注对比时配置页面索引
        /// </summary>
        public List<object> MultiSelectedItems;

        public event PageListSelectedEventHandler SelectionChanged;

        public event PageListSelectedEventHandler MultiSelectionChanged;

        public delegate void PageListSelectedEventHandler(object page);

        int selectedIndex;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                // Maps the index to an item and routes it through `UpdateSelectedObject`. The
                // getter returns the last index set here, not the ListBox's live index.
                UpdateSelectedObject(this.pagesContainer.ItemContainerGenerator.Items[value]);
            }
        }

        object selectedItem;

        public object SelectedItem
        {
            get
            {
                return selectedItem;
            }
        }

        public bool IsMultiType
        {
            get { return (bool)GetValue(IsMultiTypeProperty); }
            set { SetValue(IsMultiTypeProperty, value); }
        }

        /// <summary>
        /// Cap on multi-selection size, applied only while `isLimitMaxSelectionNum` is true, which
        /// is false until `LitMaxSelectionCount` sets it.
        /// </summary>
        private int maxMultiSelectedNum = 6;

        public UcCameraPagesController()
        {
            try
            {
                InitializeComponent();
                // The flag starts true so that `HidePageContainer` actually runs its storyboard,
                // and the panel therefore starts hidden.
                isShowPage = true;
                this.HidePageContainer();
                // With no `Caller` configured, the export column is zero width and the export
                // button is hidden.
                if (string.IsNullOrEmpty(StartupManager.AppConfig.Caller))
                {
                    exportRow.Width = new GridLength(0);
                    exportToBoardButton.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }

        }


        void pagesContainer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsMultiType)
            {
                // In multi mode the ListBox selection is only a click signal. Resetting it to -1
                // lets the same item be clicked again, and it re-enters this handler with a null
                // item, which the check below ignores.
                object selectObj = pagesContainer.SelectedItem;
                if (selectObj == null)
                {
                    return;
                }
                pagesContainer.SelectedIndex = -1;
                if (MultiSelectedItems.Contains(selectObj))
                {
                    MultiSelectedItems.Remove(selectObj);
                    MultiSelectionChanged?.Invoke(MultiSelectedItems);
                }
                else
                {
                    // With the limit on and 6 items held, a seventh new item is ignored, while
                    // clicking a held item still removes it. With the limit off, the list has no
                    // cap.
                    if (MultiSelectedItems.Count < maxMultiSelectedNum || !isLimitMaxSelectionNum)
                    {
                        MultiSelectedItems.Add(selectObj);
                        MultiSelectionChanged?.Invoke(MultiSelectedItems);
                    }
                }
            }
            else
            {
                // The camera button is checked again before the selection is forwarded.
                CheckShowCamera();
                UpdateSelectedObject(pagesContainer.SelectedItem);
            }
        }

        private void UpdateSelectedObject(object item)
        {
            object lastSelectObj = selectedItem;
            // Compares by reference, so re-selecting the same item raises nothing.
            // `SelectionChanged` fires before `selectedItem` is updated, so handlers that read
            // `SelectedItem` still see the previous page.
            if (item != lastSelectObj)
            {
                if (SelectionChanged != null)
                {
                    SelectionChanged(item);
                } 
                selectedItem = item;
                if (!this.IsMultiType)
                {
                    // Syncing the ListBox re-enters `pagesContainer_SelectionChanged`, which finds
                    // the item equal to `selectedItem` and stops there, so the calls do not loop.
                    this.pagesContainer.SelectedItem = item;
                }
                this.pagesContainer.ScrollIntoView(this.selectedItem);
            }
        }

        public void SetMultiMode()
        {
            this.IsMultiType = true;
            if (MultiSelectedItems != null)
            {
                MultiSelectedItems.Clear();
            }
            // The new list starts with the page currently selected in single mode. Clearing the
            // highlight afterwards re-enters the handler with a null item, which is ignored.
            MultiSelectedItems = new List<object>();
            MultiSelectedItems.Add(this.selectedItem);
            pagesContainer.SelectedIndex = -1;

        }

        public void LitMaxSelectionCount(bool isLimitMaxSelectionCount)
        {
            isLimitMaxSelectionNum = isLimitMaxSelectionCount;
        }

        public void SetSingleMode()
        {
            this.IsMultiType = false;

            // `IsMultiType` is set false first so the list handler takes the single path. If the
            // current item is already first, setting index 0 would reach `UpdateSelectedObject`
            // with an unchanged item and raise nothing, so the event is raised directly here.
            int selectedIndex = pagesContainer.Items.IndexOf(this.selectedItem);
            if (selectedIndex == 0)
            {
                this.SelectionChanged?.Invoke(this.selectedItem);
            }
            else
            {
                pagesContainer.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Only acts in multi mode and only notifies when the item was actually held.
        /// </summary>
        public void MultiRemove(object obj)
        {
            if (this.IsMultiType)
            {
                if (this.MultiSelectedItems.Contains(obj))
                {
                    this.MultiSelectedItems.Remove(obj);
                    this.MultiSelectionChanged?.Invoke(this.MultiSelectedItems);
                }
            }
        }

        public void MultiAdd(object obj)
        {
            if (this.IsMultiType)
            {
                // `obj` must be a `PageVM`. Items are added without duplicates, and no
                // `MultiSelectionChanged` is raised.
                if ((obj as PageVM).SwPage.IntPageNumber==0)
                {
                    if (!this.MultiSelectedItems.Contains(obj))
                    {
                        this.MultiSelectedItems.Add(obj);
                    }
                }
                else
                {
                    if (!this.MultiSelectedItems.Contains(obj))
                    {
                        this.MultiSelectedItems.Add(obj); 
                    }
                }
            }
        }

        public void UpdateSelected(object obj)
        {
            this.UpdateSelectedObject(obj);
        }

        public void ScrollIntoView(object obj)
        {
            pagesContainer.ScrollIntoView(obj);
        }

        public void HidePageContainer()
        {
            try
            {
                if (this.isShowPage)
                {
                    string animationName = "HidePageContainer";
                    // If the storyboard resource is missing, `FindResource` throws and the catch
                    // leaves `isShowPage` unchanged.
                    Storyboard sb = (Storyboard)this.FindResource(animationName);
                    sb.Begin();
                    this.isShowPage = false;
                    // A hidden panel also hides the camera button, so visibility is recomputed.
                    this.CheckShowCamera();
                }
            }
            catch (Exception)
            {
            }
        }


        public void ShowPageContainer()
        {
            try
            {
                if (!this.isShowPage)
                {
                    string animationName = "ShowPageContainer";
                    Storyboard sb = (Storyboard)this.FindResource(animationName);
                    sb.Begin();
                    this.isShowPage = true;
                    // Showing the panel again may bring the camera button back if the other
                    // conditions hold.
                    this.CheckShowCamera();

                }
            }
            catch (Exception)
            {
            }

        }

        private void CheckShowCamera()
        {
            bool showCamera = false;
            // All four conditions must hold: for example, panel shown, scrolled 3 units, single
            // mode and index 2 make the button visible. Back at the top, `topIndex` is 0 and the
            // button collapses.
            if (this.isShowPage && this.topIndex > 0 && !this.IsMultiType && this.pagesContainer.SelectedIndex > 0)
            {
                showCamera = true;
            }

            if (showCamera)
            {
                this.extendCamera.Visibility = Visibility.Visible;
            }
            else
            {
                this.extendCamera.Visibility = Visibility.Collapsed;
            }
        }

        private void btnShowCamera_Click(object sender, RoutedEventArgs e)
        {
            // Selects the list's first item, so the list needs at least one item.
            object pageVM = pagesContainer.Items[0];
            this.UpdateSelected(pageVM);
        }

        private void PagesContainer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange != 0)
            {
                // `topIndex` is a running sum of vertical changes, e.g. +2 then -1 gives 1. The
                // cast truncates fractions, so a change of 0.5 adds nothing.
                this.topIndex += (int)e.VerticalChange;
                this.CheckShowCamera();
            }
        }

        public void RevertButtonState()
        {
            this.exportToWhiteBoard.Visibility = Visibility.Collapsed;
            this.plSimple.Visibility = Visibility.Visible;
            this.plSavePicture.Visibility = Visibility.Collapsed;
            // Restores the simple button bar and returns the list to single mode.
            this.SetSingleMode();
        }

        private void HideSaveButtons(object sender, System.Windows.RoutedEventArgs e)
        {
            this.plSimple.Visibility = Visibility.Visible;
            this.plSavePicture.Visibility = Visibility.Collapsed;
            this.exportToWhiteBoard.Visibility = Visibility.Collapsed;
        }

        private void ShowSaveButtons(object sender, System.Windows.RoutedEventArgs e)
        {
            this.plSavePicture.Visibility = Visibility.Visible;
            this.plSimple.Visibility = Visibility.Collapsed;
            this.exportToWhiteBoard.Visibility = Visibility.Collapsed;
        }

        /// <summary>  
        /// 显示导出白板和PPT按钮  
        /// </summary>  
        private void ShowExportToWhiteBoard(object sender, System.Windows.RoutedEventArgs e)
        {
            this.exportToWhiteBoard.Visibility = Visibility.Visible;
            this.plSavePicture.Visibility = Visibility.Collapsed;
            this.plSimple.Visibility = Visibility.Collapsed;
        }

        /// <summary>  
        /// 隐藏导出白板和PPT按钮  
        /// </summary>  
        private void HideExportToWhiteBoard(object sender, System.Windows.RoutedEventArgs e)
        {
            this.plSimple.Visibility = Visibility.Visible;
            this.exportToWhiteBoard.Visibility = Visibility.Collapsed;
            this.plSavePicture.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 批注对比
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowPageCompare(object sender, System.Windows.RoutedEventArgs e)
        {
            cancelCompare.Visibility = Visibility.Visible;
            plSimple.Visibility = Visibility.Collapsed;
            exportToWhiteBoard.Visibility = Visibility.Collapsed;
            plSavePicture.Visibility = Visibility.Collapsed;

            // The main window's camera options and menu are disabled before the compare view is
            // shown. `InitComparePages` runs only after the page controller's command has
            // executed.
            var win = ServiceRegistry.WinBase as UI.MainWindows.WinCamera;
            win.CloseAllPopup();
            win.ucBottomToolBar.IsEnabledCameraOption = false;
            win.ucBottomToolBar.btnMenu.IsEnabled = false;
            win.ShowPageCompareView();
            //批注对比(adjust单多选状态、选择候选页面)
            ((ServiceRegistry.DocumentVM.PageControllerVM as ViewModel.CameraPagesControllerVM).SingleMultiTypeCommand).Execute();
            win.InitComparePages();
        }

        /// <summary>
        /// 取消批注对比
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HidePageCompare(object sender, RoutedEventArgs e)
        {
            plSimple.Visibility = Visibility.Visible;
            cancelCompare.Visibility = Visibility.Collapsed;
            exportToWhiteBoard.Visibility = Visibility.Collapsed;
            plSavePicture.Visibility = Visibility.Collapsed;

            // Re-enables what `ShowPageCompare` disabled but does not switch the list back to
            // single mode.
            var win = ServiceRegistry.WinBase as UI.MainWindows.WinCamera;
            win.ucBottomToolBar.IsEnabledCameraOption = true;
            win.ucBottomToolBar.btnMenu.IsEnabled = true;
            win.ShowAllElement();
        }

        /// <summary>
        /// 显示或隐藏PageList
        /// </summary>
        private void ShowPageBtn_Click(object sender, RoutedEventArgs e)
        {
            if (isShowPage)
            {
                HidePageContainer();
            }
            else
            {
                ShowPageContainer();
            }
        }

        private void pagesContainer_ManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            //直接忽略边界反馈
            e.Handled = true;
        }
    }
}
