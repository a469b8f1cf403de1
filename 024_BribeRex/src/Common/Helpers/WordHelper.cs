/*
 * Imports a Word document as document pages. ImportToPage lets the user pick one .doc or .docx
 * file and passes it to ImportWordFileToPage. That method starts a progress display, wires static
 * handlers to an OfficeToImageConverter and runs Word2JPG on a background task that writes into
 * the temp files folder. Each produced image is appended as a new page on the UI thread. On
 * completion the page that was current when the import began is selected again and progress ends;
 * on error progress ends and the failure is shown and logged.
 */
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
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.Common.Helpers
{
    public class WordHelper
    {
        #region 导入

        /// <summary>
        /// 导入word文件
        /// </summary>
        public static void ImportToPage()
        {
            // Only an explicit false from the nullable ShowDialog result cancels the import. Only
            // the first chosen file is converted.
            FileExploreWnd wnd = new FileExploreWnd("*.doc|*.docx", StartupManager.Instance.Mode != AppStartupMode.ClassHref) { Owner = ServiceRegistry.WinBase };
            if (wnd.ShowDialog() == false)
            {
                return;
            }
            string strFile = wnd.ArrayChosedFiles[0];
            ImportWordFileToPage(strFile);
        }

        /// <summary>
        /// 将word文件导入为页面
        /// </summary>
        /// <param name="fileName">word文件路径</param>
        public static void ImportWordFileToPage(string fileName)
        {
            ServiceRegistry.WinBase.OnProgressStarted(null, new ProgressHandleEventArgs(AnimationType.Indeterminate, "正在导入Word"));
            OfficeToImageConverter converter = new OfficeToImageConverter();
            converter.InitEvent += Converter_InitEvent;
            converter.ErrorEvent += Converter_ErrorEvent;
            // Read before any pages are added. On completion it is used only while it is still a
            // valid index into the page list.
            int firstPPTPageIndex = ServiceRegistry.DocumentVM.PageControllerVM.IntPageIndex;
            // Raised from the conversion thread, so page selection goes through the dispatcher,
            // and ending progress happens afterwards.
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
            // The method returns at once, and every handler runs from this task's thread.
            Task.Factory.StartNew(() =>
            {
                converter.Word2JPG(fileName, GlobalVariables.SWAppPath.TempFilesPath);
            });
        }

        private static void Converter_ErrorEvent(object sender, Exception ex)
        {
            // Ends the progress display first so it does not stay open behind the error message,
            // then logs the exception with this helper's name.
            ServiceRegistry.WinBase.OnProgressEnd(null, null);
            ShowMessageBox.Show("office读取失败，请检查是否正确安装office。", ExMessageBoxButton.OK, ExMessageBoxImage.Error);
            BrasatorLog.LogManager.WriteErrorLog("", "WordHelper", "Converter_ErrorEvent", ex);
        }

        /// <summary>
        /// Word转换图片时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="strImagePath"></param>
        private static void Converter_ProgressEvent(object sender, string strImagePath)
        {
            // Each converted page advances the progress display, then is appended as a page on the
            // UI thread.
            ServiceRegistry.WinBase.OnProgressing(null, new ProgressHandleEventArgs(AnimationOperaterType.Convert, String.Empty));
            Application.Current.Dispatcher.Invoke(() =>
            {
                ServiceRegistry.Get<ElementManager>().Get<WinBase>().AddPageByImage(strImagePath);
            });
        }

        /// <summary>
        /// Word转换图片完成时触发
        /// </summary>
        private static void Converter_CompleteEvent()
        {
            ServiceRegistry.WinBase.OnProgressEnd(null, null);
        }

        /// <summary>
        /// Word转JPG初始化时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="intPageCount">总页数</param>
        private static void Converter_InitEvent(object sender, int intPageCount)
        {
            // The page count is shown by the progress display as a string.
            ServiceRegistry.WinBase.OnProgressing(null, new ProgressHandleEventArgs(AnimationOperaterType.Initialize, intPageCount.ToString()));
        }

        #endregion 导入
    }
}
