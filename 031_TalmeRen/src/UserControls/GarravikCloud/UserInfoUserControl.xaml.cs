/*
 * Code-behind for the user-info panel. The host sets CloseEvent and ChangedCurrentSubjectEvent to
 * react to closing and to subject changes. When the subject drop-down closes with a subject
 * chosen, the name is stored in StaticSession and the view model updates the current subject. The
 * host then receives the name with the prepare and teaching subject lists. Wheel scrolling over
 * the inner list is passed to the outer scrollView.
 */
using TalmeRen.Cloud.ViewModels.Cloud;
using TalmeRen.Common;
using TalmeRen.ExMessageBox;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace TalmeRen.UserControls.GarravikCloud
{
    /// <summary>
    /// UserInfoUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserInfoUserControl
    {
        public UserInfoUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Public delegate fields, not events. They stay null until the host assigns them, and each
        /// is invoked only when set.
        /// </summary>
        public Action CloseEvent = null;
        public Action<string, List<int>, List<int>> ChangedCurrentSubjectEvent = null;

        // 关闭按钮
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            if (CloseEvent != null)
            {
                CloseEvent.Invoke();
            }
        }

        private void CbSubjectNames_DropDownClosed(object sender, EventArgs e)
        {
            try
            {
                UserInfoViewModel _ViewModel = this.DataContext as UserInfoViewModel;

                if (_ViewModel == null)
                {
                    return;
                }

                // Closing the drop-down without a subject name leaves the session, the view model
                // and the host untouched.
                if (string.IsNullOrEmpty(_ViewModel.StrCurrentSubjectName))
                {
                    return;
                }

                // The session value is set before the view model update and the notification, so
                // both run after it has changed.
                StaticSession.CurrentSelSubjectName = _ViewModel.StrCurrentSubjectName;

                _ViewModel.UpdateCurrentSubjectByUserName();

                // 匹配授课和备课学科
                if (ChangedCurrentSubjectEvent != null)
                {
                    // The two lists are read after UpdateCurrentSubjectByUserName, so the host
                    // gets their post-update contents.
                    ChangedCurrentSubjectEvent.Invoke(
                        _ViewModel.StrCurrentSubjectName, _ViewModel.lstSelPrepareSubject, _ViewModel.lstSelTeachingSubject);
                }
            }
            catch (Exception ex)
            {
                // Any exception in this chain, including one from the host's handler, is shown in
                // an error box instead of propagating.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// The ListBox consumes wheel input itself. A fresh MouseWheelEvent with the same delta is
        /// raised on scrollView so the outer area scrolls.
        /// </summary>
        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = UIElement.MouseWheelEvent, Source = scrollView };

            scrollView.RaiseEvent(eventArg);
        }
    }
}
