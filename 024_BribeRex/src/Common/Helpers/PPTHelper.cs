/*
 * Imports a PowerPoint file as document pages. ImportToPage lets the user pick one .ppt or .pptx
 * file and passes it to ImportPPTToPage. That method starts a progress display, wires static
 * handlers to an OfficeToImageConverter and runs PPT2JPG on a background task that writes into the
 * temp files folder. Each produced image is appended as a new page on the UI thread. On completion
 * the page selected at the start is selected again; on error progress ends and a message is shown
 * and logged.
 */
using BribeRex.Common.Helpers;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.UI.MainWindows;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.FileExplorer;
using TalmeRen.Office;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.Common.Helpers
{
    public class PPTHelper
    {
        #region 导入

        /// <summary>
        /// 导入ppt文件
        /// </summary>
        public static void ImportToPage()
        {
            // Only an explicit false from the nullable ShowDialog result cancels, and only the
            // first chosen file is used.
            FileExploreWnd wnd = new FileExploreWnd("*.ppt|*.pptx", StartupManager.Instance.Mode != AppStartupMode.ClassHref) { Owner = ServiceRegistry.WinBase };
            if (wnd.ShowDialog() == false)
            {
                return;
            }
            string strFile = wnd.ArrayChosedFiles[0];
            ImportPPTToPage(strFile);
        }

        /// <summary>
        /// 将PPT文件导入为页面
        /// </summary>
        /// <param name="fileName">PPT文件路径</param>
        public static void ImportPPTToPage(string fileName)
        {
            ServiceRegistry.WinBase.OnProgressStarted(null, new ProgressHandleEventArgs(AnimationType.Indeterminate, "正在导入PPT"));
            // Captured before any slides become pages, and reselected only if it is still in range
            // when conversion completes.
            int firstPPTPageIndex = ServiceRegistry.DocumentVM.PageControllerVM.IntPageIndex;
            OfficeToImageConverter converter = new OfficeToImageConverter();
            converter.InitEvent += Converter_InitEvent;
            converter.ErrorEvent += Converter_ErrorEvent;
            // Runs on the conversion thread, so only the page selection is marshalled to the UI
            // thread.
            converter.CompleteEvent += () =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.Count > firstPPTPageIndex)
                        ServiceRegistry.DocumentVM.PageControllerVM.SelectPageByIdx(firstPPTPageIndex);
                });
                ServiceRegistry.WinBase.OnProgressEnd(null, null);
            };
            converter.ProgressEvent += Converter_ProgressEvent;
            // The method returns immediately, and the handlers below fire from this task's thread.
            Task.Factory.StartNew(() =>
            {
                converter.PPT2JPG(fileName, GlobalVariables.SWAppPath.TempFilesPath);
            });
        }

        private static void Converter_ErrorEvent(object sender, Exception ex)
        {
            // Progress ends before the message box opens, and the exception is then written to the
            // error log.
            ServiceRegistry.WinBase.OnProgressEnd(null, null);
            ShowMessageBox.Show("office读取失败，请检查是否正确安装office。", ExMessageBoxButton.OK, ExMessageBoxImage.Error);
            BrasatorLog.LogManager.WriteErrorLog("", "PPTHelper", "Converter_ErrorEvent", ex);
        }

        /// <summary>
        /// PPT转图片时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="strImagePath"></param>
        private static void Converter_ProgressEvent(object sender, string strImagePath)
        {
            // One progress step per converted slide, then the image becomes a page through the
            // main window on the UI thread.
            ServiceRegistry.WinBase.OnProgressing(null, new ProgressHandleEventArgs(AnimationOperaterType.Convert, String.Empty));
            Application.Current.Dispatcher.Invoke(() =>
            {
                ServiceRegistry.Get<ElementManager>().Get<WinBase>().AddPageByImage(strImagePath);
            });
        }

        /// <summary>
        /// PPT转JPG初始化时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="intPageCount">总页数</param>
        private static void Converter_InitEvent(object sender, int intPageCount)
        {
            // The slide count is passed to the progress display as a string.
            ServiceRegistry.WinBase.OnProgressing(null, new ProgressHandleEventArgs(AnimationOperaterType.Initialize, intPageCount.ToString()));
        }

        #endregion 导入
    }
}
