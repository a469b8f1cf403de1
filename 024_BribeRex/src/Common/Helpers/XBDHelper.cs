/*
 * Loads, creates and saves documents as compressed packages. A package holds three JSON entries,
 * "Doc", "Pages" and "Animations", plus the media they point to. Import and CreateByTheme unpack a
 * package into a fresh GUID-named document folder. On the WPF dispatcher they then reset the page
 * view models and fill Document, PageList and PlayerList. Export does the opposite: it copies
 * every referenced file into a temp folder named after the document, rewrites page paths to be
 * relative to that folder, and zips it. All three run on a background task and report through the
 * progress events, sending ProgressEnd with null arguments on success and ProgressError on any
 * exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using BribeRex.Common.Game;
using BribeRex.ViewModels.Page;
using TalmeRen.Animation;
using TalmeRen.Animation.Entity;
using TalmeRen.Entity;
using TalmeRen.Entity.Document;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.NodeTree.MindMap;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.ObjectLinks;
using TalmeRen.Entity.Pages;
using TalmeRen.Enumerates;
using TalmeRen.Extension.Entity.Models3D;
using TalmeRen.Interface.Progress;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.Common.Helpers {
    /// <summary>
    /// Raises the progress events itself, so the public On* methods can also be wired as handlers
    /// to forward another source's progress; they always re-raise with this helper as sender.
    /// </summary>
    public class XBDHelper : IProgressEvent {
        /// <summary>
        /// 文档对象
        /// </summary>
        public SWDocument Document {
            // Set on the UI thread by Import or CreateByTheme; callers should read it only after
            // ProgressEnd has fired.
            get; set;
        }

        /// <summary>
        /// 页面集合
        /// </summary>
        public List<SWPage> PageList {
            // Holds the deserialized pages of the last imported or theme-created package, in
            // stored order.
            get; set;
        }

        /// <summary>
        /// 动画播放器集合
        /// </summary>
        public List<AnimationPlayer> PlayerList {
            // Never left null after a successful Import or CreateByTheme, because a missing or
            // empty Animations entry is replaced with an empty list.
            get; set;
        }

        #region 进度相关
        /// <summary>
        /// 进度开始事件
        /// </summary>
        public event EventHandler<ProgressHandleEventArgs> ProgressStarted;

        /// <summary>
        /// 进度中事件
        /// </summary>
        public event EventHandler<ProgressHandleEventArgs> Progressing;

        /// <summary>
        /// 进度完成事件
        /// </summary>
        public event EventHandler<ProgressHandleEventArgs> ProgressEnd;

        /// <summary>
        /// 进度发生错误
        /// </summary>
        public event EventHandler<ProgressHandleEventArgs> ProgressError;

        /// <summary>
        /// 进度被取消
        /// </summary>
        public event EventHandler ProgressCancel;

        /// <summary>
        /// 进度被退出
        /// </summary>
        public event EventHandler ProgressExit;

        /// <summary>
        /// Ignores the incoming sender so listeners always see this helper as the source, whichever
        /// component reported the step.
        /// </summary>
        public void OnProgressEnd(object sender, ProgressHandleEventArgs e) {
            ProgressEnd?.Invoke(this, e);
        }

        public void OnProgressError(object sender, ProgressHandleEventArgs e) {
            ProgressError?.Invoke(this, e);
        }

        /// <summary>
        /// Export calls this once per page with a step of 1, against the page count passed to
        /// OnProgressStarted.
        /// </summary>
        public void OnProgressing(object sender, ProgressHandleEventArgs e) {
            Progressing?.Invoke(this, e);
        }

        public void OnProgressStarted(object sender, ProgressHandleEventArgs e) {
            ProgressStarted?.Invoke(this, e);
        }

        public void OnProgressCancel(object sender, EventArgs e) {

        }

        public void OnProgressExit(object sender, EventArgs e) {

        }
        #endregion

        #region 打开
        /// <summary>
        /// Runs asynchronously and returns at once; the outcome arrives only through ProgressEnd or
        /// ProgressError. docID and fileCode are copied onto the loaded document as given, and
        /// isFromCloud decides IsSavedLocally.
        /// </summary>
        public void Import(string path, string docID = "", string fileCode = "", bool isFromCloud = false) {
            Task.Factory.StartNew(() => {
                try
                {
                    // Reports a total of 100 with 0 done; no intermediate steps follow, so the
                    // next event is either end or error.
                    OnProgressStarted(this, new ProgressHandleEventArgs(100, 0));

                    // A new GUID per import gives each opened package its own document root, so
                    // reopening the same file never overwrites a folder still in use.
                    Guid folderName = Guid.NewGuid();
                    string strDocFolder = GlobalVariables.SWAppPath.GetDocumentRoot(folderName);
                    //先解压缩出来
                    SharpZipHelper.DecomparessFile(path, strDocFolder);
                    //获取json文本加载（切换文档的时候暂时不要切换）
                    string strDocFile = IOHelper.Instance.CombinePath(strDocFolder, "Doc");
                    // These paths point at entries inside the extracted package, not at the
                    // original archive.
                    string strPagesFile = IOHelper.Instance.CombinePath(strDocFolder, "Pages");
                    string strAnimationFile = IOHelper.Instance.CombinePath(strDocFolder, "Animations");

                    // View models and shared services must be touched on the UI thread.
                    // Dispatcher.Invoke blocks this task until the lambda finishes and rethrows
                    // its exceptions, so failures inside it still reach the catch below.
                    Application.Current.Dispatcher.Invoke(() => {
                        //加载文档时清空以前的页面
                        var lstPageVm = ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM;
                        // The page list is cleared and seeded with one blank 1920×1080 page before
                        // the document JSON is parsed, so the view never shows pages from the
                        // previous document.
                        lstPageVm.Clear();
                        PageVM pageVm = new PageVM(1920, 1080);
                        pageVm.InitBySwPage();
                        lstPageVm.Add(pageVm);
                        Document = JsonHelper.ToObject<SWDocument>(IOHelper.Instance.Read(strDocFile));

                        //记录文档标题
                        if (!path.Contains(GlobalVariables.SWAppPath.SystemDocumentPath))
                            Document.StrTitle = IOHelper.Instance.GetFileNameWithoutExtension(path);

                        // These values come from the caller and the new folder, not from the
                        // stored JSON, so they overwrite whatever the package saved.
                        Document.StrID = docID;
                        Document.StrFileCode = fileCode;
                        Document.StrFolderName = folderName;
                        Document.DocumentPath = path;
                        // A freshly opened document counts as saved; IsSavedLocally is false only
                        // for cloud-sourced imports.
                        Document.IsSaved = true;
                        Document.IsSavedLocally = !isFromCloud;
                        PageList = JsonHelper.ToObject<List<SWPage>>(IOHelper.Instance.Read(strPagesFile));

                        foreach (var page in PageList)
                        {
                            // For game pages the stored config path is replaced by one rebuilt
                            // from the config id under the extracted folder. Each path is checked
                            // first, so an id such as "../x" that resolves outside the folder
                            // throws InvalidDataException. That exception aborts the import and
                            // surfaces as ProgressError.
                            if (page.IsGamePage())
                            {
                                page.GameData.StrGameConfigPath = EnsureInsideFolder(strDocFolder, IOHelper.Instance.CombinePath(strDocFolder, "Files/GameConfig/" + page.GameData.StrGameConfigId));
                                ServiceRegistry.GameService.ImportGame(page.GameData, strDocFolder);
                            }
                        }

                        // The game service receives the extracted folder root so it can resolve
                        // game resources relative to it.
                        PlayerList = JsonHelper.ToObject<List<AnimationPlayer>>(IOHelper.Instance.Read(strAnimationFile));
                        if (PlayerList == null)
                            PlayerList = new List<AnimationPlayer>();

                        // Raised from inside the dispatcher lambda, so ProgressEnd handlers run on
                        // the UI thread.
                        OnProgressEnd(this, null);

                    });
                }
                catch (Exception ex)
                {
                    // Catches failures from unzipping, reading, JSON parsing, the folder checks
                    // and the dispatcher lambda alike.
                    OnProgressError(this, new ProgressHandleEventArgs(ex));
                }
            });
        }

        /// <summary>
        /// Both paths are made absolute, and the base gets exactly one trailing separator before
        /// the prefix test. This stops a sibling such as "C:\doc2\a" from passing as inside
        /// "C:\doc". For example, base "C:\doc" and path "C:\doc\..\x" resolve to "C:\doc\" and
        /// "C:\x", so the method throws. On success the original, unnormalized path is returned.
        /// </summary>
        private static string EnsureInsideFolder(string baseFolder, string path) {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            // The comparison ignores case, matching Windows file-system behaviour.
            if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("Document path lies outside the document folder.");
            return path;
        }

        /// <summary>
        /// Builds a new, unsaved-to-disk document from a theme package: the theme's pages and
        /// animations are kept, but identity and metadata are reset. Like Import, it reports only
        /// start and then end or error.
        /// </summary>
        public void CreateByTheme(string path) {
            Task.Factory.StartNew(() => {
                try {
                    OnProgressStarted(this, new ProgressHandleEventArgs(100, 0));

                    // Each theme use also gets its own GUID folder, so two documents made from the
                    // same theme do not share files.
                    Guid folderName = Guid.NewGuid();
                    string strDocFolder = GlobalVariables.SWAppPath.GetDocumentRoot(folderName);
                    //先解压缩出来
                    SharpZipHelper.DecomparessFile(path, strDocFolder);
                    //获取json文本加载（切换文档的时候暂时不要切换）
                    string strDocFile = IOHelper.Instance.CombinePath(strDocFolder, "Doc");
                    string strPagesFile = IOHelper.Instance.CombinePath(strDocFolder, "Pages");
                    string filesPath = IOHelper.Instance.CombinePath(strDocFolder, "Files");
                    string strAnimationFile = IOHelper.Instance.CombinePath(strDocFolder, "Animations");

                    // Same UI-thread reset as Import: one blank 1920×1080 page replaces the old
                    // page view models before the theme is parsed.
                    Application.Current.Dispatcher.Invoke(() => {
                        //加载文档时清空以前的页面
                        var lstPageVm = ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM;
                        lstPageVm.Clear();
                        PageVM pageVm = new PageVM(1920, 1080);
                        pageVm.InitBySwPage();
                        lstPageVm.Add(pageVm);
                        Document = JsonHelper.ToObject<SWDocument>(IOHelper.Instance.Read(strDocFile));

                        // Everything that ties the document to a stored file or server record is
                        // cleared or regenerated. A new DocumentID plus empty StrID, StrFileCode
                        // and DocumentPath make it a new document; version, grade and subject go
                        // back to 0.
                        Document.StrFolderName = folderName;
                        Document.DblVerson = 0;
                        Document.DocumentID = Guid.NewGuid();
                        Document.DocumentPath = string.Empty;
                        Document.IntGradeID = 0;
                        Document.StrID = string.Empty;
                        Document.StrFileCode = string.Empty;
                        Document.IntSubjectID = 0;
                        Document.StrAuthor = "BRASATOR-EDU";
                        // Creation and update times are both set to now in "yyyy-MM-dd HH:mm:ss"
                        // form, so the new document starts with equal timestamps.
                        Document.StrCreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        Document.StrTitle = TimeHelper.Instance.ThemeTitleName;
                        Document.StrUpdateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        Document.IsSaved = true;
                        PageList = JsonHelper.ToObject<List<SWPage>>(IOHelper.Instance.Read(strPagesFile));

                        // The theme's first page supplies the app-wide default background, marked
                        // as manually set. This requires the theme to hold at least one page; an
                        // empty Pages list throws here and is reported through ProgressError.
                        ServiceRegistry.HasManualSetDefaultBackground = true;

                        ServiceRegistry.DefaultBackground.SwBackgroundType = PageList[0].SwBackground.SwBackgroundType;

                        // The stored background key is treated as relative to the extracted
                        // folder. It is checked to stay inside that folder before being used as
                        // the default background and applied to the designer page.
                        var filePath = EnsureInsideFolder(strDocFolder, Path.Combine(strDocFolder, PageList[0].SwBackground.StrSourceOrKey));

                        ServiceRegistry.DefaultBackground.StrSourceOrKey = filePath;

                        ServiceRegistry.DesignerPage.SetBackgroundByImage(filePath);

                        PlayerList = JsonHelper.ToObject<List<AnimationPlayer>>(IOHelper.Instance.Read(strAnimationFile));
                        if (PlayerList == null)
                            PlayerList = new List<AnimationPlayer>();

                        OnProgressEnd(this, null);
                    });
                }
                catch (Exception ex) {
                    OnProgressError(this, new ProgressHandleEventArgs(ex));
                }
            });
        }
        #endregion

        #region 保存
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="doc">文档</param>
        /// <param name="strPagesJson">页面Json</param>
        /// <param name="intPageCount">页面数</param>
        /// <param name="path">保存路径</param>
        public void Export(SWDocument doc, string strPagesJson, int intPageCount, string path) {
            // Works on a copy of the pages deserialized from strPagesJson, so path rewriting never
            // alters the caller's live page objects. Animation audio, by contrast, is rewritten on
            // the shared player list.
            Task.Factory.StartNew(() => {
                try {
                    var lstSwPage = JsonHelper.ToObject<List<SWPage>>(strPagesJson);

                    // The total is intPageCount, and each page loop iteration adds one step. If
                    // the count differs from the JSON's page number, the progress ratio will not
                    // reach exactly complete.
                    OnProgressStarted(this, new ProgressHandleEventArgs(intPageCount, 0));

                    //最后的保存路径
                    string strSaveFolder = IOHelper.Instance.CombinePath(GlobalVariables.SWAppPath.TempFilesPath, doc.StrFolderName.ToString());
                    // The save folder sits under the temp path, named by the document's folder
                    // GUID. It is deleted and recreated so files from an earlier export are not
                    // zipped again.
                    IOHelper.Instance.DeleteDir(strSaveFolder);
                    IOHelper.Instance.CreateDir(strSaveFolder);

                    // strDocFolder is the document's working folder, where referenced files live
                    // or are first copied. strSaveFolder is the staging folder that becomes the
                    // archive.
                    string strDocFolder = GlobalVariables.SWAppPath.GetDocumentRoot(doc.StrFolderName);
                    string strDocFile = IOHelper.Instance.CombinePath(strSaveFolder, "Doc");
                    string strPagesFile = IOHelper.Instance.CombinePath(strSaveFolder, "Pages");
                    string strAnimationFile = IOHelper.Instance.CombinePath(strSaveFolder, "Animations");

                    // All three entries are created up front, so the archive always contains an
                    // Animations file even when no players exist and nothing is written to it.
                    IOHelper.Instance.CreateNewFile(strDocFile);
                    IOHelper.Instance.CreateNewFile(strPagesFile);
                    IOHelper.Instance.CreateNewFile(strAnimationFile);

                    //不要把ID存储到文档里面去
                    string strID = doc.StrID;
                    doc.StrID = string.Empty;
                    string strTemp = JsonHelper.ToJson<SWDocument>(doc);
                    doc.StrID = strID;
                    IOHelper.Instance.Write(strDocFile, strTemp);

                    //保存动画音频
                    if (ServiceRegistry.Animation.PlayerList != null) {
                        foreach (var player in ServiceRegistry.Animation.PlayerList) {
                            if (player.Page != null)
                                this.CollectAnimationAudio(player.Page.Audio, strSaveFolder);
                            if (player.Items != null)
                                foreach (var item in player.Items)
                                    this.CollectAnimationAudio(item.Audio, strSaveFolder);
                        }
                        //写入动画播放工程文件
                        string animationStr = JsonHelper.ToJson<List<AnimationPlayer>>(ServiceRegistry.Animation.PlayerList);
                        IOHelper.Instance.Write(strAnimationFile, animationStr);
                    }

                    //引用关系迁移
                    foreach (var page in lstSwPage) {
                        // Game pages copy their config folder into the package once. SaveGame's
                        // callback maps each resource (folder flag, path) to a package-relative
                        // path via CollectGameFolderOrFile.
                        if (page.IsGamePage()) {
                            CollectGameConfigToDocPath(strSaveFolder, page.GameData);
                            GameService.Instance.SaveGame(page.GameData, (b, s) => CollectGameFolderOrFile(b, s, strDocFolder, strSaveFolder));
                        }

                        // Only static-image backgrounds reference a file; other background types
                        // keep their key unchanged.
                        if (page.SwBackground.SwBackgroundType == SWBackgroundType.StaticImage)
                            page.SwBackground.StrSourceOrKey = this.CollectFileToDocPath(page.SwBackground.StrSourceOrKey, strDocFolder, strSaveFolder);

                        // Each element type that points at external media has those paths copied
                        // into the package and replaced with relative ones. Types not listed in
                        // the switch pass through unchanged, apart from the hyperlink check below.
                        foreach (var currentSwElement in page.LstSwElement) {
                            SWElementType strElementType = currentSwElement.SwElementType;
                            switch (strElementType) {
                                case SWElementType.PenShapeFill:
                                case SWElementType.PenShapeStroke:
                                    ((SWTextureStroke)currentSwElement).StrPenFile = this.CollectCustomPenFile(((SWTextureStroke)currentSwElement).StrPenFile, strSaveFolder);
                                    break;
                                case SWElementType.SWImage:
                                    ((SWImage)currentSwElement).StrPath = this.CollectFileToDocPath(((SWImage)currentSwElement).StrPath, strDocFolder, strSaveFolder);
                                    break;
                                case SWElementType.SWVideo:
                                    ((SWVideo)currentSwElement).StrPath = this.CollectFileToDocPath(((SWVideo)currentSwElement).StrPath, strDocFolder, strSaveFolder);
                                    break;
                                case SWElementType.SWFlash:
                                    ((SWFlash)currentSwElement).StrPath = this.CollectFileToDocPath(((SWFlash)currentSwElement).StrPath, strDocFolder, strSaveFolder);
                                    break;

                                case SWElementType.SWText:
                                    SWText swText = (SWText)currentSwElement;
                                    // Rich text is handled apart from other media because image
                                    // paths sit both in SwTextUnEmbedImages and inside the
                                    // StrDocument markup.
                                    swText.StrDocument = this.CollectTextImageToDocFolder(swText, strDocFolder, strSaveFolder);
                                    break;

                                case SWElementType.SWMusicList:
                                {
                                    foreach (var swMusic in ((SWMusicList)currentSwElement).LstSwMusic)
                                        swMusic.StrPath = this.CollectFileToDocPath(swMusic.StrPath, strDocFolder, strSaveFolder);
                                }
                                break;

                                case SWElementType.SWMindMapTree:
                                    CollectMindMapFile((SWMindMapTree)currentSwElement, strDocFolder, strSaveFolder);
                                    break;

                                case SWElementType.SWStarModel:

                                    //这下是能确定的，因为目前只有这种类型才使用Star
                                    var swStar = ((SWStarModel)currentSwElement).Data as SWStar;

                                    // HD and thumbnail materials are always collected; ring
                                    // materials are optional and only collected when present.
                                    swStar.HDMaterial = this.CollectFileToDocPath(swStar.HDMaterial, strDocFolder, strSaveFolder);
                                    swStar.ThumbnailMaterial = this.CollectFileToDocPath(swStar.ThumbnailMaterial, strDocFolder, strSaveFolder);

                                    if (swStar.HDRingMaterial != null)
                                        swStar.HDRingMaterial = this.CollectFileToDocPath(swStar.HDRingMaterial, strDocFolder, strSaveFolder);

                                    if (swStar.ThumbnailRingMaterial != null)
                                        swStar.ThumbnailRingMaterial = this.CollectFileToDocPath(swStar.ThumbnailRingMaterial, strDocFolder, strSaveFolder);
                                    break;

                                case SWElementType.SWMusicPartList:
                                {
                                    foreach (var swMusic in ((SWMusicPartList)currentSwElement).LstSwMusicPart)
                                        swMusic.StrPath = this.CollectFileToDocPath(swMusic.StrPath, strDocFolder, strSaveFolder);
                                }
                                break;

                                case SWElementType.SWClassifyAnswer:
                                {
                                    SWClassifyAnswer classifyAnswer = currentSwElement as SWClassifyAnswer;
                                    // Animation GIFs are collected as folders and the background
                                    // as a single file, both placed under Files/GameConfig in the
                                    // package.
                                    classifyAnswer.StrActionGif = this.CollectGameFolderToDocPath(classifyAnswer.StrActionGif, strDocFolder, strSaveFolder);
                                    classifyAnswer.StrNormalGif = this.CollectGameFolderToDocPath(classifyAnswer.StrNormalGif, strDocFolder, strSaveFolder);
                                    classifyAnswer.StrBackgroundKey = this.CollectGameFileToDocPath(classifyAnswer.StrBackgroundKey, strDocFolder, strSaveFolder);
                                }
                                break;

                                case SWElementType.SWFallingItem:
                                case SWElementType.SWSimplevilleAnswer:
                                case SWElementType.SWRandomXiaoXiaoLeAnswer:
                                case SWElementType.SWBulbAnswer:
                                {
                                    SWGameItemBase item = currentSwElement as SWGameItemBase;
                                    item.StrBackgroundKey = this.CollectGameFileToDocPath(item.StrBackgroundKey, strDocFolder, strSaveFolder);
                                }
                                break;

                                case SWElementType.SWGroupAnswer:
                                {
                                    SWGroupAnswer item = currentSwElement as SWGroupAnswer;
                                    // Background keys are collected as files, while right and
                                    // wrong images are collected as folders.
                                    item.StrBackgroundKey = this.CollectGameFolderOrFile(false, item.StrBackgroundKey, strDocFolder, strSaveFolder);
                                    item.StrRightImagePath = this.CollectGameFolderOrFile(true, item.StrRightImagePath, strDocFolder, strSaveFolder);
                                    item.StrWrongImagePath = this.CollectGameFolderOrFile(true, item.StrWrongImagePath, strDocFolder, strSaveFolder);
                                }
                                break;

                                case SWElementType.SWXiaoXiaoLeAnswer:
                                {
                                    SWXiaoXiaoLeAnswer item = currentSwElement as SWXiaoXiaoLeAnswer;
                                    item.StrBackgroundKey = this.CollectGameFolderOrFile(false, item.StrBackgroundKey, strDocFolder, strSaveFolder);
                                    // Background and selected image are files; only the
                                    // right-answer image is collected as a folder.
                                    item.StrSelectedPath = this.CollectGameFolderOrFile(false, item.StrSelectedPath, strDocFolder, strSaveFolder);
                                    item.StrRightImagePath = this.CollectGameFolderOrFile(true, item.StrRightImagePath, strDocFolder, strSaveFolder);
                                }
                                break;
                            }

                            //迁移互动链接的文件
                            if (currentSwElement.BlHasHyperlink && currentSwElement.HyperLink != null && currentSwElement.HyperLink is SWLocalFileLink) {
                                SWLocalFileLink localFileLink = currentSwElement.HyperLink as SWLocalFileLink;
                                localFileLink.StrLocalFile = this.CollectFileToDocPath(localFileLink.StrLocalFile, strDocFolder, strSaveFolder);
                            }
                        }
                        OnProgressing(this, new ProgressHandleEventArgs(1));
                    }

                    // Re-serializing the copies writes the rewritten relative paths into the Pages
                    // entry.
                    strPagesJson = JsonHelper.ToJson(lstSwPage);

                    IOHelper.Instance.Write(strPagesFile, strPagesJson);

                    //压缩目录
                    SharpZipHelper.CompressFile(IOHelper.Instance.GetPaths(strSaveFolder), path);
                    OnProgressEnd(this, null);
                }
                catch (Exception ex) {
                    OnProgressError(this, new ProgressHandleEventArgs(ex));
                }
            });
        }

        /// <summary>
        /// Returns the text markup with every embedded image source replaced by its
        /// package-relative path. Unembedded images are collected first and their objects updated
        /// in place.
        /// </summary>
        private string CollectTextImageToDocFolder(SWText swText, string strDocFolder, string strSaveFolder) {
            foreach (SWTextImage swTextImage in swText.SwTextUnEmbedImages)
                swTextImage.StrImagePath = this.CollectFileToDocPath(swTextImage.StrImagePath, strDocFolder, strSaveFolder);

            List<string> strLstImagePath = new List<string>();

            string strIndexer = "<Image Source=\"";
            string strText = swText.StrDocument;

            if (strText.Contains(strIndexer)) {
                int intTempIndex = 0;
                while (intTempIndex >= 0 && intTempIndex < strText.Length) {
                    intTempIndex = strText.IndexOf(strIndexer, intTempIndex);
                    if (intTempIndex < 0)
                        break;

                    int endIndex = intTempIndex;
                    if (intTempIndex >= 0) {
                        endIndex = strText.IndexOf("\"", intTempIndex + strIndexer.Length);

                        if (endIndex < 0)
                            break;

                        var temp = strText.Substring(intTempIndex + strIndexer.Length, endIndex - intTempIndex - strIndexer.Length);      //获取地址

                        strLstImagePath.Add(temp);
                    }

                    intTempIndex = strText.IndexOf("/>", endIndex);
                }
            }

            // Markup without image sources is returned unchanged, with nothing copied.
            if (!strLstImagePath.Any())
                return strText;

            string tempResult = strText;

            foreach (var path in strLstImagePath) {
                var strPath = path;
                if (strPath.Contains("file:///"))
                    strPath = strPath.Replace("file:///", "");

                if (strPath.Contains("/"))
                    strPath = strPath.Replace("/", "\\");

                var newStrPath = this.CollectFileToDocPath(strPath, strDocFolder, strSaveFolder);

                tempResult = tempResult.Replace(strPath, newStrPath);
                tempResult = tempResult.Replace(path, newStrPath);
            }
            return tempResult;
        }

        /// <summary>
        /// 收集文档里的动画音频.
        /// </summary>
        /// <param name="audio">动画音频.</param>
        /// <param name="strSaveFolder">保存目录.</param>
        private void CollectAnimationAudio(AnimationAudio audio, string strSaveFolder) {
            // Only custom audio is packaged. Built-in audio keeps its path and is not copied,
            // presumably being resolved from the application's own audio set.
            if (audio != null) {
                string audioFilePath = strSaveFolder + "\\Files\\";
                IOHelper.Instance.CreateDir(audioFilePath);

                string fileFullName = string.Empty;
                if (audio.IsCustom) {
                    fileFullName = IOHelper.Instance.CombinePath(AnimationAudioManager.Instance.CustomAudioPath, audio.Path);
                    // The player's path becomes just the file name, and the file is copied to the
                    // package's Files folder. Loading therefore expects custom animation audio to
                    // sit directly in Files.
                    audio.Path = IOHelper.Instance.GetFileName(fileFullName);                // 更改音频的Path（只保留音频名称）
                    IOHelper.Instance.CopyFile(fileFullName, IOHelper.Instance.CombinePath(audioFilePath, audio.Path));   // 拷贝到目标目录的Files/
                }
            }
        }

        /// <summary>
        /// 收集思维导图的引用文件.
        /// </summary>
        /// <param name="mindMapTree">思维导图.</param>
        /// <param name="strDocFolder">源文件目录.</param>
        /// <param name="strSaveFolder">保存目录.</param>
        private void CollectMindMapFile(SWMindMapTree mindMapTree, string strDocFolder, string strSaveFolder) {
            //收集根节点
            mindMapTree.RootNode.LstSwMedia.ToList().ForEach((swMedia => {
                // Root-node media are collected first; then both side lists are walked recursively
                // through CollectSubNodeFile.
                swMedia.StrPath = CollectFileToDocPath(swMedia.StrPath, strDocFolder, strSaveFolder);
            }));

            //左侧子节点
            mindMapTree.LstLeftSubNode.ForEach(swSubNode => {
                CollectSubNodeFile(swSubNode, strDocFolder, strSaveFolder);
            });

            //右侧子节点
            mindMapTree.LstRightSubNode.ForEach(swSubNode => {
                CollectSubNodeFile(swSubNode, strDocFolder, strSaveFolder);
            });
        }

        /// <summary>
        /// 收集子节点文件.
        /// </summary>
        /// <param name="swSubNode">子节点</param>
        /// <param name="strDocFolder">源文件目录.</param>
        /// <param name="strSaveFolder">保存目录.</param>
        private void CollectSubNodeFile(SWMindMapSubNode swSubNode, string strDocFolder, string strSaveFolder) {
            // Depth-first: a node's own media are collected before its children, and recursion
            // follows LstSubNode to any depth.
            swSubNode.LstSwMedia.ToList().ForEach((swMedia => {
                swMedia.StrPath = CollectFileToDocPath(swMedia.StrPath, strDocFolder, strSaveFolder);
            }));

            swSubNode.LstSubNode.ForEach(subNode => {
                CollectSubNodeFile(subNode, strDocFolder, strSaveFolder);
            });
        }

        /// <summary>
        /// Two copies happen. A file outside the document folder is first copied into
        /// docFolder\Files, then into the package's Files folder, both under the file's name alone.
        /// The returned path drops the document-folder prefix. Example: doc "D:\d", source
        /// "E:\p\a.png" gives "D:\d\Files\a.png", then a copy to save\Files\a.png, and the method
        /// returns "Files\a.png".
        /// </summary>
        private string CollectFileToDocPath(string strPath, string strDocFolder, string strSaveFolder) {
            // Containment is a plain substring test on the raw string, so only paths literally
            // including the document-folder text count as already inside.
            if (!strPath.Contains(strDocFolder)) {
                string strNewPath = strDocFolder + "\\Files\\" + IOHelper.Instance.GetFileName(strPath);
                IOHelper.Instance.CreateDir(strDocFolder + "\\Files\\");
                IOHelper.Instance.CopyFile(strPath, strNewPath);//文档还没有时将文件先导过去
                strPath = strNewPath;
            }

            string strFolder = IOHelper.Instance.CombinePath(strSaveFolder, "Files");
            IOHelper.Instance.CreateDir(strFolder);
            IOHelper.Instance.CopyFile(strPath, IOHelper.Instance.CombinePath(strFolder, IOHelper.Instance.GetFileName(strPath)));

            strPath = strPath.Replace(strDocFolder + "\\", "");
            return strPath;
        }

        /// <summary>
        /// 迁移游戏本身的配置
        /// </summary>
        /// <param name="targetPath">要保存的路径</param>
        /// <param name="gameData">游戏数据</param>
        private void CollectGameConfigToDocPath(string targetPath, SWGameData gameData) {
            // The config folder is copied once per config id; later pages using the same id find
            // the folder present and skip the copy.
            string dirPath = IOHelper.Instance.CombinePath(targetPath, "Files/GameConfig/" + gameData.StrGameConfigId);

            if (IOHelper.Instance.ExistsDir(dirPath))
                return;

            //先创立，再复制
            IOHelper.Instance.CreateDir(dirPath);
            IOHelper.Instance.CopyDir(gameData.StrGameConfigPath, dirPath);
        }

        /// <summary>
        /// 迁移文件夹形式的文件
        /// </summary>
        /// <param name="strPath">文件夹路径</param>
        /// <param name="strDocFolder">要保存的文件原路径 </param>
        /// <param name="strSaveFolder">要保存的文件的原路径 </param> 
        /// <returns>全局相对路径</returns>
        private string CollectGameFolderToDocPath(string strPath, string strDocFolder, string strSaveFolder) {
            // Reuses a folder with the same name already staged under Files/GameConfig. Otherwise
            // the folder is copied into Files/GameConfig/Extension. The result has the save-folder
            // prefix and its backslash stripped, making it relative to the package root.
            var folderName = IOHelper.Instance.GetFileNameWithoutExtension(strPath);
            var targetFolderPath = IOHelper.Instance.CombinePath(strSaveFolder, "Files/GameConfig");

            var resultFolder = IOHelper.Instance.FindForderWithReturn(targetFolderPath, folderName);

            //还木有添加，已添加的就不加，不要重复添加
            if (string.IsNullOrEmpty(resultFolder)) {
                //添加到扩展目录
                var dirExtensionPath = IOHelper.Instance.CombinePath(targetFolderPath, "Extension/");
                IOHelper.Instance.CreateDir(dirExtensionPath);

                //复制
                resultFolder = IOHelper.Instance.CombinePath(dirExtensionPath, folderName);
                IOHelper.Instance.CopyDir(strPath, resultFolder);
            }

            resultFolder = resultFolder.Replace(strSaveFolder + "\\", "");
            return resultFolder;
        }

        /// <summary>
        /// 迁移文件形式的文件
        /// </summary>
        /// <param name="strPath">文件路径</param>
        /// <param name="strDocFolder">要保存的文件原路径 </param>
        /// <param name="strSaveFolder">要保存的文件的原路径 </param> 
        /// <returns>全局相对路径</returns>
        private string CollectGameFileToDocPath(string strPath, string strDocFolder, string strSaveFolder) {
            // Same reuse-or-copy rule as for folders, but matched by file name with extension, so
            // two different files with one name resolve to whichever copy was found first.
            var fileName = IOHelper.Instance.GetFileName(strPath);
            var targetFolderPath = IOHelper.Instance.CombinePath(strSaveFolder, "Files/GameConfig");

            var resultPath = IOHelper.Instance.FindFileWithReturn(targetFolderPath, fileName);
            if (string.IsNullOrEmpty(resultPath)) {
                //添加到扩展目录
                var dirExtensionPath = IOHelper.Instance.CombinePath(targetFolderPath, "Extension/");
                IOHelper.Instance.CreateDir(dirExtensionPath);

                //复制
                resultPath = IOHelper.Instance.CombinePath(dirExtensionPath, fileName);
                IOHelper.Instance.CopyFile(strPath, resultPath);
            }

            resultPath = resultPath.Replace(strSaveFolder + "\\", "");
            return resultPath;
        }

        /// <summary>
        /// 迁移文件夹或者文件
        /// </summary>
        /// <param name="strPath">文件路径</param>
        /// <param name="strDocFolder">要保存的文件原路径 </param>
        /// <param name="strSaveFolder">要保存的文件的原路径 </param> 
        /// <returns>全局相对路径</returns>
        private string CollectGameFolderOrFile(bool isFold, string strPath, string strDocFolder, string strSaveFolder) {
            // Lets SaveGame's callback and the group or match-three answers pick the folder or
            // file collector with one flag.
            if (isFold) {
                return CollectGameFolderToDocPath(strPath, strDocFolder, strSaveFolder);
            }

            return CollectGameFileToDocPath(strPath, strDocFolder, strSaveFolder);
        }

        /// <summary>
        /// 迁移自定义笔触的文件
        /// </summary>
        private string CollectCustomPenFile(string strPath,string strSaveFolder)
        {
            // Only pens the toolbar reports as editable are copied into the package's Files
            // folder, and they lose the user-document-path prefix. Other pen paths are returned
            // unchanged, so built-in pens stay referenced by their original location.
            if(ServiceRegistry.DocumentVM.ToolBarVM.GetIsCanEditTextureAndImageData(strPath))
            {
                string strFolder = IOHelper.Instance.CombinePath(strSaveFolder, "Files");
                IOHelper.Instance.CreateDir(strFolder);
                IOHelper.Instance.CopyFile(strPath, IOHelper.Instance.CombinePath(strFolder, IOHelper.Instance.GetFileName(strPath)));

                strPath = strPath.Replace(GlobalVariables.SWAppPath.DocumentUserPath + "\\", "");
            }
            return strPath;
        }
        #endregion
    }
}
