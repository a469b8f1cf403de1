using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using TalmeRen.Cloud;
using TalmeRen.Comment.UserControls;
using TalmeRen.Entity.Cloud.School.Groups;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.Comment.UI
{
    /// <summary>
    /// 小组评价窗口：小组列表与各组详情，新建（UcNewGroup）、解散、评分（UcSendScore）与查看作品（UcShowFile）
    /// </summary>
    public partial class WinGroupInfo : Window
    {
        public WinGroupInfo()
        {
            InitializeComponent();

            btnClose.Click += (sender, e) => Close();
            btnMini.Click += (sender, e) => WindowState = WindowState.Minimized;
            plTitle.MouseLeftButtonDown += (sender, e) => DragMove();
            btnNewGroup.Click += BtnNewGroup_Click;
            btnDismiss.Click += BtnDismiss_Click;
            lstGroup.SelectionChanged += LstGroup_SelectionChanged;

            InitGroupInfo();
        }

        /// <summary>
        /// 已打开时再次打开：还原并激活
        /// </summary>
        public void Active()
        {
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            Activate();
        }

        /// <summary>
        /// 加载小组列表，选中第一组
        /// </summary>
        private async void InitGroupInfo()
        {
            List<SWGroupInfo> lstGroupInfo = null;
            // The cloud call runs off the UI thread. After the await the list is assigned back on
            // the UI thread.
            await Task.Factory.StartNew(() =>
            {
                lstGroupInfo = CloudCenter.Instance.GetGroupInfo();
            });
            lstGroup.ItemsSource = lstGroupInfo;
            // Selecting the first group raises LstGroup_SelectionChanged, which loads that group's
            // details.
            lstGroup.SelectedIndex = 0;
        }

        private async void LstGroup_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var groupInfo = lstGroup.SelectedItem as SWGroupInfo;
            btnDismiss.IsEnabled = groupInfo != null;
            // The old details are cleared at once, so the previous group's members never show
            // under the new selection while loading.
            lstGroupDetail.ItemsSource = null;
            if (groupInfo == null)
            {
                return;
            }
            List<SWGroupDetail> lstGroupDetails = null;
            await Task.Factory.StartNew(() =>
            {
                lstGroupDetails = CloudCenter.Instance.GetGroupDetail(groupInfo.ID);
            });
            // The selection may have changed during the await; only the result for the group that
            // is still selected is shown.
            if (lstGroup.SelectedItem == groupInfo)
            {
                lstGroupDetail.ItemsSource = lstGroupDetails;
            }
        }

        private void BtnNewGroup_Click(object sender, RoutedEventArgs e)
        {
            var ucNewGroup = new UcNewGroup();
            ucNewGroup.CloseEvent += (s, args) => plDialog.Children.Clear();
            ucNewGroup.SubmitEvent += (s, args) =>
            {
                plDialog.Children.Clear();
                // Reloads so the new group appears; the selection returns to the first group.
                InitGroupInfo();
            };
            plDialog.Children.Add(ucNewGroup);
        }

        private void BtnDismiss_Click(object sender, RoutedEventArgs e)
        {
            var groupInfo = lstGroup.SelectedItem as SWGroupInfo;
            if (groupInfo == null)
            {
                return;
            }
            if (ShowMessageBox.Show("确定解散小组“" + groupInfo.GroupName + "”吗？", ExMessageBoxButton.YesNo) != ExMessageBoxResult.Yes)
            {
                return;
            }
            // The list is reloaded only when the server reports the group dismissed.
            if (CloudCenter.Instance.DismissGroup(groupInfo.ID))
            {
                InitGroupInfo();
            }
        }

        /// <summary>
        /// 评分：发送本次得分，并加到该组总分上
        /// </summary>
        private void BtnScore_Click(object sender, RoutedEventArgs e)
        {
            // The sender's DataContext is the SWGroupDetail of the row whose button was clicked.
            var groupDetail = (sender as FrameworkElement).DataContext as SWGroupDetail;
            var ucSendScore = new UcSendScore(groupDetail);
            ucSendScore.CloseEvent += (s, args) => plDialog.Children.Clear();
            ucSendScore.SubmitEvent += (s, args) =>
            {
                // Args holds the score entered in UcSendScore.
                int score = (args as CommonEventArgs).Args.ToInt32();
                CloudCenter.Instance.SubmitScore(groupDetail.ID, score.ToString());
                // Raises the shown total locally, so the detail list needs no reload.
                groupDetail.ScoreTotal += score;
                plDialog.Children.Clear();
            };
            plDialog.Children.Add(ucSendScore);
        }

        /// <summary>
        /// 查看该组上传的作品
        /// </summary>
        private async void BtnFile_Click(object sender, RoutedEventArgs e)
        {
            var groupDetail = (sender as FrameworkElement).DataContext as SWGroupDetail;
            List<SWGroupDetailFile> lstFiles = null;
            await Task.Factory.StartNew(() =>
            {
                lstFiles = CloudCenter.Instance.GetGroupDetailFile(groupDetail.ID);
            });
            // A null result and an empty list both mean nothing has been uploaded.
            if (lstFiles == null || lstFiles.Count == 0)
            {
                ShowMessageBox.Show("该组还没有上传作品");
                return;
            }
            ucShowFile.SetFiles(groupDetail.Name, lstFiles);
            ucShowFile.Visibility = Visibility.Visible;
        }
    }
}
