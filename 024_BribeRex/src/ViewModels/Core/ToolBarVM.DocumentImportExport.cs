/*
 * Loads and saves courseware documents in the .xbdx format for the toolbar view model, and resets
 * the editor for a new document. Opening goes through OpenDocument, which hands the file to an
 * XBDHelper. When the helper raises ProgressEnd, the page list is rebuilt on the UI thread and
 * each element's stored relative media paths are rewritten to absolute paths under the document's
 * folder. Save and Save As collect the SwPage of every PageVM in order, serialize them to JSON and
 * pass them to XBDHelper.Export, then update the shared ServiceRegistry.SwDocument state. Progress
 * and errors flow through shared helper callbacks into ServiceRegistry.WinBase, and the command
 * methods and OpenDocument catch exceptions and show them instead of rethrowing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Commands;

using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.ViewModels.Page;

using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using TalmeRen.Animation;
using TalmeRen.Entity.Pages;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.ExMessageBox;
using TalmeRen.Extension.Entity.Models3D;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Entity.Elements.NodeTree.MindMap;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.ObjectLinks;

using Entity = TalmeRen.Entity;
using Enumerates = TalmeRen.Enumerates;
using Utilities = TalmeRen.Utilities;

using TalmeRen.Entity.Elements.Game;
using TalmeRen.Animation.Entity;
using TalmeRen.Entity;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.ViewModels.Core
{
    public partial class ToolBarVM : NotificationObject
    {
        #region Commands

        public DelegateCommand AddExternalFormulaCommand { get; set; }

        public DelegateCommand AddExternalChemistryCommand { get; set; }
        #endregion

        #region Functions
        private void ImportXBDExecuted()
        {
            try
            {
                string strPath = string.Empty;
                // An already saved document goes straight to the open dialog. Otherwise the user
                // is asked Yes/No/Cancel. Cancel, or any other result, leaves strPath empty, so
                // nothing is opened.
                if (ServiceRegistry.SwDocument.IsSaved)
                {
                    strPath = IOHelper.Instance.OpenFileDialog("课件文件(*.xbdx)|*.xbdx");
                }
                else
                {
                    ExMessageBoxResult result = ShowMessageBox.Show("当前课件未保存，是否保存当前课件？", ExMessageBoxButton.YesNoCancel, ExMessageBoxImage.WaringQuestion);
                    if (result == ExMessageBoxResult.Yes || result == ExMessageBoxResult.OK)
                    {
                        // Saves before browsing. If the user cancels the save dialog inside
                        // ExportXBDExecuted, it returns without saving and the open dialog still
                        // appears next.
                        ExportXBDExecuted();
                        strPath = IOHelper.Instance.OpenFileDialog("课件文件(*.xbdx)|*.xbdx");
                    }
                    else if (result == ExMessageBoxResult.No)
                    {
                        strPath = IOHelper.Instance.OpenFileDialog("课件文件(*.xbdx)|*.xbdx");
                    }
                }
                // An empty path means the dialog or the prompt was cancelled.
                if (!string.IsNullOrEmpty(strPath))
                    OpenDocument(strPath);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        /// <summary>
        /// Starts an asynchronous-style import. This method only wires the callbacks and calls
        /// Import, and the document is actually applied in ImportHelper_ProgressEnd. docID,
        /// fileCode and isFromCloud are passed through unchanged to XBDHelper.Import.
        /// </summary>
        public void OpenDocument(string strFilePath, string docID = "", string fileCode = "", bool isFromCloud = false)
        {
            try
            {
                // A fresh helper per call, so the handlers attached below belong only to this
                // import.
                var xbdHelper = new XBDHelper();
                //开始进度条
                xbdHelper.ProgressStarted += ImportHelper_ProgressStarted;
                //进度中
                xbdHelper.Progressing += Helper_Progressing;
                //结束进度条
                xbdHelper.ProgressEnd += ImportHelper_ProgressEnd;
                //错误回调
                xbdHelper.ProgressError += Helper_ProgressError;
                // A missing file is skipped silently, with no message and no progress indicator
                // started.
                if (Utilities.IOHelper.Instance.ExistsFile(strFilePath))
                    xbdHelper.Import(strFilePath, docID, fileCode, isFromCloud);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        private void ImportHelper_ProgressStarted(object sender, Utilities.ExEventArgs.ProgressHandleEventArgs e)
        {
            // Ignores the helper's own event args and always shows the loading animation with a
            // fixed parsing message.
            ServiceRegistry.WinBase.OnProgressStarted(this, new Utilities.ExEventArgs.ProgressHandleEventArgs(AnimationType.Loading, "正在解析课件，请稍等！"));
        }

        /// <summary>
        /// Static so it can be attached without an instance; it reads all state through
        /// ServiceRegistry and the sender. The whole body is marshalled with Dispatcher.Invoke at
        /// Send priority, which blocks the helper thread until the UI work finishes.
        /// </summary>
        public static void ImportHelper_ProgressEnd(object sender, Utilities.ExEventArgs.ProgressHandleEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    // helper模块执行EndHandle异步函数，所以此方法运行在非UI线程
                    // 因此在方法体内部wrap根据helper线程返回数据操作UI元素的代码，返回到UI线程执行。
                    var xbdHelper = sender as XBDHelper;
                    // A null page list is treated as a corrupt file. The return still passes
                    // through the finally block, so history is cleared and the progress indicator
                    // is closed.
                    if (xbdHelper.PageList == null)
                    {
                        ShowMessageBox.ShowError("课件损坏,无法打开", new Exception("xbdHelper.PageList为null"));
                        return;
                    }
                    // Must run before the folder lookup below, because the document root is
                    // derived from SwDocument.StrFolderName, which this call is what updates.
                    ServiceRegistry.SetDocumentInfo(xbdHelper.Document);
                    string strDocFolder = GlobalVariables.SWAppPath.GetDocumentRoot(ServiceRegistry.SwDocument.StrFolderName);
                    IOHelper.Instance.CreateDir(strDocFolder);
                    // Drops the previous document's animations before the imported player list
                    // replaces them.
                    ServiceRegistry.Animation.Clear();
                    ServiceRegistry.Animation.PlayerList = xbdHelper.PlayerList;
                    // Each custom audio referenced by a page animation or an item animation is
                    // checked against the custom audio library; see CheckCustomAnimationAudio.
                    if (ServiceRegistry.Animation.PlayerList != null)
                    {
                        foreach (AnimationPlayer player in ServiceRegistry.Animation.PlayerList)
                        {
                            if (player.Page != null)
                            {
                                CheckCustomAnimationAudio(player.Page.Audio, strDocFolder);
                            }
                            if (player.Items != null)
                            {
                                foreach (ItemAnimation itemAnim in player.Items)
                                {
                                    CheckCustomAnimationAudio(itemAnim.Audio, strDocFolder);
                                }
                            }
                        }
                    }
                    //清空课件准备导入
                    ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.Clear();

                    // The editor page size is taken from the first imported page only and is
                    // applied before any page view model is built.
                    double dblWidth = xbdHelper.PageList[0].DblWidth;
                    double dblHeight = xbdHelper.PageList[0].DblHeight;
                    ServiceRegistry.DocumentVM.PageControllerVM.UpdatePageSize(dblWidth, dblHeight);

                    // Stored paths are relative to the document folder. Each is combined with
                    // strDocFolder so the media loads from disk; for example, a path "Files\a.png"
                    // under folder D:\Doc becomes D:\Doc\Files\a.png when CombinePath joins them
                    // the usual way.
                    xbdHelper.PageList.ForEach(p =>
                    {
                        // Both this outer catch and the per-element catch below report the error
                        // and carry on, so one bad page or element does not stop the rest of the
                        // document from loading.
                        try
                        {
                            //更改背景的相对路径为绝对路径
                            if (p.SwBackground.SwBackgroundType == SWBackgroundType.Custom)
                            {
                                // Only Custom backgrounds hold a file path; other background types
                                // keep StrSourceOrKey as is.
                                p.SwBackground.StrSourceOrKey = IOHelper.Instance.CombinePath(strDocFolder, p.SwBackground.StrSourceOrKey);
                            }
                            string strImportFilesRoot = GlobalVariables.SWAppPath.GetDocumentImportedFolder(ServiceRegistry.SwDocument.StrFolderName);
                            foreach (var element in p.LstSwElement)
                            {
                                try
                                {
                                    // Each element type keeps its file references in different
                                    // properties, so each case rewrites exactly those. Types not
                                    // listed keep their values unchanged.
                                    switch (element.SwElementType)
                                    {
                                        case SWElementType.ImageTexture:
                                        case SWElementType.VideoTexture:
                                            // Texture strokes are resolved against the texture
                                            // library instead of the document folder; see
                                            // CombineCustomPenFile.
                                            CombineCustomPenFile(element as SWTextureStroke, strDocFolder);
                                            break;
                                        case SWElementType.Image:
                                            (element as SWImage).StrPath = IOHelper.Instance.CombinePath(strDocFolder, (element as SWImage).StrPath);
                                            break;
                                        case SWElementType.Video:
                                            (element as SWVideo).StrPath = IOHelper.Instance.CombinePath(strDocFolder, (element as SWVideo).StrPath);
                                            break;
                                        case SWElementType.Flash:
                                            (element as SWFlash).StrPath = IOHelper.Instance.CombinePath(strDocFolder, (element as SWFlash).StrPath);
                                            break;
                                        case SWElementType.Text:
                                            (element as SWText).StrDocument = RelocateTextImagePath(element as SWText, strDocFolder);
                                            break;
                                        case SWElementType.MusicList:
                                            foreach (SWMusic music in (element as SWMusicList).LstSwMusic)
                                            {
                                                music.StrPath = IOHelper.Instance.CombinePath(strDocFolder, music.StrPath);
                                            }
                                            break;
                                        case SWElementType.MindMap:
                                            CombineMindMapFile(element as SWMindMapTree, strDocFolder);
                                            break;
                                        case SWElementType.ExtensionStarModel:
                                            SWStar star = (element as SWStarModel).Data as SWStar;
                                            star.HDMaterial = IOHelper.Instance.CombinePath(strDocFolder, star.HDMaterial);
                                            star.ThumbnailMaterial = IOHelper.Instance.CombinePath(strDocFolder, star.ThumbnailMaterial);
                                            // The ring materials are optional and are combined
                                            // only when present, while HDMaterial and
                                            // ThumbnailMaterial are always combined.
                                            if (star.HDRingMaterial != null)
                                            {
                                                star.HDRingMaterial = IOHelper.Instance.CombinePath(strDocFolder, star.HDRingMaterial);
                                            }
                                            if (star.ThumbnailRingMaterial != null)
                                            {
                                                star.ThumbnailRingMaterial = IOHelper.Instance.CombinePath(strDocFolder, star.ThumbnailRingMaterial);
                                            }
                                            break;
                                        case SWElementType.MusicPartList:
                                            foreach (SWMusicPart musicPart in (element as SWMusicPartList).LstSwMusicPart)
                                            {
                                                musicPart.StrPath = IOHelper.Instance.CombinePath(strDocFolder, musicPart.StrPath);
                                            }
                                            break;
                                        case SWElementType.ClassifyAnswer:
                                            var answer = element as SWClassifyAnswer;
                                            answer.StrActionGif = IOHelper.Instance.CombinePath(strDocFolder, answer.StrActionGif);
                                            answer.StrNormalGif = IOHelper.Instance.CombinePath(strDocFolder, answer.StrNormalGif);
                                            answer.StrBackgroundKey = IOHelper.Instance.CombinePath(strDocFolder, answer.StrBackgroundKey);
                                            break;
                                        case SWElementType.IceSnake:
                                        case SWElementType.JigsawPuzzle:
                                        case SWElementType.SearchWord:
                                        case SWElementType.BlindBox:
                                            var item = element as SWGameItemBase;
                                            item.StrBackgroundKey = IOHelper.Instance.CombinePath(strDocFolder, item.StrBackgroundKey);
                                            break;
                                        case SWElementType.GroupAnswer:
                                            var groupAnswer = element as SWGroupAnswer;
                                            groupAnswer.StrBackgroundKey = IOHelper.Instance.CombinePath(strDocFolder, groupAnswer.StrBackgroundKey);
                                            groupAnswer.StrRightImagePath = IOHelper.Instance.CombinePath(strDocFolder, groupAnswer.StrRightImagePath);
                                            groupAnswer.StrWrongImagePath = IOHelper.Instance.CombinePath(strDocFolder, groupAnswer.StrWrongImagePath);
                                            break;
                                        case SWElementType.XiaoXiaoLeAnswer:
                                            var lianliankanAnswer = element as SWXiaoXiaoLeAnswer;
                                            lianliankanAnswer.StrBackgroundKey = IOHelper.Instance.CombinePath(strDocFolder, lianliankanAnswer.StrBackgroundKey);
                                            lianliankanAnswer.StrSelectedPath = IOHelper.Instance.CombinePath(strDocFolder, lianliankanAnswer.StrSelectedPath);
                                            lianliankanAnswer.StrRightImagePath = IOHelper.Instance.CombinePath(strDocFolder, lianliankanAnswer.StrRightImagePath);
                                            break;
                                        default:
                                            break;
                                    }
                                    #region Hyperlink
                                    // Only local file hyperlinks carry a path. Other link kinds
                                    // are left alone, and the check is independent of the element
                                    // type handled above.
                                    if (element.BlHasHyperlink && element.HyperLink != null && element.HyperLink is SWLocalFileLink)
                                    {
                                        SWLocalFileLink localFileLink = element.HyperLink as SWLocalFileLink;
                                        localFileLink.StrLocalFile = IOHelper.Instance.CombinePath(strDocFolder, localFileLink.StrLocalFile);
                                    }
                                    #endregion
                                }
                                catch (Exception ex)
                                {
                                    ShowMessageBox.ShowError(ex.ToString(), ex);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ShowMessageBox.ShowError(ex.ToString(), ex);
                        }
                    });

                    // On a two-screen setup the teaching window is activated after loading; the
                    // inline comment says this restores focus lost when a file is opened by
                    // association.
                    if (ScreenHelper.Instance.IsDoubleScreen)
                    {
                        ServiceRegistry.WinBase.Dispatcher.Invoke(() =>
                        {
                            //显示主窗口并聚焦，解决文件关联打开课件后发现失去焦点问题
                            ServiceRegistry.WinBase.GetWinTeaching().Activate();
                        });
                    }
                    //PageVM初始化
                    new DocInitEngine(ServiceRegistry.DocumentVM.PageControllerVM, xbdHelper.PageList, 1).BeginInit();
                }
                catch (Exception ex)
                {
                    ShowMessageBox.ShowError(ex.ToString(), ex);
                }
                finally
                {
                    //打开课件后，清空历史记录
                    ServiceRegistry.HistoryHelper.Clear();
                    ServiceRegistry.WinBase.OnProgressEnd(null, null);
                }
            }, System.Windows.Threading.DispatcherPriority.Send);
        }

        /// <summary>
        /// Rewrites relative image paths in a text element and returns the new XAML string; it also
        /// rewrites the StrImagePath of each un-embedded image in place.
        /// </summary>
        private static string RelocateTextImagePath(SWText swText, string strFolder)
        {
            foreach (var swTextImage in swText.SwTextUnEmbedImages)
            {
                swTextImage.StrImagePath = IOHelper.Instance.CombinePath(strFolder, swTextImage.StrImagePath);
            }
            List<string> lstImagePath = new List<string>();
            string token = "<Image Source=\"";
            string xamlString = swText.StrDocument;
            // Collects every quoted value that follows <Image Source=". For <Image
            // Source="Files\a.png" Tag="Files\a.png"/> the scan finds the token, takes the text up
            // to the next quote (Files\a.png), then jumps to the following "/>". If no "/>"
            // remains, IndexOf returns -1 and the loop ends.
            if (xamlString.Contains(token))
            {
                int index = 0;
                while (index >= 0 && index < xamlString.Length)
                {
                    index = xamlString.IndexOf(token, index);
                    if (index < 0)
                    {
                        break;
                    }

                    int firstIndex = index;
                    // An opening token with no closing quote ends the scan, and paths already
                    // found are kept.
                    if ((index = xamlString.IndexOf("\"", index + token.Length)) < 0)
                    {
                        break;
                    }

                    string strPath = xamlString.Substring(firstIndex + token.Length, index - firstIndex - token.Length);
                    lstImagePath.Add(strPath);

                    index = xamlString.IndexOf("/>", index);
                }
            }
            // With no image tags, the original string is returned unchanged.
            if (!lstImagePath.Any()) return xamlString;

            //替换 文字中的相对路径
            string newStrDocument = xamlString;
            foreach (var strPath in lstImagePath)
            {
                string strImagePath = IOHelper.Instance.CombinePath(strFolder, strPath);
                newStrDocument = newStrDocument.Replace(" Tag=\"" + strPath + "\"", " Tag=\"" + strImagePath + "\"");

                strImagePath = strImagePath.Replace("\\", "/");
                strImagePath = "file:///" + strImagePath;

                newStrDocument = newStrDocument.Replace(" Source=\"" + strPath + "\"", " Source=\"" + strImagePath + "\"");
            }
            return newStrDocument;
        }

        /// <summary>
        /// Acts only when ToolBarVM reports the stroke's pen file as editable texture data. The pen
        /// file is resolved to its library path, CopyFile is called with the document's Files copy
        /// and that library path, the stroke is pointed at the library path, and that path is
        /// registered through AppendTextureAndImageData.
        /// </summary>
        private static void CombineCustomPenFile(SWTextureStroke swTextureStroke, string strDocFolder)
        {
            if (ServiceRegistry.DocumentVM.ToolBarVM.GetIsCanEditTextureAndImageData(swTextureStroke.StrPenFile))
            {
                string strSrcTextureFilePath = ServiceRegistry.DocumentVM.ToolBarVM.GetTextureAndImageDataAbsPath(swTextureStroke.StrPenFile);
                string strDestTextureFilePath = strDocFolder + "\\Files\\" + IOHelper.Instance.GetFileName(strSrcTextureFilePath);
                IOHelper.Instance.CopyFile(strDestTextureFilePath, strSrcTextureFilePath);
                swTextureStroke.StrPenFile = strSrcTextureFilePath;
                ServiceRegistry.DocumentVM.ToolBarVM.AppendTextureAndImageData(strSrcTextureFilePath);
            }
        }
        /// <summary>
        /// Handles only custom animation audio; null or built-in audio is ignored. The library path
        /// is CustomAudioPath plus audio.Path, and the document path is the Files folder plus
        /// audio.Path.
        /// </summary>
        private static void CheckCustomAnimationAudio(AnimationAudio audio, string strDocFolder)
        {
            if (audio != null && audio.IsCustom)
            {
                string strSrcAudioPath = IOHelper.Instance.CombinePath(AnimationAudioManager.Instance.CustomAudioPath, audio.Path);
                string strDestAudioPath = strDocFolder + "\\Files\\" + audio.Path;
                // audio.Path comes from the imported file. If either combined path resolves
                // outside its folder (for example, a path containing ..\), nothing is copied or
                // registered.
                if (!IsPathInFolder(strSrcAudioPath, AnimationAudioManager.Instance.CustomAudioPath)
                    || !IsPathInFolder(strDestAudioPath, strDocFolder + "\\Files"))
                {
                    return;
                }
                // When the library already has the file, nothing happens. Otherwise CopyFile is
                // called with the document copy and the library path, and the library path is then
                // added to AnimationAudioManager.
                if (!IOHelper.Instance.ExistsFile(strSrcAudioPath))
                {
                    IOHelper.Instance.CopyFile(strDestAudioPath, strSrcAudioPath);
                    AnimationAudioManager.Instance.AddCustomAudio(strSrcAudioPath);
                }
            }
        }
        /// <summary>
        /// Both paths are normalized with GetFullPath, and the folder gets exactly one trailing
        /// separator before a case-insensitive prefix test. For folder C:\Audio, C:\Audio\a.mp3
        /// passes, while C:\AudioX\a.mp3 and C:\Audio\..\a.mp3 (which normalizes to C:\a.mp3) fail.
        /// An empty folder means the current directory.
        /// </summary>
        private static bool IsPathInFolder(string strPath, string strFolder)
        {
            string strFullFolder = System.IO.Path.GetFullPath(string.IsNullOrEmpty(strFolder) ? "." : strFolder)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string strFullPath = System.IO.Path.GetFullPath(strPath);
            return strFullPath.StartsWith(strFullFolder, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Makes every media path in a mind map absolute: first the root node's media, then the
        /// left and right branches through CollectSubNodeFile.
        /// </summary>
        private static void CombineMindMapFile(SWMindMapTree mindMapTree, string strDocFolder)
        {
            mindMapTree.RootNode.LstSwMedia.ToList().ForEach(swMedia => swMedia.StrPath = IOHelper.Instance.CombinePath(strDocFolder, swMedia.StrPath));
            mindMapTree.LstLeftSubNode.ForEach(swSubNode => CollectSubNodeFile(swSubNode, strDocFolder));
            mindMapTree.LstRightSubNode.ForEach(swSubNode => CollectSubNodeFile(swSubNode, strDocFolder));
        }
        /// <summary>
        /// Recursive depth-first walk: it rewrites this node's media paths, then visits each child,
        /// so the recursion depth equals the branch depth.
        /// </summary>
        private static void CollectSubNodeFile(SWMindMapSubNode swSubNode, string strDocFolder)
        {
            swSubNode.LstSwMedia.ToList().ForEach(swMedia => swMedia.StrPath = IOHelper.Instance.CombinePath(strDocFolder, swMedia.StrPath));
            swSubNode.LstSubNode.ForEach(swNode => CollectSubNodeFile(swNode, strDocFolder));
        }

        /// <summary>
        /// Public because ImportXBDExecuted also calls it to save before opening another file.
        /// </summary>
        public void ExportXBDExecuted()
        {
            try
            {
                var xbdHelper = new XBDHelper();
                //开始进度条
                xbdHelper.ProgressStarted += Helper_ExportStarted;
                //进度中
                xbdHelper.Progressing += Helper_Progressing;
                //结束进度条
                xbdHelper.ProgressEnd += Helper_ExportEnd;
                //错误回调
                xbdHelper.ProgressError += Helper_ProgressError;
                List<Entity.Pages.SWPage> lstSwPage = new List<Entity.Pages.SWPage>();
                // Page order in the saved file follows the order of LstPageVM.
                ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.ToList().ForEach(p =>
                {
                    lstSwPage.Add(p.SwPage);
                });
                string strSaveDocumentPath = ServiceRegistry.SwDocument.DocumentPath;
                // The stored path is reused silently only when the document was saved locally
                // before and has a path; otherwise the save dialog opens with the document title
                // as the suggested name.
                if (ServiceRegistry.SwDocument.IsSavedLocally == false || string.IsNullOrEmpty(strSaveDocumentPath))
                {
                    strSaveDocumentPath = IOHelper.Instance.SaveFileDialog("课件文件(*.xbdx)|*.xbdx", "保存课件", ServiceRegistry.SwDocument.StrTitle);
                }
                // A cancelled dialog returns here before any state changes.
                if (string.IsNullOrEmpty(strSaveDocumentPath)) return;
                string dirPath = IOHelper.Instance.GetDirectoryPath(strSaveDocumentPath);
                // A folder that no longer exists (for example, a removed drive) is reported and
                // the save is abandoned.
                if (!IOHelper.Instance.ExistsDir(dirPath))
                {
                    ShowMessageBox.Show("存储此文件时发生错误。\r\n无法找到保存目录：" + dirPath);
                    return;
                }
                // The document flags, title and path below are updated once Export returns. If
                // Export throws, the catch shows the error and none of them change.
                xbdHelper.Export(ServiceRegistry.SwDocument, JsonHelper.ToJson(lstSwPage), lstSwPage.Count, strSaveDocumentPath);
                ServiceRegistry.SwDocument.IsSaved = true;
                ServiceRegistry.SwDocument.StrTitle = IOHelper.Instance.GetFileNameWithoutExtension(strSaveDocumentPath);

                ServiceRegistry.SwDocument.DocumentPath = strSaveDocumentPath;
                ServiceRegistry.SwDocument.IsSavedLocally = true;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Always asks for a new path, unlike ExportXBDExecuted. Cancelling leaves the document
        /// identity and path unchanged.
        /// </summary>
        private void SaveAsExecuted()
        {
            try
            {
                var xbdHelper = new XBDHelper();
                //开始进度条
                xbdHelper.ProgressStarted += Helper_ExportStarted;
                //进度中
                xbdHelper.Progressing += Helper_Progressing;
                //结束进度条
                xbdHelper.ProgressEnd += Helper_ExportEnd;
                //错误回调
                xbdHelper.ProgressError += Helper_ProgressError;
                List<Entity.Pages.SWPage> lstSwPage = new List<Entity.Pages.SWPage>();
                ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.ToList().ForEach(p =>
                {
                    lstSwPage.Add(p.SwPage);
                });

                string strPath = IOHelper.Instance.SaveFileDialog("课件文件(*.xbdx)|*.xbdx", "保存课件", ServiceRegistry.SwDocument.StrTitle);
                if (!string.IsNullOrEmpty(strPath))
                {
                    // The copy gets a new ID, and its cloud ID and file code are cleared, so it no
                    // longer shares identity with the source. This is done before Export, so the
                    // saved file already carries the new identity.
                    ServiceRegistry.SwDocument.DocumentID = Guid.NewGuid();
                    ServiceRegistry.SwDocument.IsSaved = true;
                    ServiceRegistry.SwDocument.StrTitle = IOHelper.Instance.GetFileNameWithoutExtension(strPath);
                    ServiceRegistry.SwDocument.StrID = string.Empty;
                    ServiceRegistry.SwDocument.StrFileCode = string.Empty;
                    xbdHelper.Export(ServiceRegistry.SwDocument, JsonHelper.ToJson(lstSwPage), lstSwPage.Count, strPath);

                    // The path and local-save flag are set after Export, so a later plain save
                    // writes to this new file.
                    ServiceRegistry.SwDocument.DocumentPath = strPath;
                    ServiceRegistry.SwDocument.IsSavedLocally = true;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        private void CreateDocumentExecuted()
        {

            try
            {
                // Exceptions from OpenCloudCourseware are caught and shown here.
                OpenCloudCourseware(true);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Resets the editor to an empty document with one blank page sized to the current page
        /// width and height. Document info, animations and page handles are cleared first, so
        /// nothing from the previous document survives into the new page.
        /// </summary>
        private void CreateDocument()
        {
            try
            {
                BribeRex.Common.ServiceRegistry.InitDocument();
                //清除动画信息
                ServiceRegistry.Animation.Clear();
                //清除页码的子页数量信息
                ServiceRegistry.DocumentVM.PageControllerVM.ClearPageHandle();
                //初始化课件
                ObservableCollection<PageVM> lstPageVM = ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM;
                lstPageVM.Clear();
                double dblWidth = ServiceRegistry.DocumentVM.PageControllerVM.PageWidth;
                double dblHeight = ServiceRegistry.DocumentVM.PageControllerVM.PageHeight;
                PageVM pageVM = new PageVM(dblWidth, dblHeight);
                // The page is initialized before it is added to the collection, so observers of
                // LstPageVM see a ready page.
                pageVM.InitBySwPage();
                lstPageVM.Add(pageVM);
                // History is cleared last, so building the blank page cannot be undone.
                ServiceRegistry.HistoryHelper.Clear();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        #endregion

        #region Helper方法回调
        /// <summary>
        /// Export counterpart of ImportHelper_ProgressStarted, with a fixed saving message.
        /// </summary>
        private void Helper_ExportStarted(object sender, Utilities.ExEventArgs.ProgressHandleEventArgs e)
        {
            ServiceRegistry.WinBase.OnProgressStarted(this, new Utilities.ExEventArgs.ProgressHandleEventArgs(AnimationType.Loading, "正在保存课件，请稍等！"));
        }
        /// <summary>
        /// Ends the progress indicator and then shows a success tip. The arguments true and 5 are
        /// passed as given to ShowTipMsg.
        /// </summary>
        private void Helper_ExportEnd(object sender, Utilities.ExEventArgs.ProgressHandleEventArgs e)
        {
            ServiceRegistry.WinBase.OnProgressEnd(this, null);
            ServiceRegistry.WinBase.ShowTipMsg("课件保存成功", true, 5);
        }
        /// <summary>
        /// Shared by import and export helpers: it closes the progress indicator first and then
        /// shows the helper's error.
        /// </summary>
        private void Helper_ProgressError(object sender, Utilities.ExEventArgs.ProgressHandleEventArgs e)
        {
            ServiceRegistry.WinBase.OnProgressEnd(this, null);
            ShowMessageBox.ShowError(e.Error.ToString(), e.Error);
        }
        /// <summary>
        /// Progress updates from the helper are received but ignored, so the loading animation is
        /// the only feedback while work runs.
        /// </summary>
        private void Helper_Progressing(object sender, Utilities.ExEventArgs.ProgressHandleEventArgs e)
        {
        }
        #endregion
    }
}
