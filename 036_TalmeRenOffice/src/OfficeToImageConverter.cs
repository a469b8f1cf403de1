/*
 * Converts PowerPoint, Word and Excel documents into JPG images by driving hidden Office
 * applications through COM interop, and reports progress through four events. PowerPoint slides
 * are exported directly, one image per slide. Word and Excel documents are first exported to a PDF
 * inside the target folder, then passed to the PDF image converter, whose events are routed to
 * this object's On* raisers so subscribers get a single stream of events. Each conversion starts
 * its own Office application, closes the document and quits the application in a finally block,
 * then forces garbage collection.
 */
using System;
using System.IO;
using System.Timers;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;

namespace TalmeRen.Office
{
    /// <summary>
    /// 使用office interop 来转换文档
    /// </summary>
    public class OfficeToImageConverter
    {
        /// <summary>
        /// Raised once per written image with its full path; because image names are random GUIDs,
        /// the order of these events is the only record of page order.
        /// </summary>
        public event ProgressEventHandler ProgressEvent;
        /// <summary>
        /// Its signature matches the PDF converter's progress delegate, which lets Word2JPG and
        /// Excel2JPG subscribe this method to that converter directly; the same holds for OnInit,
        /// OnError and OnComplete.
        /// </summary>
        public virtual void OnProgress(string strImagePath)
        {
            if (ProgressEvent != null)
            {
                ProgressEvent(this, strImagePath);
            }
        }

        /// <summary>
        /// In PPT2JPG this carries the slide count and fires before any image is written.
        /// </summary>
        public event InitEventHandler InitEvent;
        public virtual void OnInit(int intPageCount)
        {
            if (InitEvent != null)
            {
                InitEvent(this, intPageCount);
            }
        }
        /// <summary>
        /// The public *2JPG methods report failures here instead of throwing, so when it fires,
        /// Init and some Progress events may already have been raised.
        /// </summary>
        public event ErrorEventHandler ErrorEvent;
        public virtual void OnError(Exception ex)
        {
            if (ErrorEvent != null)
            {
                ErrorEvent(this, ex);
            }
        }

        /// <summary>
        /// Unlike the other three events, this one passes no sender, so a shared handler cannot
        /// tell which converter finished.
        /// </summary>
        public event CompleteEventHandler CompleteEvent;
        public virtual void OnComplete()
        {
            if (CompleteEvent != null)
            {
                CompleteEvent();
            }
        }
        /***************** PPT To JPG ***********************/
        /// <summary>
        /// PPT文档转换为图片
        /// </summary>
        /// <param name="sourcePath">文档路径（绝对路径）</param>
        /// <param name="targetFolder">目标文件夹（绝对路径）</param>
        public void PPT2JPG(string sourcePath, string targetFolder)
        {
            // Declared outside the try so the finally block can release whatever was opened even
            // if Open or Export throws; a null value means that step was never reached.
            Microsoft.Office.Interop.PowerPoint.Application objApp = null;
            Microsoft.Office.Interop.PowerPoint.Presentation currentPresentation = null;

            try
            {
                objApp = new Microsoft.Office.Interop.PowerPoint.Application();
                // The arguments open the file read-only, not as untitled, and without a window, so
                // the source is not modified and no PowerPoint window appears.
                currentPresentation = objApp.Presentations.Open(
                     sourcePath,
                     MsoTriState.msoTrue,
                     Microsoft.Office.Core.MsoTriState.msoFalse,
                     Microsoft.Office.Core.MsoTriState.msoFalse);

                int slidesCount;
                slidesCount = currentPresentation.Slides.Count;
                // Init fires before the folder is checked, so a failure while creating the folder
                // produces Init followed by Error; with zero slides, subscribers see Init(0) and
                // then Complete with no Progress.
                OnInit(slidesCount);
                if (!Directory.Exists(targetFolder))
                {
                    Directory.CreateDirectory(targetFolder);
                }
                // PowerPoint slide collections are 1-based, so a three-slide deck exports
                // Slides[1], Slides[2] and Slides[3].
                for (int i = 1; i <= slidesCount; i++)
                {
                    // A new GUID for every slide keeps names unique, so repeated runs into the
                    // same folder never overwrite earlier images.
                    string imagePath = targetFolder + "\\" + System.Guid.NewGuid().ToString() + ".jpg";

                    currentPresentation.Slides[i].Export(imagePath, "JPG",0,0);
                    OnProgress(imagePath);
                }
                OnComplete();

            }
            catch (Exception ex)
            {
                OnError(ex);
            }
            finally
            {
                // The presentation is closed before PowerPoint quits, which releases resources in
                // the reverse of their opening order.
                if (currentPresentation != null)
                {
                    currentPresentation.Close();
                    currentPresentation = null;
                }

                if (objApp != null)
                {
                    objApp.Quit();
                    objApp = null;
                }

                // Setting locals to null does not release the COM wrappers. Two
                // collect-and-finalize passes let the runtime free them so the Office process can
                // exit, and the second pass catches wrappers that became collectable only after
                // the first round of finalizers.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }


        }

        /// <summary>
        /// WORD转换为图片
        /// </summary>
        /// <param name="strSource">文档路径（绝对路径）</param>
        /// <param name="targetFolder">目标文件夹（绝对路径）</param>
        public void Word2JPG(string strSource, string targetFolder)
        {
            // Exceptions from either stage, including those rethrown by WordToPDF, end up here and
            // are reported through ErrorEvent rather than passed to the caller.
            try
            {
                #region word转换为PDF
                //先把word转换为PDF
                string pdfFilePath = Path.Combine(targetFolder, System.Guid.NewGuid().ToString()) + ".pdf";
                // WordToPDF creates targetFolder if needed, so it exists before images are
                // written; its return value is not checked because failures arrive as exceptions.
                this.WordToPDF(strSource, pdfFilePath);

                #region PDF转换为图片
                //再把PDF转换为图片
                TalmeRen.PDF.PDFToImageConverter converter = new PDF.PDFToImageConverter();
                // A new converter is created and wired on every call, so handlers never pile up on
                // a shared instance.
                converter.InitEvent += new PDF.PDFToImageConverter.InitEventHandler(OnInit);
                converter.ProgressEvent += new PDF.PDFToImageConverter.ProgressEventHandler(OnProgress);
                converter.CompleteEvent += new PDF.PDFToImageConverter.CompleteEventHandler(OnComplete);
                converter.ErrorEvent += new PDF.PDFToImageConverter.ErrorEventHandler(OnError);
                converter.ConvertPDF2Image(pdfFilePath, targetFolder, System.Drawing.Imaging.ImageFormat.Jpeg, 120, null, -999, -999);
                #endregion
                #endregion

            }
            catch (Exception ex)
            {
                this.OnError(ex);
            }

        }

        /// <summary>
        /// WORD文档转换为PDF
        /// </summary>
        /// <param name="sourcePath">文档路径（绝对路径）</param>
        /// <param name="targetPath">目标文件路径（绝对路径）</param>
        /// <returns>true or false 代表转换成功或是失败</returns>
        public bool WordToPDF(string sourcePath, string targetPath)
        {
            // Becomes true only after the export succeeds; because the catch rethrows, a caller
            // receives either true or an exception.
            bool result = false;
            Microsoft.Office.Interop.Word.WdExportFormat exportFormat = Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF;
            object oMissing = System.Type.Missing;

            Microsoft.Office.Interop.Word.Application app = null;
            Microsoft.Office.Interop.Word.Document doc = null;

            try
            {
                app = new Microsoft.Office.Interop.Word.Application();
                app.Visible = false;
                Documents docs = app.Documents;
                object filename = sourcePath;
                // Only the file name is supplied; Type.Missing in every other slot makes Word use
                // its defaults, and ref is required because the COM signature takes ref object
                // parameters.
                doc = docs.Open(ref filename, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing
                , ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);

                Document currentdoc = doc;
                oMissing = System.Type.Missing;
                // Every argument is omitted, so Word applies its own defaults for all of them.
                currentdoc.SaveAs2(ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                                    ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                                    ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);

                // targetPath is the full path of the PDF file to write;
                // Word2JPG passes a GUID-named .pdf path. All pages are exported, so the page
                // range arguments 1 and 1 have no effect with wdExportAllDocument.
                Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                // The PDF is not opened after export, is optimized for print, holds document
                // content only, gets no bookmarks, and is not restricted to PDF/A.
                currentdoc.ExportAsFixedFormat(targetPath, exportFormat, false,
                WdExportOptimizeFor.wdExportOptimizeForPrint, WdExportRange.wdExportAllDocument, 1, 1,
                WdExportItem.wdExportDocumentContent, false, true, WdExportCreateBookmarks.wdExportCreateNoBookmarks,
                true, true, false, ref oMissing);

                result = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Each release step is guarded by its null check, so cleanup still works when Open
                // failed and only the application exists.
                if (doc != null)
                {
                    Document currentdoc = doc;
                    oMissing = System.Type.Missing;
                    currentdoc.Close(ref oMissing, ref oMissing, ref oMissing);
                    doc = null;
                }
                if (app != null)
                {
                    Microsoft.Office.Interop.Word.Application currentapp = app;
                    oMissing = System.Type.Missing;
                    currentapp.Quit(ref oMissing, ref oMissing, ref oMissing);
                    app = null;
                }

                // Same double collection as in PPT2JPG, so Word's COM wrappers are released and
                // the process can exit.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return result;
        }

        /*****************EXCEL To JPG***********************/
        /// <summary>
        /// EXCEL文档转换为图片
        /// </summary>
        /// <param name="strSource">文档路径（绝对路径）</param>
        /// <param name="targetFolder">目标文件夹（绝对路径）</param>
        public void Excel2JPG(string strSource, string targetFolder)
        {
            try
            {
                #region excel转换为PDF
                // The intermediate PDF is placed in the target folder itself with a GUID name;
                // ExcelToPDF creates that folder if it is missing.
                string pdfFilePath = Path.Combine(targetFolder, System.Guid.NewGuid().ToString()) + ".pdf";
                //先把excel转换为PDF
                ExcelToPDF(strSource, pdfFilePath);
                #endregion


                #region PDF转换为图片
                //再把PDF转换为图片
                TalmeRen.PDF.PDFToImageConverter converter = new PDF.PDFToImageConverter();
                // Same event routing as in Word2JPG, so Excel conversions raise this object's
                // events.
                converter.InitEvent += new PDF.PDFToImageConverter.InitEventHandler(OnInit);
                converter.ProgressEvent += new PDF.PDFToImageConverter.ProgressEventHandler(OnProgress);
                converter.CompleteEvent += new PDF.PDFToImageConverter.CompleteEventHandler(OnComplete);
                converter.ErrorEvent += new PDF.PDFToImageConverter.ErrorEventHandler(OnError);
                converter.ConvertPDF2Image(pdfFilePath, targetFolder, System.Drawing.Imaging.ImageFormat.Jpeg, 120, null, -999, -999);
                #endregion
            }
            catch (Exception ex)
            {
                this.OnError(ex);
            }

        }
        /// <summary>
        /// EXCEL文档转换为PDF
        /// </summary>
        /// <param name="sourcePath">文档路径（绝对路径）</param>
        /// <param name="targetPath">目标文件路径（绝对路径）</param>
        /// <returns>true or false 代表转换成功或是失败</returns>
        public bool ExcelToPDF(string sourcePath, string targetPath)
        {

            // As in WordToPDF, this returns true or the catch rethrows, so false never reaches a
            // caller.
            bool result = false;

            Microsoft.Office.Interop.Excel.XlFixedFormatType targetType = Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF;

            object missing = System.Type.Missing;

            Microsoft.Office.Interop.Excel.Application app = null;
            Microsoft.Office.Interop.Excel.Workbook doc = null;

            try
            {
                app = new Microsoft.Office.Interop.Excel.Application();
                app.Visible = false;
                // Only the path is supplied; the other fourteen optional parameters are omitted.
                doc = app.Workbooks.Open(sourcePath, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);
                doc.SaveAs(missing, missing, missing, missing, missing, missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, missing, missing, missing, missing, missing);
                // CreateDirectory does nothing when the folder already exists, but it must exist
                // before the export writes into it.
                Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                doc.ExportAsFixedFormat(targetType, targetPath, missing, missing, missing, missing, missing, missing, missing);

                result = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (doc != null)
                {

                    // Passing true as the first argument saves changes to the workbook as it
                    // closes.
                    doc.Close(true, missing, missing);
                    doc = null;
                }
                if (app != null)
                {
                    app.Quit();
                    app = null;
                }

                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return result;
        }

        #region delegate

        /// <summary>
        /// These delegates are nested, so outside code refers to them as
        /// OfficeToImageConverter.ProgressEventHandler and so on.
        /// </summary>
        public delegate void ProgressEventHandler(object sender, string strImagePath);

        public delegate void InitEventHandler(object sender, int intPageCount);

        public delegate void ErrorEventHandler(object sender, Exception ex);

        /// <summary>
        /// Has no parameters, which is why OnComplete can be passed directly to the PDF converter's
        /// matching delegate.
        /// </summary>
        public delegate void CompleteEventHandler();

        #endregion
    }
}
