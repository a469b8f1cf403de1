/*
 * Imports a PDF as document pages and writes pages out as a PDF. ImportToPage lets the user pick
 * one file. ImportPdf starts a progress display, wires handlers to a PDFToImageConverter and runs
 * the conversion on a background task. Each converted image becomes a new page on the UI thread.
 * On completion the page that was selected when the import began is selected again and progress
 * ends. The first export overload renders each page to a temporary JPG and appends it to a
 * zero-margin iTextSharp document sized to the designer canvas. The second overload writes a given
 * list of image files into a document of a given size.
 */
using BribeRex.UI.MainWindows;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.FileExplorer;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.Win32;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.PDF;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.Common.Helpers
{
    public class PDFHelper
    {
        #region 导入

        public void ImportToPage()
        {
            // ShowDialog returns a nullable bool, so only an explicit false cancels. Only the
            // first chosen file is imported.
            FileExploreWnd wnd = new FileExploreWnd("*.pdf", StartupManager.Instance.Mode != AppStartupMode.ClassHref) { Owner = ServiceRegistry.WinBase };
            if (wnd.ShowDialog() == false)
            {
                return;
            }
            string strFile = wnd.ArrayChosedFiles[0];
            ImportPdf(strFile);
        }

        /// <summary>
        /// 转换PDF为图片
        /// </summary>
        /// <param name="filename"></param>
        public void ImportPdf(string filename)
        {
            // This progress display is closed either by the completion lambda or by
            // Converter_ErrorEvent.
            ServiceRegistry.WinBase.OnProgressStarted(this, new ProgressHandleEventArgs(AnimationType.Indeterminate, "正在导入PDF"));
            PDFToImageConverter converter = new PDFToImageConverter();
            converter.InitEvent += Converter_InitEvent;
            converter.ErrorEvent += Converter_ErrorEvent;
            // The current page index is captured before any pages are added. It is reselected only
            // if it is still inside the page list when conversion finishes.
            int firstPPTPageIndex = ServiceRegistry.DocumentVM.PageControllerVM.IntPageIndex;
            // Raised from the conversion thread, so page selection is marshalled to the UI thread
            // while ending progress is not.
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

            // ImportPdf returns at once. The handlers then fire from this task's thread, which is
            // why they use Dispatcher.Invoke. PNG images are written to the temp files folder.
            Task.Factory.StartNew(() =>
            {
                converter.ConvertPDF2Image(filename, GlobalVariables.SWAppPath.TempFilesPath, ImageFormat.Png, 120, null, -999, -999);
            });
        }

        private void Converter_ErrorEvent(Exception ex)
        {
            // Ends progress before showing the message, so the indicator does not stay over the
            // dialog, then logs the exception.
            ServiceRegistry.WinBase.OnProgressEnd(this, null);
            ShowMessageBox.Show("office读取失败，请检查是否正确安装office。", ExMessageBoxButton.OK, ExMessageBoxImage.Error);
            BrasatorLog.LogManager.WriteErrorLog("", "PDFHelper", "Converter_ErrorEvent", ex);
        }

        /// <summary>
        /// PDF转图片时触发
        /// </summary>
        /// <param name="strImagePath"></param>
        private void Converter_ProgressEvent(string strImagePath)
        {
            // Each page advances the progress display, then the image is appended as a new page on
            // the UI thread.
            ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.Convert, String.Empty));
            Application.Current.Dispatcher.Invoke(() =>
            {
                ServiceRegistry.Get<ElementManager>().Get<WinBase>().AddPageByImage(strImagePath);
            });
        }

        /// <summary>
        /// PDF转换图片完成时触发
        /// </summary>
        private void Converter_CompleteEvent()
        {
            ServiceRegistry.WinBase.OnProgressEnd(this, null);
        }

        /// <summary>
        /// PDF转JPG初始化时触发
        /// </summary>
        /// <param name="intPageCount">总页数</param>
        private void Converter_InitEvent(int intPageCount)
        {
            // The total page count reaches the progress display as a string.
            ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.Initialize, intPageCount.ToString()));
        }

        #endregion 导入

        #region 导出

        /// <summary>
        /// 导出为pdf
        /// </summary>
        /// <param name="filename"></param>
        public void ExportToPDF(string filename)
        {
            // The canvas's rendered size is used as the PDF page size for every exported page.
            double pageWidth = ServiceRegistry.DesignerCanvas.ActualWidth;
            double pageHeight = ServiceRegistry.DesignerCanvas.ActualHeight;
            // One temp file is overwritten for each page and deleted after the document closes;
            // its folder is created first if it is missing.
            string tempPath = Path.Combine(GlobalVariables.SWAppPath.TempFilesPath, "tempPdf.jpg");
            string folder = IOHelper.Instance.GetDirectoryPath(tempPath);
            if (!IOHelper.Instance.ExistsDir(folder))
            {
                IOHelper.Instance.CreateDir(folder);
            }

            // Pages are written in IntPageNumber order, not in the order of the view-model list.
            var vmPageControllerLstPageVM = ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.OrderBy(s => s.SwPage.IntPageNumber);
            using (Document document = new Document(new iTextSharp.text.Rectangle((float)pageWidth, (float)pageHeight)))
            {
                document.SetMargins(0, 0, 0, 0);
                // FileMode.Create overwrites any existing file at this path.
                PdfWriter.GetInstance(document, new FileStream(filename, FileMode.Create));
                document.Open();
                foreach (var page in vmPageControllerLstPageVM)
                {
                    // Rendering must run on the UI thread. The background is reset and the layout
                    // refreshed before the snapshot. Pages other than the current designer page
                    // then get ResetBackgroundImage(true).
                    ServiceRegistry.WinBase.Dispatcher.Invoke(() =>
                    {
                        page.PageContent.ResetBackgroundImage();
                        page.PageContent.UpdateLayout();
                        ImageHelper.Instance.SaveVisualToImage(page.PageContent.plRoot, page.PageContent.Width.ToInt32(), page.PageContent.Height.ToInt32(), tempPath, ImageHelper.ImageFormat.JPG);
                        if (!ServiceRegistry.DesignerPage.Equals(page.PageContent))
                        {
                            page.PageContent.ResetBackgroundImage(true);
                        }
                    });
                    // A page whose snapshot file does not exist adds no page to the PDF.
                    if (IOHelper.Instance.ExistsFile(tempPath))
                    {
                        iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(tempPath);
                        document.NewPage();
                        document.Add(image);
                    }
                }
                document.Close();
            }
            // A failure to delete the temp file is ignored, so the export still counts as done.
            try
            {
                IOHelper.Instance.DeleteFile(tempPath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 导出所有页面
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="fileList"></param>
        /// <param name="fileSize"></param>
        public void ExportToPDF(string filename, List<string> fileList, Size fileSize)
        {
            // Every page gets the size in fileSize. FileShare.ReadWrite lets other readers open
            // the file while it is being written.
            using (Document document = new Document(new iTextSharp.text.Rectangle((float)fileSize.Width, (float)fileSize.Height)))
            {
                document.SetMargins(0, 0, 0, 0);
                PdfWriter.GetInstance(document, new FileStream(filename, FileMode.Create, System.IO.FileAccess.Write, FileShare.ReadWrite));
                document.Open();
                foreach (var screenshot in fileList)
                {
                    // Missing screenshots are skipped, so the PDF can have fewer pages than
                    // fileList has entries.
                    if (IOHelper.Instance.ExistsFile(screenshot))
                    {
                        iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(screenshot);
                        document.NewPage();
                        document.Add(image);
                    }
                }
                document.Close();
            }
        }

        #endregion 导出
    }
}
