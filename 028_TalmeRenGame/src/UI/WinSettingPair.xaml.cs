/*
 * Code-behind for a dialog that edits a pair-type game. Pair items (content and answer) and
 * distractor items live in a SettingViewModel, which is the DataContext and is filled by InitData
 * when the window loads. On OK, items not flagged IsEditItem are compared with Config by position.
 * When they differ, Config's lists and the Guid-carrying ConfigKeys lists are rewritten before
 * ClickOk; otherwise ClickClose closes the dialog.
 */
using Microsoft.Practices.Prism.Commands;
using TalmeRen.Entity.Game.Pair;
using TalmeRen.Game.Common;
using TalmeRen.Game.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace TalmeRen.Game.UI
{
    /// <summary>
    /// WinSettingPair.xaml 的交互逻辑
    /// </summary>
    public partial class WinSettingPair : WinGameEidtBase
    {

        public bool IsEdit { get; set; }
        public Entity.Game.Pair.SWPairConfig Config { get; set; }
        public Entity.Game.Pair.SWPairEdit ConfigKeys { get; set; }
        /// <summary>
        /// 填字
        /// </summary>
        public ViewModel.SettingViewModel SettingPairDeta { get; set; }

        public WinSettingPair(TalmeRen.Entity.Game.SWGameConfig config, bool isEdit, TalmeRen.Entity.Game.SWGameEdit paramGameEdit)
            : base(config, isEdit)
        {
            Config = config as TalmeRen.Entity.Game.Pair.SWPairConfig;
            ConfigKeys = paramGameEdit as SWPairEdit;
            IsEdit = isEdit;
            // The DataContext is set before InitializeComponent so XAML bindings resolve against
            // the view model from the start.
            this.DataContext=SettingPairDeta = new SettingViewModel();
            InitializeComponent();
        }

        #region 事件

        private void Click_Close(object sender, RoutedEventArgs e)
        {
            base.ClickClose();
        }

        private void Click_Ok(object sender, RoutedEventArgs e)
        {

            //首先判断是否有编辑
            var disturbs = SettingPairDeta.DisturbItemsViewModels.Where(s => !s.IsEditItem).ToArray();
            // Items with IsEditItem set are left out of both the comparison and the save.
            var titles = SettingPairDeta.PairItemsViewModels.Where(s => !s.IsEditItem).ToArray();
            // Counts pair items with a nonblank content or answer, plus every distractor; for
            // example two pairs, one fully blank, and one distractor give 2.
            var ctitles = titles.Count(s => !string.IsNullOrWhiteSpace(s.Content) || !string.IsNullOrWhiteSpace(s.Answer)) + disturbs.Length;
            // A new game with nothing entered skips the save and is accepted by the final ClickOk.
            if (IsEdit || ctitles > 0)
            {
                var isChanged = false;
                // Element comparison happens only in edit mode with matching counts, so a new game
                // with entries always counts as changed; blank pairs stay in titles and are
                // compared and saved too.
                if (IsEdit && Config.LstTitles.Count == titles.Length && Config.LstDisturb.Count == disturbs.Length)
                {
                    for (var i = 0; i < Config.LstTitles.Count && !isChanged; i++)
                    {
                        if (!string.Equals(Config.LstTitles[i].StrContent, titles[i].Content) ||
                            !string.Equals(Config.LstTitles[i].StrAnswer, titles[i].Answer))
                        {
                            isChanged = true;
                        }
                    }
                    for (var i = 0; i < Config.LstDisturb.Count && !isChanged; i++)
                    {
                        if (!string.Equals(Config.LstDisturb[i], disturbs[i].Content))
                        {
                            isChanged = true;
                        }
                    }

                }
                else
                {
                    isChanged = true;
                }
                if (isChanged)
                {
                    // Config's lists are cleared and refilled in place rather than replaced.
                    Config.LstTitles.Clear();
                    Config.LstTitles.AddRange(titles.Select(s => new Entity.Game.Pair.SWPairTitle() { StrAnswer = s.Answer, StrContent = s.Content }));
                    Config.LstDisturb.Clear();
                    Config.LstDisturb.AddRange(disturbs.Select(s => s.Content));

                    // An existing ConfigKeys is used with its lists as they are; only a missing
                    // one is created with empty lists.
                    if (ConfigKeys == null)
                    {
                        ConfigKeys = new SWPairEdit();
                        ConfigKeys.LstData = new List<SWPairEditTitle>();
                        ConfigKeys.LstDisturb = new List<KeyValuePair<Guid, string>>();
                    }
                    ConfigKeys.LstData.Clear();
                    // Each item's Guids are stored next to its text; ConfigKeys is what InitData
                    // receives on the next load.
                    ConfigKeys.LstData.AddRange(titles.Select(s => new SWPairEditTitle() { AnswerId = s.AnswerID, StrAnswer = s.Answer, StrContent = s.Content, ContentId = s.ContentID }));
                    ConfigKeys.LstDisturb.Clear();
                    ConfigKeys.LstDisturb.AddRange(disturbs.Select(s => new KeyValuePair<Guid, string>(s.ID, s.Content)));
                    
                    base.ClickOk();
                    return;
                }
                base.ClickClose();
                return;
            }
            base.ClickOk();
        }

        private void Return_Close(object s, RoutedEventArgs e)
        {
            base.ReturnClose();
        }

        private void Grid_MouseDown(object s, MouseButtonEventArgs e)
        {
            btnOK.Focus();
            this.DragMove();
        }

        private void WinGameEidtBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on Loaded, after InitializeComponent, so the view model is filled once the
            // bindings exist.
            SettingPairDeta.InitData(Config, ConfigKeys, IsEdit);
            if (IsEdit)
            {
                // In edit mode the back button is collapsed and takes no layout space.
                btnBack.Visibility = Visibility.Collapsed;
            }
        }

        private void ClrscrMessage(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(txtMessage.Text))
            {
                txtMessage.Text = string.Empty;
            }
        }

        #endregion
    }
}
