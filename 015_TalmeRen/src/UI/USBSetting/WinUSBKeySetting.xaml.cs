/*
 * Lists the drives held by DeviceHelper and lets the user write or delete an EDUKEY file in the
 * root of each one. The list is built in the constructor and rebuilt whenever DeviceHelper reports
 * an arrival or a removal. The window subscribes to those events when it loads and unsubscribes
 * when it closes. Writing a key first asks CloudCenter for key content with the current user's
 * ticket, then encrypts it and saves it as a hidden file. Three tip panels show whether no drive
 * is present, drives are listed, or a key was made.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TalmeRen.Cloud;
using TalmeRen.Entity.Cloud.Results;
using TalmeRen.Entity.Device;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.UI.USBSetting
{
    /// <summary>
    /// WinUSBKeySetting.xaml 的交互逻辑
    /// </summary>
    public partial class WinUSBKeySetting
    {
        /// <summary>
        /// Bound as the list box's ItemsSource, so clearing and adding here updates the list on
        /// screen.
        /// </summary>
        internal ObservableCollection<USBDevice> LstDeviceInfo= new ObservableCollection<USBDevice>();
        public WinUSBKeySetting()
        {
            InitializeComponent();
            this.LstDriveInfoBox.ItemsSource = this.LstDeviceInfo;
            this.InitDeviceList();
            this.Loaded += WinUSBKeySetting_Loaded;
            // Unsubscribing on Closed stops the shared DeviceHelper from calling into a window
            // that has closed.
            this.Closed += WinUSBKeySetting_Closed;

        }

        private void WinUSBKeySetting_Closed(object sender, EventArgs e)
        {
            DeviceHelper.Instance.Arrival -= Instance_Arrival;
            DeviceHelper.Instance.RemoveComplete -= Instance_RemoveComplete;
        }

        private void WinUSBKeySetting_Loaded(object sender, RoutedEventArgs e)
        {
            DeviceHelper.Instance.Arrival += Instance_Arrival;
            DeviceHelper.Instance.RemoveComplete += Instance_RemoveComplete;
        }

        /// <summary>
        /// 初始化U盘列表
        /// </summary>
        private void InitDeviceList()
        {
            // The list is rebuilt from scratch on every call, so HasKey is read again from each
            // drive.
            this.LstDeviceInfo.Clear();
            if (DeviceHelper.Instance.DictDriveInfo.Count > 0)
            {
                foreach (var pair in DeviceHelper.Instance.DictDriveInfo)
                {
                    USBDevice usbDevice = new USBDevice();
                    usbDevice.DriveInfo = pair.Value;
                    // HasKey is true only when an EDUKEY file exists in the drive's root
                    // directory.
                    usbDevice.HasKey = IOHelper.Instance.ExistsFile(
                        IOHelper.Instance.CombinePath(usbDevice.DriveInfo.RootDirectory.FullName, "EDUKEY"));
                    this.LstDeviceInfo.Add(usbDevice);
                }

                // Up to three drives are centred; from four on, the list stretches to the full
                // width.
                if (this.LstDeviceInfo.Count <= 3)
                {
                    this.LstDriveInfoBox.HorizontalAlignment=HorizontalAlignment.Center;
                }
                else
                {
                    this.LstDriveInfoBox.HorizontalAlignment = HorizontalAlignment.Stretch;
                }
                // If tip 2 is already showing, its panel and visual state are left as they are.
                if (this.plTips2.Visibility != Visibility.Visible)
                {
                    this.ShowTips(2);
                }
            }
            else
            {
                // With no drives the list stays empty and tip 1 is shown.
                this.ShowTips(1);
            } 
            
        }

        /// <summary>
        /// Shows at most one of the three tip panels; an index outside 1 to 3 leaves all of them
        /// collapsed.
        /// </summary>
        private void ShowTips(int index)
        {
            this.plTips1.Visibility = Visibility.Collapsed;
            this.plTips2.Visibility = Visibility.Collapsed;
            this.plTips3.Visibility = Visibility.Collapsed;
            // Moving to NoState first lets the same ShowTips state be entered again, because a
            // move to the state already current does nothing.
            VisualStateManager.GoToElementState(this.plRoot, "NoState", true);
            switch (index)
            {
                case 1:
                    this.plTips1.Visibility = Visibility.Visible;
                    VisualStateManager.GoToElementState(this.plRoot, "ShowTips1", true);
                    break;
                case 2:
                    this.plTips2.Visibility = Visibility.Visible;
                    VisualStateManager.GoToElementState(this.plRoot, "ShowTips2", true);
                    break;
                case 3:
                    this.plTips3.Visibility = Visibility.Visible;
                    VisualStateManager.GoToElementState(this.plRoot, "ShowTips3", true);
                    break;
                default:
                    break;
            }
        }

        private void Instance_RemoveComplete(object sender, DeviceEventArgs e)
        {
            this.InitDeviceList();
        }

        private void Instance_Arrival(object sender, DeviceEventArgs e)
        {
            this.InitDeviceList();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void border_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A null result does nothing; any other code than 200 shows the returned Msg as
                // the message.
                SWResponseMessage result = CloudCenter.Instance.GetUSBBuildKey(CloudCenter.Instance.SwUserInfo.StrTicket);
                if (result != null && result.Code == 200)
                {
                    // The clicked Grid's DataContext is the USBDevice of that row.
                    var usbDevice = (sender as Grid)?.DataContext as USBDevice;
                    var path = IOHelper.Instance.CombinePath(usbDevice.DriveInfo.RootDirectory.FullName, "EDUKEY");
                    IOHelper.Instance.CreateNewFile(path);
                    IOHelper.Instance.Write(path,EncryptionHelper.Encrypt(result.Msg));
                    var fileInfo = new FileInfo(path);
                    // Sets the attributes to exactly Hidden, replacing any others the new file
                    // had.
                    fileInfo.Attributes=FileAttributes.Hidden;
                    if (IOHelper.Instance.ExistsFile(path))
                    {
                        this.ShowTips(3);
                    }
                    else
                    {
                        // Thrown here so the catch below reports it and runs the OnCreate
                        // storyboard.
                        throw new Exception("制作U盘钥匙失败");
                    }
                }
                else if (result != null)
                {
                    ShowMessageBox.Show(result.Msg);
                }
            }
            catch (Exception exception)
            {
                // Every failure, whether from the cloud call, the file writes or the check above,
                // shows an error box and then runs OnCreate.
                ShowMessageBox.ShowError(exception.ToString(), exception);
                ((Storyboard) FindResource("OnCreate")).Begin();
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var usbDevice = (sender as Button)?.DataContext as USBDevice;
                var path = IOHelper.Instance.CombinePath(usbDevice.DriveInfo.RootDirectory.FullName, "EDUKEY");
                // HasKey and the OnClear storyboard change only after the file is confirmed gone.
                IOHelper.Instance.DeleteFile(path);
                if (!IOHelper.Instance.ExistsFile(path))
                {
                    usbDevice.HasKey = false;
                    ((Storyboard)FindResource("OnClear")).Begin();
                }
                else
                {
                    // This exception and any other in this handler end in the empty catch, so a
                    // failed clear shows no message.
                    throw new Exception("清除U盘钥匙失败");
                }
            }
            catch (Exception)
            {
            }
            
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void LstDriveInfoBox_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the feedback handled keeps touch panning past the list's edge from shifting
            // the whole window.
            e.Handled = true;
        }
    }
}
