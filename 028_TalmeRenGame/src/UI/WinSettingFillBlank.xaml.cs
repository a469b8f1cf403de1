/*
 * Runs the create and edit window for a fill-in-the-blank game: a SettingViewModel serves as
 * DataContext, fillInBlanksEditor holds the question text with its blanks, and the view model
 * lists the distractor items. On load, the view model receives Config and ConfigKeys, and when
 * editing, the editor document is rebuilt from Config.StrContent and ConfigKeys.DicData. On
 * confirm, the editor's XML is turned into blank items and message text and validated, then
 * compared with Config. Config and ConfigKeys are written before ClickOk only when something
 * changed; an unchanged edit leaves through ClickClose. Errors are shown through txtMessage and
 * the editor's HasError flag, and both are reset when a control gets focus.
 */
namespace TalmeRen.Game.UI
{
    using TalmeRen.Entity.Game.FillBlank;
    using TalmeRen.Game.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Xml.Linq;

    /// <summary>
    /// WinSettingFillBlank.xaml 的交互逻辑
    /// </summary>
    public partial class WinSettingFillBlank : WinGameEidtBase
    {
        public bool IsEdit { get; set; }
        public SWFillBlankConfig Config { get; set; }

        public SWFillBlankEdit ConfigKeys { get; set; }

        public SettingViewModel SettingDeta { get; set; }

        /// <summary>
        /// 根据游戏基本配置类初始化 补白界面
        /// </summary>
        /// <param name="config"></param>
        /// <param name="isEdit"></param>
        public WinSettingFillBlank(Entity.Game.SWGameConfig config, bool isEdit, TalmeRen.Entity.Game.SWGameEdit paramGameEdit)
            : base(config, isEdit)
        {
            this.Config = config as SWFillBlankConfig;
            this.ConfigKeys = paramGameEdit as SWFillBlankEdit;
            this.IsEdit = isEdit;
            this.DataContext = this.SettingDeta = new SettingViewModel();

            this.InitializeComponent();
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
            // Full validation runs when editing, when the editor has text, or when any distractor
            // row is not an edit item. A new game with an empty editor and only edit rows goes
            // straight to ClickOk.
            try
            {
                //游戏生成、编辑界面自动校验后保存游戏并关闭游戏生成、编辑界面
                //校验补白答案
                if (this.IsEdit || !string.IsNullOrWhiteSpace(this.fillInBlanksEditor.ContentText) || SettingDeta.DisturbItemsViewModels.Any(s => !s.IsEditItem))
                {
                    // Distractors are the rows whose IsEditItem is false; DicDisturb is rebuilt
                    // from them, keyed by each row's ID.
                    var disturbs = SettingDeta.DisturbItemsViewModels.Where(s => !s.IsEditItem).ToArray();
                    if (ConfigKeys == null) this.ConfigKeys = new SWFillBlankEdit();
                    this.ConfigKeys.DicDisturb = new Dictionary<Guid, string>();
                    //乱项
                    foreach (var item in disturbs)
                    {
                        this.ConfigKeys.DicDisturb.Add(item.ID, item.Content);
                    }
                    //填空项
                    string xmlMessage;
                    List<SWFillBlankItem> fillBlankItemsResult;
                    if (string.IsNullOrWhiteSpace(fillInBlanksEditor.ContentText))
                    {
                        fillBlankItemsResult = new List<SWFillBlankItem>();
                        xmlMessage = string.Empty;
                    }
                    else
                    {
                        // FillBlankXmlToString returns the blank dictionary stored in
                        // ConfigKeys.DicData and, through xmlMessage, the text that is later
                        // compared with and stored as Config.StrContent.
                        this.ConfigKeys.DicData = SettingDeta.FillBlankXmlToString(XElement.Parse(fillInBlanksEditor.ContentText), out xmlMessage);
                        // Each dictionary value becomes an SWFillBlankItem built from that value's
                        // Key and Value.
                        fillBlankItemsResult = new List<SWFillBlankItem>(ConfigKeys.DicData.Values.Select(s => new SWFillBlankItem() { StrKey = s.Key, StrValue = s.Value }));
                    }
                    // The checks run in this order: non-blank message text, then at least one
                    // blank, then a non-blank answer for every blank. Each failure writes its own
                    // message to txtMessage.
                    if (!string.IsNullOrWhiteSpace(xmlMessage))
                    {
                        if (fillBlankItemsResult.Any())
                        {
                            if (fillBlankItemsResult.All(s => !string.IsNullOrWhiteSpace(s.StrValue)))
                            {
                                bool saveNeedExpend = false;
                                //需要验证答案
                                if (this.IsEdit
                                    && string.Equals(xmlMessage, this.Config.StrContent)
                                    && fillBlankItemsResult.Count == this.Config.LstAnswer.Count
                                    && this.Config.LstDisturb.Count == disturbs.Length)
                                {
                                    // Reached only when editing with the same message and the same
                                    // counts. Answers, by key and value, and distractors are then
                                    // compared by index. For example, saved distractors ["x", "y"]
                                    // against current ["y", "x"] differ at index 0, so the data is
                                    // saved again.
                                    for (int i = 0; i < fillBlankItemsResult.Count && !saveNeedExpend; i++)
                                    {
                                        if (!string.Equals(fillBlankItemsResult[i].StrKey, this.Config.LstAnswer[i].StrKey) || !string.Equals(fillBlankItemsResult[i].StrValue, this.Config.LstAnswer[i].StrValue))
                                        {
                                            saveNeedExpend = true;
                                        }
                                    }
                                    for (int i = 0; i < disturbs.Length && !saveNeedExpend; i++)
                                    {
                                        if (!string.Equals(this.Config.LstDisturb[i], disturbs[i].Content))
                                        {
                                            saveNeedExpend = true;
                                        }
                                    }
                                }
                                else
                                {
                                    saveNeedExpend = true;
                                }

                                if (saveNeedExpend)
                                {
                                    // The lists are cleared and refilled so that Config mirrors
                                    // the editor exactly, in the current order.
                                    this.Config.LstAnswer.Clear();
                                    this.Config.LstAnswer.AddRange(fillBlankItemsResult);
                                    this.Config.StrContent = xmlMessage;
                                    this.Config.LstDisturb.Clear();
                                    this.Config.LstDisturb.AddRange(disturbs.Select(s => s.Content));
                                    //可做保存操作
                                    this.ClickOk();
                                }
                                else
                                {
                                    //编辑没有修改任何数据，不需要扣费
                                    this.ClickClose();
                                }
                            }
                            else
                            { //存在填空项的答案为空
                                this.txtMessage.Text = "请输入填空的正确答案";
                            }
                        }
                        else
                        {
                            //补白输入区没有填空项--操作
                            this.fillInBlanksEditor.HasError = true;
                            this.txtMessage.Text = "请添加填空";
                        }
                    }
                    else
                    {
                        //题目设置界面xml没有内容--操作
                        this.fillInBlanksEditor.HasError = true;
                        this.txtMessage.Text = "请输入题目内容";
                    }
                }
                else
                {
                    // Config and ConfigKeys are left unchanged on this path.
                    this.ClickOk();
                }
            }
            catch (Exception)
            {
                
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
        /// 让窗口停靠鼠标按下的地方
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //记录鼠标位置，完成窗口拖拽
            this.btnOK.Focus();
            this.DragMove();
        }

        private void WinGameEidtBase_Loaded(object sender, RoutedEventArgs e)
        {
            // InitData runs before the document is set. In edit mode the code reads
            // ConfigKeys.DicData, so it expects ConfigKeys to be present whenever IsEdit is true.
            SettingDeta.InitData(Config, ConfigKeys, IsEdit);
            if (IsEdit)
            {
                this.fillInBlanksEditor.SetDocumentByContentText(SettingDeta.FillBlankStringToXml(Config.StrContent, ConfigKeys.DicData));
            }

            if (IsEdit)
            {
                this.btnBack.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 补白-获取焦点时清空提示信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClrscrMessage(object sender, RoutedEventArgs e)
        {
            // Clears the editor's error flag as well as the message, undoing both error paths set
            // in Click_Ok.
            this.fillInBlanksEditor.HasError = false;
            if (!string.IsNullOrWhiteSpace(this.txtMessage.Text))
            {
                this.txtMessage.Text = string.Empty;
            }
        }
    }
}
