/*
 * A side panel of page thumbnails that slides in at the left or right edge of whichever screen a
 * given element is on. A selection made in the list box, or pushed in through
 * UpdateSelectedObject, raises SelectionChanged once per real change. The list box, the stored
 * item and the scroll position are kept in step. Showing and hiding run four storyboards looked up
 * by resource key. PlayAnimation records in isShowPage whether the last storyboard was a show or a
 * hide; HidePageContainer reads that flag and StoryBoardRemove resets it.
 */
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.ViewModels.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Screen = System.Windows.Forms.Screen;
using ScrollViewer = System.Windows.Controls.ScrollViewer;

namespace BrabeRen.UserControls.PageList
{
    /// <summary>
    /// UcPPTPageController.xaml 的交互逻辑
    /// </summary>
    public partial class UcPPTPageController : UserControl
    {
        /// <summary>
        /// needCOMRefresh is true when the change came from the list box, and false by default when
        /// code sets the selection.
        /// </summary>
        public delegate void PageListSelectedEventHandler(object page, bool needCOMRefresh);
        public event PageListSelectedEventHandler SelectionChanged;

        private object selectedItem;
        public object SelectedItem { get { return this.selectedItem; } }


        private string ShowLeftAnimationKey = "ShowLeftPageContainer";
        private string ShowRightAnimationKey = "ShowRightPageContainer";
        private string HideLeftAnimationKey = "HideLeftPageContainer";
        private string HideRightAnimationKey = "HideRightPageContainer";
        private bool isShowPage;

        public UcPPTPageController()
        {
            InitializeComponent();
            isShowPage = false;
        }

        private void pagesContainer_ManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the feedback handled stops the window from being dragged when touch panning
            // reaches the end of the list.
            e.Handled = true;
        }

        private void pagesContainer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSelectedObject(pagesContainer.SelectedItem, true);
        }
        /// <summary>
        /// Does nothing for the current item. The event fires before selectedItem is updated, so
        /// handlers reading SelectedItem still see the old item. Setting the list box then
        /// re-enters through pagesContainer_SelectionChanged, but obj now equals selectedItem, so
        /// there is no loop.
        /// </summary>
        public void UpdateSelectedObject(object obj, bool needCOM = false)
        {
            object oldItem = selectedItem;
            if (obj != oldItem)
            {
                if (SelectionChanged != null)
                {
                    SelectionChanged(obj, needCOM);
                }

                selectedItem = obj;
                if (selectedItem != pagesContainer.SelectedItem)
                {
                    pagesContainer.SelectedItem = obj;
                }

                pagesContainer.ScrollIntoView(selectedItem);
            }
        }


        /// <summary>
        /// The element's Canvas position and actual size pick its screen. Height is scaled by 1920
        /// divided by the presentation screen's width. Example: a 3840-wide screen gives 0.5, so a
        /// 2160-high screen yields height 1080. Right-aligned elements dock the panel at that
        /// screen's right edge, and all others at its left edge. Any exception, including obj not
        /// being a FrameworkElement, is swallowed.
        /// </summary>
        public void ShowPageContainer(object obj)
        {
            try
            {
                FrameworkElement element = obj as FrameworkElement;
                System.Drawing.Rectangle rec = new System.Drawing.Rectangle((int)Canvas.GetLeft(element), (int)Canvas.GetTop(element), (int)(element.ActualWidth), (int)(element.ActualHeight));
                Screen pptScreen = Util.GetPPTScreen();
                var pptScreenRatio = 1920d / pptScreen.Bounds.Width;
                Screen curScreen = Screen.FromRectangle(rec);
                if (element.HorizontalAlignment == HorizontalAlignment.Right)
                {
                    Canvas.SetLeft(this, curScreen.Bounds.Left + curScreen.Bounds.Width - this.Width);
                    this.Height = curScreen.Bounds.Height * pptScreenRatio;

                    if (this.HorizontalAlignment != HorizontalAlignment.Right)
                    {
                        this.HorizontalAlignment = HorizontalAlignment.Right;
                        this.UpdateLayout();
                    }

                    if (this.Visibility == Visibility.Collapsed)
                    {
                        this.Visibility = Visibility.Visible;
                    }

                    this.PlayAnimation(ShowRightAnimationKey);
                }
                else
                {
                    Canvas.SetLeft(this, curScreen.Bounds.Left);
                    this.Height = curScreen.Bounds.Height * pptScreenRatio;

                    if (this.HorizontalAlignment != HorizontalAlignment.Left)
                    {
                        this.HorizontalAlignment = HorizontalAlignment.Left;
                        this.UpdateLayout();
                    }

                    if (this.Visibility == Visibility.Collapsed)
                    {
                        this.Visibility = Visibility.Visible;
                    }

                    this.PlayAnimation(ShowLeftAnimationKey);
                }

                this.pagesContainer.BringIntoView();
            }
            catch (Exception oEx)
            {
            }
        }

        /// <summary>
        /// Hides only if the last storyboard played was a show, choosing the hide storyboard that
        /// matches the current alignment.
        /// </summary>
        public void HidePageContainer()
        {
            if (isShowPage)
            {

                if (this.HorizontalAlignment == HorizontalAlignment.Right)
                {
                    this.PlayAnimation(HideRightAnimationKey);
                }
                else
                {
                    this.PlayAnimation(HideLeftAnimationKey);
                }
            }
        }

        /// <summary>
        /// FindResource throws for a missing key; that is caught, so isShowPage keeps its previous
        /// value.
        /// </summary>
        private void PlayAnimation(string storykey)
        {
            try
            {
                Storyboard sbAnimation = (Storyboard)this.FindResource(storykey);
                sbAnimation.Begin();
                if (storykey == ShowLeftAnimationKey || storykey == ShowRightAnimationKey)
                {
                    this.isShowPage = true;
                }
                else
                {
                    this.isShowPage = false;
                }
            }
            catch (Exception oEx)
            {
            }
        }

        /// <summary>
        /// Each button plays the hide storyboard named for the opposite side, which also clears
        /// isShowPage.
        /// </summary>
        private void PageBtnRight_HideClick(object sender, RoutedEventArgs e)
        {
            this.PlayAnimation(HideLeftAnimationKey);
        }

        private void PageBtnLeft_HideClick(object sender, RoutedEventArgs e)
        {
            this.PlayAnimation(HideRightAnimationKey);
        }

        /// <summary>
        /// Removes all four storyboards, so their animated values stop applying, and marks the
        /// panel hidden. A missing resource key throws here uncaught.
        /// </summary>
        public void StoryBoardRemove()
        {
            Storyboard sbAnimation1 = (Storyboard)this.FindResource(ShowLeftAnimationKey);
            Storyboard sbAnimation2 = (Storyboard)this.FindResource(ShowRightAnimationKey);
            Storyboard sbAnimation3 = (Storyboard)this.FindResource(HideLeftAnimationKey);
            Storyboard sbAnimation4 = (Storyboard)this.FindResource(HideRightAnimationKey);
            sbAnimation1.Remove();
            sbAnimation2.Remove();
            sbAnimation3.Remove();
            sbAnimation4.Remove();
            this.isShowPage = false;
        }
    }
}
