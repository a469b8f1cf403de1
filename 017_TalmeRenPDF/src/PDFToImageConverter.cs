/*
 * Renders a range of PDF pages into image files in a folder, one file per page, and reports
 * through four events. ConvertPDF2Image opens the document and raises InitEvent with the
 * document's total page count, not the range size. It then normalizes the page range, saves each
 * page's bitmap and raises ProgressEvent with that file's path. CompleteEvent follows the last
 * page. Any exception ends the run and goes to ErrorEvent instead of the caller, and the opened
 * document is disposed either way.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using O2S.Components.PDFRender4NET;

namespace TalmeRen.PDF {
    public class PDFToImageConverter {
        /// <summary>
        /// 转换进度事件
        /// </summary>
        /// <param name="strImagePath">已转换的图片文件路径</param>
        public delegate void ProgressEventHandler(string strImagePath);
        public event ProgressEventHandler ProgressEvent;
        /// <summary>
        /// Virtual, so a subclass can react to each saved page without subscribing; the null check
        /// lets conversion run with no handlers attached.
        /// </summary>
        public virtual void OnProgress(string strImagePath) {
            if (ProgressEvent != null) {
                ProgressEvent (strImagePath);
            }
        }
        /// <summary>
        /// 转换前初始化事件
        /// </summary>
        /// <param name="intPageCount">PDF总页码</param>
        public delegate void InitEventHandler(int intPageCount);
        public event InitEventHandler InitEvent;
        public virtual void OnInit(int intPageCount) {
            if (InitEvent != null)
            {
                InitEvent (intPageCount);
            }
        }
        /// <summary>
        /// 错误事件
        /// </summary>
        /// <param name="ex">异常</param>
        public delegate void ErrorEventHandler(Exception ex);
        public event ErrorEventHandler ErrorEvent;
        public virtual void OnError(Exception ex) {
            if (ErrorEvent != null)
            {
                ErrorEvent (ex);
            }
        }
        /// <summary>
        /// 转换完成事件
        /// </summary>
        public delegate void CompleteEventHandler();
        public event CompleteEventHandler CompleteEvent;
        public virtual void OnComplete() {
            if (CompleteEvent != null)
            {
                CompleteEvent ();
            }
        }
        /// <summary>
        /// PDF转图片
        /// </summary>
        /// <param name="pdfInputPath">PDF文件路径</param>
        /// <param name="imageOutputPath">生成图片文件的路径</param>
        /// <param name="imageFormat">生成图片格式</param>
        /// <param name="dpi">图片清晰度</param>
        /// <param name="imageName">图片文件名，传null值或""则会生成唯一的文件名</param>
        /// <param name="startPageNum">从第几页开始打印，默为-999则会从PDF第一页开始</param>
        /// <param name="endPageNum">从第几页开始结束，默为-999则到PDF结尾页结束</param>
        public void ConvertPDF2Image(string pdfInputPath,string imageOutputPath, ImageFormat imageFormat, int dpi,string imageName = null,int startPageNum = -999, int endPageNum = -999) {
            PDFFile pdfFile = null;
            try {
                pdfFile = PDFFile.Open(pdfInputPath);
                OnInit(pdfFile.PageCount);
                if (!Directory.Exists(imageOutputPath)) { Directory.CreateDirectory(imageOutputPath); }
                // Non-positive values, including the -999 default, mean the first or last page,
                // and an end past the page count is clamped. For example, start -999 and end 50 on
                // a 10-page file becomes pages 1 to 10.
                if (startPageNum <= 0)  { startPageNum = 1; }
                if (endPageNum <= 0) { endPageNum = pdfFile.PageCount; }
                if (endPageNum > pdfFile.PageCount)
                {
                    endPageNum = pdfFile.PageCount;
                }
                // A reversed range is swapped rather than rejected, so start 8 and end 3 converts
                // pages 3 through 8.
                if (startPageNum > endPageNum)
                {
                    int tempPageNum = startPageNum;
                    startPageNum = endPageNum;
                    endPageNum = tempPageNum;
                }
                for (int i = startPageNum; i <= endPageNum; i++)
                {
                    string mapPageName = string.Empty;
                    // With no name, every page gets a fresh GUID, so file names do not show page
                    // order. Otherwise the 1-based page number is appended.
                    if (string.IsNullOrEmpty(imageName))
                    {
                        mapPageName = Guid.NewGuid().ToString();
                    }
                    else {
                        mapPageName = imageName + "-" + i.ToString();
                    }
                    // ImageFormat.ToString gives the format's name, so imageName "doc", page 3 and
                    // Png produce "out\doc-3.Png" under folder "out".
                    string mapPagePath = imageOutputPath + "\\" + mapPageName + "." + imageFormat.ToString();
                    // GetPageImage takes a zero-based index while i is 1-based. The bitmap is
                    // disposed after each save, so only one page image is held at a time.
                    using (Bitmap pageImage = pdfFile.GetPageImage(i - 1, dpi))
                    {
                        pageImage.Save(mapPagePath, imageFormat);
                    }
                    OnProgress (mapPagePath);
                }
                OnComplete ();
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so callers learn of failure only through
                // ErrorEvent, and CompleteEvent is not raised for that run.
                OnError (ex);
            }
            finally {
                // pdfFile stays null if Open threw, so disposal is skipped then.
                if (pdfFile != null) {
                    pdfFile.Dispose();
                    pdfFile = null;
                }
            }
        }
    }
}
