/*
 * Code-behind for a dialog that edits a group-type game: a title, a level picked from a
 * three-entry combo box, and two option editors, one for answer options and one for distractor
 * options. In edit mode the Loaded handler fills the controls from Config and the Guid-keyed
 * dictionaries in ConfigKeys. Click_Ok validates the input and compares it with Config, and only
 * when something differs does it write the values back into both Config and ConfigKeys before
 * calling ClickOk. Click_Ok and CmbLevel_SelectionChanged map combo index 0→初中, 1→小学, 2→高中, with
 * 小学 as fallback, and the Loaded handler maps back the same way, so all three must change
 * together. txtTime shows a time estimate recomputed from game type, level, total option count and
 * the first image height.
 */
using Microsoft.Practices.Prism.Commands;
using Brasator.Controls.OptionEditor;
using TalmeRen.Entity.Game.Group;
using TalmeRen.Enumerates;
using TalmeRen.Game.Common;
using TalmeRen.Game.Convert;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace TalmeRen.Game.UI
{
    /// <summary>
    /// WinSettingGroup.xaml 的交互逻辑
    /// </summary>
    public partial class WinSettingGroup : WinGameEidtBase
    {
       
        public bool IsEdit { get; set; }
        /// <summary>
        /// Holds the constructor argument cast with as, so it is null when that argument is another
        /// SWGameConfig type.
        /// </summary>
        public Entity.Game.Group.SWGroupConfig Config;
        /// <summary>
        /// Keeps each option's Guid with its text; it can be null for a new game, in which case
        /// Click_Ok creates it on the first save.
        /// </summary>
        public Entity.Game.Group.SWGroupEdit ConfigKeys { get; set; }

        public WinSettingGroup(TalmeRen.Entity.Game.SWGameConfig config, bool isEdit, TalmeRen.Entity.Game.SWGameEdit paramGameEdit)
            : base(config, isEdit)
        {
            // The fields are set before InitializeComponent because CmbLevel_SelectionChanged
            // reads Config and can run while the XAML loads if it selects an initial level; at
            // that point txtTime may not exist yet, hence that handler's null check.
            Config = config as TalmeRen.Entity.Game.Group.SWGroupConfig;
            ConfigKeys = paramGameEdit as SWGroupEdit;
            IsEdit = isEdit;
            InitializeComponent();

        }

        #region 事件

        private void Click_Close(object sender, RoutedEventArgs e)
        {
            base.ClickClose();
        }

        private void Click_Ok(object sender, RoutedEventArgs e)
        {
            // Pools both editors' texts; the pool is used only for the uniqueness check below.
            var answers = new List<string>(UcOptionEditor1.DicOptionList.Values);
            answers.AddRange(UcOptionEditor2.DicOptionList.Values);
            // A new game left untouched (blank title, level index 1 = 小学, no options in either
            // editor) is accepted through ClickOk without validation and without writing anything
            // into Config.
            if (!IsEdit && string.IsNullOrWhiteSpace(txtTitle1.Text) && cmbLevel.SelectedIndex == 1 && UcOptionEditor1.CurrentOptionCount == 0 && UcOptionEditor2.CurrentOptionCount == 0)
            {
                base.ClickOk();
                return;
            }
            if (string.IsNullOrWhiteSpace(txtTitle1.Text))
            {
                txtMessage.Text = "请输入题目内容";
                // ClrscrMessage sets IsTabStop back to true when the error is cleared.
                txtTitle1.IsTabStop = false;
                return;
            }
            if (UcOptionEditor1.CurrentOptionCount == 0)
            {
                txtMessage.Text = "请输入选项";
                UcOptionEditor1.HasError = true;
                return;
            }
            if (UcOptionEditor2.CurrentOptionCount == 0)
            {
                txtMessage.Text = "请输入干扰项";
                UcOptionEditor2.HasError = true;
                return;
            }
            // Duplicates count across both editors: answer "A" plus distractor "A" form a group of
            // count 2, so the dialog is rejected.
            if (answers.GroupBy(s => s).Any(s => s.Count() > 1))
            {
                txtMessage.Text = "选项和干扰项必须唯一";
                return;
            }
            // With a null sender, NewBrushMessageText skips its sender-specific branches and shows
            // the first editor's error, answers before distractors.
            if (UcOptionEditor1.EditResult != OptionEditCheckResult.None || UcOptionEditor2.EditResult != OptionEditCheckResult.None)
            {
                NewBrushMessageText(null, null);
                return;
            }

            // isChanged decides between ClickOk (values written back) and ClickClose (nothing
            // saved).
            var isChanged = false;
            SWGameLevel level;
            switch (cmbLevel.SelectedIndex)
            {
                case 0:
                    level = SWGameLevel.初中;
                    break;
                case 1:
                    level = SWGameLevel.小学;
                    break;
                case 2:
                    level = SWGameLevel.高中;
                    break;
                default:
                    level = SWGameLevel.小学;
                    break;
            }
            var dicData = UcOptionEditor1.DicOptionList;
            var dicDisturb = UcOptionEditor2.DicOptionList;
            // The title, both counts and the level are compared first, and elements only when all
            // of these match. A null list gives a null ?.Count, so the comparison is false and the
            // else branch marks the data as changed.
            if (string.Equals(Config.TitleContent, txtTitle1.Text) && Config.LstAnswers?.Count == dicData.Count && Config.LstDisturb?.Count == dicDisturb.Count && Config.Level == level)
            {
                for (var i = 0; i < Config.LstAnswers?.Count && !isChanged; i++)
                {
                    // Comparison is by position against the dictionary's enumeration order, the
                    // same order used to fill LstAnswers at save, so reordered options count as a
                    // change.
                    if (!string.Equals(Config.LstAnswers[i], dicData.Values.ToArray()[i]))
                    {
                        isChanged = true;
                    }
                }
                for (var i = 0; i < Config.LstDisturb?.Count && !isChanged; i++)
                {
                    if (!string.Equals(Config.LstDisturb[i], dicDisturb.Values.ToArray()[i]))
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
                if (ConfigKeys == null)
                {
                    ConfigKeys = new SWGroupEdit();
                }
                // Existing dictionaries are cleared and refilled rather than replaced, so any
                // holder of the same instances sees the new contents.
                if (ConfigKeys.DicData == null)
                {
                    ConfigKeys.DicData = new Dictionary<Guid, string>();
                }
                else
                {
                    ConfigKeys.DicData.Clear();
                }
                if (ConfigKeys.DicDisturb == null)
                {
                    ConfigKeys.DicDisturb = new Dictionary<Guid, string>();
                }
                else
                {
                    ConfigKeys.DicDisturb.Clear();
                }
                foreach (var id in dicData.Keys)
                {
                    ConfigKeys.DicData.Add(id, dicData[id]);
                }
                foreach (var id in dicDisturb.Keys)
                {
                    ConfigKeys.DicDisturb.Add(id, dicDisturb[id]);
                }
                // Config is updated only after ConfigKeys has been rebuilt, and then the dialog is
                // accepted.
                Config.TitleContent = txtTitle1.Text;
                Config.LstAnswers = new List<string>(dicData.Values);
                Config.LstDisturb = new List<string>(dicDisturb.Values);
                Config.Level = level;
                base.ClickOk();
            }
            else
            {
                // Nothing differs from Config, so the dialog closes without saving.
                base.ClickClose();
            }
        }

        private void Return_Close(object s, RoutedEventArgs e)
        {
            base.ReturnClose();
        }

        private void Grid_MouseDown(object s, MouseButtonEventArgs e)
        {
            // Focus goes to the OK button before DragMove lets the user drag the window from the
            // grid.
            btnOK.Focus();
            this.DragMove();
        }

        private void WinGameEidtBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsEdit)
            {
                txtTitle1.Text = Config.TitleContent;
                // A fresh dictionary is handed to the editor so it does not share
                // ConfigKeys.DicData, which Click_Ok later clears and refills.
                var lstotherOptions = new Dictionary<Guid, string>();
                foreach (var optionInfo in ConfigKeys.DicData)
                {
                    lstotherOptions.Add(optionInfo.Key, optionInfo.Value);
                }
                UcOptionEditor1.GenerateContent(lstotherOptions);
                lstotherOptions = new Dictionary<Guid, string>();
                foreach (var optionInfo in ConfigKeys.DicDisturb)
                {
                    lstotherOptions.Add(optionInfo.Key, optionInfo.Value);
                }
                UcOptionEditor2.GenerateContent(lstotherOptions);
                // This reverses the index mapping used in Click_Ok; an unknown level leaves the
                // combo selection as it is.
                switch (Config.Level)
                {
                    case SWGameLevel.初中:
                        cmbLevel.SelectedIndex = 0;
                        break;
                    case SWGameLevel.小学:
                        cmbLevel.SelectedIndex = 1;
                        break;
                    case SWGameLevel.高中:
                        cmbLevel.SelectedIndex = 2;
                        break;
                    default:
                        break;
                }
                // This runs after GenerateContent, so the option counts include the loaded
                // options; the image height falls back to 0 when there are no images.
                if (txtTime != null) txtTime.Text = string.Format("{0}", CommonHelper.Instance.GetGameTime(Config.Type, Config.Level, UcOptionEditor1.CurrentOptionCount + UcOptionEditor2.CurrentOptionCount, Config?.LstItemsImg?.FirstOrDefault()?.DblHeight ?? 0));
            }
            else
            {
                // A new game starts its estimate at level 小学, matching combo index 1.
                if (txtTime != null) txtTime.Text = string.Format("{0}", CommonHelper.Instance.GetGameTime(Config.Type, SWGameLevel.小学, UcOptionEditor1.CurrentOptionCount + UcOptionEditor2.CurrentOptionCount, Config?.LstItemsImg?.FirstOrDefault()?.DblHeight ?? 0)); ;
            }
            if (IsEdit)
            {
                btnBack.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Clears the error state set by Click_Ok: the message, both editors' error flags and the
        /// title's tab stop.
        /// </summary>
        private void ClrscrMessage(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(txtMessage.Text))
            {
                txtMessage.Text = string.Empty;
            }
            UcOptionEditor1.HasError = false;
            UcOptionEditor2.HasError = false;
            txtTitle1.IsTabStop = true;
        }

        private void CmbLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SWGameLevel level;
            switch (cmbLevel.SelectedIndex)
            {
                case 0:
                    level = SWGameLevel.初中;
                    break;
                case 1:
                    level = SWGameLevel.小学;
                    break;
                case 2:
                    level = SWGameLevel.高中;
                    break;
                default:
                    level = SWGameLevel.小学;
                    break;
            }
            // Recomputes the estimate with the newly chosen level and the current option counts.
            if (txtTime != null) txtTime.Text = string.Format("{0}", CommonHelper.Instance.GetGameTime(Config.Type, level, UcOptionEditor1.CurrentOptionCount + UcOptionEditor2.CurrentOptionCount, Config?.LstItemsImg?.FirstOrDefault()?.DblHeight ?? 0));
        }

        /// <summary>
        /// The editor that raised the change is checked first, so its own error wins; otherwise any
        /// editor still in error is shown, and with no errors the message is cleared. Each editor
        /// has its own converter to turn its check result into text.
        /// </summary>
        private void NewBrushMessageText(object sender, TextChangedEventArgs tcs)
        {
            if (object.Equals(sender, UcOptionEditor1) && UcOptionEditor1.EditResult != OptionEditCheckResult.None)
            {
                var conv = new GroupAnswersOptionEditCheckResultToText();
                txtMessage.Text = conv.Convert(UcOptionEditor1.EditResult, null, null, null) as string;
                return;
            }
            else if (object.Equals(sender, UcOptionEditor2) && UcOptionEditor2.EditResult != OptionEditCheckResult.None)
            {
                var conv = new GroupDisturbOptionEditCheckResultToText();
                txtMessage.Text = conv.Convert(UcOptionEditor2.EditResult, null, null, null) as string;
                return;
            }
            else if (UcOptionEditor1.EditResult != OptionEditCheckResult.None)
            {
                var conv = new GroupAnswersOptionEditCheckResultToText();
                txtMessage.Text = conv.Convert(UcOptionEditor1.EditResult, null, null, null) as string;
                return;
            }
            else if (UcOptionEditor2.EditResult != OptionEditCheckResult.None)
            {
                var conv = new GroupDisturbOptionEditCheckResultToText();
                txtMessage.Text = conv.Convert(UcOptionEditor2.EditResult, null, null, null) as string;
                return;
            }
            if (!string.IsNullOrWhiteSpace(txtMessage.Text))
            {
                txtMessage.Text = string.Empty;
            }
        }
        #endregion
    }
}
