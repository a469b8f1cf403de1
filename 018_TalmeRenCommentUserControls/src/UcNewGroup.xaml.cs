/*
 * Runs a two-step wizard that creates groups at random from chosen classes. On construction it
 * loads the class list on a background task and then suggests a name. Selecting classes sums their
 * student counts into MaxCount, which gates the Next button and later caps the group count. On the
 * count step, the add and remove handlers change the count only while it stays between 2 and
 * MaxCount. OK sends the name, class IDs and count to the cloud service and then raises
 * SubmitEvent. The static NewGroupCount is shared by every instance and feeds the suggested name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Cloud;
using TalmeRen.Entity.Cloud.School;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.Comment.UserControls
{
    /// <summary>
    /// UcNewGroup.xaml
    /// 创建小组主界面
    /// </summary>
    public partial class UcNewGroup : UserControl
    {
        /// <summary>
        /// 创建小组数量，用于自动生成小组名称
        /// </summary>
        public static int NewGroupCount = 1;

        /// <summary>
        /// 可创建的最大人数
        /// </summary>
        private int MaxCount;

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

        public UcNewGroup()
        {
            // 初始化
            InitializeComponent();
            // 初始化数据
            InitData();
            // 初始化事件
            InitEvent();
        }
        #region 初始化数据 InitData
        /// <summary>
        /// 初始化数据
        /// </summary>
        private async void InitData()
        {
            try
            {
                // The name is suggested only after the class list has loaded, and any exception
                // from the load is caught below and shown in a message box.
                await InitClassList();
                // 初始化小组名称
                txtGroupName.Text = DateTime.Now.ToString("yyyyMMdd") + NewGroupCount.ToString().PadLeft(2, '0');
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// 加载班级列表
        /// </summary>
        /// <returns></returns>
        private async Task<bool> InitClassList()
        {
            List<SWClassInfo> lstClassInfo = null;
            // GetClassInfo runs on a thread-pool task so the UI thread stays free while the list
            // is fetched, and the result is captured in the local variable.
            await Task.Factory.StartNew(() =>
            {
                // 获取班级数据
                lstClassInfo = CloudCenter.Instance.GetClassInfo();
            });

            // The list is bound back on the UI thread, and a null result leaves the list box with
            // no items.
            this.Dispatcher.Invoke(() =>
            {
                // 显示班级数据
                lstClassBox.ItemsSource = lstClassInfo;
            });

            // Returns false when the list is null or empty and true otherwise.
            if (lstClassInfo == null || lstClassInfo.Count == 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region 初始化事件 InitEvent
        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitEvent()
        {
            /// 关闭按钮
            btnClose.Click += BtnClose_Click;
            /// 取消按钮
            btnCancel.Click += BtnClose_Click;
            /// 上一步按钮
            btnPrevious.Click += BtnPrevious_Click;
            /// 下一步按钮
            btnNext.Click += BtnNext_Click;
            /// 确定按钮
            btnOK.Click += BtnOK_Click;
            /// 小组数量-减小
            btnRemove.Click += RemoveCount;
            /// 小组数量-增加
            btnAdd.Click += AddCount;

            /// 班级选择数量更新事件
            lstClassBox.SelectionChanged += LstClassBox_SelectionChanged;
        }

        /// <summary>
        /// 选择班级数量更新
        /// 计算最大可创建人数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LstClassBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The total is recomputed from scratch on every selection change, so removing a class
            // lowers it. For example, selecting classes with 30 and 25 students gives 55.
            MaxCount = 0;

            if (lstClassBox.SelectedItems != null && lstClassBox.SelectedItems.Count > 0)
            {
                foreach (var item in lstClassBox.SelectedItems)
                {
                    MaxCount += (item as SWClassInfo).StudentCount.ToInt32();
                }

                // Next is enabled only when the selected classes hold at least two students in
                // total, which matches the starting count of 2 set in BtnNext_Click.
                if (MaxCount > 1)
                {
                    btnNext.IsEnabled = true;
                }
                else
                {
                    btnNext.IsEnabled = false;
                }
            }
            else
            {
                btnNext.IsEnabled = false;
            }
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
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            List<string> lstSelect = new List<string>();
            foreach (var select in lstClassBox.SelectedItems)
            {
                var data = select as SWClassInfo;
                lstSelect.Add(data.ID);
            }

            /// 创建小组
            if (CloudCenter.Instance.AddGroupRandomly(txtGroupName.Text.Trim(), lstSelect, lblCount.Text.ToInt32()))
            {
                /// 为下次创建预留小组名
                NewGroupCount++;
            }

            // SubmitEvent is raised whether or not AddGroupRandomly returned true. NewGroupCount
            // advances only on success, and later instances read it in InitData.
            OnSubmit(null);
        }

        /// <summary>
        /// 上一步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrevious_Click(object sender, RoutedEventArgs e)
        {
            plSelectClass.Visibility = Visibility.Visible;
            plGroupCount.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 下一步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            plGroupCount.Visibility = Visibility.Visible;
            plSelectClass.Visibility = Visibility.Collapsed;
            // Each visit to the count step restarts at the minimum of 2, so Remove starts disabled
            // and Add enabled.
            lblCount.Text = "2";
            btnRemove.IsEnabled = false;
            btnAdd.IsEnabled = true;
        }

        /// <summary>
        /// 计数减一
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveCount(object sender, EventArgs e)
        {
            int currentValue = lblCount.Text.ToInt32();
            // The count never goes below 2.
            if (currentValue > 2)
            {
                lblCount.Text = (--currentValue).ToString();
            }

            SetEnableState();
        }

        /// <summary>
        /// 设置按钮可用状态
        /// </summary>
        private void SetEnableState()
        {
            // Remove is enabled only above 2 and Add only below MaxCount. For example, with
            // MaxCount 3, adding from 2 gives 3, which enables Remove and disables Add.
            if (lblCount.Text.ToInt32() > 2)
            {
                btnRemove.IsEnabled = true;
            }
            else
            {
                btnRemove.IsEnabled = false;
            }

            var maxCount = MaxCount;
            if (lblCount.Text.ToInt32() < maxCount)
            {
                btnAdd.IsEnabled = true;
            }
            else
            {
                btnAdd.IsEnabled = false;
            }
        }

        /// <summary>
        /// 计数加一
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddCount(object sender, EventArgs e)
        {
            int currentValue = lblCount.Text.ToInt32();
            int maxCount = MaxCount;
            // The count rises only while it is below MaxCount, so it never exceeds the number of
            // students in the selected classes.
            if (currentValue < maxCount)
            {
                lblCount.Text = (++currentValue).ToString();
            }

            SetEnableState();
        }
        #endregion

        /// <summary>
        /// 禁止上下滑动，出现放弹性回缩的动画
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SCManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from moving the window when touch scrolling
            // reaches the end of the content.
            e.Handled = true;
        }
    }
}
