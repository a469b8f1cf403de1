/*
 * Builds one PDF from the presentation's slide images with each page's stroke image merged on top.
 * ShareQrCode attaches a handler to ToolBarVM.ShareCustomFile and calls ShareFileByQrCodeNoUser.
 * The handler receives the save path and exports the strokes, bounded by two screens when two are
 * in use. It makes sure each page has a rendered slide image, merges the page's stroke image onto
 * it and writes every image into a PDF at savepath. Before merging, stroke positions are mapped
 * from a 1920x1080 frame back into slide pixels.
 */
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.ViewModels.Core;
using BribeRex.ViewModels.Page;
using TalmeRen.Entity.Annotation;
using TalmeRen.Utilities;
using BrabeRen.Model;
using BrabeRen.ViewModel;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace BrabeRen.QrCode
{
    public class QrCodeHelper
    {
        /// <summary>
        /// Attached before the share starts so the handler is in place when ShareCustomFile is
        /// raised; the handler detaches itself at its end.
        /// </summary>
        public void ShareQrCode()
        {
            ServiceRegistry.DocumentVM.ToolBarVM.ShareCustomFile += ToolBarVM_ShareCustomFile;

            ServiceRegistry.DocumentVM.ToolBarVM.ShareFileByQrCodeNoUser();
        }

        private void ToolBarVM_ShareCustomFile(string savepath)
        {
            List<string> filelist = new List<string>();

            ExportPenStrokeHelper helper = new ExportPenStrokeHelper();
            var slides = App.PPTController.GetActivePresentation().SlideShowWindow;
            // Finds the monitor holding the show window from its rectangle truncated to ints; with
            // two screens, this monitor and the one from GetPPTPreviousScreen bound the stroke
            // export.
            var pptscreen = System.Windows.Forms.Screen.FromRectangle(new System.Drawing.Rectangle((int)slides.Left, (int)slides.Top, (int)slides.Width, (int)slides.Height));

            // Zoom is a percentage, so 80 gives 0.8.
            var slideshowZoomRatio = slides.View.Zoom / 100.0;

            var screen = Util.GetPPTPreviousScreen(pptscreen);

            List<AnnotationInfo> list = null;
            if (ScreenHelper.Instance.IsDoubleScreen)
            {
                list = helper.Export(new Rect(pptscreen.Bounds.X, pptscreen.Bounds.Y, pptscreen.Bounds.Width, pptscreen.Bounds.Height), new Rect(screen.Bounds.X, screen.Bounds.Y, screen.Bounds.Width, screen.Bounds.Height));
            }
            else
            {
                list = helper.Export();
            }


            var pages = ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM;

            var ppthelper = ServiceRegistry.DocumentVM.PageControllerVM as PPTPageControllerVM;

            var pptsize = ppthelper.GetPPTSize();

            ScreenHelper.GetDpiRatio();

            var m_hwndSouce = new HwndSource(new HwndSourceParameters());
            try
            {
                Matrix mx = m_hwndSouce.CompositionTarget.TransformToDevice;
                Matrix mx1 = m_hwndSouce.CompositionTarget.TransformFromDevice;
            }
            finally
            {
                m_hwndSouce.Dispose();
            }

            // Divided here and multiplied back at the PDF export, so the PDF page is about the
            // slide size: a width of 1000 at zoom 70 gives 1428 here and 999.6 there.
            var filewidth = (int)(pptsize.Width / slideshowZoomRatio);
            var fileheigth = (int)(pptsize.Height / slideshowZoomRatio);

            foreach (PageVM page in pages)
            {
                var path = ((PPTPageVM)page).NormalPath;

                if (path == null)
                {
                    ((PPTPageControllerVM)ServiceRegistry.DocumentVM.PageControllerVM).ConvertDirectPPTPage(page.SwPage.IntPageNumber);

                    path = ((PPTPageVM)page).NormalPath;
                }

                var strokeinfo = list.FirstOrDefault(i => i.PageNum == page.SwPage.IntPageNumber);

                // A page whose stroke entry has an empty FilePath goes into the PDF as the plain
                // slide image.
                if (strokeinfo.FilePath == string.Empty)
                {
                    filelist.Add(path);
                    continue;
                }

                var filename = System.IO.Path.GetFileNameWithoutExtension(path);

                var outpath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), filename + "_stroke.jpg");

                //目标宽高比
                double Dest_Wigth = 1920, Dest_Height = 1080;
                double Dest_rate = Dest_Wigth / Dest_Height;

                double Slide_Rate = pptsize.Width * 1.0 / pptsize.Height;

                double width_offset = 0, height_offset = 0;
                double merge_ratio = 1;

                // Maps stroke coordinates from a 1920x1080 frame with the slide fitted inside. A
                // 1024x768 slide is narrower, so width_offset = 768*1920/1080 - 1024 ≈ 341.3 and
                // merge_ratio = 1080/768 = 1.40625; a stroke at X 400 lands at 400/1.40625 - 170.7
                // ≈ 113.8. A 1600x900 slide gets no offset and a ratio of 1.2.
                if (Slide_Rate >= Dest_rate)
                {
                    //源图片需要加黑边的高度
                    height_offset = (pptsize.Width / Dest_Wigth * Dest_Height) - pptsize.Height;

                    //保存的图片和源图片的高度比
                    merge_ratio = (Dest_Wigth / pptsize.Width);

                }
                else
                {
                    //源图片需要加黑边的宽度
                    width_offset = (pptsize.Height * Dest_Wigth / Dest_Height) - pptsize.Width;

                    merge_ratio = (Dest_Height / pptsize.Height);
                }


                // Writes "<name>_stroke.jpg" beside the slide image; if ImageMerge returns false,
                // the plain slide image is used instead.
                if (ImageHelper.Instance.ImageMerge(path, strokeinfo.FilePath, outpath, new System.Windows.Size(pptsize.Width, pptsize.Height), new Rect(0, 0, pptsize.Width, pptsize.Height),
                    new Rect(strokeinfo.LocationX / merge_ratio - width_offset * .5, strokeinfo.LocationY / merge_ratio - height_offset * .5, strokeinfo.ImageWidth / merge_ratio, strokeinfo.ImageHeight / merge_ratio),
                    ImageFormat.Jpeg))
                {
                    filelist.Add(outpath);
                }
                else
                {
                    filelist.Add(path);
                }
            }

            PDFHelper pdfhelper = new PDFHelper();

            pdfhelper.ExportToPDF(savepath, filelist, new System.Windows.Size(filewidth * slideshowZoomRatio, fileheigth * slideshowZoomRatio));

            ServiceRegistry.DocumentVM.ToolBarVM.ShareCustomFile -= ToolBarVM_ShareCustomFile;
        }

    }
}
