/*
 * Shows the answer of a pair game as a draggable designer item bound to an SWPairAnswer, with a
 * background image and an editable text block. Edited text replaces StrAnswer on the
 * SWPairQuestion whose ID equals the entity's QuestionId, and the change is also pushed to the
 * history. Teacher mode allows resizing and double-click editing, while the other modes allow
 * neither. SetOpacity and Reset change the entity's opacity and position, and Reset returns to the
 * coordinates that ConvertRatio last stored.
 */
#pragma warning disable 1591

namespace BribeRex.Designer.DesignerItems.Game
{
    using Common;
    using TalmeRen.Enumerates;
    using TalmeRen.ExMessageBox;
    using HistoryCenter.OperaterParameter;
    using HistoryCenter.OperaterParameter.Game;
    using System;
    using System.Windows.Controls;
    using TalmeRen.Entity.Elements.Game;
    using System.Linq;
    using TalmeRen.Entity.Game.Pair;
    using TalmeRen.Entity.Game;
    using System.Windows;
    using TalmeRen.Entity.Elements;
    using TalmeRen.Game.Controls;
    using System.Windows.Input;

    /// <summary>
    /// PairAnswerItem.xaml 的交互逻辑
    /// 配对题答案项
    /// </summary>
    public partial class PairAnswerItem : GameDragItem
    {
        /// <summary>
        /// Keeps the entity under its answer type, so QuestionId, the saved coordinates and the
        /// opacity can be used without casting SwElement.
        /// </summary>
        private SWPairAnswer _swEntity;
        
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="entity"></param>
        public PairAnswerItem(SWPairAnswer entity)
            : base()
        {
            InitializeComponent();

            //禁止旋转
            AllowRotate = false;

            //非教师端，禁止缩放
            if (StartupManager.Instance.Mode == AppStartupMode.teacher)
            {
                AllowResize = true;
            }
            else
            {
                AllowResize = false;
            }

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
                SWPairQuestion questionBol = ServiceRegistry.DesignerPage.SwPage.LstSwElement.
                    FirstOrDefault(p => p.ID == _swEntity.QuestionId) as SWPairQuestion;

                // If the question is missing or is not a pair question, no answer changes, but the
                // history entry is still added.
                if (questionBol != null)
                {
                    // The whole answer string is overwritten, so the question ends up holding the
                    // text of the most recent edit.
                    questionBol.StrAnswer = ee.StrNewContent;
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
                // A failing background load is reported in an error box rather than thrown.
                SetSource(_swEntity.StrBackgroundKey);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Outside teacher mode nothing happens: the base handler, edit mode and text editing
            // are all skipped.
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
            // Restores the position that ConvertRatio last saved and sets opacity back to 1, which
            // undoes any SetOpacity call.
            _swEntity.DblX = _swEntity.DblOldX;
            _swEntity.DblY = _swEntity.DblOldY;
            _swEntity.DblOpacity = 1;
        }

        /// <summary>
        /// 设置透明度
        /// </summary>
        /// <param name="opacity"></param>
        public void SetOpacity(double opacity)
        {
            // The value is stored as given, with no range check.
            _swEntity.DblOpacity = opacity;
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
                    // For example, X = 80 becomes 60 and Y = 0 becomes (0 + 180) * 0.75 = 135, and
                    // these become the saved Old values.
                    _swEntity.DblY = (_swEntity.DblY + 180) * 0.75;
                    _swEntity.DblX = _swEntity.DblX * 0.75;
                    _swEntity.DblOldY = _swEntity.DblY;
                    _swEntity.DblOldX = _swEntity.DblX;
                    break;
                case PageConvertRatioType._43ToA4:
                case PageConvertRatioType._169ToA4:
                    _swEntity.DblX = _swEntity.DblX * 4 / 3;
                    // This inverts the case above: Y = 135 gives (135 - 135) * 4 / 3 = 0 and X =
                    // 60 gives 80.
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
