/*
 * Displays a classification-question game element built around an SWClassifyQuestion entity.
 * Rotation is always off, and resizing is allowed only in Edit mode. Its background image comes
 * from the entity's StrBackgroundKey. ConvertRatio rescales the element's position between
 * 16:9/16:10 and 4:3 pages and saves the result as the entity's old coordinates. Reset later
 * restores the position from those saved coordinates. SetAction and SetNormal play 200 ms scale-up
 * and scale-down animations. In Edit mode, a double-click enables text editing. Text changes go
 * through GameItem's history handler.
 */
using BribeRex.Animation;
using BribeRex.Designer.DesignerItems.Interface;
using BribeRex.HistoryCenter.OperaterParameter.Game;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using Enumerates = TalmeRen.Enumerates;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BribeRex.Designer.DesignerItems.Game
{
    /// <summary>
    /// ClassifyQuestionItem.xaml 的交互逻辑
    /// </summary>
    public partial class ClassifyQuestionItem : GameContainerItem, IGameDragItem
    {
        /// <summary>
        /// This is the same object assigned to SwElement, kept with its concrete type to reach
        /// DblOldX, DblOldY and StrBackgroundKey.
        /// </summary>
        private SWClassifyQuestion _swEntity;

        /// <summary>
        /// 分类题
        /// </summary>
        /// <param name="entity">分类题Model</param>
        public ClassifyQuestionItem(SWClassifyQuestion entity)
        {
            InitializeComponent();
            AllowRotate = false;
            if (StartupManager.Instance.Mode == Enumerates.AppStartupMode.Edit)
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
            // Edits in txtContent are recorded into undo history by GameItem's handler.
            RegistryTextChangedEvent(txtContent);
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
            // A failed image load is shown in an error dialog and does not propagate, so the rest
            // of the assignment still stands.
            try
            {
                SetSource(_swEntity.StrBackgroundKey);
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        public override void ConvertRatio(Enumerates.PageConvertRatioType type)
        {
            switch (type)
            {
                case Enumerates.PageConvertRatioType.The16_9Toding4_3:
                case Enumerates.PageConvertRatioType.The16_10Toding4_3:
                    // Shifting Y by 180 and then scaling by 0.75 exactly inverts the reverse case:
                    // Y 100 becomes (280)×0.75 = 210, and (210−135)×4/3 = 100.
                    SwElement.DblY = (SwElement.DblY + 180) * 0.75;
                    SwElement.DblX = SwElement.DblX * 0.75;
                    // The converted position is saved as the old position, so Reset returns to it
                    // rather than to the pre-conversion spot.
                    _swEntity.DblOldY = SwElement.DblY;
                    _swEntity.DblOldX = SwElement.DblX;
                    break;
                case Enumerates.PageConvertRatioType.Thr4_3To16_9:
                case Enumerates.PageConvertRatioType.Thr4_3To16_10:
                    SwElement.DblX = SwElement.DblX * 4.0 / 3.0;
                    // 135 is 180×0.75, so this undoes the shift added in the 4:3 direction.
                    SwElement.DblY = (SwElement.DblY - 135) * 4.0 / 3.0;
                    _swEntity.DblOldY = SwElement.DblY;
                    _swEntity.DblOldX = SwElement.DblX;
                    break;
            }
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Outside Edit mode the double-click is not forwarded to the base handler at all.
            if (StartupManager.Instance.Mode == Enumerates.AppStartupMode.Edit)
            {
                base.OnPreviewMouseDoubleClick(e);
                SetEditMode(true);
                txtContent.SetIsEnableEdit(true, true);
            }
        }

        public void SetAction()
        {
            // Each call replaces RenderTransform with a fresh group whose first child is the
            // ScaleTransform. The property paths below index Children[0], so that order matters.
            TransformGroup transGroup = new TransformGroup();
            ScaleTransform scaleTransform = new ScaleTransform();
            transGroup.Children.Add(scaleTransform);
            RenderTransform = transGroup;
            //属性的变化。
            Storyboard sb = new Storyboard();
            //X轴
            DoubleAnimation daX = new DoubleAnimation();
            daX.From = 1;
            daX.To = 1.2;
            daX.Duration = TimeSpan.FromMilliseconds(200);
            // The animation plays once. With the default HoldEnd fill, the element stays at 1.2
            // until SetNormal runs.
            daX.RepeatBehavior = new RepeatBehavior(1);
            daX.AccelerationRatio = 0.2;
            // The clone is taken before any target is set, so daY gets its own target property
            // without affecting daX.
            DoubleAnimation daY = daX.Clone();
            Storyboard.SetTarget(daX, this);
            Storyboard.SetTargetProperty(daX, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));
            sb.Children.Add(daX);
            Storyboard.SetTarget(daY, this);
            Storyboard.SetTargetProperty(daY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));
            sb.Children.Add(daY);
            sb.Begin();
        }
        public void SetNormal()
        {
            TransformGroup transGroup = new TransformGroup();
            ScaleTransform scaleTransform = new ScaleTransform();
            transGroup.Children.Add(scaleTransform);
            RenderTransform = transGroup;
            //属性的变化。
            Storyboard sb = new Storyboard();
            //X轴
            DoubleAnimation daX = new DoubleAnimation();
            // The explicit From of 1.2 is needed because the new ScaleTransform starts at 1.
            daX.From = 1.2;
            daX.To = 1;
            daX.Duration = TimeSpan.FromMilliseconds(200);
            daX.RepeatBehavior = new RepeatBehavior(1);
            daX.AccelerationRatio = 0.2;
            DoubleAnimation daY = daX.Clone();
            Storyboard.SetTarget(daX, this);
            Storyboard.SetTargetProperty(daX, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));
            sb.Children.Add(daX);
            Storyboard.SetTarget(daY, this);
            Storyboard.SetTargetProperty(daY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));
            sb.Children.Add(daY);
            sb.Begin();
        }

        public void Reset()
        {
            // Position returns to the last coordinates saved by ConvertRatio, and opacity is
            // forced back to fully visible.
            SwElement.DblX = _swEntity.DblOldX;
            SwElement.DblY = _swEntity.DblOldY;
            SwElement.DblOpacity = 1;
        }
    }
}
