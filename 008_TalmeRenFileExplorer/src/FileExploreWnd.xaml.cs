/*
 * A dialog window that wraps a file explorer control and reports what the user picked. Each
 * constructor builds the UI, optionally scales the window, then loads the control by a filter
 * pattern or by a file type. Chosen paths go to ArrayChosedFiles, or to OpenXbdxFilePath for the
 * file-type overload, and setting DialogResult ends the dialog. Closing the window releases the
 * control's handle.
 */
using System;
using System.Windows;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace TalmeRen.FileExplorer
{
    public partial class FileExploreWnd 
    {
        /// <summary>
        /// Holds paths only after a non-empty selection; otherwise it stays unset.
        /// </summary>
        public string[] ArrayChosedFiles { get; set; }                                  // 返回文件地址

        private bool blIsMultiSelect;                                                   // 是否多选

        /// <summary>
        /// 是否支持多选功能
        /// </summary>
        public bool BlIsMultiSelect
        {
            // Write-only: the field and the control's selection mode are updated together so they
            // cannot disagree.
            set
            {
                this.blIsMultiSelect = value; 
                this.ucFileExplr.SetSelectionMode(value);
            }
        }

        /// <summary>
        /// 是否可以导入文件
        /// </summary>
        public bool CanImportFile
        {
            set { this.ucFileExplr.CanImportFile = value; }
        }

        /// <summary>
        /// 打开XBDX的文件路径
        /// </summary>
        public string OpenXbdxFilePath { get; set; }

        public FileExploreWnd(string strFilter = "*.*", bool autoAdapt = false)
        {
            // InitializeComponent must run first, because ucFileExplr and scaleTransform are
            // created by it.
            InitializeComponent();
            AutoAdapt(autoAdapt);               // 自动适配
            this.ucFileExplr.LoadDatas(strFilter);
        }

        /// <summary>
        /// 自动适配
        /// </summary>
        private void AutoAdapt(bool autoAdapt)
        {
            if (autoAdapt)
            {
                // With a ratio of 1.5, an 800-wide window becomes 1200, and the content is scaled
                // by 1.5 to fill it.
                this.Width *= ScreenHelper.ScreenVisualRatio;
                this.Height *= ScreenHelper.ScreenVisualRatio;
                this.scaleTransform.ScaleX = ScreenHelper.ScreenVisualRatio;
                this.scaleTransform.ScaleY = ScreenHelper.ScreenVisualRatio;
            }
        }

        public FileExploreWnd(SWFileType fileType, bool autoAdapt = false)
        {
            InitializeComponent();

            AutoAdapt(autoAdapt);               // 自动适配

            this.ucFileExplr.LoadDatas(fileType);

            // Only this overload sets this callback.
            this.ucFileExplr.OnOpenedXbdxFileEvent = file =>
            {
                OpenXbdxFilePath = file;
                this.DialogResult = true;
            };
        }

        private void FileExploreUserControl_OnOpenedFileEvent(string[] fileFullPath)
        {
            // A null or empty result sets DialogResult to false, so the dialog ends with no
            // selection.
            if (fileFullPath != null && fileFullPath.Length > 0)
            {
                ArrayChosedFiles = fileFullPath;
                this.DialogResult = true;
            }
            else
            {
                this.DialogResult = false;
            }
        }

        private void FileExploreUserControl_OnOpenedFileEvent(string fileFullPaths)
        {

        }

        private void MetroWindow_Closed(object sender, EventArgs e)
        {
            // Runs on every close, whatever the DialogResult.
            this.ucFileExplr.CloseHandle();
        }
    }
}
