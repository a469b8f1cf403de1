/*
 * Shows a group's details and lets the user award points in steps of 2 with five star images, then
 * send them. The group detail passed to the constructor becomes the DataContext for bindings and
 * supplies ScoreTotal. Each star click works out a new star count and updates the star images. It
 * also shows the points being awarded and the total those points would give. Send raises
 * SubmitEvent carrying the awarded points and stays disabled while they are 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.Cloud;
using TalmeRen.Entity.Cloud.School.Groups;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.Comment.UserControls
{
    /// <summary>
    /// UcSendScore.xaml
    /// 学生信息及评分界面
    /// </summary>
    public partial class UcSendScore : UserControl
    {
        /// <summary>小组详情</summary>
        private SWGroupDetail swGroupDetail;
        public UcSendScore(SWGroupDetail swGroupDetail)
        {
            // 初始化
            InitializeComponent();

            // 组织初始化数据
            this.swGroupDetail = swGroupDetail;

            // 绑定数据
            this.DataContext = this.swGroupDetail;

            // 初始化数据
            InitData();

            // 初始化事件
            InitEvent();
        }

        #region 显示隐藏事件
        #region 关闭事件
        /// <summary>关闭事件</summary>
        public event EventHandler CloseEvent;
        /// <summary>
        /// 关闭响应事件
        /// </summary>
        public void OnClose(CommonEventArgs e)
        {
            CloseEvent?.Invoke(this, e);
        }
        #endregion

        #region 提交数据事件
        /// <summary>提交数据</summary>
        public event EventHandler SubmitEvent;
        /// <summary>
        /// 提交数据响应事件
        /// </summary>
        public void OnSubmit(CommonEventArgs e)
        {
            SubmitEvent?.Invoke(this, e);
        }
        #endregion
        #endregion

        #region 初始化数据 InitData
        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            // The label starts at the stored total, and star clicks later show this total plus the
            // points being awarded.
            lblScore.Text = swGroupDetail.ScoreTotal.ToString();
        }
        #endregion

        #region 初始化事件 InitEvent
        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitEvent()
        {
            /// 图片1
            imgScore1.PreviewMouseUp += ImgScorePreviewMouseUp;
            /// 图片2
            imgScore2.PreviewMouseUp += ImgScorePreviewMouseUp;
            /// 图片3
            imgScore3.PreviewMouseUp += ImgScorePreviewMouseUp;
            /// 图片4
            imgScore4.PreviewMouseUp += ImgScorePreviewMouseUp;
            /// 图片5
            imgScore5.PreviewMouseUp += ImgScorePreviewMouseUp;
            /// 关闭按钮
            btnClose.Click += BtnClose_Click;
            /// 发送按钮
            btnSendScore.Click += BtnSendScore_Click;
        }

        private void BtnSendScore_Click(object sender, RoutedEventArgs e)
        {
            // The event carries the awarded points as an integer, with an empty string as the
            // second argument.
            OnSubmit(new CommonEventArgs(lblCurrentScore.Text.ToInt32(), ""));
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            OnClose(null);
        }

        /// <summary>
        /// 评分
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgScorePreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            Image image = (Image)sender;

            string imageSourceUri = "drawingImage_icon_xingxm";
            string imageSourceUriNo = "drawingImage_icon_xingx";

            int count = 0;
            // Each star is worth 2 points, so the label divided by 2 gives the number of stars
            // currently selected.
            int current = lblCurrentScore.Text.ToInt32() / 2;

            // Clicking the star that matches the current count lowers the count by one, and
            // clicking any other star sets the count to that star's position. For example, with 3
            // stars selected, clicking imgScore3 gives 2 stars (4 points) and clicking imgScore5
            // gives 5 stars (10 points). A sender with any other name leaves the count at 0.
            switch (image.Name)
            {
                case "imgScore1":
                    count = current == 1 ? 0 : 1;
                    break;
                case "imgScore2":
                    count = current == 2 ? 1 : 2;
                    break;
                case "imgScore3":
                    count = current == 3 ? 2 : 3;
                    break;
                case "imgScore4":
                    count = current == 4 ? 3 : 4;
                    break;
                case "imgScore5":
                    count = current == 5 ? 4 : 5;
                    break;
            }

            // The stars are updated in the order they appear in plScore, and that order must match
            // imgScore1 to imgScore5 for the right images to change.
            List<Image> images = plScore.Children.OfType<Image>().ToList();

            int index = 0;

            lblCurrentScore.Text = (count * 2).ToString();

            // For example, a ScoreTotal of 20 with 3 stars shows 26.
            lblScore.Text = (swGroupDetail.ScoreTotal + count * 2).ToString();

            // The first count images get the imageSourceUri drawing and the rest get
            // imageSourceUriNo, so every star is reset on each click.
            foreach (var timage in images)
            {
                if (index < count)
                {
                    timage.Source = (ImageSource)FindResource(imageSourceUri);
                }
                else
                {
                    timage.Source = (ImageSource)FindResource(imageSourceUriNo);
                }

                index++;
            }

            // Send is disabled whenever 0 points are awarded.
            btnSendScore.IsEnabled = lblCurrentScore.Text.ToInt32() == 0 ? false : true;

        }

        #endregion

        /// <summary>
        /// 禁止上下滑动，出现放弹性回缩的动画
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SCManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the window from moving at the end of a touch scroll.
            e.Handled = true;
        }
    }
}
