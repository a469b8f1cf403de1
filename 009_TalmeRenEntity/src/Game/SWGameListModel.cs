/*
 * Represents one entry of a game list carried in SWGameListModelCollection, combining server data
 * with local download and selection state. Id, name, type, preview URL, package URL and version
 * map to explicit JSON keys. The loading flag, progress and selection are JsonIgnore. Index,
 * creation time, preview file path, thumbnail image and the loaded flag carry no attribute, so
 * Json.NET's default handling uses their C# names. Each setter raises PropertyChanged through
 * NotificationObject, which lets list views follow download progress and selection. Clone makes a
 * shallow copy.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using TalmeRen.Enumerates;
using System;
using System.Windows.Media;

namespace TalmeRen.Entity.Game
{/// <summary>
///  游戏列表其中一个元素的结构
/// </summary>
    public class SWGameListModel : NotificationObject
    {
        #region 属性
        /// <summary>
        /// Id
        /// </summary>
        private string id;
        /// <summary>
        /// 名称
        /// </summary>
        private string name;
        /// <summary>
        /// 程序类型
        /// </summary>
        private SWGameType type;
        /// <summary>
        /// 预览图URL
        /// </summary>
        private string preview;
        /// <summary>
        /// 程序包URL
        /// </summary>
        private string packaged;
        /// <summary>
        /// 版本号
        /// </summary>
        private string version;
        /// <summary>
        /// 序号
        /// </summary>
        private Int32 index;
        /// <summary>
        /// 创建时间
        /// </summary>
        private long createTime;
        /// <summary>
        /// 图片路径
        /// </summary>
        private string thumbnalFilePath;
        /// <summary>
        /// 缩略图
        /// </summary>
        private ImageSource thumbnalFile;
        /// <summary>
        /// 是否下载
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// 是否正在下载
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// 下载进度
        /// </summary>
        private int loadingPercent;
        /// <summary>
        /// 是否选中
        /// </summary>
        private bool isSelect;
        #endregion
        #region 接口
        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string StrId
        {
            // StrId, under the key id, is the only identifier here. Duplicate ids across entries
            // are not checked.
            get
            {
                return id;
            }
            set
            {
                id = value;
                RaisePropertyChanged("StrId");
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string StrName
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                RaisePropertyChanged("StrName");
            }
        }
        /// <summary>
        /// 程序类型
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public SWGameType GameType
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                RaisePropertyChanged("GameType");
            }
        }
        /// <summary>
        /// 预览图URL
        /// </summary>
        [JsonProperty(PropertyName = "preview")]
        public string StrPreview
        {
            // StrPreview holds the remote preview URL, while StrPreviewFilePath and StrPreviewFile
            // hold a local path and a loaded image. Nothing in this class fills one from another.
            get
            {
                return preview;
            }
            set
            {
                preview = value;
                RaisePropertyChanged("StrPreview");
            }

        }
        /// <summary>
        /// 程序包URL
        /// </summary>
        [JsonProperty(PropertyName = "packaged")]
        public string StrPackaged
        {
            get
            {
                return packaged;
            }
            set
            {
                packaged = value;
                RaisePropertyChanged("StrPackaged");
            }
        }
        /// <summary>
        /// 版本号
        /// </summary>
        [JsonProperty(PropertyName = "version")]
        public string StrVersion
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
                RaisePropertyChanged("StrVersion");
            }
        }
        /// <summary>
        /// 序号
        /// </summary>
        public Int32 IntIndex
        {
            // IntIndex has no attribute, so under default Json.NET handling it uses the key
            // IntIndex rather than a short key like the properties above.
            get
            {
                return index;
            }
            set
            {
                index = value;
                RaisePropertyChanged("IntIndex");
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public long CreateTime
        {
            get
            {
                return createTime;
            }
            set
            {
                createTime = value;
                RaisePropertyChanged("CreateTime");
            }
        }
        /// <summary>
        /// 图片路径
        /// </summary>
        public string StrPreviewFilePath
        {
            get
            {
                return thumbnalFilePath;
            }
            set
            {
                thumbnalFilePath = value;
                RaisePropertyChanged("StrPreviewFilePath");
            }
        }
        /// <summary>
        /// 缩略图
        /// </summary>
        public ImageSource StrPreviewFile
        {
            // This property holds an ImageSource object, and Clone shares that object with the
            // copy.
            get
            {
                return thumbnalFile;
            }
            set
            {
                thumbnalFile = value;
                RaisePropertyChanged("StrPreviewFile");
            }
        }
        /// <summary>
        /// 是否下载
        /// </summary>
        public bool IsLoaded
        {
            // Unlike IsLoading, IsLoaded is not JsonIgnore, so default serialization includes it
            // under the name IsLoaded.
            get
            {
                return isLoaded;
            }
            set
            {
                isLoaded = value;
                RaisePropertyChanged("IsLoaded");
            }
        }

        /// <summary>
        /// 是否正在下载
        /// </summary>
        [JsonIgnore]
        public bool IsLoading
        {
            // IsLoading, LoadingPercent and IsSelect are JsonIgnore. They live only in memory and
            // start at false or 0 for entries read from JSON.
            get
            {
                return isLoading;
            }
            set
            {
                isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }
        /// <summary>
        /// 下载进度
        /// </summary>
        [JsonIgnore]
        public int LoadingPercent
        {
            // LoadingPercent is an int with no clamping; values outside 0 to 100 are stored and
            // notified as given.
            get
            {
                return loadingPercent;
            }
            set
            {
                loadingPercent = value;
                RaisePropertyChanged("LoadingPercent");
            }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        [JsonIgnore]
        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                RaisePropertyChanged("IsSelect");
            }
        }
        #endregion
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public SWGameListModel Clone()
        {
            // MemberwiseClone makes a shallow copy. Strings and the ImageSource are shared, while
            // value fields such as the index, flags and progress are copied. Reassigning a
            // property on the copy does not change the original.
            return this.MemberwiseClone() as SWGameListModel;
        }
    }
}
