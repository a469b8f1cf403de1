using System.Windows;
using TalmeRen.ExMessageBox.ViewModels;

namespace TalmeRen.ExMessageBox.Update
{
    /// <summary>
    /// Tells the result of an update check: the installed version is the latest, or the update
    /// failed, as its view model's EnumUpdateMessage says.
    /// </summary>
    public partial class UpdateMessageWindow : Window
    {
        public UpdateMessageWindow(UpdateMessageViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
