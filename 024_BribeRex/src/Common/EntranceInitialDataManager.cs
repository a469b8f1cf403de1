/*
 * Builds the ordered list of background thumbnails from an XAML resource dictionary. A single
 * lazily created instance holds BackgroundImageList. InitialData walks every dictionary entry,
 * reports progress through ProgressChangedEvent and keeps only the entries whose file names have
 * the numbered ".1." form. The kept entries are then appended to the list, ordered by that number.
 */
using TalmeRen.Common;
using TalmeRen.Entity.AppData;
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace BribeRex.Common
{
    /// <summary>
    /// 系统入口初始化的数据管理类
    /// </summary>
    public class EntranceInitialDataManager
    {
        private static EntranceInitialDataManager _instance;
        private EntranceInitialDataManager()
        {
            BackgroundImageList = new List<BackgroundThumbnail>();
        }
        public static EntranceInitialDataManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EntranceInitialDataManager();
                }
                return _instance;
            }
        }

        public List<BackgroundThumbnail> BackgroundImageList { set; get; }
        

        #region 事件
        /// <summary>
        /// Receives a fraction between 0 and 1 for every dictionary entry visited, including
        /// entries that are skipped later.
        /// </summary>
        public event Action<double> ProgressChangedEvent;
        #endregion

        #region 数据初始化
        public void InitialData()
        {
            InitialBackgroundImageList();
        }
        #endregion

        #region 背景图集
        /// <summary>
        /// 初始化背景图片列表
        /// </summary>
        private void InitialBackgroundImageList()
        {
            try
            {
                ResourceDictionary resImgDictionary = ReadImageResourceDictionary();
                List<BackgroundThumbnail> lstItems = new List<BackgroundThumbnail>();

                int intCount = resImgDictionary.Keys.Count;
                int index = 0;

                // Progress counts every key. With 4 keys it reports 0.25, 0.5 and 0.75, and then
                // passes 1 directly for the last key.
                foreach (string key in resImgDictionary.Keys)
                {
                    index++;
                    if (ProgressChangedEvent != null)
                    {
                        if (index == intCount)
                        {
                            ProgressChangedEvent(1);
                        }
                        else
                        {
                            ProgressChangedEvent((Convert.ToDouble(index) / Convert.ToDouble(intCount)));
                        }
                    }
                    //先获取文件名，再得到文件名的整数部分
                    string fileName = resImgDictionary[key].ToString();
                    string fileNameWithoutExt = IOHelper.Instance.GetFileNameWithoutExtension(fileName);
                    // For "09.1.Chengdu" the order is 9 and the name is "Chengdu". A name is
                    // dropped if the part before its last ".1." is not an integer.
                    if (fileNameWithoutExt.Contains(".1."))
                    {
                        BackgroundThumbnail item = new BackgroundThumbnail();
                        int order = GetImageOrderNum(fileNameWithoutExt);
                        if (order != -1)
                        {
                            item.OrderNum = order;
                            item.Key = key;
                            // 1 标签缩略图
                            if (key.Contains("_Small"))
                            {
                                // The large image's key is the same key with "_Small" removed.
                                // BigImgFileName is set only when that key exists in the
                                // dictionary.
                                item.BigImgKey = key.Replace("_Small", "");
                                if (resImgDictionary.Contains(item.BigImgKey))
                                {
                                    item.BigImgFileName =
                                        SWAppPath.AppDoaminPath
                                        + resImgDictionary[item.BigImgKey]?.ToString();
                                }
                            }
                            item.Name = GetActualImgName(fileNameWithoutExt);
                            var imgBgBrush = ImageResourceManager.Instance.GetBackgroundImageResourceByKey(key);
                            if (imgBgBrush != null)
                            {
                                item.Thumbnail = imgBgBrush.ImageSource as BitmapImage;
                            }
                            lstItems.Add(item);
                        }
                    }

                }
                // Items are added only after every key has been handled, so an exception part-way
                // through leaves BackgroundImageList unchanged. Results are appended, so calling
                // InitialData again adds a second set.
                if (lstItems.Any())
                {
                    BackgroundImageList.AddRange(lstItems.OrderBy(thumbnail => thumbnail.OrderNum));
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// 读取背景图集资源字典
        /// 注：文件的名字来源于BgImageFileDictionary.xaml字典
        /// </summary>
        /// <returns></returns>
        private ResourceDictionary ReadImageResourceDictionary()
        {
            // Returns null when the loaded component is not a ResourceDictionary. The Keys access
            // then fails, and the catch above handles it.
            return Application.LoadComponent(new Uri(@"/BribeRex;component/Resources/BgImageFileDictionary.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary;
        }



        /// <summary>
        /// 获取文件名前面的整数部分作为图片的排序序号
        /// </summary>
        /// <param name="imgName"></param>
        /// <returns></returns>
        private int GetImageOrderNum(string imgName)
        {
            if (imgName == null)
            {
                return -1;
            }
            // Uses the last ".1.", so for "3.1.1.x" the prefix "3.1" does not parse and the result
            // is -1.
            int index = imgName.LastIndexOf(".1.");
            if (index == -1)
            {
                return -1;
            }
            int result;
            if (!(int.TryParse(imgName.Substring(0, index), out result)))
            {
                return -1;
            }
            return result;
        }


        /// <summary>
        /// 返回图片名称中最后一个点之后的部分，例如：09.1.Chengdu 返回 Chengdu
        /// </summary>
        /// <param name="imgName"></param>
        /// <returns></returns>
        private string GetActualImgName(string imgName)
        {
            // Returns the text after the last dot. A name with no dot comes back whole, because
            // LastIndexOf gives -1 and the start becomes 0.
            return imgName?.Substring(imgName.LastIndexOf(".") + 1);
        }
        #endregion
    }
}
