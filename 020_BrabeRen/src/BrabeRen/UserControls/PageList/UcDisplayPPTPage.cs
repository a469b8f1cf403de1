/*
 * Keeps the page display layer in step with page selection. When the selected page changes, the
 * outgoing page is frozen and moved to a top offset equal to the control's height. The incoming
 * page is placed at top 0 and shown, then handed to the element manager, unfrozen and passed to
 * designer mode. With two screens, DisplayPage also swaps designer items that lie over the
 * presentation screen and the screen before it between neighbouring pages. Copies are shifted by
 * the presentation screen's bounds. CurrentDesignerItemPage and currentPage remember the last page
 * shown between calls, and InitEvent must run before any selection event arrives.
 */
using Microsoft.Practices.Prism.Commands;
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;

namespace BrabeRen.UserControls.PageList
{
    public class UcDisplayPPTPage : BribeRex.UserControls.PageList.UcDisplayPage
    {
        /// <summary>
        /// View model of the page last shown through DisplayPage; the next call uses it to find the
        /// page before it, whose copied items are then refreshed.
        /// </summary>
        PageVM CurrentDesignerItemPage = null;
        private ConditionalWeakTable<DesignerPage, List<DesignerItem>> pageDic = new ConditionalWeakTable<DesignerPage, List<DesignerItem>>();
        public UcDisplayPPTPage()
        {
            Background = Brushes.Transparent;
        }
        public override void InitEvent()
        {
            // Sets the window and document view model that both handlers dereference, so it must
            // run before the first selection or removal event.
            CurrentWin = ServiceRegistry.WinBase;
            CurrentWinVM = ServiceRegistry.DocumentVM;
            CurrentWinVM.PageControllerVM.SelectionChanged += new BribeRex.ViewModels.Core.PageControllerVM.SelectedEventHandler(PPTPage_SelectionChanged);
            CurrentWinVM.PageControllerVM.PageRemoved += new BribeRex.ViewModels.Core.PageControllerVM.PageRemovedEventHandler(PPTPage_PageRemoved);
        }

        private void PPTPage_PageRemoved(PageVM page)
        {
            RemoveFromLayer(page.PageContent);
        }

        private void PPTPage_SelectionChanged(PageVM page)
        {
            try
            {
                // Popups and the selector view are closed before switching, so none stays open
                // over the page being left.
                CurrentWin.CloseAllPopup();
                if (ServiceRegistry.SelectorView != null)
                {
                    ServiceRegistry.SelectorView.Close();
                }

                DesignerPage lastPage = null;
                // The outgoing page is frozen and moved only when the controller's selected page
                // differs from the incoming one; reselecting the same page leaves it in place at
                // top 0.
                if (CurrentWinVM.PageControllerVM.SelectedPageVM != null && page != CurrentWinVM.PageControllerVM.SelectedPageVM)
                {
                    var oldPage = CurrentWinVM.PageControllerVM.SelectedPageVM.PageContent;
                    oldPage.Frozen();
                    Canvas.SetTop(oldPage, Height);
                }
                // If PageVisual is not a DesignerPage, lastPage is null, the calls below throw,
                // and the catch reports the error.
                lastPage = page.PageVisual as DesignerPage;
                                
                Canvas.SetTop(lastPage, 0);
                // Two screens need both neighbours so that items can be exchanged across the
                // screen boundary; one screen uses the base Display.
                if (ScreenHelper.Instance.IsDoubleScreen)
                {
                    PageVM pre_page = GetPrePage(page);
                    PageVM next_page = GetNextPage(page);
                    DisplayPage(page, page.PageContent, pre_page?.PageContent, next_page?.PageContent);
                }
                else
                {
                    Display(page.PageContent);
                }
                ServiceRegistry.Get<ElementManager>().Set<DesignerPage>(lastPage);
                lastPage.Unfrozen();
                CurrentWin.DesignerMode.PageSelectionChanged(page);
            }
            catch (Exception ex)
            {
                // Errors are shown in a dialog and not rethrown, so a failed switch can leave the
                // steps after the failing one undone.
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// Returns the page at index - 1, or null for the first page or for a page not in the list
        /// (IndexOf gives -1). Example: with three pages, index 2 gives the page at 1 and index 0
        /// gives null.
        /// </summary>
        private PageVM GetPrePage(PageVM page)
        {
            PageVM pre_page = null;
            var index = CurrentWinVM.PageControllerVM.LstPageVM.IndexOf(page);
            if (index < CurrentWinVM.PageControllerVM.LstPageVM.Count && index > 0)
            {
                pre_page = CurrentWinVM.PageControllerVM.LstPageVM[index - 1];
            }
            return pre_page;
        }
        /// <summary>
        /// Returns the page at index + 1, or null for the last page (index Count - 1) or for a page
        /// not in the list (-1).
        /// </summary>
        private PageVM GetNextPage(PageVM page)
        {
            PageVM next_page = null;
            var index = CurrentWinVM.PageControllerVM.LstPageVM.IndexOf(page);
            if (index < CurrentWinVM.PageControllerVM.LstPageVM.Count - 1 && index >= 0)
            {
                next_page = CurrentWinVM.PageControllerVM.LstPageVM[index + 1];
            }
            return next_page;
        }

        private void DisplayPage(PageVM pageVM, DesignerPage page, DesignerPage pre_page, DesignerPage next_page)
        {
            try
            {
                Screen PPTScreen = Util.GetPPTScreen();
                Screen PreScreen = Util.GetPPTPreviousScreen(PPTScreen);
                List<DesignerItem> oldDesigneritems = new List<DesignerItem>();
                // Captures the page shown before this call; currentPage is overwritten only at the
                // end.
                DesignerPage oldPage = currentPage as DesignerPage;
                DesignerPage oldPre = null;
                if (currentPage != null)
                {
                    // The outgoing page stops taking hit tests, so input reaches only the new
                    // page.
                    currentPage.IsHitTestVisible = false;

                    if (CurrentDesignerItemPage != null)
                    {
                        oldPre = GetPrePage(CurrentDesignerItemPage)?.PageContent;
                        // Collects the outgoing page's items over the previous screen; they are
                        // later copied onto the page before it (oldPre).
                        GetRegionItems(oldPage, PreScreen, oldDesigneritems);
                    }
                }

                // A page already in the layer gets its margin reset and the next z index from the
                // shared counter, so it draws above the pages shown earlier.
                if (Children.Contains(page))
                {
                    page.Margin = new Thickness(0, 0, 0, 0);
                    page.IsHitTestVisible = true;
                    currentIndex = currentIndex + 1;
                    System.Windows.Controls.Panel.SetZIndex(page, currentIndex);
                }
                else
                {
                    AddToLayer(page);
                    page.IsHitTestVisible = true;

                }


                if (ScreenHelper.Instance.IsDoubleScreen)
                {
                    //srceen2
                    if (pre_page != null && currentPage == pre_page)
                    {

                        List<DesignerItem> lstPreOld = new List<DesignerItem>();
                        RemoveRegionItems(page, PreScreen, lstPreOld);

                        List<DesignerItem> tmp = new List<DesignerItem>();
                        GetRegionItems(pre_page, PPTScreen, tmp);
                        foreach (var item in tmp)
                        {
                            if (item != null)
                            {
                                var cloneitem = item.Clone();
                                Canvas.SetLeft(cloneitem, Canvas.GetLeft(cloneitem) - PPTScreen.Bounds.X);
                                Canvas.SetTop(cloneitem, Canvas.GetTop(cloneitem) - PPTScreen.Bounds.Y);
                                (cloneitem as PenStrokeItem)?.UpdateStrokeVisual();
                                page.AddDesignerItem(cloneitem);
                            }
                        }
                    }
                    else if (next_page != null)
                    {
                        List<DesignerItem> tmpNext = new List<DesignerItem>();
                        RemoveRegionItems(page, PPTScreen, tmpNext);

                        List<DesignerItem> tmp = new List<DesignerItem>();
                        GetRegionItems(next_page, PreScreen, tmp);
                        foreach (var item in tmp)
                        {
                            if (item != null)
                            {
                                var cloneitem = item.Clone();
                                Canvas.SetLeft(cloneitem, Canvas.GetLeft(cloneitem) + PPTScreen.Bounds.X);
                                Canvas.SetTop(cloneitem, Canvas.GetTop(cloneitem) + PPTScreen.Bounds.Y);
                                (cloneitem as PenStrokeItem)?.UpdateStrokeVisual();
                                page.AddDesignerItem(cloneitem);
                            }
                        }
                    }

                    // The page before the outgoing one gets its presentation screen items replaced
                    // with copies of the outgoing page's previous screen items.
                    if (oldPre != null)
                    {
                        List<DesignerItem> lstOld = new List<DesignerItem>();
                        RemoveRegionItems(oldPre, PPTScreen, lstOld);//删除前一页ppt区域元素

                        if (oldPre != null)
                        {
                            AddToPage(oldPre, PPTScreen, oldDesigneritems);
                        }
                    }
                }

                // Stored last, so the next call sees this page as the outgoing one.
                CurrentDesignerItemPage = pageVM;
                currentPage = page;
            }
            catch (Exception ex)
            {
                // Rethrown to PPTPage_SelectionChanged, which reports it.
                throw ex;
            }
        }

        /// <summary>
        /// Copies each non-null item onto the target page, shifted by plus the screen's X and Y.
        /// Pen strokes have their visuals rebuilt after the move, and the source items are left in
        /// place.
        /// </summary>
        private static void AddToPage(DesignerPage oldPre, Screen PPTScreen, List<DesignerItem> tmp)
        {
            foreach (var item in tmp)
            {
                if (item != null)
                {
                    var cloneitem = item.Clone();
                    Canvas.SetLeft(cloneitem, Canvas.GetLeft(cloneitem) + PPTScreen.Bounds.X);
                    Canvas.SetTop(cloneitem, Canvas.GetTop(cloneitem) + PPTScreen.Bounds.Y);
                    (cloneitem as PenStrokeItem)?.UpdateStrokeVisual();
                    oldPre.AddDesignerItem(cloneitem);
                }
            }
        }
        /// <summary>
        /// Appends every canvas child whose rectangle (Canvas left/top, Width, Height) intersects
        /// the screen bounds; the list is not cleared first, so callers pass a fresh one.
        /// </summary>
        private static void GetRegionItems(DesignerPage pre_page, Screen ppt_screen, List<DesignerItem> tmp)
        {
            // The foreach casts each child to DesignerItem, so any other child type throws
            // InvalidCastException.
            foreach (DesignerItem item in pre_page.DesignerCanvas.Children)
            {
                int flag = 0;
                bool bIn = false;
                Rect rect = new Rect(Canvas.GetLeft(item), Canvas.GetTop(item), item.Width, item.Height);
                Rect ppt = new Rect(ppt_screen.Bounds.X, ppt_screen.Bounds.Y, ppt_screen.Bounds.Width, ppt_screen.Bounds.Height);
                bIn = ppt.IntersectsWith(rect);
                if (flag == 0 && bIn)
                {
                    tmp.Add(item);
                }
            }
        }
        /// <summary>
        /// Finds the items intersecting the screen bounds, returns them through preItems and
        /// removes them from the canvas.
        /// </summary>
        private static void RemoveRegionItems(DesignerPage page, Screen screen, List<DesignerItem> preItems)
        {
            foreach (DesignerItem item in page.DesignerCanvas.Children)
            {
                Rect old = new Rect(Canvas.GetLeft(item), Canvas.GetTop(item), item.Width, item.Height);
                Rect prerect = new Rect(screen.Bounds.X, screen.Bounds.Y, screen.Bounds.Width, screen.Bounds.Height);
                if (prerect.IntersectsWith(old))
                {
                    preItems.Add(item);
                }
            }

            // Removal runs after the scan, so Children is not changed while it is being
            // enumerated.
            foreach (var item in preItems)
            {
                page.DesignerCanvas.Children.Remove(item);
            }
        }
    }
}
