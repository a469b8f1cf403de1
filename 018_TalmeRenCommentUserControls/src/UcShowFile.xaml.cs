/*
 * Pages through a group's uploaded files one image at a time. SetFiles must be called first, since
 * it stores the list, resets to the first file and shows it. The previous and next buttons then
 * move the index with wraparound, and SetImage loads the file at that index. Closing only
 * collapses the control and keeps the list and the index.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TalmeRen.Cloud;
using TalmeRen.Entity.Cloud.School.Groups;

namespace TalmeRen.Comment.UserControls
{
    /// <summary>
    /// UcShowFile.xaml
    /// </summary>
    public partial class UcShowFile : UserControl
    {
        /// <summary>
        /// 上传图片路径
        /// </summary>
        public const string ImageFileUrl = "https://image-cloud.example/homework/";
        /// <summary>
        /// 文件集合
        /// </summary>
        private List<SWGroupDetailFile> lstFiles;

        /// <summary>
        /// 当前图片序号
        /// </summary>
        private int imageIndex;

        public UcShowFile()
        {
            InitializeComponent();

            InitEvent();
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitEvent()
        {
            btnClose.Click += BtnClose_Click;
            btnPrevious.Click += BtnPrevious_Click;
            btnNext.Click += BtnNext_Click;
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrevious_Click(object sender, RoutedEventArgs e)
        {
            imageIndex--;
            if (imageIndex < 0)
            {
                // Moves from the first file to the last, so with 3 files, Previous at index 0 goes
                // to 2.
                imageIndex = lstFiles.Count - 1;
            }

            SetImage();
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            imageIndex++;
            if (imageIndex > lstFiles.Count - 1)
            {
                // Moves from the last file back to the first, so Next at index 2 of 3 goes to 0.
                imageIndex = 0;
            }

            SetImage();
        }


        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
        }

        internal void SetFiles(string groupDetailName, List<SWGroupDetailFile> lstFiles)
        {
            this.imageIndex = 0;
            // The list needs at least one entry, since SetImage reads it at the current index
            // right away.
            this.lstFiles = lstFiles;
            this.lblGroupName.Text = groupDetailName;

            SetImage();
        }

        private void SetImage()
        {
            this.lblStudentName.Text = this.lstFiles[imageIndex].Name;
            // The image address is the ImageFileUrl prefix followed by the file's FileCode, and
            // BitmapImage loads it from there.
            this.imgFile.Source = new BitmapImage(new Uri(ImageFileUrl + lstFiles[imageIndex].FileCode));
            // The page number is 1-based, so index 0 of 3 files reads "1/3".
            lblPage.Text = (imageIndex + 1).ToString() + "/" + lstFiles.Count.ToString();
        }
    }
}
