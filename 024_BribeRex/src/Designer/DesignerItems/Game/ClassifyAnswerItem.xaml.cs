/*
 * Shows one answer of a classify game as a draggable designer item bound to an SWClassifyAnswer,
 * with a background image and an editable text block. Edited text flows through
 * GameContentChanged_Handle into the owning question's DicAnswer and into the history.
 * ConvertRatio, SetMove and Reset move the entity's current and saved coordinates. The startup
 * mode decides behaviour: teacher mode allows resizing and double-click editing, while student
 * mode swaps between static and normal images when the item is frozen or unfrozen.
 */
#pragma warning disable 1591

namespace BribeRex.Designer.DesignerItems.Game
{
    using Common;
    using TalmeRen.Enumerates;
    using TalmeRen.ExMessageBox;
    using HistoryCenter.OperaterParameter;
    using HistoryCenter.OperaterParameter.Game;
    using TalmeRen.Entity.Elements.Game;
    using TalmeRen.Entity.Game;
    using TalmeRen.Game.Controls;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// ClassifyAnswerItem.xaml 的交互逻辑
    /// 分类题答案项
    /// </summary>
    public partial class ClassifyAnswerItem : GameDragItem
    {
        /// <summary>
        /// Keeps the constructor's entity under its answer type, so QuestionId, the image keys and
        /// the saved coordinates can be read without casting SwElement.
        /// </summary>
        private SWClassifyAnswer _swEntity;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="entity"></param>
        public ClassifyAnswerItem(SWClassifyAnswer entity)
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

            // Events whose original source is not content-change data are ignored, so neither the
            // question nor the history is touched.
            if (ee != null)
            {
                //对应游戏数据替换
                SWClassifyQuestion questionBol = ServiceRegistry.DesignerPage.SwPage.LstSwElement.
                    FirstOrDefault(p => p.ID == _swEntity.QuestionId) as SWClassifyQuestion;

                // Only an entry already keyed by this item's ID is replaced, and no key is ever
                // added; if the question is missing or lacks the key, DicAnswer stays as it was
                // but the history entry below is still added.
                if (questionBol != null && questionBol.DicAnswer.Keys.Contains(SwElement.ID))
                {
                    questionBol.DicAnswer[SwElement.ID] = ee.StrNewContent;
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

        /// <summary>
        /// 设置静态显示
        /// </summary>
        public void SetStatic()
        {
            img.SetStaticImage(_swEntity.StrBackgroundKey);
        }

        /// <summary>
        /// 设置动作显示
        /// </summary>
        public void SetAction()
        {
            img.SetDynamicPNG(_swEntity.StrActionGif, 0, 0, false);
        }

        /// <summary>
        /// 设置普通显示
        /// </summary>
        public void SetNormal()
        {
            img.SetDynamicPNG(_swEntity.StrNormalGif, 0, 0, false);
        }

        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();

            //设置背景
            try
            {
                // A failing background load is reported in an error box instead of being thrown,
                // so the call still returns normally after base.SetDynamicAssignment has run.
                SetSource(_swEntity.StrBackgroundKey);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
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
                    // Y is shifted by 180 and then both axes are scaled by 0.75, so Y = 100
                    // becomes (100 + 180) * 0.75 = 210 and X = 400 becomes 300; the Old values are
                    // set to this result so that Reset returns here.
                    SwElement.DblY = (SwElement.DblY + 180) * 0.75;
                    SwElement.DblX = SwElement.DblX * 0.75;
                    _swEntity.DblOldY = _swEntity.DblY;
                    _swEntity.DblOldX = SwElement.DblX;
                    break;
                case PageConvertRatioType._43ToA4:
                case PageConvertRatioType._169ToA4:
                    SwElement.DblX = SwElement.DblX * 4 / 3;
                    // This undoes the case above, because 0.75Y + 135 is reversed by subtracting
                    // 135 and then scaling by 4/3: Y = 210 gives 100 and X = 300 gives 400.
                    SwElement.DblY = (SwElement.DblY - 135) * 4 / 3;
                    _swEntity.DblOldY = _swEntity.DblY;
                    _swEntity.DblOldX = SwElement.DblX;
                    break;
                default:
                    break;
            }
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Outside teacher mode the base handler is not called, and neither edit mode nor text
            // editing is switched on.
            if (StartupManager.Instance.Mode == AppStartupMode.teacher)
            {
                base.OnPreviewMouseDoubleClick(e);

                SetEditMode(true);
                txtContent.SetIsEnableEdit(true, true);
            }
        }

        /// <summary>
        /// 冻结
        /// </summary>
        public override void Frozen()
        {
            base.Frozen();

            //学生端，显示静态画面
            if (StartupManager.Instance.Mode == AppStartupMode.student)
            {
                // In student mode a frozen item shows its static background key; in other modes
                // only the base freeze runs.
                SetStatic();
            }
        }

        /// <summary>
        /// 解除冻结
        /// </summary>
        public override void Unfrozen()
        {
            base.Unfrozen();

            //学生端，显示普通画面
            if (StartupManager.Instance.Mode == AppStartupMode.student)
            {
                SetNormal();
            }
        }

        /// <summary>
        /// 设定位置信息
        /// </summary>
        /// <param name="point"></param>
        public void SetMove(Point point)
        {
            SwElement.DblX = point.X;
            SwElement.DblY = point.Y;
        }

        /// <summary>
        /// 重置，用于回归初始状态
        /// </summary>
        public void Reset()
        {
            // Goes back to the position that ConvertRatio last stored, with full opacity and
            // visibility, which undoes any SetMove calls.
            _swEntity.DblX = _swEntity.DblOldX;
            _swEntity.DblY = _swEntity.DblOldY;
            _swEntity.DblOpacity = 1;
            this.Visibility = Visibility.Visible;
        }
        #endregion
    }

}
#pragma warning restore 1591
