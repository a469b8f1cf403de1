/*
 * Loads a game's JSON configuration file into the config type for its game type and turns the
 * asset paths in it into absolute paths. ConvertConfigByGameType picks a per-type converter. Each
 * converter deserializes the file and returns null if that yields nothing. It then resolves image
 * paths against the JSON file's folder with CombinePath, and copies each audio file into the
 * shared temp folder with CopyFileToDocument, storing the copy's path in the config. Any exception
 * from reading, parsing, path building or copying reaches the dispatcher's catch, is shown to the
 * user and gives a null result.
 */
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Choice;
using TalmeRen.Entity.Game.Classify;
using TalmeRen.Entity.Game.FillBlank;
using TalmeRen.Entity.Game.Group;
using TalmeRen.Entity.Game.Pair;
using TalmeRen.Entity.Game.XiaoXiaoLe;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.IO;

namespace TalmeRen.Game.Common
{
    public class GameJsonToObject
    {

        #region 单例构建

        private static GameJsonToObject _instance;
        private GameJsonToObject() { }

        /// <summary>
        /// Created on first access and reused; the class keeps no state between loads.
        /// </summary>
        public static GameJsonToObject Instance { get { if (_instance == null) { _instance = new GameJsonToObject(); } return _instance; } }
        #endregion

        #region 公共方法
        /// <summary>
        /// 根据json路径解析为游戏配置文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public SWGameConfig ConvertConfigByGameType(string path, SWGameType type)
        {
            // Stays null for a game type with no converter; then no folder is recorded and null is
            // returned without any message.
            SWGameConfig gameConfig = null;
            try
            {
                switch (type)
                {
                    case SWGameType.Classify:
                        gameConfig = ConvertClassifyJson(path);
                        break;
                    case SWGameType.FillBlank:
                        gameConfig = ConvertFillBlankJson(path);
                        break;
                    case SWGameType.Pair:
                        gameConfig = ConvertPairJson(path);
                        break;
                    case SWGameType.Group:
                        gameConfig = ConvertGroupJson(path);
                        break;
                    case SWGameType.XiaoXiaole:
                        gameConfig = ConvertXiaoXiaoLeJson(path);
                        break;
                    case SWGameType.Choice:
                        gameConfig = ConvertChoiceJson(path);
                        break;
                    default:
                        break;
                }
                if (gameConfig != null)
                {
                    // Records the folder that held the JSON file on the config; this is set only
                    // when a converter produced a config.
                    gameConfig.StrConfigPath = Utilities.IOHelper.Instance.GetDirectoryPath(path);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown here and swallowed, so callers only see null and cannot tell a
                // bad file from an unknown game type.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            return gameConfig;
        }
        #endregion


        #region 三项分类

        /// <summary>
        /// 转换三项分类
        /// </summary>
        /// <param name="jsonPath"></param>
        /// <returns></returns>
        SWClassifyConfig ConvertClassifyJson(string jsonPath)
        {
            #region 解析json文件
            SWClassifyConfig config = AnalysisJson<SWClassifyConfig>(jsonPath);
            if (config == null)
            {
                return null;
            }
            #endregion
            // Relative paths in the JSON are relative to the JSON file itself, not the working
            // directory. Example: a file in C:\Games\Classify with BackgroundImg "bg.png" gets
            // C:\Games\Classify\bg.png.
            var dir = Utilities.IOHelper.Instance.GetDirectoryPath(jsonPath);

            #region 图片添加完整路径
            config.BackgroundImg = CombinePath(dir, config.BackgroundImg);
            config.StrPreviewPath = CombinePath(dir, config.StrPreviewPath);
            // Audio is copied rather than only resolved, so the config then points at the copy
            // under TempFilesPath, not at the file beside the JSON.
            config.StrBgmPath = CopyFileToDocument(dir, config.StrBgmPath);
            config.StrRightMusicPath = CopyFileToDocument(dir, config.StrRightMusicPath);
            config.StrWrongMusicPath = CopyFileToDocument(dir, config.StrWrongMusicPath);

            // Nested objects such as AnswerInfo, FixImg and ConnectionLine are dereferenced
            // without a null check, so a JSON file that omits one throws here and the whole load
            // returns null. A missing path property inside them is fine, since CombinePath passes
            // null through.
            config.AnswerInfo.StrImagePath = CombinePath(dir, config.AnswerInfo.StrImagePath);
            config.AnswerInfo.StrNormalImagePath = CombinePath(dir, config.AnswerInfo.StrNormalImagePath);
            config.AnswerInfo.StrActionImagePath = CombinePath(dir, config.AnswerInfo.StrActionImagePath);

            // LstTitles must also be present in the JSON; each title's background is resolved in
            // place.
            for (int i = 0; i < config.LstTitles.Count; i++)
            {
                config.LstTitles[i].StrTitleBackground = CombinePath(dir, config.LstTitles[i].StrTitleBackground);
            }
            config.FixImg.StrImagePath = CombinePath(dir, config.FixImg.StrImagePath);
            config.ConnectionLine.StrImagePath = CombinePath(dir, config.ConnectionLine.StrImagePath);
            config.ConnectionLine.StrThumbPath = CombinePath(dir, config.ConnectionLine.StrThumbPath);

            #endregion

            return config;
        }

        #endregion


        #region 填空游戏

        /// <summary>
        /// 转换填空游戏
        /// </summary>
        /// <param name="jsonPath"></param>
        /// <returns></returns>
        SWFillBlankConfig ConvertFillBlankJson(string jsonPath)
        {
            #region 解析json文件
            SWFillBlankConfig config = AnalysisJson<SWFillBlankConfig>(jsonPath);
            if (config == null)
            {
                return null;
            }
            #endregion

            // FillBlank resolves the same shared fields as the other converters: background,
            // preview, and the background, right and wrong sounds.
            var dir = Utilities.IOHelper.Instance.GetDirectoryPath(jsonPath);

            #region 图片添加完整路径
            config.BackgroundImg = CombinePath(dir, config.BackgroundImg);
            config.StrPreviewPath = CombinePath(dir, config.StrPreviewPath);
            config.StrBgmPath = CopyFileToDocument(dir, config.StrBgmPath);
            config.StrRightMusicPath = CopyFileToDocument(dir, config.StrRightMusicPath);
            config.StrWrongMusicPath = CopyFileToDocument(dir, config.StrWrongMusicPath);
            // FillBlank also has a drop sound, copied like the other audio.
            config.StrDropMusicPath = CopyFileToDocument(dir, config.StrDropMusicPath);

            config.StrItemImgPath = CombinePath(dir, config.StrItemImgPath);
            #endregion

            return config;
        }

        #endregion


        #region 配对游戏

        /// <summary>
        /// 转换配对
        /// </summary>
        /// <param name="jsonPath"></param>
        /// <returns></returns>
        SWPairConfig ConvertPairJson(string jsonPath)
        {
            #region 解析json文件
            SWPairConfig config = AnalysisJson<SWPairConfig>(jsonPath);
            if (config == null)
            {
                return null;
            }
            #endregion

            var dir = Utilities.IOHelper.Instance.GetDirectoryPath(jsonPath);

            #region 图片添加完整路径
            config.BackgroundImg = CombinePath(dir, config.BackgroundImg);
            config.StrPreviewPath = CombinePath(dir, config.StrPreviewPath);
            config.StrBgmPath = CopyFileToDocument(dir, config.StrBgmPath);
            config.StrRightMusicPath = CopyFileToDocument(dir, config.StrRightMusicPath);
            config.StrWrongMusicPath = CopyFileToDocument(dir, config.StrWrongMusicPath);
            // Pair has a drop sound too, and its title and answer images need TitleInfo and
            // AnswerInfo present in the JSON.
            config.StrDropMusicPath = CopyFileToDocument(dir, config.StrDropMusicPath);

            config.TitleInfo.StrImagePath = CombinePath(dir, config.TitleInfo.StrImagePath);
            config.AnswerInfo.StrImagePath = CombinePath(dir, config.AnswerInfo.StrImagePath);
            #endregion

            return config;
        }

        #endregion


        #region 分类下落

        /// <summary>
        /// 转换分类下落
        /// </summary>
        /// <param name="jsonPath"></param>
        /// <returns></returns>
        SWGroupConfig ConvertGroupJson(string jsonPath)
        {
            #region 解析json文件
            SWGroupConfig config = AnalysisJson<SWGroupConfig>(jsonPath);
            if (config == null)
            {
                return null;
            }
            #endregion

            var dir = Utilities.IOHelper.Instance.GetDirectoryPath(jsonPath);

            #region 图片添加完整路径
            config.BackgroundImg = CombinePath(dir, config.BackgroundImg);
            config.StrPreviewPath = CombinePath(dir, config.StrPreviewPath);
            config.StrBgmPath = CopyFileToDocument(dir, config.StrBgmPath);
            config.StrRightMusicPath = CopyFileToDocument(dir, config.StrRightMusicPath);
            config.StrWrongMusicPath = CopyFileToDocument(dir, config.StrWrongMusicPath);

            // Each falling item carries three images, normal, right and wrong, all resolved;
            // LstItemsImg must be present in the JSON.
            for (int i = 0; i < config.LstItemsImg.Count; i++)
            {
                config.LstItemsImg[i].StrImagePath = CombinePath(dir, config.LstItemsImg[i].StrImagePath);
                config.LstItemsImg[i].StrRightImagePath = CombinePath(dir, config.LstItemsImg[i].StrRightImagePath);
                config.LstItemsImg[i].StrWrongImagePath = CombinePath(dir, config.LstItemsImg[i].StrWrongImagePath);
            }
            #endregion

            return config;
        }

        #endregion

        #region 趣味游戏

        /// <summary>
        /// 转换趣味选择
        /// </summary>
        /// <param name="jsonPath"></param>
        /// <returns></returns>
        SWChoiceConfig ConvertChoiceJson(string jsonPath)
        {
            #region 解析json文件
            SWChoiceConfig config = AnalysisJson<SWChoiceConfig>(jsonPath);
            if (config == null)
            {
                return null;
            }
            #endregion

            var dir = Utilities.IOHelper.Instance.GetDirectoryPath(jsonPath);

            #region 图片添加完整路径
            config.BackgroundImg = CombinePath(dir, config.BackgroundImg);
            config.StrPreviewPath = CombinePath(dir, config.StrPreviewPath);
            config.StrBgmPath = CopyFileToDocument(dir, config.StrBgmPath);
            config.StrRightMusicPath = CopyFileToDocument(dir, config.StrRightMusicPath);
            config.StrWrongMusicPath = CopyFileToDocument(dir, config.StrWrongMusicPath);
            // Choice copies a fourth audio file, the bullet-out sound, besides the three shared
            // ones.
            config.StrBulletoutMusicPath = CopyFileToDocument(dir, config.StrBulletoutMusicPath);

            // The four launch-state images of MachineInfo are resolved. MachineInfo, TitleInfo,
            // BulletInfo, Answerinfo and each of AnswerA to AnswerD must exist in the JSON, or
            // this method throws.
            config.MachineInfo.StrLaunchBefore = CombinePath(dir, config.MachineInfo.StrLaunchBefore);
            config.MachineInfo.StrLaunching= CombinePath(dir, config.MachineInfo.StrLaunching);
            config.MachineInfo.StrLaunchAfter = CombinePath(dir, config.MachineInfo.StrLaunchAfter);
            config.MachineInfo.StrLaunchPrepare = CombinePath(dir, config.MachineInfo.StrLaunchPrepare);

            config.TitleInfo.StrImagePath = CombinePath(dir, config.TitleInfo.StrImagePath);
            config.BulletInfo.StrImagePath = CombinePath(dir, config.BulletInfo.StrImagePath);
            // Each of the four answers has a normal, right and wrong image, resolved the same way.
            config.Answerinfo.AnswerA.StrImagePath = CombinePath(dir, config.Answerinfo.AnswerA.StrImagePath);
            config.Answerinfo.AnswerA.StrRightPath = CombinePath(dir, config.Answerinfo.AnswerA.StrRightPath);
            config.Answerinfo.AnswerA.StrWrongPath = CombinePath(dir, config.Answerinfo.AnswerA.StrWrongPath);

            config.Answerinfo.AnswerB.StrImagePath = CombinePath(dir, config.Answerinfo.AnswerB.StrImagePath);
            config.Answerinfo.AnswerB.StrRightPath = CombinePath(dir, config.Answerinfo.AnswerB.StrRightPath);
            config.Answerinfo.AnswerB.StrWrongPath = CombinePath(dir, config.Answerinfo.AnswerB.StrWrongPath);

            config.Answerinfo.AnswerC.StrImagePath = CombinePath(dir, config.Answerinfo.AnswerC.StrImagePath);
            config.Answerinfo.AnswerC.StrRightPath = CombinePath(dir, config.Answerinfo.AnswerC.StrRightPath);
            config.Answerinfo.AnswerC.StrWrongPath = CombinePath(dir, config.Answerinfo.AnswerC.StrWrongPath);

            config.Answerinfo.AnswerD.StrImagePath = CombinePath(dir, config.Answerinfo.AnswerD.StrImagePath);
            config.Answerinfo.AnswerD.StrRightPath = CombinePath(dir, config.Answerinfo.AnswerD.StrRightPath);
            config.Answerinfo.AnswerD.StrWrongPath = CombinePath(dir, config.Answerinfo.AnswerD.StrWrongPath);
            #endregion

            return config;
        }

        #endregion

        #region 消消乐游戏

        /// <summary>
        /// 转换消消乐
        /// </summary>
        /// <param name="jsonPath"></param>
        /// <returns></returns>
        SWXiaoXiaoLeConfig ConvertXiaoXiaoLeJson(string jsonPath)
        {
            #region 解析json文件
            SWXiaoXiaoLeConfig config = AnalysisJson<SWXiaoXiaoLeConfig>(jsonPath);
            if (config == null)
            {
                return null;
            }
            #endregion

            var dir = Utilities.IOHelper.Instance.GetDirectoryPath(jsonPath);

            #region 图片添加完整路径
            config.BackgroundImg = CombinePath(dir, config.BackgroundImg);
            config.StrPreviewPath = CombinePath(dir, config.StrPreviewPath);
            config.StrBgmPath = CopyFileToDocument(dir, config.StrBgmPath);
            config.StrRightMusicPath = CopyFileToDocument(dir, config.StrRightMusicPath);
            config.StrWrongMusicPath = CopyFileToDocument(dir, config.StrWrongMusicPath);

            // TipInfo, PalaceImg and CharacterInfo must be present; CharacterInfo has normal,
            // selected and right images.
            config.TipInfo.StrImagePath = CombinePath(dir, config.TipInfo.StrImagePath);
            config.PalaceImg.StrImagePath = CombinePath(dir, config.PalaceImg.StrImagePath);
            config.CharacterInfo.StrImagePath = CombinePath(dir, config.CharacterInfo.StrImagePath);
            config.CharacterInfo.StrSelectedImagePath = CombinePath(dir, config.CharacterInfo.StrSelectedImagePath);
            config.CharacterInfo.StrRightImagePath = CombinePath(dir, config.CharacterInfo.StrRightImagePath);
            #endregion

            return config;
        }

        #endregion

        #region 公共方法


        /// <summary>
        /// 解析json文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonPath"></param>
        /// <returns></returns>
        private T AnalysisJson<T>(string jsonPath)
        {
            // IOHelper.Read supplies the file text. JSON that is the literal null yields null for
            // a reference type, which every converter turns into a null config, while malformed
            // JSON throws.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Utilities.IOHelper.Instance.Read(jsonPath));
        }
        /// <summary>
        /// 图片添加完整路径
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        private string CombinePath(string dir, string property)
        {
            // A null path stays null instead of becoming the folder path, so an absent image stays
            // absent.
            if (property == null)
            {
                return null;
            }
            // Path.Combine returns the second path unchanged when it is rooted, so an absolute
            // path in the JSON is kept as is, and a relative one is joined to the JSON file's
            // folder.
            return Path.Combine(dir, property);
        }

        private string CopyFileToDocument(string dir, string property)
        {
            // A null audio path stays null and nothing is copied.
            if (property == null)
            {
                return null;
            }
            // The source is resolved against the JSON file's folder first, so both the hash and
            // the copy use the full source path.
            var currentPath = IOHelper.Instance.CombinePath(dir, property);
            var fileName = IOHelper.Instance.GetFileName(currentPath);
            // The copy in TempFilesPath is keyed by the source path and file name. If that copy is
            // already there, it is reused as is and nothing is copied.
            var newPath = IOHelper.Instance.CombinePath(Entity.GlobalVariables.SWAppPath.TempFilesPath, DTHasher.MD5Encrypt(currentPath) + "_" + fileName);
            if (IOHelper.Instance.ExistsFile(newPath) == false)
            {
                IOHelper.Instance.CopyFile(currentPath, newPath);
            }

            // The temp path is returned whether the copy was just made or already existed.
            return newPath;
        }
        #endregion


    }
}
