/*
 * Code-behind for a WPF window that edits a set of choice questions, each with options and one
 * marked answer, bound through a ChoicePageViewModel. When the window loads, the view model is
 * filled from the SWChoiceConfig. On OK the groups are checked in order, and the config's question
 * list is rebuilt only when something differs from what it already holds. The other handlers
 * refresh the time label when the level changes, clear validation messages when a field is
 * touched, pass mouse wheel scrolling to the parent, and move focus on Enter.
 */
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Choice;
using TalmeRen.Enumerates;
using TalmeRen.Game.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalmeRen.Game.Common;
using TalmeRen.PreviewMedia;

namespace TalmeRen.Game.UI
{
    /// <summary>
    /// WinSettingChoice.xaml 的交互逻辑
    /// </summary>
    public partial class WinSettingChoice : WinGameEidtBase
    {
        public bool IsEdit { get; set; }
        public SWChoiceConfig Config { get; set; }
        public ChoicePageViewModel SettingDeta { get; set; }

        public WinSettingChoice(SWGameConfig config, bool isEdit)
            : base(config, isEdit)
        {
            // The 'as' cast leaves Config null when the passed config is not an SWChoiceConfig.
            Config = config as SWChoiceConfig;
            IsEdit = isEdit;
            SettingDeta = new ChoicePageViewModel() { Owner = this };
            // DataContext is set before InitializeComponent, so the XAML bindings resolve against
            // this view model as they are created.
            DataContext = SettingDeta;
            InitializeComponent();
        }

        /// <summary>
        /// 点击关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Click_Close(object sender, RoutedEventArgs e)
        {
            ClickClose();
        }

        /// <summary>
        /// 点击完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Click_Ok(object sender, RoutedEventArgs e)
        {

            // When not editing, a single group with blank content and exactly three blank options
            // counts as nothing entered, so the window closes without validation or saving.
            if (!IsEdit && SettingDeta?.ChoiceGroupViewModels?.Count == 1 && SettingDeta?.ChoiceGroupViewModels?.All(s => string.IsNullOrWhiteSpace(s?.Content) && s?.ChoiceItemsViewModels?.Count == 3 && s?.ChoiceItemsViewModels?.All(item => string.IsNullOrWhiteSpace(item?.Content)) == true) == true)
            {
                ClickClose();
            }
            else
            {
                var isValid = true;
                // Groups are checked in order, and each group is tested for blank content, then
                // blank options, then no checked answer. The first failure sets the message,
                // scrolls that group into view and ends the loop, so only one error shows at a
                // time.
                foreach (var group in SettingDeta.ChoiceGroupViewModels)
                {
                    if (isValid)
                    {
                        if (string.IsNullOrWhiteSpace(group.Content))
                        {
                            isValid = false;
                            txtMessage.Text = $"请输入题目{group.Index}的内容";
                        }
                        else if (group.ChoiceItemsViewModels.Any(s => string.IsNullOrWhiteSpace(s.Content)))
                        {
                            isValid = false;
                            txtMessage.Text = $"请输入题目{group.Index}的选项内容";
                        }
                        else if (group.ChoiceItemsViewModels.All(s => !s.IsChecked))
                        {
                            isValid = false;
                            txtMessage.Text = $"请设置题目{group.Index}的答案";
                        }
                        if (!isValid)
                        {
                            lstGroupItems.ScrollIntoView(group);
                            break;
                        }
                    }
                }
                if (isValid)
                {
                    var bsave = false;
                    // Change detection only runs when editing with the same group count and the
                    // same level; any other case falls through to always saving.
                    if (IsEdit && (SettingDeta?.ChoiceGroupViewModels?.Count == Config?.TitleInfo?.LstChildren?.Count) && (SettingDeta?.Level == Config.Level))
                    {
                        for (int i = 0; i < SettingDeta.ChoiceGroupViewModels.Count; i++)
                        {
                            // Per group, the question text, answer index, option count and each
                            // option text are compared; the first mismatch sets bsave. For
                            // example, if group 0 has the same question, its checked option is at
                            // index 2 where IntAnswer is 2, and there are 4 options both times,
                            // but option 1's text differs, then bsave becomes true.
                            if (string.Equals(SettingDeta.ChoiceGroupViewModels[i].Content, Config.TitleInfo.LstChildren[i].StrQuestion))
                            {
                                // First(s => s.IsChecked) cannot fail here because validation
                                // already required a checked option in every group; if several are
                                // checked, the first one's index is taken.
                                if(Config.TitleInfo.LstChildren[i].IntAnswer == (SettingDeta.ChoiceGroupViewModels[i].ChoiceItemsViewModels?.IndexOf(SettingDeta.ChoiceGroupViewModels[i].ChoiceItemsViewModels?.First(s => s.IsChecked)) ?? 0))
                                {
                                    if (SettingDeta.ChoiceGroupViewModels[i].ChoiceItemsViewModels.Count == Config.TitleInfo.LstChildren[i].LstOptions.Count)
                                    {
                                        for (int j = 0; j < SettingDeta.ChoiceGroupViewModels[i].ChoiceItemsViewModels.Count && !bsave; j++)
                                        {
                                            if (!string.Equals(SettingDeta.ChoiceGroupViewModels[i].ChoiceItemsViewModels[j].Content, Config.TitleInfo.LstChildren[i].LstOptions[j]))
                                            {
                                                bsave = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        bsave = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    bsave = true;
                                    break;
                                }
                            }
                            else
                            {
                                bsave = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        bsave = true;
                    }
                    if (bsave)
                    {
                        // Level falls back to Primary only if the view model is null.
                        Config.Level = SettingDeta?.Level ?? SWGameLevel.Primary;
                        // The stored question list is cleared and rebuilt in full from the view
                        // models rather than merged, so removed or reordered groups are reflected
                        // exactly.
                        Config?.TitleInfo?.LstChildren?.Clear();
                        Config?.TitleInfo?.LstChildren?.AddRange(SettingDeta?.ChoiceGroupViewModels?.Select(group => new SWChoiceTitleChildren
                        {
                            StrQuestion = group?.Content,
                            LstOptions = new List<string>(group?.ChoiceItemsViewModels?.Select(s => s?.Content)),
                            IntAnswer = group?.ChoiceItemsViewModels?.IndexOf(group?.ChoiceItemsViewModels?.First(s => s.IsChecked)) ?? 0
                        }));
                        ClickOk();
                    }
                    else
                    {
                        // Nothing changed, so the window takes the close path instead of OK.
                        ClickClose();
                    }
                }
                else
                {
                    // Check mode is set only after a validation failure; ClrscrMessage turns it
                    // off again when the user touches a field.
                    SettingDeta.IsCheckMode = true;
                }
            }
        }


        /// <summary>
        /// 点击返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Return_Close(object sender, RoutedEventArgs e)
        {
            ReturnClose();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Keyboard focus is moved to the OK button before dragging. DragMove must run while
            // the left mouse button is down.
            btnOK.Focus();
            DragMove();
        }

        private void WinGameEidtBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is filled from Config on Loaded, after InitializeComponent, so the
            // named controls exist by then.
            SettingDeta.InitData(Config, IsEdit);
            if (txtTime != null)
            {
                txtTime.Text = $"{CommonHelper.Instance.GetGameTime(Config.Type, SettingDeta.Level)}";
            }
            if (IsEdit == true)
            {
                // In edit mode the back button is hidden, leaving only close and OK.
                btnBack.Visibility = Visibility.Collapsed;
            }
        }

        private void ClrscrMessage(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(txtMessage.Text))
            {
                txtMessage.Text = string.Empty;
            }
            SettingDeta.IsCheckMode = false;
            // The selected group comes from the sender's DataContext: either the group itself, or
            // the owner group of a clicked option.
            if (sender is FrameworkElement && (sender as FrameworkElement).DataContext is ChoiceGroupViewModel)
            {
                SettingDeta.SelectItemViewModel = (sender as FrameworkElement).DataContext as ChoiceGroupViewModel;
            }
            if (sender is FrameworkElement && (sender as FrameworkElement).DataContext is ChoiceItemsViewModel)
            {
                SettingDeta.SelectItemViewModel = ((sender as FrameworkElement).DataContext as ChoiceItemsViewModel).Owner;
            }
        }

        private void ListBox_Answers_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // The wheel event is marked handled and raised again on the parent element, so the
                // inner answers list does not swallow scrolling and the outer list scrolls
                // instead.
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                eventArg.Source = sender;
                var parent = ((Control)sender).Parent as UIElement;
                parent.RaiseEvent(eventArg);
            }
        }

        private void CmbLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before txtTime is
            // assigned, hence the null check.
            if (txtTime != null)
            {
                txtTime.Text = $"{CommonHelper.Instance.GetGameTime(Config.Type, SettingDeta.Level)}";
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter moves focus to the next control in tab order instead of inserting a
            // line break.
            if (e.Key == Key.Return)
            {
                (sender as TextBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
    }
}
