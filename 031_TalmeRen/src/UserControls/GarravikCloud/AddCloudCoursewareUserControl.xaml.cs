/*
 * Shows the theme picker for creating cloud courseware. The constructor builds its own
 * CloudAddCoursewareViewModel and sets it as DataContext. The hosting WinCloudCourseware must be
 * assigned to Owner for creation to happen. A single click on a theme button only selects that
 * theme in the list. A double-click checks the name in txtName and then hands the theme bound to
 * the button to Owner.CreateCoursewareHandle. The name box turns red once its text passes the same
 * 95-character limit.
 */
using TalmeRen.Cloud;
using TalmeRen.ExMessageBox;
using TalmeRen.Entity.Cloud;
using TalmeRen.UI.BrasatorCloud;
using TalmeRen.ViewModels.Cloud;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TalmeRen.UserControls.GarravikCloud
{
    /// <summary>
    /// AddCloudCoursewareUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class AddCloudCoursewareUserControl : UserControl
    {
        public CloudAddCoursewareViewModel VM { get; set; }
        public WinCloudCourseware Owner { get; set; }
        public AddCloudCoursewareUserControl()
        {
            InitializeComponent();
            VM = new CloudAddCoursewareViewModel();
            this.DataContext = VM;
            this.Loaded += Control_Load;
        }

        /// <summary>
        /// Marking the event handled stops WPF from moving the whole window when a touch pan hits
        /// the scroll boundary.
        /// </summary>
        private void SCManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        private void Control_Load(object sender, RoutedEventArgs e)
        {
            // The return button keeps its XAML visibility unless the user is already logged in
            // when the control loads.
            if (CloudCenter.Instance.LoginStatus)
            {
                btnReturn.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 选项双击打开
        /// </summary>
        private void BtnOpenItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A 96-character name is rejected here before the theme is even read, while exactly 95
            // characters passes.
            if(txtName.Text.Length > 95)
            {
                ShowMessageBox.Show("课件名称不能超过100个字符", ExMessageBoxButton.OK, ExMessageBoxImage.Error);
                return;
            }
            if (!(sender is Button selectedButton))
            {
                return;
            }

            if (!(selectedButton.DataContext is SWCloudTheme selectedItem))
            {
                return;
            }

            // Without an Owner the double-click does nothing.
            if (Owner != null)
                Owner.CreateCoursewareHandle(selectedItem);
        }

        /// <summary>
        /// 实现单击
        /// </summary>
        private void BtnOpenItem_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button selectedButton))
            {
                return;
            }

            if (!(selectedButton.DataContext is SWCloudTheme selectedItem))
            {
                return;
            }

            // A single click only selects the theme. Creating courseware needs a double-click or 确定.
            listBox.SelectedItem = selectedItem;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = sender as TextBox;
            if(box.Text.Length > 95)
            {
                box.Foreground = Brushes.Red;
            }
            else
            {
                box.Foreground = Brushes.Black;
            }
        }
    }
}
