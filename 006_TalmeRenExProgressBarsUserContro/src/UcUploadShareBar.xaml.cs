/*
 * Drives an upload prompt bar through three panels (uploading with a jumping animation, complete,
 * error), switched by Set from an operation type or called directly. Each time the control is
 * loaded it resets to the compressing state. The label text doubles as state: it reads "正在上传" only
 * while the upload runs. If the user hides the bar before that upload finishes, the later complete
 * or error callback reports through a tip window and raises the stop event.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalmeRen.ExProgressBars.UserControls
{
    /// <summary>
    /// UcUploadShareBar.xaml 的交互逻辑
    /// </summary>
    public partial class UcUploadShareBar : AnimationBase
    {
        #region 构造方法
        public UcUploadShareBar()
        {
            InitializeComponent();
            // Loaded can fire again when the control re-enters the visual tree, so each re-entry
            // restarts the compressing state.
            this.Loaded += UcUploadShareBar_Loaded;
        }
        #endregion
        #region 私有事件
        private void UcUploadShareBar_Loaded(object sender, RoutedEventArgs e)
        {
            OnUploading();
        }
        #endregion
        #region 公共方法
        /// <summary>
        /// 上传成功回调
        /// </summary>
        public void OnUploadComplete()
        {
            lblInfo.Text = string.Empty;
            plComplete.Visibility = Visibility.Visible;
            // Removing the animation instance from the container stops it once the upload has
            // succeeded.
            plAnimationContainer.Content = null;
            plUploading.Visibility = System.Windows.Visibility.Collapsed;
            plError.Visibility = System.Windows.Visibility.Collapsed;
            //控件已被隐藏（按钮已点击过）时，以提示框告知结果
            if (Visibility != System.Windows.Visibility.Visible)
            {
                new WinShowMessageTip().ShowTip("课件已上传至云课件");
                OnStopEventHandler();
            }
        }

        /// <summary>
        /// 压缩成功回调
        /// </summary>
        public void OnCompressComplete()
        {
            plUploading.Visibility = System.Windows.Visibility.Visible;
            plComplete.Visibility = System.Windows.Visibility.Collapsed;
            plError.Visibility = System.Windows.Visibility.Collapsed;
            lblInfo.Text = "正在上传";
            // The OK button appears only once compression ends, letting the user dismiss the bar
            // while the upload continues.
            btnOK.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 出现异常回调
        /// </summary>
        public void OnUploadError()
        {
            lblInfo.Text = string.Empty;
            plError.Visibility = System.Windows.Visibility.Visible;
            plUploading.Visibility = System.Windows.Visibility.Collapsed;
            plComplete.Visibility = System.Windows.Visibility.Collapsed;
            //控件已被隐藏（按钮已点击过）时，以提示框告知结果
            if (Visibility != System.Windows.Visibility.Visible)
            {
                new WinShowMessageTip().ShowTip("上传时遇到问题，请稍后重试");
                OnStopEventHandler();
            }
        }

        /// <summary>
        /// 正在上传
        /// </summary>
        public void OnUploading()
        {
            // The control shows itself here, which undoes an earlier hide or Stop before a new
            // upload.
            Visibility = Visibility.Visible;
            plUploading.Visibility = Visibility.Visible;
            plAnimationContainer.Content = new JumpingAnimation();
            plComplete.Visibility = Visibility.Collapsed;
            plError.Visibility = Visibility.Collapsed;
            lblInfo.Text = "正在压缩课件，请稍后";
            btnOK.Visibility = Visibility.Collapsed;
        }
        #endregion
        #region 重写方法
        /// <summary>
        /// 修改按钮状态
        /// </summary>
        private void Border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Visibility = System.Windows.Visibility.Collapsed;
            // While uploading, stop is held back; the complete or error callback raises it later.
            // In any other state, including after complete or error cleared the label, hiding ends
            // the bar at once.
            if (!string.Equals(lblInfo.Text, "正在上传", StringComparison.CurrentCultureIgnoreCase))
            {
                OnStopEventHandler();
            }
        }

        /// <summary>
        /// 设置进度条状态
        /// </summary>
        public override void Set(AnimationOperaterType property, object value)
        {
            switch (property)
            {
                case AnimationOperaterType.UploadCoursePromptBar:
                    OnUploading();
                    break;
                case AnimationOperaterType.CompressComplete:
                    OnCompressComplete();
                    break;
                case AnimationOperaterType.UploadComplete:
                    OnUploadComplete();
                    break;
                case AnimationOperaterType.UploadError:
                    OnUploadError();
                    break;
                // Other operation types leave the bar unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public override void Stop()
        {
            // This only hides the bar; unlike the click handlers, it never raises the stop event.
            Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion
        #region Event--确定按钮
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Visibility = System.Windows.Visibility.Collapsed;
            if (!string.Equals(lblInfo.Text, "正在上传", StringComparison.CurrentCultureIgnoreCase))
            {
                OnStopEventHandler();
            }
        }
        #endregion
    }
}
