/*
 * Implements a subject picker: a button toggles a popup that holds a ListBox of items, and a
 * selection change passes the selected item's text to the SelSubjectChanged callback.
 * SetSubjectSelByName selects an item from outside by matching that same text. Releasing a mouse
 * button or touch on the grid closes the popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalmeRen.Utilities;

namespace TalmeRen.UserControls.ExtendControls
{
    /// <summary>
    /// SubjectSelBox.xaml 的交互逻辑
    /// </summary>
    public partial class SubjectSelBox : UserControl
    {
        /// <summary>
        /// Receives the chosen subject's text; while it is null, selection changes are ignored.
        /// </summary>
        public Action<string> SelSubjectChanged;

        public SubjectSelBox()
        {
            InitializeComponent();
        }

        void Button_Click(object sender, RoutedEventArgs e)
        {
            popupSubject.IsOpen = !popupSubject.IsOpen;
        }

        public void ClosePopup()
        {
            popupSubject.IsOpen = false;
        }

        public void SetSubjectSelByName(string subjectName)
        {
            // Each item is cast to ListBoxItem, and an unmatched name leaves the selection
            // unchanged.
            foreach (ListBoxItem item in lsbSubject.Items)
            {
                if (item.Content.ToString() == subjectName)
                {
                    lsbSubject.SelectedItem = item;
                    return;
                }
            }
        }

        public void LsbSubject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelSubjectChanged != null)
            {
                try
                {
                    // A null selection or a failing callback throws here and is shown as an error
                    // message rather than propagated.
                    var subjectName = (lsbSubject.SelectedItem as ListBoxItem).Content.ToString();
                    SelSubjectChanged(subjectName);
                }
                catch (Exception ex)
                {
                    ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
                }
            }
        }

        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ClosePopup();
        }

        private void Grid_TouchUp(object sender, TouchEventArgs e)
        {
            ClosePopup();
        }
    }
}
