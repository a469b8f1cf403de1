/*
 * Turns a set of chosen file paths into new designer items on the current page. ImportFiles first
 * has CollectFiles copy every file into the document's imported folder and group the copies by
 * element type. It then builds image items on a worker task through ImportImages, and builds
 * video, flash, audio and text items on the UI dispatcher. Image and homework imports record one
 * creation entry per item and hand the whole batch to the history helper in one call. The two
 * single-image helpers scale one image and place it as an item that cannot be removed.
 */
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements.Cloud;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Struct;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.Common.Helpers
{
    public static class ImportFileHelper
    {
        /// <summary>
        /// 文档被导入文件夹
        /// </summary>
        public static string DocumentImportedFolder
        {
            // Recomputed on every read from the current document's folder name, so after a
            // document switch it points at the new document's folder.
            get { return GlobalVariables.SWAppPath.GetDocumentImportedFolder(ServiceRegistry.SwDocument.StrFolderName); }
        }

        /// <summary>
        /// 导入文件
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static async Task<List<DesignerItem>> ImportFiles(object obj)
        {
            // The `as` cast yields null for anything other than a string array. CollectFiles then
            // throws inside the try, the error is shown, and an empty list is returned.
            string[] strFiles = obj as string[];
            List<DesignerItem> lstNewItems = new List<DesignerItem>();
            try
            {
                // Items are built from the copies, so they reference the copied path rather than
                // the file the user picked.
                Dictionary<SWElementType, List<FilePathOldAndNew>> dictFiles = CollectFiles(strFiles);

                if (dictFiles.ContainsKey(SWElementType.Image))
                {
                    // ImportImages runs as a thread pool task with the image list passed as its
                    // state object, and it marshals each item creation itself. Awaiting it puts
                    // all images first in the returned list.
                    lstNewItems.AddRange(await Task<List<DesignerItem>>.Factory.StartNew(ImportImages, dictFiles[SWElementType.Image]));
                }

                // Invoke is synchronous, so the remaining item kinds are created on the UI thread
                // before progress ends. They are appended in the order video, flash, audio, then
                // text.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (dictFiles.ContainsKey(SWElementType.Video))
                    {
                        lstNewItems.AddRange(ServiceRegistry.DesignerPage.CreateMultiMediaItem(
                            dictFiles[SWElementType.Video].ToArray(), SWElementType.Video));
                    }
                    if (dictFiles.ContainsKey(SWElementType.Flash))
                    {
                        lstNewItems.AddRange(ServiceRegistry.DesignerPage.CreateMultiMediaItem(
                            dictFiles[SWElementType.Flash].ToArray(), SWElementType.Flash));
                    }
                    if (dictFiles.ContainsKey(SWElementType.Audio))
                    {
                        lstNewItems.AddRange(ServiceRegistry.DesignerPage.CreateMultiMediaItem(
                            dictFiles[SWElementType.Audio].ToArray(), SWElementType.Audio));
                    }
                    if (dictFiles.ContainsKey(SWElementType.Label))
                    {
                        lstNewItems.AddRange(ServiceRegistry.DesignerPage.CreateMultiTextItem(
                            dictFiles[SWElementType.Label].ToArray()));
                    }
                });
                // Progress is ended on both the success path and the error path, so the indicator
                // closes either way.
                ServiceRegistry.WinBase.OnProgressEnd(null, null);
            }
            catch (Exception expMsg)
            {
                ServiceRegistry.WinBase.OnProgressEnd(null, null);
                // Items created before the exception stay in lstNewItems and are still returned.
                ShowMessageBox.ShowError(expMsg.ToString(), expMsg, "", "", "");
            }
            finally
            {
                // This runs whatever the outcome. The second collect reclaims objects whose
                // finalizers ran after the first pass.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            return lstNewItems;
        }

        /// <summary>
        /// 导入图片
        /// </summary>
        /// <param name="obj">图片文件列表</param>
        public static List<DesignerItem> ImportImages(object obj)
        {
            // Typed as object so it fits Task.Factory.StartNew's state parameter; the argument
            // must be a List of FilePathOldAndNew.
            List<FilePathOldAndNew> lstDatas = obj as List<FilePathOldAndNew>;
            List<DesignerItem> lstNewItems = new List<DesignerItem>();
            // Starts at -1 and is incremented before use, so the images get positions 0, 1, 2 and
            // so on, in list order.
            int intIndex = -1;
            List<OperaterParamBase> hsistoryItems = new List<OperaterParamBase>();
            foreach (FilePathOldAndNew item in lstDatas)
            {
                intIndex++;
                // Each creation blocks this worker thread until the UI thread returns the item, so
                // its ID and SwElement can be read right below.
                DesignerItem newDesignerItem =
                     Application.Current.Dispatcher.Invoke(() =>
                     ServiceRegistry.DesignerPage.CreateImageItem(item.RealPath, item.NewCopyedPath, intIndex));
                lstNewItems.Add(newDesignerItem);
                // A 100 ms pause per image, so 10 images add about one second to the import.
                System.Threading.Thread.Sleep(100);
                // A null old element with a Clone(true) snapshot as the new element records this
                // entry as a creation.
                hsistoryItems.Add(new CreateDeleteItemOperaterParam()
                {
                    ID = newDesignerItem.ID,
                    PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                    Type = newDesignerItem.SwElement.SwElementType,
                    SWElementOld = null,
                    SWElementNew = newDesignerItem.SwElement.Clone(true)
                });
            }
            // The whole batch is added to the history once, on the UI thread, after every image
            // exists.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ServiceRegistry.HistoryHelper.AddHistory(hsistoryItems);
            });
            return lstNewItems;
        }

        /// <summary>
        /// Each path is copied before it is classified by its extension, so a file whose type
        /// ImportFiles does not handle is still copied. Files of the same type share one list and
        /// keep their input order.
        /// </summary>
        private static Dictionary<SWElementType, List<FilePathOldAndNew>> CollectFiles(string[] strFiles)
        {
            Dictionary<SWElementType, List<FilePathOldAndNew>> dictFiles = new Dictionary<SWElementType, List<FilePathOldAndNew>>();
            foreach (string strPath in strFiles)
            {
                FilePathOldAndNew realPath = IOHelper.Instance.CopyFileToTargetFolder(strPath, DocumentImportedFolder);
                SWElementType swElementType = GlobalVariables.SWFileSuffix.ConvertToElementType(
                    GlobalVariables.SWFileSuffix.CheckIfIsSupportImport(IOHelper.Instance.GetExtension(strPath)));
                if (dictFiles.ContainsKey(swElementType))
                {
                    dictFiles[swElementType].Add(realPath);
                }
                else
                {
                    List<FilePathOldAndNew> lstFilePath = new List<FilePathOldAndNew>();
                    lstFilePath.Add(realPath);
                    dictFiles.Add(swElementType, lstFilePath);
                }
            }

            return dictFiles;
        }

        /// <summary>
        /// Uses the same target folder as CollectFiles, so homework copies land beside other
        /// imported files.
        /// </summary>
        public static FilePathOldAndNew CopyFile(string path)
        {
            return IOHelper.Instance.CopyFileToTargetFolder(path, DocumentImportedFolder);
        }

        /// <summary>
        /// Example: an 800x600 image on a 1000x700 page is widened to 1000x750, then the height cap
        /// gives about 933x700. A 2000x500 image triggers neither branch and keeps its size.
        /// </summary>
        public static void ImportImageWithPageSize(string path, DesignerPage designerPage)
        {
            Size imageSize = ImageHelper.Instance.GetScaleSize(path); //背景图的实际尺寸
            double pageWidth = designerPage.Width; //页面的宽度
            double pageHeight = designerPage.Height; //页面的高度
            if (imageSize.Width < pageWidth)
            {
                imageSize.Height = imageSize.Height * pageWidth / imageSize.Width;
                imageSize.Width = pageWidth;
            }

            if (imageSize.Height > pageHeight)
            {
                imageSize.Width = imageSize.Width * pageHeight / imageSize.Height;
                imageSize.Height = pageHeight;
            }
            // The bitmap and the item are built on the UI thread. The item is passed the original
            // path for both of its paths, so nothing is copied into the imported folder.
            Application.Current.Dispatcher.Invoke(() =>
            {
                BitmapSource bitmapSource = ImageHelper.Instance.GetScaleBitmapSource(path, imageSize.Width, imageSize.Height);
                DesignerItem designerItem = designerPage.CreateImageItemWithPageSize(path, path, bitmapSource);
                // The item cannot be removed, and with resizing off it keeps the fitted size.
                designerItem.DontRemove = true;
                designerItem.AllowResize = false;
            });
        }

        public static void ImportImageForTips(string path, DesignerPage designerPage)
        {
            // The scaled size is used as is, with no fitting to the page, and resizing stays
            // allowed.
            Size imageSize = ImageHelper.Instance.GetScaleSize(path); //背景图的实际尺寸
            Application.Current.Dispatcher.Invoke(() =>
            {
                BitmapSource bitmapSource = ImageHelper.Instance.GetScaleBitmapSource(path, imageSize.Width, imageSize.Height);
                DesignerItem designerItem = designerPage.CreateImageItemWithPageSize(path, path, bitmapSource);
                designerItem.DontRemove = true;
            });
        }

        /// <summary>
        /// 导入作业文件
        /// </summary>
        /// <param name="lstHomeworks"></param>
        /// <returns></returns>
        public static async Task<List<DesignerItem>> ImportHomeworkFiles(List<SWOriginHomework> lstHomeworks)
        {
            List<DesignerItem> lstNewItems = new List<DesignerItem>();

            List<OperaterParamBase> hsistoryItems = new List<OperaterParamBase>();
             
            // Each homework starts where the previous one ended. With 3 paths in the first
            // homework, the first uses -1 and the second uses 2.
            int intOffsetIndex = -1;
            foreach (SWOriginHomework homework in lstHomeworks)
            {
                //倒序添加作业
                int totalNum = homework.HomeworkPaths.Count();
                // Paths run from last to first: for 3 paths, i is 3, 2, 1 and picks path[2],
                // path[1], path[0]. i and totalNum go to CreateHomeworkItem. With no paths the
                // loop is skipped and the offset stays the same.
                for (int i = totalNum; i > 0; i--)
				{
                    string item = homework.HomeworkPaths[i - 1];
                    FilePathOldAndNew realPath = CopyFile(item);
                    DesignerItem newDesignerItem =
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // `as BitmapSource` passes null when the brush's source is not a
                            // bitmap source.
                            var imageBrush = TalmeRen.Common.ImageResourceManager.Instance.GetImageBrush(realPath.RealPath);
                            return
                            ServiceRegistry.DesignerPage.CreateHomeworkItem(realPath.RealPath, realPath.NewCopyedPath,
                                imageBrush.ImageSource as BitmapSource, homework.HomeworkName,
                                homework.StudentName, intOffsetIndex, i, totalNum);
                        });
                    lstNewItems.Add(newDesignerItem);
                    // The same 100 ms pause per page as in ImportImages.
                    System.Threading.Thread.Sleep(100);
                    hsistoryItems.Add(new CreateDeleteItemOperaterParam()
                    {
                        ID = newDesignerItem.ID,
                        PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                        Type = newDesignerItem.SwElement.SwElementType,
                        SWElementOld = null,
                        SWElementNew = newDesignerItem.SwElement.Clone(true)
                    });
                }
                intOffsetIndex += totalNum;
            }

            // Called directly rather than through the dispatcher, so it runs on whichever thread
            // awaits this method.
            ServiceRegistry.HistoryHelper.AddHistory(hsistoryItems);
            return lstNewItems;
        }
    }
}
