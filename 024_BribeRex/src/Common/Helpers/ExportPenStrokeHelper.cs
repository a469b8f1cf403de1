/*
 * Collects pen-stroke annotations per page for export. For each page it renders the page's
 * designer canvas to a temporary PNG, finds the bounding box of the page's pen strokes, and crops
 * the image to that box. Each page yields one AnnotationInfo carrying its page number, and only
 * pages with strokes get a file path, position and size. The second overload clips the result to a
 * given rectangle and reports positions relative to it, and in dual-screen mode it also exports
 * the selected page's strokes in the slot of the page just before it.
 */
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Page;
using TalmeRen.Entity;
using TalmeRen.Entity.Annotation;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.Common.Helpers
{
    public class ExportPenStrokeHelper
    {
        /// <summary>
        /// 获取笔迹信息
        /// </summary>
        /// <returns></returns>
        public List<AnnotationInfo> Export()
        {
            // One entry per page, in page-list order, even for pages without strokes, so the list
            // length always equals the page count.
            List<AnnotationInfo> annotationInfos = new List<AnnotationInfo>();
            foreach (var page in ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM)
            {
                //遍历每一页PPT
                var designerCanvas = page.PageContent.DesignerCanvas;
                AnnotationInfo annotationInfo = new AnnotationInfo();
                annotationInfo.PageNum = page.SwPage.IntPageNumber;
                annotationInfos.Add(annotationInfo);
                //获取这一页中的笔迹元素
                var penStrokes = designerCanvas.Children.OfType<PenStrokeItem>();
                // Pages without pen strokes keep only PageNum set on their entry.
                if (penStrokes.Count() > 0)
                {
                    //如果存在笔迹元素则生成一张和PPT背景一样大的图片，在把所有笔迹绘制上
                    string filePath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.TempFilesPath, Guid.NewGuid().ToString() + ".png");
                    ImageHelper.Instance.SaveVisualToImage(designerCanvas, 
                        page.PageContent.Width.ToInt32(), 
                        page.PageContent.Height.ToInt32(), filePath, ImageHelper.ImageFormat.PNG);
                    //获取笔迹容器的范围
                    var renderRect = ServiceRegistry.DesignerCanvas.GetBoundingRectangle(penStrokes);

                    //这时候可以把图片裁剪成笔迹位置所在的范围
                    ImageHelper.Instance.CaptureImg(filePath, renderRect.X.ToInt32(), renderRect.Y.ToInt32(), renderRect.Width.ToInt32(), renderRect.Height.ToInt32());
                    annotationInfo.FilePath = filePath;
                    annotationInfo.LocationX = renderRect.X.ToFloat();
                    annotationInfo.LocationY = renderRect.Y.ToFloat();
                    annotationInfo.ImageWidth = renderRect.Width.ToFloat();
                    annotationInfo.ImageHeight = renderRect.Height.ToFloat();
                }
            }
            return annotationInfos;
        }

        /// <summary>
        /// 获取笔迹信息
        /// </summary>
        /// <returns></returns>
        public List<AnnotationInfo> Export(Rect rect, Rect selectedPageRect)
        {
            List<AnnotationInfo> annotationInfos = new List<AnnotationInfo>();
            var pptList = ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM;
            foreach (var page in pptList)
            {
                //遍历每一页PPT
                var designerCanvas = page.PageContent.DesignerCanvas;
                AnnotationInfo annotationInfo = new AnnotationInfo();
                annotationInfo.PageNum = page.SwPage.IntPageNumber;
                annotationInfos.Add(annotationInfo);
                //获取这一页中的笔迹元素
                var penStrokes = designerCanvas.Children.OfType<PenStrokeItem>();

                // renderRect becomes the clipped output area after Intersect, while originRect
                // keeps the region's origin for making the location relative.
                Rect renderRect = rect;
                Rect originRect = rect;
                int selectedPageIdx = pptList.IndexOf(ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM);
                int currentPageIdx = pptList.IndexOf(page);
                bool isDoubleScreen = ScreenHelper.Instance.IsDoubleScreen;//剪切的时候双屏模式要生成两张图片，因为是两个PPT的笔迹
                                           //如果存在笔迹元素则生成一张和PPT背景一样大的图片，在把所有笔迹绘制上
                if (penStrokes.Count() > 0 || (selectedPageIdx - 1 == currentPageIdx && isDoubleScreen))
                {
                    string filePath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.TempFilesPath, Guid.NewGuid().ToString() + ".png");
                    Rect penRenderRect = Rect.Empty;
                    //双屏模式下设置第二份笔迹时的参数设置
                    if (selectedPageIdx - 1 == currentPageIdx && isDoubleScreen)
                    {
                        // Both rectangles switch so that the intersection and the relative
                        // location use the selected page's region instead of rect.
                        renderRect = selectedPageRect;
                        originRect = selectedPageRect;
                        //获取笔迹容器的范围
                        ImageHelper.Instance.SaveVisualToImage(
                            ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.PageContent.DesignerCanvas,
                            ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.PageContent.Width.ToInt32(),
                            ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.PageContent.Height.ToInt32(), filePath, ImageHelper.ImageFormat.PNG);
                        penRenderRect = ServiceRegistry.DesignerCanvas.GetBoundingRectangle(ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM.PageContent.DesignerCanvas.Children.OfType<PenStrokeItem>(), renderRect);
                    }
                    else
                    {
                        //遍历每一页PPT
                        var _designerCanvas = page.PageContent.DesignerCanvas;
                        //获取这一页中的笔迹元素
                        var _penStrokes = _designerCanvas.Children.OfType<PenStrokeItem>();
                        ImageHelper.Instance.SaveVisualToImage(_designerCanvas, page.PageContent.Width.ToInt32(), page.PageContent.Height.ToInt32(), filePath, ImageHelper.ImageFormat.PNG);
                        //获取笔迹容器的范围
                        penRenderRect = ServiceRegistry.DesignerCanvas.GetBoundingRectangle(_penStrokes, renderRect);
                    }

                    string croppedFilePath = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.TempFilesPath, Guid.NewGuid().ToString() + ".png");
                    // Intersect shrinks renderRect to the overlap; e.g. rect (100,50,400,300) and
                    // stroke bounds (350,200,200,200) give (350,200,150,150).
                    renderRect.Intersect(penRenderRect);
                    // With no overlap renderRect becomes Rect.Empty, whose Size equals Size.Empty;
                    // the page then keeps its entry with only PageNum set.
                    if (renderRect.Size == Size.Empty)
                        continue;
                    // Cropping a copy leaves the full-page image at filePath unchanged.
                    File.Copy(filePath, croppedFilePath);
                    ImageHelper.Instance.CaptureImg(croppedFilePath, renderRect.X.ToInt32(), renderRect.Y.ToInt32(), renderRect.Width.ToInt32(), renderRect.Height.ToInt32());
                    annotationInfo.FilePath = croppedFilePath;
                    // Location is relative to the region's origin; with origin (100,50) and a crop
                    // at (350,200) the result is (250,150).
                    annotationInfo.LocationX = renderRect.X.ToFloat() - originRect.X.ToFloat();
                    annotationInfo.LocationY = renderRect.Y.ToFloat() - originRect.Y.ToFloat();
                    annotationInfo.ImageWidth = renderRect.Width.ToFloat();
                    annotationInfo.ImageHeight = renderRect.Height.ToFloat();
                }
            }
            return annotationInfos;
        }
    }
}
