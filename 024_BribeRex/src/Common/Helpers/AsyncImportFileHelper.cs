/*
 * Imports an external file onto a page in two stages. First a background copy puts the file into
 * the document's imported folder; then, when the copy finishes, a page element is created on the
 * UI dispatcher. The public ImportFileToPage resolves the document and page, defaulting to the
 * current ones, and passes them with the extra args through the copy service's TaskParam. The
 * completion handler reads them back and checks that the page still belongs to the open document.
 * It then picks an element type from the copied file's extension, builds an image, video, sound,
 * Flash or text item, or hands other files to the teaching-document import, and finally shows a
 * tip naming the page.
 */
using System;
using TalmeRen.Entity;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using TalmeRen.Enumerates;
using BribeRex.Designer.DesignerItems;
using System.Collections.Generic;
using System.Linq;
using BribeRex.ViewModels.Page;
using TalmeRen.Utilities.CopyFile;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.ExMessageBox;
using System.Windows.Threading;
using TalmeRen.Utilities;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.Common.Helpers
{
    public class AsyncImportFileHelper
    {
        /// <summary>
        /// Serialises the completion handlers; each one only queues its work on the dispatcher, so
        /// the lock covers the queueing, not the element creation.
        /// </summary>
        static object lockImportFileToPage = new object();
        /// <summary>
        /// 注：1.若documentID或pageID如有一个为null，则表示当前页操作。且PageContentView.PageVM为null时不允许导入。
        ///     2.该函数会订阅CopyFileService.CopyFileFinish事件，您无需关注该事件
        ///     3.此方法是异步方法。若你要得到元素相关信息，请订阅DesignerManager.ItemChanged事件
        ///     4.args在匹配语音和视频时使用，如果args为视频文件的预览图时
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="documentID"></param>
        /// <param name="pageID"></param>
        public static void ImportFileToPage(string sourceFile, Guid? documentID = null, Guid? pageID = null, params string[] args)
        {
            try
            {
                // Both IDs null means the current document and page; any other combination is
                // checked against the open document through GetTaskPageVM.
                if (documentID == null && pageID == null)
                {
                    //当ID都为空时，就是当前打开的文档没有就退出
                    if (ServiceRegistry.SwDocument == null)
                        return;
                    documentID = ServiceRegistry.SwDocument.DocumentID;
                    pageID = ServiceRegistry.DesignerPage.SwPage.Guid;
                    //获取页vm
                    PageVM pageVM = ServiceRegistry.DocumentVM.PageControllerVM.SelectedPageVM;
                }
                else if (GetTaskPageVM((Guid)documentID, (Guid)pageID) == null)
                    return;

                //确定源文件和目标文件
                CopyFileService copyFile = new CopyFileService();
                // The private overload with the same name is the completion handler, and it is
                // subscribed before the copy is started.
                copyFile.CopyFileFinish += ImportFileToPage;
                copyFile.SourceFile = sourceFile;
                // The order is relied on by the handler: index 0 is the document ID, 1 the page ID
                // and 2 the extra args.
                copyFile.TaskParam = new object[] { documentID, pageID, args };
                Guid relativeFilePath = ServiceRegistry.SwDocument.StrFolderName;
                var suffix = IOHelper.Instance.GetExtension(sourceFile);

                // The copy is named with a new GUID plus the source's extension, so two imports of
                // files with the same name get different target paths.
                copyFile.TargetFile = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.GetDocumentImportedFolder(relativeFilePath), Guid.NewGuid().ToString() + suffix);
                //异步复制函数
                Task.Factory.StartNew(copyFile.StartAsync);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Returns null when the given document is not the one open now, so a copy that finishes
        /// after a document switch creates nothing.
        /// </summary>
        static PageVM GetTaskPageVM(Guid documentID, Guid pageID)
        {
            if (ServiceRegistry.SwDocument.DocumentID != documentID)
                return null;
            //获取页vm
            return ServiceRegistry.DocumentVM.PageControllerVM.GetPageVMByID(pageID);
        }

        private static void ImportFileToPage(object sender, CopyFileEventArgs e)
        {
            //因为导入时会在线程里启动开导入文件的进程，而导入文件进程会调用到MaterialManager->AddMaterial
            //关闭时会调用ToolBarVM中保存的方法，导致卡顿情况出现
            //需要将上锁后发送异步消息，防止其他更新也触发导入
            lock (lockImportFileToPage)
            {
                // The work is posted to the application's dispatcher at Background priority,
                // because page elements and message boxes are WPF objects.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        CopyFileService copyFileService = sender as CopyFileService;
                        var sourceParam = copyFileService.TaskParam as Object[];

                        // The page is looked up again here because the open document may have
                        // changed while the copy ran.
                        PageVM pageVM = GetTaskPageVM((Guid)sourceParam[0], (Guid)sourceParam[1]);
                        if (pageVM == null)
                            return;
                        // The element type comes from the copied file's extension through the
                        // supported-import check; any type not matched below goes to the document
                        // branch.
                        SWElementType swType = GlobalVariables.SWFileSuffix.ConvertToElementType(GlobalVariables.SWFileSuffix.CheckIfIsSupportImport(IOHelper.Instance.GetExtension(copyFileService.TargetFile)));
                        TalmeRen.Utilities.Struct.FilePathOldAndNew dataPath = new TalmeRen.Utilities.Struct.FilePathOldAndNew();
                        dataPath.NewCopyedPath = copyFileService.TargetFile;
                        dataPath.RealPath = copyFileService.SourceFile;
                        TalmeRen.Utilities.Struct.FilePathOldAndNew[] FilePathOldAndNews = new TalmeRen.Utilities.Struct.FilePathOldAndNew[] { dataPath };
                        // The source's name, not the GUID copy's name, is used in messages.
                        string fileName = new FileInfo(copyFileService.SourceFile).Name;
                        //如果导入文件名太长，取头尾
                        fileName = GetShortFileName(fileName);
                        bool isDocument = false;
                        switch (swType)
                        {
                            //图片
                            case SWElementType.Image:
                                // The image item receives both the original path and the copied
                                // path.
                                DesignerItem item = pageVM.PageContent.CreateImageItem(dataPath.RealPath, dataPath.NewCopyedPath);
                                if (item == null)
                                {
                                    ShowMessageBox.Show("文件：" + fileName + "导入失败");
                                    return;
                                }
                                // Only image imports add a create entry to history here, with no
                                // old element and a clone of the new one.
                                ServiceRegistry.HistoryHelper.AddHistory(
                                    new CreateDeleteItemOperaterParam
                                    {
                                        ID = item.ID,
                                        PageID = pageVM.PageContent.SwPage.Guid,
                                        Type = item.SwElement.SwElementType,
                                        SWElementOld = null,
                                        SWElementNew = item.SwElement.Clone(true)
                                    });
                                break;
                            //视频
                            case SWElementType.Video:
                                List<DesignerItem> videoItems = pageVM.PageContent.CreateMultiMediaItem(FilePathOldAndNews, SWElementType.Video, new string[0]);
                                if (videoItems == null || !videoItems.Any())
                                {
                                    ShowMessageBox.Show("文件：" + fileName + "导入失败");
                                    return;
                                }

                                break;
                            //音频
                            case SWElementType.Sound:
                                // Sound is the only type that receives the caller's extra args;
                                // video and Flash get an empty array.
                                List<DesignerItem> soundItems = pageVM.PageContent.CreateMultiMediaItem(FilePathOldAndNews, SWElementType.Sound, (string[])sourceParam[2]);
                                if (soundItems == null || !soundItems.Any())
                                {
                                    ShowMessageBox.Show("文件：" + fileName + "导入失败");
                                    return;
                                }
                                break;

                            //FLASH
                            case SWElementType.Flash:
                                List<DesignerItem> flashItems = pageVM.PageContent.CreateMultiMediaItem(FilePathOldAndNews, SWElementType.Flash, new string[0]);
                                if (flashItems == null || !flashItems.Any())
                                {
                                    ShowMessageBox.Show("文件：" + fileName + "导入失败");
                                    return;
                                }
                                break;
                            //文本
                            case SWElementType.Text:
                                List<DesignerItem> textItems = pageVM.PageContent.CreateMultiTextItem(FilePathOldAndNews);
                                if (textItems == null || !textItems.Any())
                                {
                                    ShowMessageBox.Show("文件：" + fileName + "导入失败");
                                    return;
                                }
                                break;
                            //文档（doc、ppt、pdf）
                            default:
                                // Marks the document case so that the tip below shows the next
                                // page number.
                                isDocument = true;
                                if (!CheckIsSupportDocFile(IOHelper.Instance.GetExtension(copyFileService.SourceFile)))
                                {
                                    // For an unsupported file the user may open the copied file
                                    // externally; answering No ends without a tip.
                                    if (ShowMessageBox.Show("文件：" + fileName + "不是程序支持的文件，" + "是否立即打开？", ExMessageBoxButton.YesNo) == ExMessageBoxResult.No)
                                        return;
                                    ProcessHelper.Instance.Start(copyFileService.TargetFile,"");
                                    return;
                                }
                                // Supported documents go through the toolbar's teaching-document
                                // import instead of becoming a single element.
                                ServiceRegistry.DocumentVM.ToolBarVM.ImportTeachingDocument(copyFileService.TargetFile);
                                break;
                        }

                        //消息提示导入完成等
                        string strTips = $"文件：{fileName}已加入第{pageVM.SwPage.IntPageNumber + (isDocument ? 1 : 0)}页";
                        // For documents the page number shown is one higher than the current
                        // page's IntPageNumber.
                        ServiceRegistry.WinBase.ShowTipMsg(strTips);
                    }
                    catch (Exception ex)
                    {
                        ShowMessageBox.ShowError(ex.ToString(), ex);
                    }
                }), DispatcherPriority.Background);
            }
        }
        /// <summary>
        /// 如果导入文件名太长，取头尾
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static string GetShortFileName(string fileName)
        {
            string retVal = fileName;
            // Names of 35 characters or more keep their first 32 characters, then an ellipsis,
            // then the extension as GetExtension returns it. For example, a 40-character name is
            // cut to 32 characters plus those two parts.
            if (fileName.Length >= 35)
            {
                 
                var Extension = IOHelper.Instance.GetExtension(fileName);
                retVal = fileName.Substring(0, 32) + "..." + Extension;  
            }
            return retVal;
        }

        private static bool CheckIsSupportDocFile(string fileType)
        {
            // The swi test ignores case. The others are plain substring tests on the given text,
            // so for example the doc test also matches docx.
            return fileType.ToUpper().Contains(SWFileType.swi.ToString().ToUpper()) ||
                    fileType.Contains("ppt") || fileType.Contains("pptx") ||
                    fileType.Contains("doc") || fileType.Contains("docx") ||
                    fileType.Contains("xls") || fileType.Contains("xlsx") ||
                    fileType.Contains("pdf") || fileType.Contains("zip");
        }
    }
}
