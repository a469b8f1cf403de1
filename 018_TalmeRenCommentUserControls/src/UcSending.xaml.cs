/*
 * Plays a one-shot send animation with a message, showing either the multiple-items image or a
 * single image with the supplied picture. Show sets the text and images, makes the control visible
 * and starts the "Begin" storyboard. Storyboard_Completed then collapses the control again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using TalmeRen.ExMessageBox;

namespace TalmeRen.Comment.UserControls
{
    /// <summary>
    /// UcSending.xaml
    /// 发送效果
    /// </summary>
    public partial class UcSending : UserControl
    {
        public UcSending()
        {
            InitializeComponent();
        }

        ///<summary>发送效果</summary>
        public void Show(string msg, bool isMore, BitmapImage singleImage = null)
        {
            try
            {
                lblMsg.Text = msg;
                if (isMore)
                {
                    imgMore.Visibility = Visibility.Visible;
                    // Hidden, unlike Collapsed, keeps each image's layout space, and singleImage
                    // is read only when isMore is false.
                    imgSigle.Visibility = Visibility.Hidden;
                    imgLogo.Visibility = Visibility.Hidden;
                }
                else
                {
                    imgMore.Visibility = Visibility.Hidden;
                    imgSigle.Visibility = Visibility.Visible;
                    imgLogo.Visibility = Visibility.Visible;
                    imgLogo.Source = singleImage;
                }

                this.Visibility = Visibility.Visible;

                (FindResource("Begin") as Storyboard).Begin();
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing storyboard resource, is shown with the full
                // exception text and is not passed on to the caller.
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 动画播放结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
        }
    }
}
