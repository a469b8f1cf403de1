/*
 * Settings window for the XiaoXiaoLe game: an option editor holds the words and a combo holds the
 * level. On OK the input is validated, then LstWords and Level are written into the config before
 * the base class finishes. Loaded fills both controls from the config only when editing. Every
 * text or level change recomputes the shown game time from the level and the total trimmed
 * character count.
 */
using Brasator.Controls.OptionEditor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.XiaoXiaoLe;
using TalmeRen.Enumerates;
using TalmeRen.Game.Common;

namespace TalmeRen.Game.UI
{
    /// <summary>
    /// 词语消消乐的设置窗口：编辑配置中的词语(LstWords)与难度(Level)，确定后写回配置
    /// </summary>
    public partial class WinSettingXiaoXiaoLe : WinGameEidtBase
    {
        public bool IsEdit { get; set; }
        public SWXiaoXiaoLeConfig Config { get; set; }

        public WinSettingXiaoXiaoLe(SWGameConfig config, bool isEdit)
            : base(config, isEdit)
        {
            Config = config as SWXiaoXiaoLeConfig;
            IsEdit = isEdit;
            InitializeComponent();
        }

        private SWGameLevel SelectedLevel
        {
            // No selection reads as Low; otherwise the combo index is cast directly, so the item
            // order must match the values of SWGameLevel.
            get { return cmbLevel.SelectedIndex < 0 ? SWGameLevel.Low : (SWGameLevel)cmbLevel.SelectedIndex; }
        }

        private void WinGameEidtBase_Loaded(object sender, RoutedEventArgs e)
        {
            // 编辑时显示游戏当前的词语与难度(XiaoXiaoLeHelper.EditGame已写入配置)
            if (IsEdit)
            {
                // Each stored word gets a fresh Guid key, so duplicate words in the config stay as
                // separate entries.
                UcOptionEditor1.GenerateContent((Config.LstWords ?? new List<string>()).ToDictionary(s => Guid.NewGuid(), s => s));
                cmbLevel.SelectedIndex = (int)Config.Level;
                // The back button is hidden when editing an existing game.
                btnBack.Visibility = Visibility.Hidden;
            }
            RefreshTime();
        }

        private void Click_Ok(object sender, RoutedEventArgs e)
        {
            // Words are trimmed and blanks dropped before every check, so "  apple " and "apple"
            // count as duplicates.
            var words = UcOptionEditor1.DicOptionList.Values.Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
            // 新建时未做任何改动：按模板自带的词语与难度确定(同分组游戏)
            if (!IsEdit && words.Count == 0 && cmbLevel.SelectedIndex == 0)
            {
                base.ClickOk();
                return;
            }
            if (words.Count == 0)
            {
                txtMessage.Text = "请输入词语";
                UcOptionEditor1.HasError = true;
                return;
            }
            if (words.GroupBy(s => s).Any(s => s.Count() > 1))
            {
                txtMessage.Text = "词语必须唯一";
                return;
            }
            // Any other editor error is shown again through the TextChanged handler, which does
            // not use its null sender or args.
            if (UcOptionEditor1.EditResult != OptionEditCheckResult.None)
            {
                UcOptionEditor1_TextChanged(null, null);
                return;
            }
            // An unchanged edit (same level, same words in the same order) closes without writing
            // back. A reordered list counts as a change.
            if (IsEdit && Config.Level == SelectedLevel && Config.LstWords != null && Config.LstWords.SequenceEqual(words))
            {
                // 没有改动，关闭而不写回
                base.ClickClose();
                return;
            }
            Config.LstWords = words;
            Config.Level = SelectedLevel;
            base.ClickOk();
        }

        private void Click_Close(object sender, RoutedEventArgs e)
        {
            base.ClickClose();
        }

        private void Return_Close(object sender, RoutedEventArgs e)
        {
            base.ReturnClose();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Focus moves to the OK button before DragMove, taking it away from the editor's text
            // boxes.
            btnOK.Focus();
            DragMove();
        }

        private void ClrscrMessage(object sender, RoutedEventArgs e)
        {
            txtMessage.Text = string.Empty;
            UcOptionEditor1.HasError = false;
        }

        private void UcOptionEditor1_TextChanged(object sender, TextChangedEventArgs e)
        {
            var result = UcOptionEditor1.EditResult;
            // Uses the base converter, so the message carries no editor prefix.
            txtMessage.Text = result == OptionEditCheckResult.None ? string.Empty : new Convert.OptionEditCheckResultToText().Convert(result, null, null, null) as string;
            RefreshTime();
        }

        private void CmbLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshTime();
        }

        private void RefreshTime()
        {
            // 控件在InitializeComponent过程中就可能触发事件，此时后面的元素还是null
            if (txtTime == null || UcOptionEditor1 == null)
            {
                return;
            }
            // Counts the trimmed lengths of all entries, blanks adding 0: "cat" and " dog " give
            // 6.
            var charCount = UcOptionEditor1.DicOptionList.Values.Sum(s => s.Trim().Length);
            txtTime.Text = string.Format("{0}", CommonHelper.Instance.GetGameTime(SWGameType.XiaoXiaoLe, SelectedLevel, charCount));
        }
    }
}
