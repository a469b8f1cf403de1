/*
 * A Canvas that stacks page controls as layers and shows one at a time. The shown page gets the
 * next z-index and hit testing, while the previously shown page is pushed below the visible area
 * by a margin of twice the canvas height. InitEvent must run once the ServiceRegistry holds the
 * window and document view model, because it hooks the page controller's selection, ratio, removal
 * and clear events. On a selection change the old page is frozen, an entry animation may play, and
 * ShowThisPage displays the new page and loads its background into the designer view model. The
 * fields currentPage and currentIndex and the "playing" tag carry state between these handlers.
 */
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.UI.MainWindows;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using StartupManager = BribeRex.StartupManager;

namespace BribeRex.UserControls.PageList
{
    public class UcDisplayPage : Canvas
    {
        /// <summary>
        /// Tag value that marks an old page during a page animation, so Display leaves it in place
        /// until Animation_PageAnimationCompleted moves it and clears the tag.
        /// </summary>
        private static string PlayAnimation = "playing";
        /// <summary>
        /// Z-order counter that only grows, so each page shown or added is placed above every
        /// earlier one.
        /// </summary>
        protected int currentIndex;
        protected UserControl currentPage; //当前显示的control

        protected WinBase CurrentWin;

        protected DocumentVM CurrentWinVM;

        /// <summary>
        /// Virtual-screen height divided by width, recorded on load only when AutoResize is on; for
        /// example 1080 / 1920 gives 0.5625.
        /// </summary>
        private double defaultratio;

        /// <summary>
        /// Raised with a null sender after the canvas has been resized to the new page size.
        /// </summary>
        public event EventHandler<Size> RatioChanged;

        public delegate void SelectedEventHandler(DesignerPage oldPage, DesignerPage newPage);

        /// <summary>
        /// Raised before the new page is displayed, with oldPage null when no different page was
        /// selected before.
        /// </summary>
        public virtual event SelectedEventHandler CustomSelectionChanged;

        public static readonly DependencyProperty AutoResizeProperty = DependencyProperty.Register(
            "AutoResize", typeof(bool), typeof(UcDisplayPage), new PropertyMetadata(false));

        public static readonly DependencyProperty ScreenCountProperty = DependencyProperty.Register(
            "ScreenCount", typeof(int), typeof(UcDisplayPage), new PropertyMetadata(1));

        public UcDisplayPage()
        {
            currentIndex = 0;
            this.Background = Brushes.White;
            this.Loaded += new RoutedEventHandler(UcDisplayPage_Loaded);
        }

        public bool AutoResize
        {
            get { return (bool)GetValue(AutoResizeProperty); }
            set { SetValue(AutoResizeProperty, value); }
        }
        public int ScreenCount
        {
            get { return (int)GetValue(ScreenCountProperty); }
            set { SetValue(ScreenCountProperty, value); }
        }

        /// <summary>
        /// Runs once the control is loaded: with ScreenCount 2 the canvas spans the combined size
        /// of all screens, otherwise it is fixed at 1920 by 1080; AutoResize only decides whether
        /// defaultratio is recorded.
        /// </summary>
        private void UcDisplayPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (ScreenCount == 2)
            {
                var size = ScreenHelper.Instance.AllScreensSize();
                if (AutoResize)
                {
                    defaultratio = SystemParameters.VirtualScreenHeight / SystemParameters.VirtualScreenWidth;
                    Width = size.Width;
                    Height = size.Height;
                }
                else
                {
                    Width = size.Width;
                    Height = size.Height;
                }
            }
            else
            {
                if (AutoResize)
                {
                    defaultratio = SystemParameters.VirtualScreenHeight / SystemParameters.VirtualScreenWidth;
                    Width = 1920;
                    Height = 1080;
                }
                else
                {
                    Width = 1920;
                    Height = 1080;
                }
            }
        }

        public void PageLoc()
        {
        }

        /// <summary>
        /// The handlers below dereference CurrentWin and CurrentWinVM, so this must run before any
        /// page event arrives; calling it twice subscribes every handler twice.
        /// </summary>
        public virtual void InitEvent()
        {
            CurrentWin = ServiceRegistry.WinBase;
            CurrentWinVM = ServiceRegistry.DocumentVM;
            CurrentWinVM.PageControllerVM.SelectionChanged +=
                PageControllerVM_SelectionChanged;
            CurrentWinVM.PageControllerVM.RatioChanged +=
                PageControllerVM_RatioChanged;
            CurrentWinVM.PageControllerVM.PageRemoved +=
                PageControllerVM_PageRemoved;
            CurrentWinVM.PageControllerVM.PageClear +=
                PageControllerVM_PageClear;
        }

        /// <summary>
        /// A reset drops every layered page, so each page is added back as a new child the next
        /// time Display shows it.
        /// </summary>
        private void PageControllerVM_RatioChanged(Size size, bool reset)
        {
            UpdateDisplaySize(size.Width, size.Height);
            if (reset)
            {
                Children.Clear();
            }

            RatioChanged?.Invoke(null, size);
        }

        private void PageControllerVM_PageRemoved(PageVM page)
        {
            RemoveFromLayer(page.PageContent);
        }

        private void PageControllerVM_PageClear()
        {
            Children.Clear();
        }

        private void PageControllerVM_SelectionChanged(PageVM page)
        {
            try
            {
                // Popups and the selector view are closed first so that none of them stays open
                // over the page being switched to.
                CurrentWin.CloseAllPopup();

                if (StartupManager.Instance.Mode == AppStartupMode.Full)
                    Win32APIHelper.MoveFocus(
                        System.Windows.Input.FocusNavigationDirection.Next);
                if (ServiceRegistry.SelectorView != null)
                    ServiceRegistry.SelectorView.Close();
                DesignerPage newpage = null;
                DesignerPage oldpage = null;
                // An old page is taken only when the controller already has a selected page that
                // differs from the incoming one; reselecting the same page skips the freeze and
                // the animation state.
                if (CurrentWinVM.PageControllerVM.SelectedPageVM != null
                    && page != CurrentWinVM.PageControllerVM.SelectedPageVM)
                {
                    ServiceRegistry.Animation.StopCurrentPlayingAnimation();
                    oldpage = CurrentWinVM.PageControllerVM.SelectedPageVM.PageContent;
                    oldpage.Width = 1920;
                    oldpage.Frozen();
                }

                newpage = page.PageVisual as DesignerPage;
                CustomSelectionChanged?.Invoke(oldpage, newpage);
                ServiceRegistry.Animation.SetCurrentPage(newpage.SwPage.Guid);
                // The entry animation is tried only when stepping forward by exactly one page
                // number, or when showing page 1 with no previous page; for example 3 to 4
                // qualifies, but 4 to 3 or 3 to 5 does not.
                if ((oldpage != null && (page.SwPage.IntPageNumber == (oldpage.SwPage.IntPageNumber + 1)))
                    || (oldpage == null && page.SwPage.IntPageNumber == 1))
                {
                    if (ServiceRegistry.Animation.PlayPageAnimation(page.PageContent))
                    {
                        // Tagging the old page stops Display from moving it off-screen, so it
                        // stays in place while the animation plays.
                        if (oldpage != null)
                            oldpage.Tag = PlayAnimation;
                        // Removing before adding keeps a single subscription however many times an
                        // animated selection occurs.
                        ServiceRegistry.Animation.PageAnimationCompleted -=
                            Animation_PageAnimationCompleted;
                        ServiceRegistry.Animation.PageAnimationCompleted +=
                            Animation_PageAnimationCompleted;
                    }
                }
                ServiceRegistry.Get<BribeRex.Common.ElementManager>().Set<DesignerPage>(newpage);
                ShowThisPage(page);
            }
            catch (Exception ex)
            {
                // Any failure during the switch is shown in an error box instead of propagating
                // out of the event.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        private void ShowThisPage(PageVM page)
        {
            DesignerPage designer = page.PageVisual as DesignerPage;
            Display(page.PageContent);

            // Only the slot matching the page's background type receives that background, and the
            // other two slots are re-initialised; any other type changes no slot.
            switch (designer.SwPage.SwBackground.SwBackgroundType)
            {
                case SWBackgroundType.Image:
                    ServiceRegistry.DesignerVM.ImageBackground =
                        (designer?.SwPage?.SwBackground) as TalmeRen.Entity.Pages.Background.SWImageBackground;
                    ServiceRegistry.DesignerVM.InitBrushBackground();
                    ServiceRegistry.DesignerVM.InitGradientBackground();
                    break;
                case SWBackgroundType.Brush:
                    ServiceRegistry.DesignerVM.BrushBackground =
                        (designer?.SwPage?.SwBackground) as TalmeRen.Entity.Pages.Background.SWBrushBackground;
                    ServiceRegistry.DesignerVM.InitImageBackground();
                    ServiceRegistry.DesignerVM.InitGradientBackground();
                    break;
                case SWBackgroundType.GradientBrush:
                    ServiceRegistry.DesignerVM.GradientBackground =
                        (designer?.SwPage?.SwBackground) as TalmeRen.Entity.Pages.Background.SWGradientBrushBackground;
                    ServiceRegistry.DesignerVM.InitImageBackground();
                    ServiceRegistry.DesignerVM.InitBrushBackground();
                    break;
            }
            // Reverses the Frozen call that the selection handler makes on the page it leaves.
            designer.Unfrozen();
            CurrentWin.DesignerMode.PageSelectionChanged(page);
        }


        /// <summary>
        /// The sender is cast to UserControl. Only a page tagged "playing" is disabled and shifted
        /// down by twice the height, for example a top margin of 2160 and a bottom margin of -2160
        /// for a height of 1080.
        /// </summary>
        private void Animation_PageAnimationCompleted(object sender, EventArgs e)
        {
            UserControl obj = sender as UserControl;
            if (obj.Tag != null)
            {
                obj.IsHitTestVisible = false;
                obj.Margin = new Thickness(0, (Height * 2), 0, -(Height * 2));
                obj.Tag = null;
            }
        }

        public void UpdateDisplaySize(double width, double height)
        {
            if (AutoResize)
            {
                Width = width;
                Height = height;
            }
            else
            {
                this.Width = width;
                this.Height = height;
            }
        }

        /// <summary>
        /// A control already on the canvas is ignored. A new control starts disabled at zero margin
        /// with a fresh top z-index, and Display enables it afterwards.
        /// </summary>
        protected void AddToLayer(UserControl obj)
        {
            if (!Children.Contains(obj))
            {
                obj.IsHitTestVisible = false;
                Children.Add(obj);
                obj.Margin = new Thickness(0,0,0,0);
                currentIndex++;
                SetZIndex(obj, currentIndex);
            }
        }

        private void resetChildLocation()
        {
        }

        protected void RemoveFromLayer(UserControl obj)
        {
            if (Children.Contains(obj))
            {
                Children.Remove(obj);
            }
        }

        /// <summary>
        /// The previous page is disabled and moved off-screen unless it is tagged for animation.
        /// The requested page is then brought back to zero margin, or added if absent, and placed
        /// on top of the z-order.
        /// </summary>
        public virtual void Display(UserControl page)
        {
            try
            {
                if (currentPage != null)
                {
                    currentPage.IsHitTestVisible = false;
                    if (currentPage.Tag == null || !currentPage.Tag.ToString().Equals(PlayAnimation))
                        currentPage.Margin = new Thickness(0, (Height * 2), 0, -(Height * 2));
                }

                if (Children.Contains(page))
                {
                    page.Margin = new Thickness(0, 0, 0, 0);
                    page.IsHitTestVisible = true;
                    currentIndex++;
                    SetZIndex(page, currentIndex);
                }
                else
                {
                    AddToLayer(page);
                    page.IsHitTestVisible = true;
                }
                currentPage = page;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
