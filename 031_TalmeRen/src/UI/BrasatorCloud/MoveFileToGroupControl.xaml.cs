/*
 * Content for a dialog that moves files into a group. The host fills the group tree through
 * ItemsSource, supplies the files in MoveItemSource, and sets MoveToAction. Confirming passes the
 * files' StrID values and the selected group's Id to MoveToAction, then closes the window. The
 * close button closes the window without moving anything. A left-button press on the grid drags
 * the window. Closing and dragging only take effect when the control's Parent is a Window.
 */
using TalmeRen.Entity.Cloud;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalmeRen.UI.BrasatorCloud
{
    /// <summary>
    /// MoveFileToGroupControl.xaml 的交互逻辑
    /// </summary>
    public partial class MoveFileToGroupControl : UserControl
    {
        /// <summary>
        /// A write-only setter that forwards straight to the tree view. Reading the collection back
        /// is not possible.
        /// </summary>
        public ObservableCollection<SWCloudCoursewareGroupViewModel> ItemsSource
        {
            set
            {
                treeViewData.ItemsSource = value;
            }
        }

        public List<SWCloudFile> MoveItemSource { get; set; }

        public MoveFileToGroupControl()
        {
            InitializeComponent();
        }

        private void CheckedMoveItem(object sender, RoutedEventArgs e)
        {
            // Nothing happens until both MoveToAction is set and the tree's selection is a group
            // view model. MoveItemSource must be non-null at that point.
            if (MoveToAction != null && treeViewData.SelectedValue is SWCloudCoursewareGroupViewModel)
            {
                // The ID sequence is a deferred LINQ query over MoveItemSource. It is evaluated
                // whenever MoveToAction enumerates it.
                MoveToAction(MoveItemSource.Select(s => s.StrID), (treeViewData.SelectedValue as SWCloudCoursewareGroupViewModel).Id);

                // The window closes only after MoveToAction returns. An exception from the action
                // leaves the dialog open.
                if (this.Parent is Window)
                {
                    (this.Parent as Window).Close();
                }
            }
        }

        /// <summary>
        /// 取消移动，关闭所在窗口
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (this.Parent is Window)
            {
                (this.Parent as Window).Close();
            }
        }

        /// <summary>
        /// 移动目录
        /// </summary>
        public System.Action<IEnumerable<string>, string> MoveToAction { get; set; }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The check matters because Window.DragMove throws InvalidOperationException unless
            // the left mouse button is down.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // 检查是否在dialog容器中
                if (this.Parent is Window)
                {
                    (this.Parent as Window).DragMove();
                }
            }
        }

        /// <summary>
        /// Marking the event handled stops WPF's default boundary feedback, which otherwise shifts
        /// the window when a scroll reaches its end.
        /// </summary>
        private void SCManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            //WPF ControlsToolKit 在滚动到边界时前端会有部分遮罩层，此处处理可消除DragMove 手势动态时，背景层同时移动
            e.Handled = true;
        }

    }// class end
}
