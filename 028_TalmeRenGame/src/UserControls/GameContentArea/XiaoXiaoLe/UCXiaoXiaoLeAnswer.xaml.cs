/*
 * A selectable answer tile that shows an image and text from an SWXiaoXiaoLeAnswer and reports
 * changes to its owner through Action callbacks. SetData must run before the tile is pressed,
 * because the IsSelected change handler reads xiaoxiaoleAnswer to choose the image and size. Each
 * mouse or touch press flips IsSelected. Selecting shows the selected image and starts
 * SelectedStoryboard, and unselecting restores the background image and stops it. SetRightEffect
 * hides the text and plays an animation, and when that animation completes, RemoveItem is raised.
 */
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.XiaoXiaoLe;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TalmeRen.Game.UserControls.GameContentArea.XiaoXiaoLe
{
    public partial class UCXiaoXiaoLeAnswer : UserControl
    {
        private SWXiaoXiaoLeGameData gameData;
        private SWGamePlayer gamePlayer;
        #region IsSelected
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsSelected.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(UCXiaoXiaoLeAnswer), new PropertyMetadata(false, SelectedChanged));

        /// <summary>
        /// Runs on every change of IsSelected, including changes set from code. The image and size
        /// are swapped before the callback fires, so listeners see the tile already updated.
        /// </summary>
        private static void SelectedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            UCXiaoXiaoLeAnswer ucChineseAnswer = sender as UCXiaoXiaoLeAnswer;

            if (e.NewValue.ToBool())
            {
                ucChineseAnswer.imgView.SetStaticImage(ucChineseAnswer.xiaoxiaoleAnswer.StrSelectedPath);
                ucChineseAnswer.SetImageSize(ucChineseAnswer.xiaoxiaoleAnswer.DblSelectedWidth, ucChineseAnswer.xiaoxiaoleAnswer.DblSelectedHeight);

                (ucChineseAnswer.FindResource("SelectedStoryboard") as Storyboard).Begin();

                ucChineseAnswer.SelectedItem?.Invoke(ucChineseAnswer);
            }
            else
            {
                ucChineseAnswer.imgView.SetStaticImage(ucChineseAnswer.xiaoxiaoleAnswer.StrBackgroundKey);
                ucChineseAnswer.SetImageSize(ucChineseAnswer.xiaoxiaoleAnswer.DblWidth, ucChineseAnswer.xiaoxiaoleAnswer.DblHeight);
                (ucChineseAnswer.FindResource("SelectedStoryboard") as Storyboard).Stop();

                ucChineseAnswer.UnSelectedItem?.Invoke(ucChineseAnswer);
            }
        }
        #endregion

        /// <summary>
        /// These callbacks are called with the null-conditional operator, so a tile works with any
        /// of them left unassigned.
        /// </summary>
        internal Action<UCXiaoXiaoLeAnswer> SelectedItem;
        internal Action<UCXiaoXiaoLeAnswer> UnSelectedItem;
        /// <summary>
        /// Raised only when the right-effect animation finishes playing.
        /// </summary>
        internal Action<UCXiaoXiaoLeAnswer> RemoveItem;

        internal SWXiaoXiaoLeAnswer xiaoxiaoleAnswer;

        public UCXiaoXiaoLeAnswer()
        {
            InitializeComponent();
        }

        internal void SetData(SWXiaoXiaoLeAnswer xiaoxiaoleAnswer, SWXiaoXiaoLeGameData gameData, SWGamePlayer gamePlayer)
        {
            this.gameData = gameData;

            this.xiaoxiaoleAnswer = xiaoxiaoleAnswer;
            this.gamePlayer = gamePlayer;
            // The control takes the answer's base size, and SetImageSize uses this.Width and
            // this.Height in its offset calculation.
            this.Width = xiaoxiaoleAnswer.DblWidth;
            this.Height = xiaoxiaoleAnswer.DblHeight;

            imgView.SetStaticImage(xiaoxiaoleAnswer.StrBackgroundKey);
            SetImageSize(xiaoxiaoleAnswer.DblWidth, xiaoxiaoleAnswer.DblHeight);
            lblContent.Text = xiaoxiaoleAnswer.StrContent;
            lblContent.FontSize = xiaoxiaoleAnswer.DblTextFontSize;
            lblContent.Foreground = xiaoxiaoleAnswer.TextForeground;
            lblContent.HorizontalAlignment = xiaoxiaoleAnswer.TextHorizontal;
            lblContent.VerticalAlignment = xiaoxiaoleAnswer.TextVertical;
            lblContent.Margin = xiaoxiaoleAnswer.TextMargin;
        }

        /// <summary>
        /// The offsets reduce to minus half the image size. For example, with an image width of 120
        /// and a control width of 100, -((20/2)+(100/2)) = -60, so the image stays centred on the
        /// canvas origin whatever size it is given.
        /// </summary>
        private void SetImageSize(double width, double height)
        {
            imgView.Width = width;
            imgView.Height = height;

            Canvas.SetLeft(imgView, -(((width - this.Width) / 2) + (this.Width / 2)));
            Canvas.SetTop(imgView, -(((height - this.Height) / 2) + (this.Height / 2)));
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // A mouse event promoted from touch or stylus carries a StylusDevice. Skipping those
            // keeps one touch from toggling twice, since OnPreviewTouchDown toggles as well.
            if (e.StylusDevice == null)
            {
                base.OnPreviewMouseDown(e);

                IsSelected = !IsSelected;
            }
        }

        protected override void OnPreviewTouchDown(TouchEventArgs e)
        {
            base.OnPreviewTouchDown(e);

            IsSelected = !IsSelected;
        }

        internal void ShowWrongEffect()
        {
            (this.FindResource("WrongStoryboard") as Storyboard).Begin();
        }

        internal void SetRightEffect()
        {
            // The text is hidden so that only the right-effect image shows, at its own size.
            lblContent.Visibility = Visibility.Collapsed;
            SetImageSize(xiaoxiaoleAnswer.DblRightWidth, xiaoxiaoleAnswer.DblRightHeight);
            imgView.SetDynamicPNG(xiaoxiaoleAnswer.StrRightImagePath, 1, 0, false);
            // When playback completes, the owner is asked to remove this tile.
            imgView.PlayCompeleted += ImgView_PlayCompeleted;
        }

        private void ImgView_PlayCompeleted(object sender, EventArgs e)
        {
            RemoveItem?.Invoke(this);
        }
    }
}
