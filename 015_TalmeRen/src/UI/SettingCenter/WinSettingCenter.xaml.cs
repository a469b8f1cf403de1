/*
 * Lets the user edit the four Screenshot settings (save path, upload URL, school ID and class ID)
 * kept in Config.ini under the TalmeRenConfig\TalmeRen folder of the system documents path. The
 * constructor hooks Loaded, and the Loaded handler fills the text boxes from the file. The save
 * button writes all four boxes back and closes the window once the confirmation box returns OK.
 * The folder button only fills the path box, so nothing reaches the file until save is pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace TalmeRen.UI.SettingCenter
{
    /// <summary>
    /// WinSettingCenter.xaml 的交互逻辑
    /// </summary>
    public partial class WinSettingCenter
    {
        public WinSettingCenter()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the handler it attaches reads the named text
            // boxes.
            IniEvent();
        }

        private void Quit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TabMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// 初始化后加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinSettingCenter_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any failure while opening or reading the file is shown in an error box and
                // leaves the boxes as they were.
                IniFiles iniFiles = new IniFiles(Entity.GlobalVariables.SWAppPath.GetSystemDocumentPath()+ "\\TalmeRenConfig\\TalmeRen\\Config.ini");

                txtPath.Text = iniFiles.IniReadValue("Screenshot", "SavePath");
                txtUrl.Text = iniFiles.IniReadValue("Screenshot", "UpLoadUrl");
                txtSchoolID.Text = iniFiles.IniReadValue("Screenshot", "SchoolID");
                txtClassID.Text = iniFiles.IniReadValue("Screenshot", "ClassID");
            }
            catch (Exception exception)
            {
                // The full exception text, stack trace included, is what the user sees.
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }



        }

        private void GrdMain_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void UpdateSnapConfig_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same path as the Loaded handler, so a save followed by a reopen reads back
            // what was written here.
            IniFiles iniFiles = new IniFiles(Entity.GlobalVariables.SWAppPath.GetSystemDocumentPath() + "\\TalmeRenConfig\\TalmeRen\\Config.ini");

            iniFiles.IniWriteValue("Screenshot", "SavePath", txtPath.Text);
            iniFiles.IniWriteValue("Screenshot", "UpLoadUrl", txtUrl.Text);
            iniFiles.IniWriteValue("Screenshot", "SchoolID", txtSchoolID.Text);
            iniFiles.IniWriteValue("Screenshot", "ClassID", txtClassID.Text);

            if (ShowMessageBox.Show("配置保存成功", ExMessageBoxButton.OK) == ExMessageBoxResult.OK)
            {
                Close();
            }
        }

        private void SelextPath_Click(object sender, RoutedEventArgs e)
        {
            string selextPath=IOHelper.Instance.FolderBrowserDialog("选择目标文件夹");
            // A blank result, such as a cancelled dialog, keeps the path already in the box.
            if (!string.IsNullOrWhiteSpace(selextPath))
            {
                this.txtPath.Text = selextPath;
            }
        }

        private void IniEvent()
        {
            this.Loaded += WinSettingCenter_Loaded;
        }

    }
}
