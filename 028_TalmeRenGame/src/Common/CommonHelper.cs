/*
 * Shared game utilities on one lazily created instance: mapping a game type to its cache
 * directory, loading numbered PNG frame sequences from a folder, and working out a game's time
 * limit from its type, level and item count. The three frame loaders share one naming rule, files
 * 0.png up to n-1.png where n is the number of files in the folder. They differ only in where each
 * image comes from: the shared ImageResourceManager cache, or ImageHelper for an uncached load.
 * The loaders show errors in a message box and never throw them to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using TalmeRen.Enumerates;
using TalmeRen.Entity.Game;
using TalmeRen.Utilities;

namespace TalmeRen.Game.Common
{
    public class CommonHelper
    {
        #region 单例构建

        static CommonHelper _instance;
        private CommonHelper() { }
        public static CommonHelper Instance { get { if (_instance == null) { _instance = new CommonHelper(); } return _instance; } }
        #endregion

        #region 公共方法

        /// <summary>
        /// Any type without a case here returns null, so callers must handle a null directory.
        /// </summary>
        public string GetCacheDirByGameType(SWGameType type)
        {
            switch (type)
            {
                case SWGameType.Classify:
                    return Entity.GlobalVariables.SWAppPath.GameClassifyPath;
                case SWGameType.FillBlank:
                    return Entity.GlobalVariables.SWAppPath.GameFillBlankPath;
                case SWGameType.Pair:
                    return Entity.GlobalVariables.SWAppPath.GamePairPath;
                case SWGameType.Group:
                    return Entity.GlobalVariables.SWAppPath.GameGroupPath;
                case SWGameType.XiaoXiaole:
                    return Entity.GlobalVariables.SWAppPath.GameXiaoXiaoLePath;
                case SWGameType.Choice:
                    return Entity.GlobalVariables.SWAppPath.GameChoicePath;
                default:
                    return null;
            }
        }
        /// <summary>
        /// 缓存图片
        /// </summary>
        /// <param name="dir"></param>
        public void SetPngSourceAsync(string dir)
        {
            try
            {
                //计算图片数量
                var fileCount = Directory.GetFiles(dir).Length;
                // n counts every file in the folder, not only PNGs, so a folder holding 0.png,
                // 1.png and one other file gives n = 3 and asks for 2.png; frames are expected to
                // be the folder's only files.
                for (var f = 0; f < fileCount; f++)
                {
                    var filename = f;
                    // Each frame is handed to the shared image cache under the same path that
                    // GetPngSource later builds for it.
                    TalmeRen.Common.ImageResourceManager.Instance.SetImageSourceAsync(Utilities.IOHelper.Instance.CombinePath(dir, filename + ".png"));
                }
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        /// <summary>
        /// 获取图片列表
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public List<ImageSource> GetPngSource(string dir)
        {
            List<ImageSource> lstImage = new List<ImageSource>();
            try
            {
                //计算图片数量
                var fileCount = Directory.GetFiles(dir).Length;
                for (var f = 0; f < fileCount; f++)
                {
                    var filename = f;
                    var path = Utilities.IOHelper.Instance.CombinePath(dir, filename + ".png");
                    ImageSource imgsource = TalmeRen.Common.ImageResourceManager.Instance.GetImageSource(path);
                    lstImage.Add(imgsource);
                }
                return lstImage;
            }
            catch (Exception ex)
            {
                // On failure the frames loaded so far are returned, so the list may be shorter
                // than the file count, or empty if the folder cannot be listed.
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }

            return lstImage;
        }
        /// <summary>
        /// 获取图片列表
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public List<ImageSource> GetPngSourceWithoutCache(string dir)
        {
            List<ImageSource> lstImage = new List<ImageSource>();
            try
            {
                //计算图片数量
                var fileCount = Directory.GetFiles(dir).Length;
                for (var f = 0; f < fileCount; f++)
                {
                    var filename = f;
                    var path = Utilities.IOHelper.Instance.CombinePath(dir, filename + ".png");
                    // Same loop as GetPngSource, but each image is read through ImageHelper
                    // instead of the shared ImageResourceManager.
                    ImageSource imgsource = Utilities.ImageHelper.Instance.GetImageSource(path);
                    lstImage.Add(imgsource);
                }
                return lstImage;
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }

            return lstImage;
        }
        /// <summary>
        /// Types without a case below keep the default of 10.
        /// </summary>
        public int GetGameTime(SWGameType type, SWGameLevel level, int itemTotalCount = 0, double itemHeight = 0)
        {
            int t = 10;
            switch (type)
            {
                case SWGameType.Group:
                    int totalTime = Game.BAL.Helper.GroupHelper.GetDropTotalTime(level);
                    double screenHeight = Utilities.ScreenHelper.Instance.ScreenHeight;
                    double itemMoveDistance = 200;
                    // Speed is the drop distance, screen height plus one item, over the level's
                    // total drop time; each further item adds the time to cover 200 plus one item
                    // height at that speed. Example: totalTime 10, screen 1080, itemHeight 120 and
                    // 4 items give speed 120, so 10 + 320 / 120 × 3 = 18.
                    double speed = (screenHeight + itemHeight) / totalTime;
                    t = (totalTime + (itemMoveDistance + itemHeight) / speed * (itemTotalCount - 1)).ToInt32();
                    break;
                case SWGameType.Choice:
                    // Choice ignores the item count: 15, 9 or 5 by level, and any other level
                    // keeps 10.
                    switch (level)
                    {
                        case SWGameLevel.Easy:
                            t = 15;
                            break;
                        case SWGameLevel.Normal:
                            t = 9;
                            break;
                        case SWGameLevel.Hard:
                            t = 5;
                            break;
                        default:
                            break;
                    }
                    break;
                case SWGameType.XiaoXiaole:
                    int time = 0;
                    // XiaoXiaole allows 7, 5 or 3 per item by level, so 6 items on Normal give 30;
                    // an unmatched level leaves time at 0, not the default 10.
                    switch (level)
                    {
                        case SWGameLevel.Easy:
                            time = 7 * itemTotalCount;
                            break;
                        case SWGameLevel.Normal:
                            time = 5 * itemTotalCount;
                            break;
                        case SWGameLevel.Hard:
                            time = 3 * itemTotalCount;
                            break;
                        default:
                            break;
                    }
                    t = time;
                    break;
                default:
                    break;
            }

            return t;
        }
        #endregion
    }
}
