/*
 * Shows one fill-in-the-blank answer as a draggable designer item bound to an SWFillBlankAnswer,
 * with a background image and an editable text block. Edited text is copied into the
 * SWFillBlankItem of the page's fill-blank game data that has the same StrKey, and it is recorded
 * in the history. Resizing and rotation are off in every mode, and only teacher mode lets a
 * double-click start editing. ConvertRatio rescales the entity's position and stores it as the
 * saved position that Reset returns to.
 */
#pragma warning disable 1591

namespace BribeRex.Designer.DesignerItems.Game
{
    using Common;
    using TalmeRen.Enumerates;
    using TalmeRen.ExMessageBox;
    using HistoryCenter.OperaterParameter;
    using HistoryCenter.OperaterParameter.Game;
    using TalmeRen.Entity.Elements;
    using TalmeRen.Entity.Elements.Game;
    using TalmeRen.Entity.Game;
    using TalmeRen.Entity.Game.FillBlank;
    using TalmeRen.Game.Controls;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// FillBlankAnswerItem.xaml 的交互逻辑
    /// 填空题图片项
    /// </summary>
    public partial class FillBlankAnswerItem : GameDragItem
    {
        private SWFillBlankAnswer _swEntity;

        public FillBlankAnswerItem(SWFillBlankAnswer entity)
            : base()
        {
            InitializeComponent();

            //禁止缩放
            //禁止旋转
            AllowResize = false;
            // Resizing is disabled regardless of the startup mode.
            AllowRotate = false;

            SwElement = entity;
            _swEntity = entity;

            SetBinding();
            RegistryTextChangedEvent(txtContent);
        }

        #region 方法
        /// <summary>
        /// 文字内容修改事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void GameContentChanged_Handle(object sender, EventArgs e)
        {
            GameContentChangedEventArgs ee = (e as RoutedEventArgs).OriginalSource as GameContentChangedEventArgs;

            if (ee != null)
            {
                //对应游戏数据替换
                SWFillBlankGameData answerDataBol = ServiceRegistry.DesignerPage.SwPage.GameData as SWFillBlankGameData;

                // If the page's game data is not fill-blank data, no answer is updated, but the
                // history entry is still added.
                if (answerDataBol != null)
                {
                    // Matches on StrKey and updates only the first matching entry; when nothing
                    // matches, no entry is created.
                    SWFillBlankItem itemBol = answerDataBol.LstAnswer.FirstOrDefault(p => p.StrKey == _swEntity.StrKey);

                    if (itemBol != null)
                    {
                        itemBol.StrValue = ee.StrNewContent;
                    }
                }

                //历史记录
                ServiceRegistry.HistoryHelper.AddHistory(new ChangeGameDIContentOperaterParam() { ID = _swEntity.ID, OldAttribute = ee.StrOldContent, NewAttribute = ee.StrNewContent });
            }
        }

        public override void SetBinding()
        {
            base.SetBinding();
        }

        public override void SetSource(string path)
        {
            img.SetStaticImage(path);
        }

        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();

            //设置背景
            try
            {
                // A failing background load is shown in an error box rather than thrown out of
                // this method.
                SetSource(_swEntity.StrBackgroundKey);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Only teacher mode runs the base handler and turns on edit mode and text editing.
            if (StartupManager.Instance.Mode == AppStartupMode.teacher)
            {
                base.OnPreviewMouseDoubleClick(e);

                SetEditMode(true);
                txtContent.SetIsEnableEdit(true, true);
            }
        }

        /// <summary>
        /// 执行缩放动作后，字块位置还原
        /// </summary>
        public void Reset()
        {
            // Only position and opacity are restored; Visibility is left unchanged.
            _swEntity.DblX = _swEntity.DblOldX;
            _swEntity.DblY = _swEntity.DblOldY;
            _swEntity.DblOpacity = 1;
        }

        /// <summary>
        /// 根据页面的配置更改页面元素的值
        /// </summary>
        /// <param name="type"></param>
        public override void ConvertRatio(PageConvertRatioType type)
        {
            switch (type)
            {
                case PageConvertRatioType.A4To43:
                case PageConvertRatioType.A4To169:
                    // For example, Y = 20 becomes (20 + 180) * 0.75 = 150 and X = 200 becomes 150;
                    // the Old values then match, so Reset keeps the converted position.
                    _swEntity.DblY = (_swEntity.DblY + 180) * 0.75;
                    _swEntity.DblX = _swEntity.DblX * 0.75;
                    _swEntity.DblOldY = _swEntity.DblY;
                    _swEntity.DblOldX = _swEntity.DblX;
                    break;
                case PageConvertRatioType._43ToA4:
                case PageConvertRatioType._169ToA4:
                    _swEntity.DblX = _swEntity.DblX * 4 / 3;
                    // This reverses the case above: Y = 150 gives (150 - 135) * 4 / 3 = 20 and X =
                    // 150 gives 200.
                    _swEntity.DblY = (_swEntity.DblY - 135) * 4 / 3;
                    _swEntity.DblOldY = _swEntity.DblY;
                    _swEntity.DblOldX = _swEntity.DblX;
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
#pragma warning restore 1591
