/*
 * Shows a document's pages as a reorderable Dragablz list and keeps one selected page in step with
 * additions, removals and drags. New containers are placed after the current page, then selected,
 * and their drag triggers are re-hooked. Selection changes raise SelectionChanged, while mouse or
 * touch focus raises PageGotFocus and PageLostFocus. A drag records the selected page's number on
 * its first delta and raises PageActionCompleted at the end if that number changed. Touch input
 * starts in scroll mode and switches to drag mode only after a motionless hold; the container's
 * completion callback clears the touch flag.
 */
using BribeRex.ViewModels.Page;
using BribeRex.ViewModels.Core;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Dragablz;
using TalmeRen.Office;

using Brasator.Controls;

namespace BribeRex.UserControls.PageList
{
    public partial class UcPageController : UserControl
    {
        public delegate void PageListSelectedEventHandler(object page);

        /// <summary>
        /// 页面列表当前页改变后引发该事件
        /// </summary>
        public event PageListSelectedEventHandler SelectionChanged;
        /// <summary>
        /// The getter returns the last assigned index only; selection made through other paths does
        /// not update it. The setter selects the item at that position in the generator's item
        /// list.
        /// </summary>
        public int SelectedIndex
        {
            get { return this.selectedIndex; }
            set
            {
                this.selectedIndex = value;
                this.UpdateSelectedObject(dragControl.ItemContainerGenerator.Items[value]);
            }
        }
        private int selectedIndex;
        /// <summary>
        /// While pages are bulk-loaded, holds the last page placed, so each new page goes after the
        /// previous one and load order is kept.
        /// </summary>
        private object initialCurrentObj = null;
        public object SelectedItem {
            get {
                return selectedItem;
            }
        }
        private object selectedItem;
        public Border PlTeachingControl {
            get {
                return plTeachingControl;
            }
        }
        /// <summary>
        /// Set on the first drag delta outside teach/simple mode and cleared at drag completion, so
        /// oldPageNum is captured once per drag.
        /// </summary>
        public bool IsDraggingStatus = false;
        public bool IsInitialPages = false;
        /// <summary>
        /// Page numbers of the selected page before and after a drag, compared in
        /// DragablzItem_DragCompleted.
        /// </summary>
        private int oldPageNum, newPageNum;

        public event PageActionCompleteEventHandler PageActionCompleted;

        public delegate void PageActionCompleteEventHandler(int oldNum, int newNum);

        public UcPageController()
        {
            InitializeComponent();
            this.Loaded += UcPageController_Loaded;
            // The container calls this back when it finishes a drag, which ends the touch
            // interaction started in DragControl_PreviewTouchDown.
            dragControl.DragCompletedHandle = DragCompletedHandle;
           
        }

        private void UcPageController_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.UpdateTrigger();
                
                dragControl.ItemContainerGenerator.ItemsChanged += ItemContainerGenerator_ItemsChanged;

                // Tag selects the layout: "prepare" hides the title and shows the prepare panel,
                // "teach" hides the page list and shows the teaching control, "simple" hides the
                // list and shows the simple panel. Any other value keeps the XAML defaults.
                if (this.Tag != null && this.Tag.ToString() == "prepare")
                {
                    plPageTitle.Visibility = Visibility.Collapsed;
                    plPrepare.Visibility = Visibility.Visible;
                    plTeach.Visibility = Visibility.Collapsed;
                    plTeachingControl.Visibility = Visibility.Collapsed;
                    plSimpleControl.Visibility = Visibility.Collapsed;
                }
                else if (this.Tag.ToString() == "teach")
                {
                    plPageList.Visibility = Visibility.Hidden;
                    plPrepare.Visibility = Visibility.Collapsed;
                    plTeach.Visibility = Visibility.Visible;
                    plTeachingControl.Visibility = Visibility.Visible;
                    plSimpleControl.Visibility = Visibility.Collapsed;
                }
                else if (this.Tag.ToString() == "simple")
                {
                    plPageList.Visibility = Visibility.Hidden;
                    plPrepare.Visibility = Visibility.Collapsed;
                    plTeach.Visibility = Visibility.Collapsed;
                    plSimpleControl.Visibility = Visibility.Visible;
                    plTeachingControl.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// On Add, the new page is taken as the last generator item and moved after the target.
        /// Example: pages A,B,C with B selected, adding D gives A,B,D,C with D selected. During
        /// bulk loading with A selected, D goes after A and E after D.
        /// </summary>
        private void ItemContainerGenerator_ItemsChanged(object sender, ItemsChangedEventArgs e)
        {
            if (e.Action.ToString() == "Add")
            {
                var generator = sender as ItemContainerGenerator;
                var items = generator.Items;
                var addItem = items[items.Count - 1];

                if (IsInitialPages)
                {
                    if (initialCurrentObj == null)
                        initialCurrentObj = selectedItem;
                    this.MoveLocationAfterTarget(addItem, initialCurrentObj);

                    initialCurrentObj = addItem;
                }
                else
                {
                    this.MoveLocationAfterTarget(addItem, selectedItem);
                }

                this.UpdateSelectedObject(addItem);

                UpdateTrigger();
            }
            else if (e.Action.ToString() == "Remove")
            {
                var sItem = this.selectedItem as PageVM;
                if (sItem.SwPage.IntPageNumber > dragControl.Items.Count)
                {
                    foreach (var item in dragControl.ItemsSource)
                    {
                        if ((item as PageVM).SwPage.IntPageNumber + 1 == sItem.SwPage.IntPageNumber)
                        {
                            this.UpdateSelectedObject(item);
                            break;
                        }
                    }
                }
                else
                {
                    foreach (var item in dragControl.ItemsSource)
                    {
                        if ((item as PageVM).SwPage.IntPageNumber - 1 == sItem.SwPage.IntPageNumber)
                        {
                            // The pool thread waits 50 ms and then applies the selection on the UI
                            // dispatcher, so it runs after this ItemsChanged handling has
                            // returned.
                            new System.Threading.Tasks.Task(() =>
                            {
                                System.Threading.Thread.Sleep(50);
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    this.UpdateSelectedObject(item);
                                }));
                            }).Start();

                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Mouse path only; touch selection happens in DragablzItem_DragCompleted. Removing before
        /// adding the LostFocus handler keeps at most one subscription per container.
        /// </summary>
        private void Item_IsDraggingChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (isTouch)
                return;

            var item = (e.OriginalSource as DragablzItem).Content;

            if(item != this.SelectedItem)
                this.UpdateSelectedObject(item);

            UIElement focusTarget = sender as DragablzItem;
            PageGotFocus?.Invoke(null, item);
            focusTarget.LostFocus -= Item_LostFocus;
            focusTarget.LostFocus += Item_LostFocus;
            focusTarget.Focus();
        }

        DragablzItem currentItem { get; set; }

        public event EventHandler<object> PageGotFocus;

        public event EventHandler<object> PageLostFocus;

        /// <summary>
        /// One-shot handler: it raises PageLostFocus with the page and unsubscribes itself, so each
        /// focus gained yields one lost notification.
        /// </summary>
        private void Item_LostFocus(object sender, RoutedEventArgs e)
        {
            var item = sender as DragablzItem;
            PageLostFocus?.Invoke(null, item.Content);
            item.LostFocus -= Item_LostFocus;
        }

        /// <summary>
        /// Asks the Dragablz container to place item directly after targetItem in its order.
        /// </summary>
        public void MoveLocationAfterTarget(object item, object targetItem)
        {
            var moveItem = new MoveItemRequest(item, targetItem, AddLocationHint.After);
            dragControl.MoveItem(moveItem);
        }

        public void MoveLocationBeforeTarget(object item, object targetItem)
        {
            var moveItem = new MoveItemRequest(item, targetItem, AddLocationHint.Prior);
            dragControl.MoveItem(moveItem);
        }

        /// <summary>
        /// UpdateLayout forces containers for new items to exist before the visual tree is
        /// searched. Unsubscribing first avoids duplicate handlers on containers that were already
        /// hooked.
        /// </summary>
        private void UpdateTrigger()
        {
            this.UpdateLayout();

            IEnumerable<DragablzItem> items = FindVisualChildren<DragablzItem>(dragControl);
            foreach (DragablzItem item in items)
            {
                item.IsDraggingChanged -= Item_IsDraggingChanged;
                item.IsDraggingChanged += Item_IsDraggingChanged;
            }
        }

        /// <summary>
        /// Ignores the current item and pages whose InitialFinished is false. SelectionChanged
        /// fires before selectedItem is reassigned, so handlers reading SelectedItem still see the
        /// previous page.
        /// </summary>
        private void UpdateSelectedObject(object obj)
        {
            var ori = selectedItem;

            if (obj != ori && (obj as PageVM).InitialFinished)
            {
                if (SelectionChanged != null)
                {
                    SelectionChanged(obj);
                }

                selectedItem = obj;

                dragControl.ScrollIntoView(selectedItem);
            }
        }

        /// <summary>
        /// Lazy depth-first search yielding every descendant of type T, including matches nested
        /// inside other matches.
        /// </summary>
        private static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search returning the first descendant of the type, or null if none exists.
        /// </summary>
        public static childItem FindVisualChild<childItem>(DependencyObject obj)
              where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// 获得当前页面容器的所有页面Visual集合
        /// </summary>
        /// <returns></returns>
        public List<Visual> GetAllPageVisual()
        {
            List<Visual> ls = new List<Visual>();
            // Follows the view model's page list order, not the visual order in the container.
            foreach (PageVM page in (this.DataContext as DocumentVM).PageControllerVM.LstPageVM)
            {
                ls.Add(page.PageVisual);
            }
            return ls;
        }

        /// <summary>
        /// 选择某项
        /// </summary>
        /// <param name="obj"></param>
        public void UpdateSelected(object obj)
        {
            this.UpdateSelectedObject(obj);
        }
        /// <summary>
        /// Switches only from Hidden to Visible; a Collapsed list stays collapsed.
        /// </summary>
        public void ShowPageContainer()
        {
            if (plPageList.Visibility == Visibility.Hidden)
            {
                plPageList.Visibility = Visibility.Visible;
            }

        }
        /// <summary>
        /// Switches only from Visible to Hidden.
        /// </summary>
        public void HidePageContainer()
        {
            if (plPageList.Visibility == Visibility.Visible)
            {
                plPageList.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// 开始加载页面
        /// </summary>
        public void StartInitialPages() {
            IsInitialPages = true;
        }
        /// <summary>
        /// 完成加载页面
        /// </summary>
        public void CompleteInitialPages() {
            IsInitialPages = false;
        }


        /// <summary>
        /// Swallows right-button presses so they cause no selection or drag in the list.
        /// </summary>
        private void plRoot_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// The thumb's Tag carries its DragablzItem. Its page view model is kept so BlMoving can be
        /// set by the touch hold and cleared when the drag ends.
        /// </summary>
        private void PART_Thumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            var itemVM = (sender as Thumb).Tag as DragablzItem;
            if (itemVM != null)
            {
                currentDragVM = itemVM.DataContext as PageVM;
            }
        }

        /// <summary>
        /// In teach and simple modes a drag scrolls instead of reordering: each delta moves the
        /// offset a fixed 8 units opposite to the drag. Example: VerticalChange -3 raises the
        /// offset by 8. Marking the event handled stops further drag processing.
        /// </summary>
        private void DragablzItem_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if (this.Tag.ToString() == "teach" || this.Tag.ToString() == "simple")
            {
                ScrollViewer sc = FindVisualChild<ScrollViewer>(this.dragControl);

                var num = 8d;
                if (e.VerticalChange < 0)
                {
                    sc.ScrollToVerticalOffset(sc.VerticalOffset + num);
                }
                else
                {
                    sc.ScrollToVerticalOffset(sc.VerticalOffset - num);
                }

                e.Handled = true;
            }
            else
            {
                if (!IsDraggingStatus)
                {
                    if (SelectedItem != null)
                    {
                        oldPageNum = (SelectedItem as PageVM).SwPage.IntPageNumber;
                        IsDraggingStatus = true;
                    }
                }
            }
        }

        /// <summary>
        /// thumb控件的结束拖动事件触发。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragablzItem_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Compares the selected page's number before and after the drag. Example: page 2
            // dropped at position 5 raises PageActionCompleted(2, 5); an unchanged number raises
            // nothing.
            if (IsDraggingStatus)
            {
                IsDraggingStatus = false;
                newPageNum = (selectedItem as PageVM).SwPage.IntPageNumber;
                if (newPageNum != oldPageNum)
                {
                    if (PageActionCompleted != null)
                    {
                        dragControl.UpdateLayout();
                        PageActionCompleted(oldPageNum, newPageNum);
                    }
                }
            }
            // A touch that never passed the move threshold counts as a tap. It selects and focuses
            // the page the same way the mouse path does.
            if (!isMoved && isTouch)
            {

                var item = (sender as Thumb).Tag as DragablzItem;
                if (item != null)
                {
                    this.UpdateSelectedObject(item.DataContext);

                    PageGotFocus?.Invoke(null, item.Content);
                    item.LostFocus -= Item_LostFocus;
                    item.LostFocus += Item_LostFocus;
                   item.Focus();
                }
            }
            // Ends the moving state set by the touch hold, whether or not the drag reordered
            // anything.
            if (currentDragVM != null)
                currentDragVM.BlMoving = false;
        }

        private void plPageContainer_Click(object sender, RoutedEventArgs e)
        {
            if (plPageList.Visibility == Visibility.Visible)
                plPageList.Visibility = Visibility.Hidden;
            else
                plPageList.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Re-raises the wheel event on the outer scrollView so wheeling over the list scrolls it.
        /// The original event is not marked handled.
        /// </summary>
        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs newwheelEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            newwheelEvent.RoutedEvent = MouseWheelEvent;
            newwheelEvent.Source = scrollView;
            scrollView.RaiseEvent(newwheelEvent);
        }

        /// <summary>
        /// 当前拖动的VM
        /// </summary>
        PageVM currentDragVM;
        /// <summary>
        /// Shared by the UI-thread touch handlers and the background hold task. isDisCon marks the
        /// finger lifted, isMoved marks movement past the threshold, and isTouch lasts until
        /// DragCompletedHandle. waitTimes polls of 10 ms give a hold of about one second.
        /// </summary>
        TouchPoint startPoint;
        bool isDisCon = false, isMoved = false,isTouch =false;
        int waitTimes = 100;
        /// <summary>
        /// The touch starts in scroll mode. If the finger is neither lifted nor moved during the
        /// hold, the task switches to drag mode through the dispatchers and flags the current drag
        /// view model as moving.
        /// </summary>
        private void DragControl_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            isTouch = true;
            isMoved = false;
            isDisCon = false;
            var tp = e.GetTouchPoint(plPageList);
            startPoint = tp;

            dragControl.IsNoDrag = true;
            scrollView.IsNoTouch = false;

            System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(new Action(() =>
            {
                for (int i = 0; i < waitTimes ; i++)
                {
                    if (this.isDisCon || this.isMoved)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(10);
                }

                if (!this.isDisCon && !this.isMoved)
                {
                    dragControl.Dispatcher.Invoke(new Action(() =>
                    {
                        dragControl.IsNoDrag = false;
                    }));

                    scrollView.Dispatcher.Invoke(new Action(() =>
                    {
                        scrollView.IsNoTouch = true;
                    }));


                    if (currentDragVM != null)
                        currentDragVM.BlMoving = true;
                }
            }));

            t.Start();
        }

        /// <summary>
        /// Restores both controls to their idle state and sets isDisCon, which ends the hold loop
        /// without entering drag mode.
        /// </summary>
        private void DragControl_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            scrollView.IsNoTouch = false;
            dragControl.IsNoDrag = false;

            isDisCon = true;
        }

        /// <summary>
        /// Only vertical distance from the touch-down point counts. The threshold scales with
        /// ScreenHelper.ScreenAreaRatio; for example, a ratio of 1.5 gives 7.5.
        /// </summary>
        private void DragControl_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            if (isDisCon)return;

            var curY = e.GetTouchPoint(plPageList).Bounds.Center().Y;
            var startY = startPoint.Bounds.Center().Y;

            var delta =Math.Abs( curY - startY);

            var moveThreshold = ScreenHelper.ScreenAreaRatio * 5;
            if(delta > moveThreshold)
            {
                isMoved = true;
            }
        }

        /// <summary>
        /// Clearing isTouch lets later mouse drags go through Item_IsDraggingChanged again.
        /// </summary>
        public void DragCompletedHandle()
        {
            isTouch = false;
        }
    }
}
