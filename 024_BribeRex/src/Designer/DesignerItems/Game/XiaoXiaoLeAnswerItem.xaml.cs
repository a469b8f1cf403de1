/*
 * Shows one XiaoXiaoLe answer as a clickable designer item bound to an SWXiaoXiaoLeAnswer,
 * displaying only its background image. Unlike the drag items, it registers no text editing and
 * adds no history, and page ratio conversion leaves its position unchanged.
 */
#pragma warning disable 1591

namespace BribeRex.Designer.DesignerItems.Game
{
    using TalmeRen.Enumerates;
    using TalmeRen.ExMessageBox;
    using HistoryCenter.OperaterParameter.Game;
    using TalmeRen.Entity.Elements;
    using TalmeRen.Entity.Elements.Game;
    using TalmeRen.Game.Controls;
    using System;
    using System.Windows.Input;

    /// <summary>
    /// XiaoXiaoLeAnswerItem.xaml 的交互逻辑
    /// 消消乐答案项
    /// </summary>
    public partial class XiaoXiaoLeAnswerItem : GameClickItem
    {
        /// <summary>
        /// Keeps the entity under its answer type so that StrBackgroundKey can be read directly.
        /// </summary>
        private SWXiaoXiaoLeAnswer _swEntity;

        public XiaoXiaoLeAnswerItem(SWXiaoXiaoLeAnswer entity)
            : base()
        {
            InitializeComponent();

            SwElement = entity;
            _swEntity = entity;

            SetBinding();
        }

        #region 方法
        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();

            //设置背景
            try
            {
                // A failing background load is shown in an error box instead of being thrown,
                // after the base assignment has already run.
                SetSource(_swEntity.StrBackgroundKey);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        public override void SetSource(string path)
        {
            img.SetStaticImage(path);
        }

        public override void SetBinding()
        {
            base.SetBinding();
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            // In every startup mode the double-click goes straight to the base handler, with no
            // edit mode and no text editing.
            base.OnPreviewMouseDoubleClick(e);
        }

        /// <summary>
        /// 根据页面的配置更改页面元素的值
        /// </summary>
        /// <param name="type"></param>
        public override void ConvertRatio(PageConvertRatioType type)
        {
            // Every conversion type falls into an empty case, so the coordinates and any saved
            // positions stay as they were.
            switch (type)
            {
                case PageConvertRatioType.A4To43:
                    break;
                case PageConvertRatioType.A4To169:
                    break;
                case PageConvertRatioType._43ToA4:
                    break;
                case PageConvertRatioType._169ToA4:
                    break;
                default:
                    break;
            }
        }
        #endregion
    }

}
#pragma warning restore 1591
