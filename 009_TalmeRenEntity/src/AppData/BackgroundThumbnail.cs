using System.Windows.Media.Imaging;

namespace TalmeRen.Entity.AppData
{
    /// <summary>
    /// 背景缩略图
    /// </summary>
    public struct BackgroundThumbnail
    {
        /// <summary>
        /// 缩略图Key
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 对应的图片背景Key
        /// </summary>
        public string BigImgKey { get; set; }

        /// <summary>
        /// 图片排序
        /// </summary>
        public int OrderNum { get; set; }

        /// <summary>
        /// 图片名称
        /// </summary>
        public string BigImgFileName { get; set; }

        /// <summary>
        /// 缩略图
        /// </summary>
        public BitmapImage Thumbnail { get; set; }

        /// <summary>
        /// 图片名称
        /// </summary>
        public string Name { get; set; }
    }
}
