/*
 * Backs a game list screen with category navigation, a list of games for the chosen category,
 * teaching text for that category, and a download command. The constructor builds the fixed
 * category entries, selects the category kept in the static StaticCurrentType (or 趣味 on first
 * use), loads the teaching text from the embedded GameTeach.xml, and starts a background thread
 * that fills LstModel. That thread shows cached games first, then, when online, replaces them with
 * the server list for the type, merged with the cache and given preview images. An AutoResetEvent
 * lets one load run its body at a time, and switching category through ChangedTypeCommand stops
 * the running load before starting another. DownLoadCommand fetches a game package on its own
 * thread, unpacks it including nested zips, and records it in the cache.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Cloud;
using TalmeRen.Cloud.AliYun;
using TalmeRen.Entity;
using TalmeRen.Entity.Game;
using TalmeRen.Game.BAL;
using TalmeRen.Game.Common;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Xml.Linq;

namespace TalmeRen.Game.ViewModel
{
    public class GameListVM : NotificationObject
    {
        /// <summary>
        /// 线程锁
        /// </summary>
        private AutoResetEvent autoResetEvent;

        /// <summary>
        /// 当前选中类型
        /// </summary>
        public static SWGameType StaticCurrentType = SWGameType.无;

        /// <summary>
        /// Thread running InitialListData, kept so StopThread can abort it before a new load
        /// starts.
        /// </summary>
        public Thread currentThread;

        /// <summary>
        /// Invoked at the end of ChangedTypeExcute, after the list reload and teaching content have
        /// been started, so the owner can react to a category switch.
        /// </summary>
        public Action ChangeType;

        public GameListVM()
        {
            autoResetEvent = new AutoResetEvent(true);

            // InitialListData checks this between server items and stops early when cancellation
            // is requested.
            CancellToken = new CancellationTokenSource();

            //初始化类型
            GetNavigationList();

            //初始化类型切换，默认选中第一个
            if (StaticCurrentType == SWGameType.无)
            {
                // First use: select the 趣味 item and store 趣味 as the current type, so later
                // instances reuse whatever category was picked last.
                var model = LstNavigation.FirstOrDefault(p => p.GameType == SWGameType.趣味);
                if (model != null)
                {
                    model.IsSelected = true;
                }
                StaticCurrentType = SWGameType.趣味;
            }
            else
            {
                // Reselect the navigation item for the type kept from an earlier instance.
                var model = LstNavigation.FirstOrDefault(p => p.GameType == StaticCurrentType);
                if (model != null)
                {
                    model.IsSelected = true;
                }
            }

            //根据当前选中类型，获取课程讲解等
            GetCourseContentByType();

            DownLoadCommand = new DelegateCommand<SWGameListModel>(DownLoadCommand_Excute);

            //初始化数据
            StartLoadThread();

        }

        /// <summary>
        /// Stops any running load first so only one thread fills LstModel for the current type; the
        /// thread is a background thread so it does not keep the process alive.
        /// </summary>
        private void StartLoadThread()
        {
            StopThread();
            currentThread = new Thread(InitialListData);
            currentThread.IsBackground = true;
            currentThread.Start();
        }

        public void StopThread()
        {
            // Only a thread in Running state is aborted; the event is set afterwards so a later
            // load is not blocked by an aborted one that never reached its own Set.
            if (currentThread != null && currentThread.ThreadState == System.Threading.ThreadState.Running)
            {
                try
                {
                    currentThread.Abort();
                }
                catch (ThreadAbortException ex) { }
                finally
                {
                    autoResetEvent.Set();
                }
            }
        }

        /// <summary>
        /// Runs on the load thread. Shows the cached list for StaticCurrentType first, sorted by
        /// CreateTime, so something is visible even offline, then when connected rebuilds the list
        /// from the server response. IsNoLAN is raised only when no cached game exists and the
        /// server cannot be reached or returns null.
        /// </summary>
        private void InitialListData()
        {
            // Blocks until no other load holds the event; AutoResetEvent lets one waiter through
            // and resets itself.
            autoResetEvent.WaitOne();
            IsLoading = true;
            IsNoLAN = false;

            ObservableCollection<SWGameListModel> lst = new System.Collections.ObjectModel.ObservableCollection<SWGameListModel>(GameCacheHelper.Instance.GetCacheListByType(StaticCurrentType).OrderBy(p => p.CreateTime));
            if (lst != null)
            {
                  LstModel = lst;
                if (LstModel.Count > 0)
                {
                    // Select the first cached game and clear the loading state, since there is
                    // already content to show while the server request runs.
                    LstModel[0].IsSelect = true;
                    IsLoading = false;
                }

            }

            // Offline: keep the cached list, flag no network only when that list is empty, and
            // release the event for the next load.
            if (!CloudCenter.Instance.IsNetworkConnected)
            {
                if (lst.Count <= 0)
                {
                    IsNoLAN = true;
                }
                IsLoading = false;
                autoResetEvent.Set();
                return;
            }


            List<SWGameListModel> result = CloudCenter.Instance.GetGameList(StaticCurrentType, 1, 40);
            if (result == null)
            {
                if (lst.Count <= 0)
                {
                    IsNoLAN = true;
                }
                IsLoading = false;
                autoResetEvent.Set();
                return;
            }
            // For each server game the list position is stored in IntIndex, and the preview comes
            // from a cache entry with the same StrId and StrVersion, else from a local PNG named
            // after StrId, else it is downloaded to that path; a game whose version differs from
            // the cache is not marked loaded.
            for (int i = 0; i < result.Count; i++)
            {
                if (CancellToken.IsCancellationRequested)
                {
                    IsLoading = false;
                    return;
                }

                var model = result[i];
                model.IntIndex = i;
                var cache = lst.FirstOrDefault(p => p.StrId == model.StrId && p.StrVersion == model.StrVersion);
                if (cache != null)
                {
                    // Same id and version as a cached entry: mark it as already downloaded and
                    // reuse the cached preview.
                    model.IsLoaded = true;
                    model.StrPreviewFile = cache.StrPreviewFile;
                    model.StrPreviewFilePath = cache.StrPreviewFilePath;
                }
                else
                {
                    //进行预览图片的缓存
                    string path = IOHelper.Instance.CombinePath(Entity.GlobalVariables.SWAppPath.GamePreviewPath, model.StrId + ".png");
                    if (IOHelper.Instance.ExistsFile(path))
                    {
                        try
                        {
                            model.StrPreviewFilePath = path;
                            // The preview is scaled to 202 by 115 for the list item.
                            model.StrPreviewFile = ImageHelper.Instance.GetScaleBitmapSource1(model.StrPreviewFilePath, 202, 115);
                        }
                        catch (Exception ex)
                        {
                            // On failure, fall back to the built-in default image and report the
                            // error; the loop goes on with the next game.
                            model.StrPreviewFilePath = "pack://application:,,,/TalmeRen.Game;component/Images/Game/game_item_default.png";
                            model.StrPreviewFile = ImageHelper.Instance.GetImageSourceFromResource(model.StrPreviewFilePath);
                            ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
                        }

                    }
                    else
                    {
                        try
                        {
                            // No local preview yet: fetch StrPreview to the preview path first,
                            // then load it the same way.
                            WebHelper.Instance.GetServerFileToLocation(model.StrPreview, path);
                            model.StrPreviewFilePath = path;
                            model.StrPreviewFile = ImageHelper.Instance.GetScaleBitmapSource1(model.StrPreviewFilePath, 202, 115);
                        }
                        catch (Exception ex)
                        {
                            model.StrPreviewFilePath = "pack://application:,,,/TalmeRen.Game;component/Images/Game/game_item_default.png";
                            model.StrPreviewFile = ImageHelper.Instance.GetImageSourceFromResource(model.StrPreviewFilePath);
                            ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
                        }


                    }

                }
            }
            // Replace the collection in one assignment so the view gets a single change
            // notification; ordering by IntIndex keeps the server order.
            LstModel = new ObservableCollection<SWGameListModel>(result.OrderBy(p => p.IntIndex));
            if (LstModel.Count > 0)
            {
                LstModel[0].IsSelect = true;
            }
            IsLoading = false;

            autoResetEvent.Set();
        }

        /// <summary>
        /// 获取导航类型
        /// </summary>
        private void GetNavigationList()
        {
            // Builds the six category entries in display order; the first one, 趣味, is the default
            // selection.
            LstNavigation = new List<GameTypeNavigation>();
            GameTypeNavigation 趣味 = new GameTypeNavigation()
            {
                StrName = "趣味分类",
                GameType = SWGameType.趣味,
                StrIcon = "drawingImage_icon_quweifl"
            };
            LstNavigation.Add(趣味);
            GameTypeNavigation 趣味填空 = new GameTypeNavigation()
            {
                StrName = "奇趣填空",
                GameType = SWGameType.趣味填空,
                StrIcon = "drawingImage_icon_qiqutk"
            };
            LstNavigation.Add(趣味填空);
            GameTypeNavigation 趣味配对 = new GameTypeNavigation()
            {
                StrName = "疯狂配对",
                GameType = SWGameType.趣味配对,
                StrIcon = "drawingImage_icon_fenkpd"
            };
            LstNavigation.Add(趣味配对);

            GameTypeNavigation 王者竞答 = new GameTypeNavigation()
            {
                StrName = "王者竞答",
                GameType = SWGameType.王者竞答,
                StrIcon = "drawingImage_icon_wanzjd"
            };
            LstNavigation.Add(王者竞答);
            GameTypeNavigation 狙击选择 = new GameTypeNavigation()
            {
                StrName = "狙击选择",
                GameType = SWGameType.狙击选择,
                StrIcon = "drawingImage_icon_jujixuanz"
            };
            LstNavigation.Add(狙击选择);
            GameTypeNavigation 词语消消乐 = new GameTypeNavigation()
            {
                StrName = "词语消消乐",
                GameType = SWGameType.词语消消乐,
                StrIcon = "drawingImage_icon_zucixxl"
            };
            LstNavigation.Add(词语消消乐);
            // Each entry is passed to ChangedTypeExcute when the command fires with it.
            ChangedTypeCommand = new DelegateCommand<GameTypeNavigation>(ChangedTypeExcute);
        }
        /// <summary>
        /// Downloads a game package into the cache folder for its type. With StrId "abc", the zip
        /// is saved as parentDir/abccache, and on completion the folder parentDir/abc is replaced
        /// by its unpacked content. Progress and state go to the game object through IsLoading,
        /// LoadingPercent and IsLoaded.
        /// </summary>
        private void DownLoadCommand_Excute(SWGameListModel game)
        {

            try
            {
                if (game == null)
                {
                    // A null game is reported through the catch below.
                    throw new Exception("游戏不能为Null");
                }
                string parentDir = CommonHelper.Instance.GetCacheDirByGameType(game.GameType);
                string templateDir = IOHelper.Instance.CombinePath(parentDir, game.StrId);
                if (!IOHelper.Instance.ExistsDir(parentDir))
                {
                    IOHelper.Instance.CreateDir(parentDir);
                }
                game.IsLoading = true;
                string zipname = System.IO.Path.Combine(parentDir, game.StrId + "cache");


                StartDownloadThread();

                void StartDownloadThread()
                {

                    // The download runs on its own background thread, so the command returns at
                    // once.
                    Thread thread = new Thread(IsoCallBack)
                    {
                        IsBackground = true
                    };
                    thread.Start();

                }

                void IsoCallBack()
                {

                    // A fresh GUID names each download task.
                    Guid guid = Guid.NewGuid();
                    //设置下载方式，传入文件名与文件保存地址。
                    AliYunDownloadTask task = new AliYunDownloadTask(guid.ToString(), "http://oss-cn-beijing.aliyuncs.com", "YOUR_ACCESS_KEY_ID", "YOUR_ACCESS_KEY_SECRET");
                    //绑定通知(在开始下载之前，一开始就出错时也能收到)
                    task.ProgressChanged += (o, e) =>
                    {
                        // Progress events update LoadingPercent on the game so its item shows the
                        // transfer progress.
                        game.LoadingPercent = e.TransferPercent;
                    };
                    task.DownloadFinish += (o, e) =>
                    {
                        //下载完成,解压文件至缓存目录
                        try
                        {
                            // Remove an older unpacked copy first so files from a previous version
                            // do not remain beside the new ones.
                            if (IOHelper.Instance.ExistsDir(templateDir))
                            {
                                IOHelper.Instance.DeleteDir(templateDir, true);
                            }
                            // The downloaded zip is deleted only if unpacking reports success.
                            if (SharpZipHelper.DecomparessFile(zipname, templateDir))
                            {
                                IOHelper.Instance.DeleteFile(zipname);
                            }

                            // Packages may hold further zips; unpack them all in place.
                            DecomparessAllZip(templateDir);

                            //保存完成设置游戏对象信息
                            GameCacheHelper.Instance.RefreshCacheListByType(game);

                            // Reached only after the cache refresh succeeded; any exception above
                            // leaves the game not loaded.
                            game.IsLoaded = true;
                            game.IsLoading = false;
                        }
                        catch (Exception ex)
                        {
                            game.IsLoaded = false;
                            game.IsLoading = false;
                            ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
                        }

                    };
                    task.DownloadError += (o, e) =>
                    {
                        game.IsLoaded = false;
                        game.IsLoading = false;


                        ExMessageBox.ShowMessageBox.ShowError("下载游戏模板出错", new Exception("下载游戏模板出错"));
                    };
                    // Starts the download of StrPackaged from the named storage bucket into
                    // zipname; completion and errors arrive through the handlers above.
                    task.NormalDownloadAsyn("brasator-cloud-sys", game.StrPackaged, zipname);
                }


            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Recursively unpacks every .zip under dir: each archive x.zip goes into a sibling folder
        /// x and is then deleted, after which subfolders, including ones just created, are walked
        /// the same way. Example: dir/a.zip holding b.zip yields dir/a, then dir/a/b. Only the
        /// exact extension ".zip" matches.
        /// </summary>
        private void DecomparessAllZip(string dir)
        {
            foreach (var item in IOHelper.Instance.GetFiles(dir))
            {
                System.IO.FileInfo file = new System.IO.FileInfo(item);
                if (file.Extension == ".zip")
                {
                    string parentDir = IOHelper.Instance.CombinePath(dir, file.Name.Replace(file.Extension, ""));

                    SharpZipHelper.DecomparessFile(item, parentDir);

                    IOHelper.Instance.DeleteFile(item);
                }
            }
            foreach (var item in IOHelper.Instance.GetDirectories(dir))
            {
                DecomparessAllZip(item);
            }

        }

        public CancellationTokenSource CancellToken { get; set; }

        private ObservableCollection<SWGameListModel> lstModel;
        /// <summary>
        /// 课程数据集合
        /// </summary>
        public ObservableCollection<SWGameListModel> LstModel
        {
            get { return lstModel; }
            // The load thread replaces the whole collection, raising one notification per
            // assignment.
            set { lstModel = value; RaisePropertyChanged("LstModel"); }
        }
        /// <summary>
        /// 类型选择集合
        /// </summary>
        private List<GameTypeNavigation> lstNavigation;
        public List<GameTypeNavigation> LstNavigation
        {
            get { return lstNavigation; }
            set { lstNavigation = value; RaisePropertyChanged("LstNavigation"); }
        }

        /// <summary>
        /// 课程数据下载命令
        /// </summary>
        public DelegateCommand<SWGameListModel> DownLoadCommand
        {
            get; set;
        }

        public DelegateCommand<GameTypeNavigation> ChangedTypeCommand
        {
            get;set;
        }

        private SWGameListModel currentModel;
        /// <summary>
        /// 当前被选择的模型
        /// </summary>
        public SWGameListModel CurrentModel
        {
            get { return currentModel; }
            set { currentModel = value; RaisePropertyChanged("CurrentModel"); }
        }


        private bool isShowTeach;
        public bool IsShowTeach
        {
            get { return isShowTeach; }
            set { isShowTeach = value; RaisePropertyChanged("IsShowTeach"); }
        }

        private string currentTeachPath;
        /// <summary>
        /// Folder of teaching animations for the current type:
        /// BaseDirectory/Resources/GameTeachGif/ followed by the type's enum name.
        /// </summary>
        public string StrCurrentTeachPath
        {
            get { return currentTeachPath; }
            set { currentTeachPath = value; RaisePropertyChanged("StrCurrentTeachPath"); }
        }

        private string currentTeachGoal;
        public string StrCurrentTeachGoal
        {
            get { return currentTeachGoal; }
            set { currentTeachGoal = value; RaisePropertyChanged("StrCurrentTeachGoal"); }
        }

        private string currentTeachRule;
        public string StrCurrentTeachRule
        {
            get { return currentTeachRule; }
            set { currentTeachRule = value; RaisePropertyChanged("StrCurrentTeachRule"); }
        }

        private string currentTeachScene;
        public string StrCurrentTeachScene
        {
            get { return currentTeachScene; }
            set { currentTeachScene = value; RaisePropertyChanged("StrCurrentTeachScene"); }
        }

        private bool isNoLan;
        /// <summary>
        /// True when no games can be shown because the cached list is empty and the server is
        /// unreachable or returned nothing.
        /// </summary>
        public bool IsNoLAN
        {
            get { return isNoLan; }
            set { isNoLan = value; RaisePropertyChanged("IsNoLAN"); }
        }

        private bool isLoading;
        /// <summary>
        /// True while a list load has nothing to show yet.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            set { isLoading = value; RaisePropertyChanged("IsLoading"); }
        }

        /// <summary>
        /// Stores the chosen type before restarting the load, because InitialListData and
        /// GetCourseContentByType both read StaticCurrentType.
        /// </summary>
        private void ChangedTypeExcute(GameTypeNavigation game)
        {
            StaticCurrentType = game.GameType;
            StartLoadThread();
            GetCourseContentByType();
            ChangeType?.Invoke();
        }

        /// <summary>
        /// Reads the element named after the current type from the embedded GameTeach.xml and fills
        /// the goal, rule and scene texts; on any failure all four teaching values become "?" and
        /// the error is shown.
        /// </summary>
        private void GetCourseContentByType()
        {
            try
            {
                using (var stream = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/TalmeRen.Game;component/Resources/GameTeach.xml", UriKind.Absolute)).Stream)
                {
                    XDocument document = XmlHelper.Instance.Load(stream);
                    // 类型有多个名称(别名)，取其声明的第一个名称，与GameTeach.xml的元素名一致
                    string gameType = typeof(SWGameType).GetFields().First(f => f.IsLiteral && Equals(f.GetValue(null), StaticCurrentType)).Name;
                    var teaches = XmlHelper.Instance.ReadXDocument(document, "GameTeach").Elements(gameType);
                    StrCurrentTeachPath = IOHelper.Instance.CombinePath(AppDomain.CurrentDomain.BaseDirectory, $"Resources/GameTeachGif/{gameType}");
                    // The elements were already filtered by this name, so this takes the first
                    // match or null.
                    var teach = teaches.FirstOrDefault(p => p.Name == gameType);
                    StrCurrentTeachGoal = ReplaceNewLine(XmlHelper.Instance.XElementToString(teach, "StrCurrentTeachGoal"));
                    StrCurrentTeachRule = ReplaceNewLine(XmlHelper.Instance.XElementToString(teach, "StrCurrentTeachRule"));
                    StrCurrentTeachScene = ReplaceNewLine(XmlHelper.Instance.XElementToString(teach, "StrCurrentTeachScene"));
                }
            }
            catch (Exception ex)
            {
                StrCurrentTeachPath = "?";
                StrCurrentTeachGoal = "?";
                StrCurrentTeachRule = "?";
                StrCurrentTeachScene = "?";
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        private string ReplaceNewLine (string content)
        {
            // Turns each newline plus any whitespace after it, including further newlines, into
            // one CRLF. Example: "a\n\n   b" becomes "a\r\nb".
            return System.Text.RegularExpressions.Regex.Replace(content, @"\n[\s]*", "\r\n");
        }

    }
}
