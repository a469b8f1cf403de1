/*
 * Builds a per-comment count list for one student and shows it through the CommentFilter
 * collection view, filtered by the praise/improve radio buttons. Counts come from the parent
 * list's full comment catalog, matched by comment ID against the student's own comment records.
 * When the praise or improve button is checked, the view refreshes so the filter runs again with
 * the new type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TalmeRen.Entity.Cloud.School;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace TalmeRen.Comment.UserControls
{
    /// <summary>
    /// UcStudent.xaml 的交互逻辑
    /// </summary>
    public partial class UcStudent : UserControl
    {
        /// <summary>
        /// Registered with a default of true, so the control reads as checked until the value is
        /// set.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(UcStudent), new PropertyMetadata(true));

        public readonly SWStudent CurrentStudent;

        private readonly UcStudentList ucStudentList;

        public List<SWStudentComment> LstComment;

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public UcStudent(SWStudent currentStudent, UcStudentList ucStudentList)
        {
            InitializeComponent();

            CurrentStudent = currentStudent;
            // Must be assigned before InitCommentInfo, which reads this list's comments and
            // students.
            this.ucStudentList = ucStudentList;
            DataContext = CurrentStudent;

            // Runs after InitializeComponent because it looks up the CommentFilter resource
            // defined in XAML.
            InitCommentInfo();

             rdoPraise.Checked += PraiseChecked;
             rdoImproved.Checked += ImprovedChecked;
        }

        /// <summary>
        /// 初始化班级评语信息
        /// </summary>
        private void InitCommentInfo()
        {
            LstComment = new List<SWStudentComment>();
            ucStudentList.LstAllComment.ForEach(comment =>
            {
                var commentCount = 0;
                // A student whose Initials are "全" stands for the whole class, so its counts are
                // summed over every student; counts of 2 and 3 for one comment give 5.
                if (CurrentStudent.Initials == "全")
                {
                    ucStudentList.StudentListVM.LstSwStudent.ForEach(student =>
                    {
                        var c = student.LstComment.FirstOrDefault(item => item.SwComment.ID == comment.ID);
                        if (c != null)
                        {
                            commentCount += c.Count;
                        }
                    });
                }
                else
                {
                    var c = CurrentStudent.LstComment.FirstOrDefault(item => item.SwComment.ID == comment.ID);
                    if (c != null)
                    {
                        commentCount = c.Count;
                    }
                }
                // Every comment in LstAllComment gets an entry, with a count of 0 when no matching
                // record is found.
                LstComment.Add(new SWStudentComment() { SwComment = comment, Count = commentCount });
            });
            ((CollectionViewSource)FindResource("CommentFilter")).Source = LstComment;
        }


        private void CommentCollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            // Unless the praise button is checked, the filter shows Improved comments.
            var type = rdoPraise.IsChecked.ToBool() ? SWCommentType.Praise : SWCommentType.Improved;
            var item = e.Item as SWStudentComment;
            // Items of any other type leave Accepted at its default value.
            if (item != null)
            {
                e.Accepted = item.SwComment.Type == type;
            }
        }


        /// <summary>
        /// 阻止触摸滚动到边界时窗口的回弹效果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SCManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled keeps boundary feedback from moving the window.
            e.Handled = true;
        }

        /// <summary>
        /// Refreshing the view re-runs CommentCollectionViewSource_Filter with the newly selected
        /// comment type.
        /// </summary>
        private void ImprovedChecked(object sender, RoutedEventArgs e)
        {
            ((CollectionViewSource)FindResource("CommentFilter")).View.Refresh();
        }
        private void PraiseChecked(object sender, RoutedEventArgs e)
        {
            ((CollectionViewSource)FindResource("CommentFilter")).View.Refresh();
        }
    }
}
