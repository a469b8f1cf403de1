/*
 * Imports an Excel workbook as pages. The user picks a file, then a converter renders it to images
 * on a worker task, and each image it reports through its progress event becomes a new page. The
 * converter's init, progress and error events, plus a completion handler, drive the main window's
 * progress animation: a page count first, then a tick per image, then an end on completion or
 * failure. After completion, the page that was current before the import is selected again if it
 * still exists.
 */
using BribeRex.Designer.DesignerItems;
using BribeRex.UI.MainWindows;
using BribeRex.ViewModels.Page;
using TalmeRen.Entity;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.FileExplorer;
using TalmeRen.Office;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using Microsoft.Practices.Prism.Commands;
using BrasatorLog;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Extension;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.Common.Helpers
{
    public class ExcelHelper
    {
        /// <summary>
        /// 导入excel到页面
        /// </summary>
        public void ImportToPage()
        {
            // The second argument depends on whether the app started in any mode other than
            // Normal; owning the dialog by the main window keeps it in front of that window.
            FileExploreWnd fileExploreWnd = new FileExploreWnd("*.xls|*.xlsx", StartupManager.Instance.Mode != AppStartupMode.Normal)
            {
                Owner = ServiceRegistry.WinBase
            };
            // Only an explicit false (cancel) stops here; when several files are chosen, only the
            // first one is imported.
            if (fileExploreWnd.ShowDialog() == false)
                return;
            var path = fileExploreWnd.ArrayChosedFiles[0];
            ImportExcel(path);
        }

        /// <summary>
        /// 导入excel
        /// </summary>
        /// <param name="fileName"></param>
        public void ImportExcel(string fileName)
        {
            //显示动画
            ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(TalmeRen.Enumerates.AnimationType.LoadingGIF, "正在导入Excel"));
            OfficeToImageConverter convert = new OfficeToImageConverter();
            convert.InitEvent += Converter_InitEvent;
            convert.ProgressEvent += Converter_ProgressEvent;
            convert.ErrorEvent += Converter_ErrorEvent;

            // Captured before conversion starts, so the completion handler can go back to this
            // index once the new pages have been appended.
            int firstPPTPageIndex = ServiceRegistry.DocumentVM.PageControllerVM.IntPageIndex;
            // Selection goes through the UI dispatcher because the event is raised from the
            // converter's side; the count check avoids selecting an index past the end of the page
            // list.
            convert.CompleteEvent += () =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.Count > firstPPTPageIndex)
                    {
                        ServiceRegistry.DocumentVM.PageControllerVM.SelectPageByIdx(firstPPTPageIndex);
                    }
                });
                ServiceRegistry.WinBase.OnProgressEnd(null, null);
            };

            // Conversion runs on a thread-pool task so the UI stays responsive; images are written
            // to the temp folder and handed over one by one through ProgressEvent.
            Task.Factory.StartNew(() => convert.Excel2JPG(fileName, GlobalVariables.SWAppPath.TempFilesPath));
        }

        private void Converter_ErrorEvent(object sender, Exception ex)
        {
            // Ends the animation before the modal message box so the box is not shown over the
            // loading overlay.
            ServiceRegistry.WinBase.OnProgressEnd(this, null);
            ShowMessageBox.Show("office读取失败，请检查是否正确安装office。", ExMessageBoxButton.OK, ExMessageBoxImage.Error);
            LogManager.WriteErrorLog(string.Empty, typeof(ExcelHelper).Name, nameof(Converter_ErrorEvent), ex);
        }

        private void Converter_ProgressEvent(object sender, string strImagePath)
        {
            ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(TalmeRen.Enumerates.AnimationOperaterType.GetProgress, string.Empty));
            // Invoke blocks the worker until the page is added, so pages are appended in the same
            // order the images arrive.
            Application.Current.Dispatcher.Invoke(() =>
            {
                //将图片生成到PPT页面
                WinBase win = ServiceRegistry.Get<ElementManager>().Get<WinBase>();
                win.AddPageByImage(strImagePath);
            });
        }

        private void Converter_CompleteEvent()
        {
            ServiceRegistry.WinBase.OnProgressEnd(this, null);
        }

        private void Converter_InitEvent(object sender, int intPageCount)
        {
            // The page count is passed as a string with SetCount so the animation can size its
            // progress before the first image arrives.
            ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(TalmeRen.Enumerates.AnimationOperaterType.SetCount, intPageCount.ToString()));
        }
    }
}
