/*
 * Runs the create and edit window for a classify game: a ClassifyPageViewModel serves as
 * DataContext and is filled from Config and ConfigKeys once the window loads. Each category row's
 * option editor is seeded from that row's Answers when the editor loads. On confirm, the editors'
 * option dictionaries are copied back into Answers, the rows are validated, and the result is
 * compared with the titles saved in Config. Config.LstTitles and ConfigKeys.LstData are rewritten
 * before ClickOk only when creating or when a title or answer differs; an unchanged edit just
 * closes. Validation messages go to txtMessage and are cleared when a control gets focus.
 */
namespace TalmeRen.Game.UI
{
    using Brasator.Controls.OptionEditor;
    using TalmeRen.Entity.Game.Classify;
    using TalmeRen.Game.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// WinSettingClassify.xaml 的交互逻辑
    /// </summary>
    public partial class WinSettingClassify : WinGameEidtBase
    {
        /// <summary>
        /// Holds null when the config passed to the constructor is not an SWClassifyConfig, because
        /// it is filled with an as-cast.
        /// </summary>
        public SWClassifyConfig Config;
        public bool IsEdit { get; set; }
        public SWClassifyEdit ConfigKeys { get; set; }

        private ClassifyPageViewModel _settingViewModel = null;

        private ClassifyPageViewModel SettingViewModel
        {
            get { return this._settingViewModel; }
            set { this._settingViewModel = value; }
        }

        /// <summary>
        /// 根据游戏基本配置类初始化 归类整理 生成、编辑界面
        /// </summary>
        /// <param name="config"></param>
        /// <param name="isEdit"></param>
        public WinSettingClassify(Entity.Game.SWGameConfig config, bool isEdit, TalmeRen.Entity.Game.SWGameEdit paramGameEdit)
            : base(config, isEdit)
        {
            this.Config = config as TalmeRen.Entity.Game.Classify.SWClassifyConfig;
            this.ConfigKeys = paramGameEdit as SWClassifyEdit;
            this.IsEdit = isEdit;
            // The view model is made the DataContext before InitializeComponent, so bindings
            // created from the XAML resolve against it from the start; Owner gives it a reference
            // back to this window.
            this.DataContext = this.SettingViewModel = new ClassifyPageViewModel() { Owner = this };
            this.InitializeComponent();
        }

        private void WinGameEidtBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.IsEdit)
            {
                this.btnBack.Visibility = Visibility.Collapsed;
            }
            // Runs on Loaded rather than in the constructor, so named controls such as btnBack
            // already exist. ConfigKeys is null when the edit keys passed in were not a
            // SWClassifyEdit.
            this.SettingViewModel.InitData(this.Config, this.ConfigKeys, this.IsEdit);
        }
        /// <summary>
        /// 让窗口停靠鼠标按下的地方
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //记录鼠标位置，完成窗口拖拽
            this.btnOK.Focus();
            // Focusing btnOK first moves keyboard focus off any field being edited before the
            // window is dragged.
            this.DragMove();
        }
        /// <summary>
        /// 关闭按钮 关闭游戏生成、编辑界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Click_Close(object sender, RoutedEventArgs e)
        {
                this.ClickClose();
            }
        /// <summary>
        /// 确定按钮 游戏生成、编辑界面自动校验后保存游戏并关闭游戏生成、编辑界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Click_Ok(object sender, RoutedEventArgs e)
        {
            // Rebuilds each row's Answers from its option editor's DicOptionList, so the checks
            // below see what is currently typed; the ?? fallback turns a null view model or list
            // into an empty loop.
            foreach (var linModel in this.SettingViewModel?.ClassifyItemsViewModel ?? new ObservableCollection<ClassifyItemViewModel>())
            {
                // Cleared first so options removed in the editor do not stay in Answers.
                linModel.Answers.Clear();

                var itemCheck = linModel.UcOptionEditorSelf?.DicOptionList;
                foreach (Guid key in itemCheck.Keys)
                {
                    linModel.Answers.Add(key, itemCheck[key]);
                }
            }
            //游戏生成、编辑界面自动校验后保存游戏并关闭游戏生成、编辑界面
            //校验答案
            if (!this.IsEdit)
            {
                //类别至少有两项。
                if (!(this.SettingViewModel?.ClassifyItemsViewModel?.Count > 2)
                    && !(this.SettingViewModel?.ClassifyItemsViewModel?.Any(s => !string.IsNullOrWhiteSpace(s.Content) || s.Answers.Any()) ?? false))
                {
                    // When creating, a form with no more than two rows that all have blank content
                    // and no answers is passed to ClickOk without the checks below. For example,
                    // two untouched rows give Count 2, which is not greater than 2, and Any is
                    // false.
                    this.ClickOk();
                    return;
                }
            }
            //校验答案
            bool isEditOnlyInfo = true;
            // Every row is switched into checked mode, but only the first failing row sets
            // txtMessage and is scrolled into view; once isEditOnlyInfo is false, later rows skip
            // the checks.
            foreach (ClassifyItemViewModel sw in this.SettingViewModel.ClassifyItemsViewModel)
            {
                sw.IsCheckedMode = true;
                if (isEditOnlyInfo)
                {
                    // The checks run in this order: the category name, then at least one sub-item,
                    // then the editor's own result, whose text comes from the view model's
                    // MessageText.
                    if (string.IsNullOrWhiteSpace(sw.Content))
                    {
                        this.txtMessage.Text = string.Format("请输入类别{0}的名称", sw.Index);
                        isEditOnlyInfo = false;
                    }
                    else if (!sw.Answers.Any())
                    {
                        this.txtMessage.Text = string.Format("请输入类别{0}的子类别", sw.Index);
                        isEditOnlyInfo = false;
                    }
                    else if (sw.UcOptionEditorSelf.EditResult != OptionEditCheckResult.None)
                    {
                        this.txtMessage.Text = this.SettingViewModel?.MessageText;
                        isEditOnlyInfo = false;
                    }

                    if (!isEditOnlyInfo)
                    {
                        this.listClassifyItems.ScrollIntoView(sw);
                    }
                }
            }
            //编辑 or 校验 失败
            if (!isEditOnlyInfo)
            {
                return;
            }

            //判断本次编辑是否需要重新扣费
            //不需要扣费的场景为： 仅修改游戏名称与标签 且没有修改游戏生成编辑界面上的所有文本信息
            //需要扣费重新提交校验的情况是： 标题发生变更 或者 子项发生变更
            bool _hasChanged = false;
            // Saved titles with non-blank content, in stored order; rows are compared with them by
            // index.
            var dicValidate = this.Config.LstTitles.Where(s => !string.IsNullOrWhiteSpace(s.StrTitleContent)).ToArray();

            if (this.IsEdit)
            {
                // A different count means changed. Otherwise each row's content and answer values
                // are compared in order with the saved title. For example, saved "Fruit" with [A,
                // B] against a row "Fruit" with values [A, C] differs at child 1, so _hasChanged
                // is set. The values follow the enumeration order of Answers.
                if (this.SettingViewModel?.ClassifyItemsViewModel?.Count == dicValidate.Length)
                {
                    for (int i = 0; i < dicValidate.Length; i++)
                    {
                        string[] valuesArray = this.SettingViewModel.ClassifyItemsViewModel[i].Answers.Values.ToArray();
                        //比较标题是否相同
                        if (Object.Equals(this.SettingViewModel.ClassifyItemsViewModel[i].Content, dicValidate[i].StrTitleContent)
                            && valuesArray.Length == dicValidate[i].LstAnswers.Count)
                        {
                            //标题相同的情况下判断标题下面的项目是否都相等，如果不相等则说明答案不一致，需要验证
                            for (int child = 0; child < valuesArray.Length && !_hasChanged; child++)
                            {
                                if (!string.Equals(valuesArray[child], dicValidate[i].LstAnswers[child]))
                                {
                                    _hasChanged = true;
                                }
                            }
                        }
                        else
                        {
                            _hasChanged = true;
                        }
                        if (_hasChanged)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    _hasChanged = true;
                }
            }
            else
            {
                // Creating a game always counts as changed.
                _hasChanged = true;
            }
            if (_hasChanged)
            {
                // LstData is replaced, not appended to, so it holds only the rows saved below.
                if (this.ConfigKeys == null) this.ConfigKeys = new SWClassifyEdit();
                this.ConfigKeys.LstData = new List<SWClassifyEditTitle>();
                // All saved titles are blanked first, so title slots beyond the current row count
                // end up empty instead of keeping old data.
                foreach (var configItem in this.Config.LstTitles)
                {
                    configItem.StrTitleContent = string.Empty;
                    configItem.LstAnswers.Clear();
                }
                // The loop is bounded by both counts, so rows beyond the number of slots in
                // LstTitles are not saved.
                for (int i = 0; i < this.SettingViewModel.ClassifyItemsViewModel.Count && i < this.Config.LstTitles.Count; i++)
                {
                    this.Config.LstTitles[i].StrTitleContent = this.SettingViewModel.ClassifyItemsViewModel[i].Content;
                    this.Config.LstTitles[i].LstAnswers.AddRange(this.SettingViewModel.ClassifyItemsViewModel[i].Answers.Values);
                    // The row's Answers object is assigned to DicAnswers directly, and ID links
                    // the saved entry back to its row.
                    this.ConfigKeys.LstData.Add(new SWClassifyEditTitle { Id = this.SettingViewModel.ClassifyItemsViewModel[i].ID, DicAnswers = this.SettingViewModel.ClassifyItemsViewModel[i].Answers, StrContent = this.SettingViewModel.ClassifyItemsViewModel[i].Content });
                }
                this.ClickOk();
            }
            else
            {
                //编辑没有修改任何数据，不需要扣费
                this.Close();
            }
        }
        /// <summary>
        /// 返回按钮 返回游戏库界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Return_Close(object sender, RoutedEventArgs e)
        {
            this.ReturnClose();
        }
        /// <summary>
        /// 获取焦点时清空提示信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClrscrMessage(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(this.txtMessage.Text))
            {
                this.txtMessage.Text = string.Empty;
            }
            // Resets checked mode on every row so the validation highlighting goes away together
            // with the message.
            foreach (var temp in this.SettingViewModel?.ClassifyItemsViewModel)
            {
                temp.IsCheckedMode = false;
            }
        }
        /// <summary>
        /// 加载时生成所有控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcOptionEditor_Loaded(object sender, RoutedEventArgs e)
        {
            // Acts only on option editors bound to a ClassifyItemViewModel. It copies the row's
            // Answers into a new dictionary and hands that copy to GenerateContent, so the editor
            // does not receive the row's own collection.
            if (sender is Brasator.Controls.OptionEditor.UcOptionEditor && (sender as Brasator.Controls.OptionEditor.UcOptionEditor).DataContext is ClassifyItemViewModel)
            {
                Brasator.Controls.OptionEditor.UcOptionEditor optionEditor = sender as Brasator.Controls.OptionEditor.UcOptionEditor;
                var item = (optionEditor.DataContext as ClassifyItemViewModel);

                Dictionary<Guid, string> dicGenerate = new Dictionary<Guid, string>();
                foreach (var key in item.Answers.Keys)
                {
                    dicGenerate.Add(key, item.Answers[key]);
                }
                optionEditor.GenerateContent(dicGenerate);
            }
        }

        private void NewBrushMessageText(object sender, TextChangedEventArgs e)
        {
            // Shows the view model's current MessageText whenever the bound text changes.
            this.txtMessage.Text = this.SettingViewModel?.MessageText;
        }
    }
}
