/*
 * Game picker window. Its view model lists games by type, and choosing one, with OK or a
 * double-click, reads that game's template.json from the cache and opens its editor through
 * WinFactory. While the editor is open this window stays alive but has Opacity 0. The editor's
 * callback restores it on Return, or releases the editor and closes this window on OK or Close.
 * isEdit and GameConfig let a returned-from editor be reopened for the same game without reading
 * the template again. Closing releases the editor, cancels and stops the view model's work, and
 * frees the course animation.
 */
using TalmeRen.Entity.Game;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalmeRen.Game.Common;
using TalmeRen.Game.Entitys;
using TalmeRen.Game.ViewModel;
using TalmeRen.Utilities;

namespace TalmeRen.Game.UI
{
    /// <summary>
    /// Interaction logic for WinGameMain.xaml
    /// </summary>
    public partial class WinGameMain : Window
    {
        public WinGameMain()
        {
            InitializeComponent();
            VM = new GameListVM();
            this.DataContext = VM;
            // Type changes in the view model call back into ChangeType, which resets isEdit and
            // refreshes the course image.
            VM.ChangeType = ChangeType;
        }

        /// <summary>
        /// 游戏配置
        /// </summary>
        public SWGameConfig GameConfig;

        /// <summary>
        /// Set only when an editor ends with OK or Close; other ways of closing leave it at its
        /// default.
        /// </summary>
        public WinEditCloseType CloseType;

        private bool isEdit;

        private GameListVM VM;

        #region 事件回调

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog.
            DialogResult = false;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //拖动
            DragMove();
        }

        /// <summary>
        /// 点击游戏类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null) return;
            GameTypeNavigation mod = btn.DataContext as GameTypeNavigation;
            if (mod == null) return;
            // Clicking the type already shown does nothing, so the list is not reloaded.
            if (mod.GameType == GameListVM.StaticCurrentType)
            {
                return;
            }
            // Selection is set before the command so the navigation list matches the new type.
            this.lbNavigation.SelectedItem = mod;
            VM.ChangedTypeCommand.Execute(mod);
        }

        /// <summary>
        /// 选中数据，打开编辑窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            CreateGame();
        }
        /// <summary>
        /// 根据游戏列表创建游戏
        /// </summary>
        /// <param name="model">游戏配置</param>
        private void CreateGame(SWGameListModel model = null)
        {
            if (model == null && VM.CurrentModel == null)
            {
                return;
            }
            // A double-clicked item becomes the current model, so a later OK opens the same game.
            if (model != null)
            {
                VM.CurrentModel = model;
            }
            // isEdit is set once an editor has opened and is cleared by ChangeType. While it is
            // set and GameConfig is the chosen game's, the template is not read again, and the
            // earlier GameConfig, with any edits, is passed in again. Another game drops the
            // held editor, so its window is built with the new config.
            if (!isEdit || GameConfig?.StrTemplateId != VM.CurrentModel.StrId)
            {
                WinFactory.Instance.Release();
                // The path is the type's cache folder, then the game's StrId as a folder, then
                // template.json; for StrId "a1" that is <cache>\a1\template.json.
                var jsonFile = Path.Combine(Path.Combine(CommonHelper.Instance.GetCacheDirByGameType(VM.CurrentModel.GameType), VM.CurrentModel.StrId), "template.json");
                GameConfig = GameJsonToObject.Instance.ConvertConfigByGameType(jsonFile, VM.CurrentModel.GameType);
                // On an unreadable template nothing opens, and this window stays visible.
                if (GameConfig == null)
                {
                    return;
                }
            }

            // The editor is owned by this window's own Owner, not by this window; false is always
            // passed for isEdit.
            var win = WinFactory.Instance.CreateWinInstance(VM.CurrentModel.GameType, GameConfig, false, this.Owner);
            win.CloseEditWindow = CloseEditWindow;
            // Opacity 0 hides the window while keeping it open for the editor's callback to
            // restore.
            this.Opacity = 0d;
            win.Show();
            isEdit = true;
        }

        private void CloseEditWindow(WinEditCloseType type)
        {
            switch (type)
            {
                case WinEditCloseType.Return:
                    this.Opacity = 1;
                    break;
                case WinEditCloseType.OK:
                case WinEditCloseType.Close:
                    WinFactory.Instance.Release();
                    this.CloseType = type;
                    // Closing raises Window_Closed, which calls Release again; that second call
                    // finds nothing held.
                    this.Close();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// 选中游戏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOpenItem_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null) return;
            SWGameListModel mod = btn.DataContext as SWGameListModel;
            if (mod == null) return;
            // A single click only selects; opening needs OK or a double-click.
            listBox.SelectedItem = mod;
        }

        /// <summary>
        /// 双击游戏，打开编辑窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOpenItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Button btn = sender as Button;
            CreateGame(btn.DataContext as SWGameListModel);
        }
        #endregion

        #region 
        /// <summary>
        /// The view model's token is cancelled before StopThread is called.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            WinFactory.Instance.Release();
            VM.CancellToken.Cancel();
            VM.StopThread();
            imgCourse.Release();
        }
        private void BtnCourse_Click(object sender, RoutedEventArgs e)
        {
            // IsShowTeach is set even when the folder is missing, so ChangeType keeps refreshing
            // the course for later types.
            VM.IsShowTeach = true;
            if (!IOHelper.Instance.ExistsDir(VM.StrCurrentTeachPath))
            {
                return;
            }
            imgCourse.SetDynamicPNGWithoutCache(VM.StrCurrentTeachPath, 0, 200d);
        }

        private void BtnCloseCourse_Click(object sender, RoutedEventArgs e)
        {
            VM.IsShowTeach = false;
            imgCourse.Release();
        }

        /// <summary>
        /// Clearing isEdit makes the next open read the new game's template. If the course is
        /// showing, it loads the new type's course, or clears the image when that folder does not
        /// exist.
        /// </summary>
        private void ChangeType()
        {
            isEdit = false;
            if (VM.IsShowTeach)
            {
                if (!IOHelper.Instance.ExistsDir(VM.StrCurrentTeachPath))
                {
                    imgCourse.Release();
                    return;
                }
                imgCourse.SetDynamicPNGWithoutCache(VM.StrCurrentTeachPath, 0, 200d);
            }
        }

        /// <summary>
        /// Same fit-to-screen rule as WinGameEidtBase: 70 is left for height and 20 for width.
        /// </summary>
        private void GameMainLoaded(object sender, RoutedEventArgs e)
        {
            if (SystemParameters.VirtualScreenHeight - 70 < this.ActualHeight)
            {
                this.Height = this.MaxHeight = SystemParameters.VirtualScreenHeight - 70;
                Top = 20;
            }
            if (SystemParameters.VirtualScreenWidth - 20 < this.ActualWidth)
            {
                this.Width = this.MaxWidth = SystemParameters.VirtualScreenWidth - 20;
                Left = 10;
            }
        }
        #endregion
    }
}
