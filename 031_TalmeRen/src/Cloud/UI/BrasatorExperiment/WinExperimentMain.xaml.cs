/*
 * Builds an ExperimentViewModel with the window as Owner and forwards UI events to its commands.
 * Tab switches, dropdown opening and closing, and Return in the search boxes each run a command.
 * Grids g1 and g2 swap between browsing and search views. A cached tab name decides when a tab
 * switch closes the mini Flash player, which also follows the window as it moves.
 */
using TalmeRen.Cloud.ViewModels.Cloud;
using System;
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Input;
using TalmeRen.Utilities;

namespace TalmeRen.Cloud.UI.BrasatorExperiment
{
    /// <summary>
    /// WinExperimentMain.xaml 的交互逻辑
    /// </summary>
    public partial class WinExperimentMain : Window
    {
        public ExperimentViewModel ExperimentView { get; set; }
        
        //缓存TabItem  防止停播后无法重新播放（界面上TabItem的按钮无法触发重新播放）
        private string theTabItemNameForFlashPlayer = "";

        /// <summary>
        /// The view model is created and bound here, before OnApplyTemplate runs, so ExperimentView
        /// is already set when that override starts the first load.
        /// </summary>
        public WinExperimentMain()
        {
            this.InitializeComponent();
            var viewModel = new ExperimentViewModel();
            viewModel.Owner = this;
            ExperimentView = viewModel;
            this.DataContext = viewModel;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the whole window be dragged by pressing on this grid.
            this.DragMove();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();            
        }

        private void Window_Closed(object sender, EventArgs e)
        {
           
        }      

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
          
        }
      
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (ExperimentView?.FlashPlayerMini != null)
            {
                // Keeps the mini player at a fixed offset from the window: 100 pixels down times
                // TopOFS and 230 across times LeftOFS. With both at 1, a window at left 50, top 40
                // puts the player at top 140, left 280.
                ExperimentView.FlashPlayerMini.Top = this.Top + 100 * ExperimentViewModel.TopOFS;
                ExperimentView.FlashPlayerMini.Left = this.Left + 230 * ExperimentViewModel.LeftOFS;
            } 
        }

        private void thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            this.Top += e.VerticalChange;
            this.Left += e.HorizontalChange;
        }
        
        private void btn_OpenCommand(object sender, RoutedEventArgs e)
        {
            // Shows the search view g2 in place of g1 and puts the cursor in its search box.
            this.g2.Visibility = Visibility.Visible;
            this.g1.Visibility = Visibility.Hidden;

            this.tbSearch2.Focus();
        }

        private void btn_BackCommand(object sender, RoutedEventArgs e)
        {
            this.g2.Visibility = Visibility.Hidden;
            this.g1.Visibility = Visibility.Visible;
            
            this.tbSearch2.Text = "";
            this.tbSearch2.Focus();
        }
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ExperimentView.LoadPhasedSubjectsCommand.Execute(null);
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors such as combo boxes and lists.
            // Only events raised by a TabControl itself with exactly one added item are handled.
            if (e.Source is TabControl && e.AddedItems.Count == 1)
            {
                var currTabItemName = (e.AddedItems[0] as TabItem)?.Name;
                // The player is closed only after one of the Cache handlers has stored a tab name
                // and the newly selected tab differs from it; before that, no tab switch closes
                // it.
                if (!string.IsNullOrEmpty(currTabItemName) 
                    && !string.IsNullOrEmpty(theTabItemNameForFlashPlayer) 
                    && currTabItemName != theTabItemNameForFlashPlayer   //切换TabItem时 不传值表示软件暂停播放
                    )
                {
                    ExperimentView?.FlashPlayerMini_Close("");
                }
                
                switch (currTabItemName)
                {
                    case "TabItem0":    //核心内容
                        // Returning to the first tab refreshes whichever view is showing: the
                        // subject list under g1, or the search results under g2. If neither grid
                        // is visible, the subject list is loaded.
                        if (this.g1?.Visibility == Visibility.Visible)
                        {
                            ExperimentView?.LoadPhasedSubjectsCommand.Execute(null);
                        }
                        else if (this.g2?.Visibility == Visibility.Visible)
                        {
                            ExperimentView?.SearchCommand.Execute(null);
                        }
                        else
                        {
                            ExperimentView?.LoadPhasedSubjectsCommand.Execute(null);
                        }

                        break;
                    case "TabItem1":    //我的收藏
                        ExperimentView?.LoadFavorItemsCommand.Execute(null);
                        break;
                    case "TabItem2":    
                        break;
                }
            }
        }

        private void cbClass_DropDownOpened(object sender, EventArgs e)
        {
            // The phase and subject lists are reloaded every time their dropdown opens.
            ExperimentView?.LoadLabPhaseListCommand.Execute(null);
        }

        private void cbSubject_DropDownOpened(object sender, EventArgs e)
        {
            ExperimentView?.LoadLabSubjectPhaseListCommand.Execute(null);
        }

        /// <summary>
        /// A pick in either list reloads the favourites for the chosen phase and subject.
        /// </summary>
        private void cbClass_DropDownClosed(object sender, EventArgs e)
        {
            ExperimentView?.SelectedPhaseItemChangedCommand.Execute(null);
        }

        private void cbSubject_DropDownClosed(object sender, EventArgs e)
        {
            ExperimentView?.SelectedSubjectItemChangedCommand.Execute(null);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return here searches with the "OnlyKeyword" argument and shows g2 but leaves g1
                // as it is; the other search box searches with no argument and also hides g1.
                ExperimentView?.SearchCommand.Execute("OnlyKeyword");
                this.g2.Visibility = Visibility.Visible;
            }
        }

        private void TextBox_KeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ExperimentView?.SearchCommand.Execute(null);
                this.g2.Visibility = Visibility.Visible;
                this.g1.Visibility = Visibility.Hidden;
            }
        }

        private void CacheTabItem0ForFlashPlayer(object sender, RoutedEventArgs e)
        {
            // Sets the tab name that TabControl_SelectionChanged compares against, so a later
            // switch to any other tab closes the mini player.
            theTabItemNameForFlashPlayer = "TabItem0";
        }

        private void CacheTabItem1ForFlashPlayer(object sender, RoutedEventArgs e)
        {
            theTabItemNameForFlashPlayer = "TabItem1";
        }

        private void btnInstallFlash_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
