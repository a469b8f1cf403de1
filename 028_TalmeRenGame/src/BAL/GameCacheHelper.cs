/*
 * Keeps in-memory caches, keyed by game type, that are built from the template.json file in each
 * template subfolder of that type's cache directory. The caches hold a list of template entries
 * with preview thumbnails, plus separate lists of background, question and answer thumbnails. Each
 * Get…ByType method builds its collection from disk on first request under its own lock, then
 * returns that same collection on every later call. RefreshCacheListByType re-reads one template
 * on the UI dispatcher, puts its entry into the cached list by CreateTime, and drops that type's
 * three image caches so the next request rebuilds them. GetConfigById and GetConfigByData parse a
 * config from disk on every call and cache nothing.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Classify;
using TalmeRen.Entity.Game.FillBlank;
using TalmeRen.Entity.Game.Group;
using TalmeRen.Entity.Game.Pair;
using TalmeRen.Entity.Game.XiaoXiaoLe;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using TalmeRen.ExMessageBox;
using TalmeRen.Common;
using TalmeRen.Game.Common;

namespace TalmeRen.Game.BAL
{
   /// <summary>
   /// Holds the four per-type caches for the shared Instance; the property setters raise
   /// PropertyChanged when a whole dictionary is replaced.
   /// </summary>
   public class GameCacheHelper:NotificationObject
    {
        /// <summary>
        /// Template entries per game type, kept in ascending CreateTime order by both the initial
        /// load and RefreshCacheListByType.
        /// </summary>
        private Dictionary<SWGameType, ObservableCollection<SWGameListModel>> dicListModel;
        public Dictionary<SWGameType, ObservableCollection<SWGameListModel>> DicListModel
        {
            get { return dicListModel; }
            set { dicListModel = value;RaisePropertyChanged("DicListModel"); }
        }
        /// <summary>
        /// Background thumbnails per game type, with one entry per template that loaded
        /// successfully.
        /// </summary>
        private Dictionary<SWGameType, ObservableCollection<SWGamePropertyImg>> dicGameBackgound;
        public Dictionary<SWGameType, ObservableCollection<SWGamePropertyImg>> DicGameBackgound
        {
            get { return dicGameBackgound; }
            set { dicGameBackgound = value; RaisePropertyChanged("DicGameBackgound"); }
        }
        /// <summary>
        /// Question thumbnails per game type; only Classify and Pair templates add entries.
        /// </summary>
        private Dictionary<SWGameType, ObservableCollection<SWGamePropertyImg>> dicGameQuestion;

        public Dictionary<SWGameType, ObservableCollection<SWGamePropertyImg>> DicGameQuestion
        {
            get { return dicGameQuestion; }
            set { dicGameQuestion = value; RaisePropertyChanged("DicGameQuestion"); }
        }

        /// <summary>
        /// Answer thumbnails per game type; Group templates add one entry per item image, and the
        /// other handled types add one each.
        /// </summary>
        private Dictionary<SWGameType, ObservableCollection<SWGamePropertyImg>> dicGameAnswer;
        public Dictionary<SWGameType, ObservableCollection<SWGamePropertyImg>> DicGameAnswer
        {
            get { return dicGameAnswer; }
            set { dicGameAnswer = value; RaisePropertyChanged("DicGameAnswer"); }
        }

        /// <summary>
        /// Only Width is read: preview thumbnails in the template list are requested 202 pixels
        /// wide.
        /// </summary>
        Size imagePreviewSize = new Size(202, 115);
        /// <summary>
        /// Only Width is read: background, question and answer thumbnails are requested 70 pixels
        /// wide.
        /// </summary>
        Size imageSize = new Size(70 , 45);

        /// <summary>
        /// 主线程锁定
        /// </summary>
        private readonly object MAINLOCKOBJECT = "MAINLOCKOBJECT";
        /// <summary>
        /// 背景线程锁定
        /// </summary>
        private readonly object BGLOCKOBJECT = "BGLOCKOBJECT";
        /// <summary>
        /// 题目线程锁定
        /// </summary>
        private readonly object QUESTIONLOCKOBJECT = "QUESTIONLOCKOBJECT";
        /// <summary>
        /// 答案线程锁定
        /// </summary>
        private readonly object ANSWERLOCKOBJECT = "ANSWERLOCKOBJECT";
        /// <summary>
        /// Starts with all four dictionaries empty, so each game type is loaded from disk only when
        /// it is first requested.
        /// </summary>
        private GameCacheHelper()
        {
            DicListModel = new Dictionary<SWGameType, ObservableCollection<SWGameListModel>>();

            DicGameBackgound = new Dictionary<SWGameType, ObservableCollection<SWGamePropertyImg>>();

            DicGameQuestion = new Dictionary<SWGameType, ObservableCollection<SWGamePropertyImg>>();

            DicGameAnswer = new Dictionary<SWGameType, System.Collections.ObjectModel.ObservableCollection<SWGamePropertyImg>>();
        }

        private static GameCacheHelper _instance;

        /// <summary>
        /// Creates the helper on first access and returns that object on every later access, so all
        /// callers share the same caches.
        /// </summary>
        public static GameCacheHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameCacheHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 游戏发布供培训班模板管理更新显示
        /// </summary>
        /// <param name="model"></param>
        public void RefreshCacheListByType(SWGameListModel model)
        {
            // The whole update runs through Dispatcher.Invoke, which blocks the caller until it
            // finishes, so the ObservableCollection that bound views observe is only changed on
            // the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Acts only if this type's list is already cached; otherwise nothing happens, and
                // the first GetCacheListByType will read this template from disk along with the
                // rest.
                if (DicListModel.ContainsKey(model.GameType))
                {
                    string strCacheDir = CommonHelper.Instance.GetCacheDirByGameType(model.GameType);
                    // The template is expected at <type cache dir>/<StrId>/template.json, the same
                    // layout the initial directory scan reads.
                    string strTempJsonPath = IOHelper.Instance.CombinePath(strCacheDir, model.StrId + "/template.json");
                    SWGameConfig config = GameJsonToObject.Instance.ConvertConfigByGameType(strTempJsonPath, model.GameType);
                    if (config == null)
                    {
                        // A template that does not parse has its json file deleted, and the cached
                        // list is left unchanged.
                        IOHelper.Instance.DeleteFile(strTempJsonPath);
                    }
                    else
                    {
                        try
                        {
                            SWGameListModel listModel = new SWGameListModel();
                            listModel.StrId = config.StrTemplateId;
                            listModel.StrName = config.StrGameName;
                            listModel.StrPreviewFilePath = config.StrPreviewPath;
                            
                            // Unlike the initial load, which asks ImageHelper for a 202-pixel-wide
                            // thumbnail, this entry takes its image from
                            // ImageResourceManager.GetImageSource.
                            listModel.StrPreviewFile = ImageResourceManager.Instance.GetImageSource(config.StrPreviewPath);
                            listModel.GameType = config.Type;
                            listModel.StrVersion = config.StrVersion;
                            listModel.IsLoaded = true;
                            listModel.CreateTime = config.CreateTime;
                            // Any entry with the same StrId is removed first, so republishing a
                            // template replaces it rather than adding a second copy.
                            var Imodel = DicListModel[model.GameType].FirstOrDefault(p => p.StrId == model.StrId);
                            if (Imodel != null)
                            {
                                DicListModel[model.GameType].Remove(Imodel);
                            }
                            ObservableCollection<SWGameListModel> m_list = dicListModel[model.GameType];
                            // Places the entry by CreateTime so the list stays ascending. Example
                            // with existing times [1,3,5]: time 0 goes to index 0 when i=0; time 4
                            // fails at i=0, then passes 4>3 and 4<5 at i=1 and is inserted at
                            // index 2; time 6 reaches the last index (i=2) and is appended.
                            if (m_list.Count > 0)
                            {
                                for (int i = 0; i < m_list.Count; i++)
                                {
                                    if (i == 0 && listModel.CreateTime < m_list[i].CreateTime)
                                    {
                                        m_list.Insert(0, listModel);
                                        break;
                                    }
                                    // This check runs before the i+1 comparison below, so m_list[i
                                    // + 1] is only read while i is not the last index.
                                    if (i == (m_list.Count) - 1)
                                    {
                                        m_list.Add(listModel);
                                        break;
                                    }
                                    if (listModel.CreateTime > m_list[i].CreateTime && listModel.CreateTime < m_list[i + 1].CreateTime)
                                    {
                                        m_list.Insert(i+1, listModel);                                      
                                        break;
                                    }

                                }
                            }
                            else
                            {
                                m_list.Add(listModel);
                            }

                            //打开之前背景没有了
                            DicGameBackgound.Remove(model.GameType);
                            //打开之前题目没有了
                            DicGameQuestion.Remove(model.GameType);
                            //打开之前答案没有了
                            dicGameAnswer.Remove(model.GameType);
                        }
                        catch (Exception ex)
                        {
                            // Errors are shown in a message box instead of being rethrown. An
                            // exception before this point also skips the three cache removals.
                            ShowMessageBox.ShowError(ex.Message, ex);
                        }
                    }
                }
            });
        }


        /// <summary>
        /// 根据游戏类型获取模板列表
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<SWGameListModel> GetCacheListByType(SWGameType type)
        {
            // The first call for a type scans and parses every template while holding the lock, so
            // concurrent callers wait and receive the same collection.
            lock (MAINLOCKOBJECT)
            {
                if (!DicListModel.ContainsKey(type))
                {
                    DicListModel.Add(type, ConverterJsonToCacheAsync(type));
                }
                // Returns the stored collection itself rather than a copy, so later inserts and
                // removals by RefreshCacheListByType reach whoever holds it.
                return DicListModel[type];
            }

        }

        /// <summary>
        /// 根据游戏类型返回背景
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public ObservableCollection<SWGamePropertyImg> GetGameBackgroundByType(SWGameType type)
        {
            // Same lazy, locked pattern as GetCacheListByType, with a separate lock that only
            // guards the background dictionary.
            lock (BGLOCKOBJECT)
            {
                if (!DicGameBackgound.ContainsKey(type))
                {
                    DicGameBackgound.Add(type, ConverterJsonToBackgroundProperty(type));
                }
                return DicGameBackgound[type];
            }
        }

        /// <summary>
        /// 根据游戏类型返回题目
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public ObservableCollection<SWGamePropertyImg> GetGameQuestionByType(SWGameType type)
        {
            // Builds the question list for a type once under its own lock; types other than
            // Classify and Pair get an empty collection that is cached like any other.
            lock (QUESTIONLOCKOBJECT)
            {
                if (!DicGameQuestion.ContainsKey(type))
                {
                    DicGameQuestion.Add(type, ConverterJsonToQuestionProperty(type));
                }
                return DicGameQuestion[type];
            }
        }

        /// <summary>
        /// 根据游戏类型返回答案
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public ObservableCollection<SWGamePropertyImg> GetGameAnswerByType(SWGameType type)
        {
            // Builds the answer list for a type once under its own lock and returns the cached
            // collection after that.
            lock (ANSWERLOCKOBJECT)
            {
                if (!DicGameAnswer.ContainsKey(type))
                {
                    DicGameAnswer.Add(type, ConverterJsonToAnswerProperty(type));
                }
                return DicGameAnswer[type];
            }
        }


        /// <summary>
        /// 转化Json获取列表
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private ObservableCollection<SWGameListModel> ConverterJsonToCacheAsync(SWGameType type)
        {
            // Runs synchronously: every template folder is read and thumbnailed before the
            // caller's lock is released.
            ObservableCollection<SWGameListModel> collection = new ObservableCollection<SWGameListModel>();
            // Directory.GetDirectories throws if the type's cache directory does not exist;
            // nothing here catches it, so the exception reaches the Get method that called this.
            string[] directions = Directory.GetDirectories(CommonHelper.Instance.GetCacheDirByGameType(type));
            foreach (var item in directions)
            {
                string strTempJsonPath = Path.Combine(item, "template.json");
                SWGameConfig config = GameJsonToObject.Instance.ConvertConfigByGameType(strTempJsonPath, type);
                if (config == null)
                {
                    // The folder path, not the json path, is passed to DeleteFile when its
                    // template.json does not parse, and the folder is then skipped.
                    IOHelper.Instance.DeleteFile(item);
                    continue;
                }

                // Each template has its own try block, so one failing image shows an error while
                // the remaining templates still load.
                try
                {
                    SWGameListModel listModel = new SWGameListModel();
                    listModel.StrId = config.StrTemplateId;
                    listModel.StrName = config.StrGameName;
                    listModel.StrPreviewFilePath = config.StrPreviewPath;

                    listModel.StrPreviewFile = ImageHelper.Instance.GetThumbnail(config.StrPreviewPath, (int)imagePreviewSize.Width);
                    listModel.GameType = config.Type;
                    listModel.StrVersion = config.StrVersion;
                    listModel.IsLoaded = true;
                    listModel.CreateTime = config.CreateTime;
                    collection.Add(listModel);
                }
                catch (Exception ex)
                {
                    ShowMessageBox.ShowError(ex.Message, ex);
                }
            }
            // Sorts ascending by CreateTime into a new collection; OrderBy is stable, so entries
            // with equal times keep their directory enumeration order.
            collection = new ObservableCollection<SWGameListModel>(collection.OrderBy(p => p.CreateTime));
            return collection;
        }

        /// <summary>
        /// 将游戏背景缓存
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private ObservableCollection<SWGamePropertyImg> ConverterJsonToBackgroundProperty(SWGameType type)
        {
            // Background thumbnails are built in two passes: first every config that parses is
            // gathered, then they are sorted and converted into images.
            ObservableCollection<SWGamePropertyImg> lstPropertyImg = new ObservableCollection<SWGamePropertyImg>();

            string[] templateIds = Directory.GetDirectories(CommonHelper.Instance.GetCacheDirByGameType(type));

            List<SWGameConfig> lstConfigs = new List<SWGameConfig>();

            foreach (var id in templateIds)
            {
                string strTempJsonPath = Path.Combine(id, "template.json");
                SWGameConfig config = GameJsonToObject.Instance.ConvertConfigByGameType(strTempJsonPath, type);
                if (config == null)
                {
                    // As in the list scan, an unparseable template folder path is passed to
                    // DeleteFile and then skipped.
                    IOHelper.Instance.DeleteFile(id);
                    continue;
                }
                lstConfigs.Add(config);
            }

            // Sorting by CreateTime gives the backgrounds the same order as the template list, one
            // image per template.
            lstConfigs = lstConfigs.OrderBy(p => p.CreateTime).ToList();

            foreach (var item in lstConfigs)
            {
                try
                {
                    SWGamePropertyImg img = new SWGamePropertyImg();
                    img.StrTemplateId = item.StrTemplateId;
                    // ImageSource holds a 70-pixel-wide thumbnail for display, while StrImagePath
                    // keeps the original path.
                    img.ImageSource = ImageHelper.Instance.GetThumbnail(item.BackgroundImg, (int)imageSize.Width);
                    img.GameType = type;
                    img.StrImagePath = item.BackgroundImg;
                    lstPropertyImg.Add(img);
                }
                catch (Exception ex)
                {
                    ShowMessageBox.ShowError(ex.Message, ex);
                }
            }

            return lstPropertyImg;
        }

        /// <summary>
        /// 添加缓存游戏题目
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private ObservableCollection<SWGamePropertyImg> ConverterJsonToQuestionProperty(SWGameType type)
        {
            // Uses the same scan, delete-on-parse-failure and CreateTime ordering as the
            // background list, but the images each type yields depend on its config subclass.
            ObservableCollection<SWGamePropertyImg> lstPropertyImg = new ObservableCollection<SWGamePropertyImg>();

            string[] templateIds = Directory.GetDirectories(CommonHelper.Instance.GetCacheDirByGameType(type));

            List<SWGameConfig> lstConfigs = new List<SWGameConfig>();

            foreach (var id in templateIds)
            {
                string strTempJsonPath = Path.Combine(id, "template.json");
                SWGameConfig config = GameJsonToObject.Instance.ConvertConfigByGameType(strTempJsonPath, type);
                if (config == null)
                {
                    IOHelper.Instance.DeleteFile(id);
                    continue;
                }
                lstConfigs.Add(config);
            }

            lstConfigs = lstConfigs.OrderBy(p => p.CreateTime).ToList();

            foreach (var item in lstConfigs)
            {
                try
                {
                    // gameSource carries the template id and game type, and each added entry is
                    // built from it or from a Clone of it.
                    SWGamePropertyImg gameSource = new SWGamePropertyImg();
                    gameSource.StrTemplateId = item.StrTemplateId;
                    gameSource.GameType = type;
                    //分类
                    if (type == SWGameType.Classify)
                    {
                        SWClassifyConfig classify = item as SWClassifyConfig;
                        // A Classify template adds one entry per title, using that title's
                        // background image, so a template with 3 titles adds 3 entries that share
                        // one StrTemplateId.
                        for (int i = 0; i < classify.LstTitles.Count; i++)
                        {
                            var pro = gameSource.Clone();
                            pro.StrImagePath = classify.LstTitles[i].StrTitleBackground;
                            pro.ImageSource = ImageHelper.Instance.GetThumbnail(pro.StrImagePath, (int)imageSize.Width);
                            lstPropertyImg.Add(pro);
                        }
                    }//连一连
                    else if (type == SWGameType.Pair)
                    {
                        // A Pair template adds a single entry taken from its TitleInfo image.
                        SWPairConfig pair = item as SWPairConfig;
                        var pro = gameSource.Clone();
                        pro.StrImagePath = pair.TitleInfo.StrImagePath;
                        pro.ImageSource = ImageHelper.Instance.GetThumbnail(pro.StrImagePath, (int)imageSize.Width);
                        lstPropertyImg.Add(pro);
                    }
                }
                catch (Exception ex)
                {
                    ShowMessageBox.ShowError(ex.Message, ex);
                }
            }

            return lstPropertyImg;
        }






        /// <summary>
        /// 加载缓存游戏答案数据
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private ObservableCollection<SWGamePropertyImg> ConverterJsonToAnswerProperty(SWGameType type)
        {
            // Uses the same scan and ordering as the other image lists, and picks the answer image
            // according to the game type.
            ObservableCollection<SWGamePropertyImg> lstPropertyImg = new ObservableCollection<SWGamePropertyImg>();

            string[] templateIds = Directory.GetDirectories(CommonHelper.Instance.GetCacheDirByGameType(type));

            List<SWGameConfig> lstConfigs = new List<SWGameConfig>();

            foreach (var id in templateIds)
            {
                string strTempJsonPath = Path.Combine(id, "template.json");
                SWGameConfig config = GameJsonToObject.Instance.ConvertConfigByGameType(strTempJsonPath, type);
                if (config == null)
                {
                    IOHelper.Instance.DeleteFile(id);
                    continue;
                }
                lstConfigs.Add(config);
            }

            lstConfigs = lstConfigs.OrderBy(p => p.CreateTime).ToList();

            foreach (var item in lstConfigs)
            {
                try
                {
                    SWGamePropertyImg gameSource = new SWGamePropertyImg();
                    gameSource.StrTemplateId = item.StrTemplateId;
                    gameSource.GameType = type;
                    //分类
                    if (type == SWGameType.Classify)
                    {
                        SWClassifyConfig classify = item as SWClassifyConfig;

                        // A Classify template adds one entry from its AnswerInfo image.
                        gameSource.StrImagePath = classify.AnswerInfo.StrImagePath;
                        gameSource.ImageSource = ImageHelper.Instance.GetThumbnail(gameSource.StrImagePath, (int)imageSize.Width);
                            lstPropertyImg.Add(gameSource);
                    }
                    //填空游戏
                    else if (type == SWGameType.FillBlank)
                    {
                        SWFillBlankConfig classify = item as SWFillBlankConfig;
                        // A FillBlank template adds one entry from StrItemImgPath.
                        gameSource.StrImagePath = classify.StrItemImgPath;
                        gameSource.ImageSource = ImageHelper.Instance.GetThumbnail(gameSource.StrImagePath,(int)imageSize.Width);
                        lstPropertyImg.Add(gameSource);
                    }
                    //连一连
                    else if (type == SWGameType.Pair)
                    {
                        SWPairConfig pair = item as SWPairConfig;
                        // A Pair template adds one entry from its AnswerInfo image.
                        gameSource.StrImagePath = pair.AnswerInfo.StrImagePath;
                        gameSource.ImageSource = ImageHelper.Instance.GetThumbnail(gameSource.StrImagePath,(int)imageSize.Width);
                        lstPropertyImg.Add(gameSource);
                    }
                    //分组
                    else if (type == SWGameType.Group)
                    {
                        SWGroupConfig group = item as SWGroupConfig;
                        // A Group template adds one entry per item image, and IntIndex records its
                        // position: a group with 3 items yields indices 0, 1 and 2 under the same
                        // template id.
                        for (int i = 0; i < group.LstItemsImg.Count; i++)
                        {
                            var pro = gameSource.Clone();
                            pro.StrImagePath = group.LstItemsImg[i].StrImagePath;
                            pro.ImageSource = ImageHelper.Instance.GetThumbnail(pro.StrImagePath, (int)imageSize.Width);
                            pro.IntIndex = i;
                            lstPropertyImg.Add(pro);
                        }
                    }
                    //消消乐
                    else if (type == SWGameType.XiaoXiaoLe)
                    {
                        SWXiaoXiaoLeConfig config = item as SWXiaoXiaoLeConfig;
                        // A XiaoXiaoLe template adds one entry from its CharacterInfo image.
                        gameSource.StrImagePath = config.CharacterInfo.StrImagePath;
                        gameSource.ImageSource = ImageHelper.Instance.GetThumbnail(config.CharacterInfo.StrImagePath, (int)imageSize.Width);
                        lstPropertyImg.Add(gameSource);
                    }
                }
                catch (Exception ex)
                {
                    ShowMessageBox.ShowError(ex.Message, ex);
                }
            }

            return lstPropertyImg;
        }

        /// <summary>
        /// 搜索实体
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public SWGameConfig GetConfigById(SWGameType type, string id)
        {
            // Reads from disk on every call and uses none of the caches above.
            string strGameDir = CommonHelper.Instance.GetCacheDirByGameType(type);
            string strConfigJsonPath = IOHelper.Instance.CombinePath(strGameDir, id + "/template.json");
            // Returns null when <type cache dir>/<id>/template.json does not exist; a file that
            // exists but does not parse also returns null, through the converter.
            if (!IOHelper.Instance.ExistsFile(strConfigJsonPath))
            {
                return null;
            }
            SWGameConfig config = GameJsonToObject.Instance.ConvertConfigByGameType(strConfigJsonPath, type);

            if (config != null)
            {
                // StrConfigPath is set to the template's folder, not to the json file, and only
                // when parsing succeeds.
                config.StrConfigPath = IOHelper.Instance.CombinePath(strGameDir, id);
            }


            return config;
        }

        /// <summary>
        /// 根据路径进行搜索
        /// </summary>
        /// <param name="gameData"></param>
        /// <returns></returns>
        public SWGameConfig GetConfigByData(SWGameData gameData)
        {
            // Uses the folder stored in gameData instead of the type's cache directory, and does
            // not set StrConfigPath on the result.
            string strConfigJsonPath = IOHelper.Instance.CombinePath(gameData.StrGameConfigPath, "template.json");
            if (!IOHelper.Instance.ExistsFile(strConfigJsonPath))
            {
                return null;
            }
            return GameJsonToObject.Instance.ConvertConfigByGameType(strConfigJsonPath, gameData.Type);
        }

    }
}
