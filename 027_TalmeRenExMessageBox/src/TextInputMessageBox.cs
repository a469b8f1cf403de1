/*
 * Code-behind for a text-entry dialog whose view model holds the typed file name and a history
 * list loaded by key. Typed characters that Windows file names cannot contain are rejected with a
 * warning on the dialog's own WinShowMessageTip. The two buttons end the dialog with DialogResult
 * true or false.
 */
using TalmeRen.ExMessageBox.ViewModels;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace TalmeRen.ExMessageBox
{
    /// <summary>
    /// TextInputMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class TextInputMessageBox : Window
    {
        public WinShowMessageTip WinShowMessage { get; set; }

        public TextInputVievModel VievModelContext { get; set; }


        public TextInputMessageBox(string InitFileName= "" , string HistoryKey="")
        {
            InitializeComponent();

            // Owners are assigned on Loaded because WPF refuses an Owner window that has not been
            // shown yet.
            Loaded += InitMessageBox;

            WinShowMessage = new WinShowMessageTip();
            // The initializer sets HistoryTextInputKey, whose setter loads the saved history at
            // once.
            TextInputVievModel textInputVievModel = new TextInputVievModel()
            {
                FileName= InitFileName,
                HistoryTextInputKey= HistoryKey
            };
            var view = textInputVievModel;
            VievModelContext = textInputVievModel;
            this.DataContext = view;
        }

        protected virtual void InitMessageBox(object sender, RoutedEventArgs e)
        {
            WinShowMessage.Owner = this;
            VievModelContext.Owner = this;
        }

        private void CoursewareCollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            if (string.IsNullOrEmpty(txtBox.Text))
                e.Accepted = true;
        }

        private void TxtBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

        }

        private void TxtBox_TextClrscr(object sender, RoutedEventArgs e)
        {
            txtBox.Text = string.Empty;
        }

        void PhoneNumberPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Matches any single character from \ / : * ? " < > |, and setting Handled to true
            // drops the keystroke.
            Regex regex = new Regex(@"[\\/:*?""<>|]");
            //课件名不能包含下列字符
            if (regex.IsMatch(e.Text))
            {
                WinShowMessage.ShowTip("课件名不能包含下列字符\\\\/:*?\"<>|", ExMessageBoxImage.Hand, ExMessageBoxButton.OK, true, 5, 400);
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and becomes ShowDialog's return value; it is
            // valid only for a window opened with ShowDialog.
            this.DialogResult = false;
        }

        private void btnChecked_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
