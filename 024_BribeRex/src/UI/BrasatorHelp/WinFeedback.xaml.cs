/*
 * Collects written feedback and optional images, then submits them in the background once the user
 * is logged in and the network is up. Images enter through AddImage_Click, which scales each one,
 * writes it as a JPEG into the temporary folder and appends it to ImageListDataContent. That
 * collection is created and bound in ItemsControl_Loaded, so it stays null until the list has
 * loaded. On submit, a background thread starts an upload for each image and then posts a JSON
 * record whose fileCodes list the same file names the uploads use. Closing the window asks for
 * confirmation while the text box still holds text.
 */
using Newtonsoft.Json;
using BribeRex.Common;
using TalmeRen.Cloud;
using TalmeRen.Cloud.AliYun;
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.UI.BrasatorCloud;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace BribeRex.UI.BrasatorHelp
{
    /// <summary>
    /// 意见反馈
    /// </summary>
    public partial class WinFeedback : Window
    {
        #region 字段和属性

        /// <summary>
        /// 图片列表数据
        /// </summary>
        public ObservableCollection<ImageItems> ImageListDataContent;


        /// <summary>
        /// One attached image. Only ImageSource raises change notifications; the path and ID
        /// properties are set once when the item is created.
        /// </summary>
        public class ImageItems : Microsoft.Practices.Prism.ViewModel.NotificationObject
        {
            private BitmapImage imageSource;
            /// <summary>
            /// 图片资源
            /// </summary>
            public BitmapImage ImageSource
            {
                get { return imageSource; }
                set { imageSource = value; RaisePropertyChanged("ImageSource"); }
            }
            /// <summary>
            /// 原始图片路径
            /// </summary>
            public string SourcePath { get; set; }
            public string ImagePath { get; set; }
            public string ImageID { get; set; }

            public string ImageFileName
            {
                get
                {
                    // The name pairs the generated ID with the source file's extension. For
                    // example, ID "abc" and source "x.png" give "abc.png".
                    return ImageID + Path.GetExtension(SourcePath);

                }
            }

            public string ObjectKey
            {
                get
                {
                    // The storage key adds a "pf/" prefix to ImageFileName, so "abc.png" becomes
                    // "pf/abc.png". The JSON body lists only the bare file name.
                    return "pf/" + ImageFileName;
                }
            }
        }

        #endregion

        #region 构造

        public WinFeedback()
        {
            InitializeComponent();
        }
        #endregion

        #region 按钮事件

        /// <summary>
        /// 提交
        /// </summary>
        private void btnUpLoad_Click(object sender, RoutedEventArgs e)
        {
            // A user who is not logged in gets a modal login window owned by the main window, and
            // submission continues only if that dialog returns true.
            if (!CloudCenter.Instance.LoginStatus)
            {
                Window wnd = new RegisterLoginWindow();
                wnd.Owner = ServiceRegistry.WinBase;
                var result = wnd.ShowDialog();
                if (!result.GetValueOrDefault())
                    return;
            }
            // Count() on the string counts characters, so nine characters are rejected and ten are
            // accepted.
            if (txtBox.Text.Count() >= 10)
            {
                if (CloudCenter.Instance.IsNetworkConnected)
                {
                    // The text is copied on the UI thread before the worker starts, because the
                    // box is cleared at the end of this handler.
                    var content = txtBox.Text;
                    // The work runs on a background thread so the UI stays responsive, and
                    // IsBackground lets the process exit without waiting for it.
                    new Thread(() =>
                    {
                        foreach (var item in ImageListDataContent)
                        {
                            var _uploadService = new AliYunUploadTask(
                                "http://oss-cn-beijing.aliyuncs.com"
                                , "YOUR_ACCESS_KEY_ID"
                                , "YOUR_ACCESS_KEY_SECRET"
                                , item.ImageID
                                , item.ObjectKey
                                , "brasator-cloud-image"
                                , item.ImagePath);

                            // Both handlers are attached before the upload starts, so no events
                            // are missed.
                            _uploadService.UploadError += _uploadService_UploadError;
                            _uploadService.UploadFinished += _uploadService_UploadFinish;

                            // Each image is uploaded from its scaled temporary copy (ImagePath),
                            // not from the user's original file.
                            _uploadService.ResumableUploadAsyn("brasator-cloud-image", item.ObjectKey, item.ImagePath);
                        }
                        {
                            // The session ticket goes in an HTTP header rather than the JSON body.
                            var httpHeader = new Dictionary<string, string>
                            {
                                { "ticket", CloudCenter.Instance.SwUserInfo.StrTicket },
                            };
                            var url = CloudCenter.Instance.feedBackUrl;
                            var sendStr = new StringBuilder();
                            sendStr.Append("{");
                            sendStr.Append("\"title\":\"意见反馈\",");
                            // JsonConvert.ToString quotes and escapes the user's text, so quotes
                            // or line breaks in the feedback keep the JSON valid.
                            sendStr.Append("\"content\":" + JsonConvert.ToString(content) + ", ");
                            sendStr.Append("\"sourceCode\":\"cwyk\",");
                            // With no images this produces an empty array, "fileCodes":[].
                            sendStr.Append("\"fileCodes\":[" + string.Join(",",
                            ImageListDataContent.Select(s => "\"" + s.ImageFileName + "\"")) + "],");
                            sendStr.Append("\"sourceName\":\"示例课堂\",");
                            sendStr.Append("\"userName\":\"" + CloudCenter.Instance.SwUserInfo?.StrUserName + "\",");
                            sendStr.Append("\"userRole\":\"1\"");
                            sendStr.Append("}");
                            WebHelper.Instance.SendJsonToServer(url,
                                sendStr.ToString(), httpHeader, 20000);
                        }
                    }){ IsBackground = true }.Start();

                    // Clearing the text before Close stops FeedBack_Closing from asking for
                    // confirmation on a successful submit.
                    txtBox.Text = string.Empty;
                    ServiceRegistry.WinBase.ShowTipMsg("提交成功，感谢您的反馈", isAutoClose: true, autoCloseInterval: 5);
                    Close();
                }
                else
                    ServiceRegistry.WinBase.ShowTipMsg("网络异常，请稍后再试", isAutoClose: true, autoCloseInterval: 5);
            }
            else
            {
                if (txtBox.Text.Any())
                {
                    ServiceRegistry.WinBase.ShowTipMsg("请填写至少十个字以上的宝贵意见，我们会努力改进", isAutoClose: true, autoCloseInterval: 5);
                    return;
                }
                ServiceRegistry.WinBase.ShowTipMsg("请填写至少十个字以上的宝贵意见，我们会努力改进", isAutoClose: true, autoCloseInterval: 5);
            }

        }

        private void _uploadService_UploadFinish(object sender, TransmissionEventArgs e)
        {

        }

        private void _uploadService_UploadError(object sender, TransmissionEventArgs e)
        {

        }


        /// <summary>
        ///     窗口拖动
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
        #endregion

        #region 删除和添加图片列表
        /// <summary>
        /// 添加图片
        /// </summary>
        private void AddImage_Click(object sender, RoutedEventArgs e)
        {
            var wnd = new TalmeRen.FileExplorer.FileExploreWnd("*.jpg|*.jpeg|*.png|*.bmp",
                StartupManager.Instance.Mode != AppStartupMode.Teacher) { Owner = ServiceRegistry.WinBase };
            // Only a dialog result of true counts; cancelling or closing the picker adds nothing.
            if (wnd.ShowDialog().GetValueOrDefault())
            {
                var imageId = Guid.NewGuid().ToString();
                // Only the first chosen file is used.
                var strSource = wnd.ArrayChosedFiles[0];
                var newPath = SWAppPath.TempFilesPath + "\\" + imageId + Path.GetExtension(strSource);
                // A source path already in the list is skipped, compared case-insensitively, so
                // picking the same file twice adds one entry.
                if (ImageListDataContent != null && !ImageListDataContent.Any(s => string.Equals(strSource, s.SourcePath, StringComparison.CurrentCultureIgnoreCase)))
                {
                    var bitmapImage = TalmeRen.Utilities.ImageHelper.ScaleImage(strSource, targetWidth: 1280, targetHeight: 1280);
                    // The scaled image is written to the temporary folder as a JPEG.
                    using (var fs = new FileStream(newPath, FileMode.Create, FileAccess.Write))
                    {
                        ImageHelper.Instance.GenerateImage(bitmapImage, ImageHelper.ImageFormat.Jpeg, fs);
                        fs.Flush();
                    }
                    var images = new ImageItems()
                    {
                        ImageSource = bitmapImage,
                        SourcePath = strSource,
                        ImagePath = newPath,
                        ImageID = imageId,

                    };
                    ImageListDataContent.Add(images);
                }
            }
        }

        /// <summary>
        /// 删除图片
        /// </summary>
        private void DeleteImage_Click(object sender, RoutedEventArgs e)
        {
            if (ImageListDataContent != null && sender is Button)
            {
                // Each delete button's DataContext is the ImageItems shown by its item template.
                var image = (sender as Button).DataContext as ImageItems;
                if (ImageListDataContent.Contains(image))
                {
                    ImageListDataContent.Remove(image);
                }
            }
        }

        /// <summary>
        /// 列表加载
        /// </summary>
        private void ItemsControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ItemsControl)
            {
                (sender as ItemsControl).ItemsSource = ImageListDataContent = new ObservableCollection<ImageItems>();
            }
        }
        #endregion

        /// <summary>
        /// 暂时解掉右键默认菜单，右键聚焦
        /// </summary>
        private void Border_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Moving focus to the add button on right-click keeps the default context menu from
            // taking over.
            AddImageButtom.Focus();
        }

        /// <summary>
        /// 关闭时判断
        /// </summary>
        private void FeedBack_Closing(object sender, CancelEventArgs e)
        {
            if (txtBox.Text.Any())
            {
                // The close is cancelled unless the user answers Yes.
                e.Cancel = ShowMessageBox.Show("反馈内容尚未提交，是否退出当前页面？", ExMessageBoxButton.YesNo) != ExMessageBoxResult.Yes;
            }
        }
    }
}
