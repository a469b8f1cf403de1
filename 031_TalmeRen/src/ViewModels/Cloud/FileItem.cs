/*
 * Holds one file entry for data binding: plain properties raise PropertyChanged when set, and
 * three helper properties take raw JSON fields through converters. Each helper setter copies the
 * parsed values (name, extension and type; size text and number; update time text and number) into
 * the backing fields and then clears itself. Those copies skip change notification, so they suit
 * deserialization, before any binding listens.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace TalmeRen.ViewModels.Cloud
{
    /// <summary>
    /// 文件对象
    /// </summary>
    public class FileItem : IFileItem, INotifyPropertyChanged
    {
        #region [属性]

        string id;
        string parentId;
        string coursewareName;
        string coursewareType;
        string extension;
        string updateTime;
        string createTime;
        string coursewareSize;
        EnumFileType filetype;
        long l_CoursewareSize;
        long l_UpdateTime;
        FileItem updateTimeChildrenObject;
        FileItem coursewareSizeChildrenObject;
        IFileItem coursewareNameChildrenObject;

        public string Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }

        public string ParentId
        {
            get { return parentId; }
            set { parentId = value; OnPropertyChanged("ParentId"); }
        }

        public string CoursewareName
        {
            get { return coursewareName; }
            set { coursewareName = value; OnPropertyChanged("CoursewareName"); }
        }

        public string CoursewareType
        {
            get { return coursewareType; }
            set { coursewareType = value; OnPropertyChanged("CoursewareType"); }
        }

        public string Extension
        {
            get { return extension; }
            set { extension = value; OnPropertyChanged("Extension"); }
        }
        /// <summary>
        /// Maps the JSON field createTime to this property and keeps the raw string.
        /// </summary>
        [JsonProperty(PropertyName = "createTime")]
        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value; OnPropertyChanged("CreateTime"); }
        }

        public string UpdateTime
        {
            get { return updateTime; }
            set { updateTime = value; OnPropertyChanged("UpdateTime"); }
        }

        /// <summary>
        /// Numeric form of the update time, set together with UpdateTime when the updateTime JSON
        /// field is parsed.
        /// </summary>
        public long L_UpdateTime
        {
            get { return l_UpdateTime; }
            set { l_UpdateTime = value; OnPropertyChanged("L_UpdateTime"); }
        }

        /// <summary>
        /// The JSON field updateTime is routed here and parsed by its converter rather than read
        /// straight into UpdateTime.
        /// </summary>
        [JsonProperty(PropertyName = "updateTime")]
        [JsonConverter(typeof(FormatUpdateDateTimeConverter))]
        public FileItem UpdateTimeChildrenObject
        {
            get { return updateTimeChildrenObject; }
            // Copies the text and numeric time into the backing fields without raising
            // PropertyChanged, then clears the field, so the getter returns null afterwards.
            set { updateTime = value.UpdateTime; l_UpdateTime = value.L_UpdateTime; updateTimeChildrenObject = null; }
        }


        public string CoursewareSize
        {
            get { return coursewareSize; }
            set { coursewareSize = value; OnPropertyChanged("CoursewareSize"); }
        }

        public long L_CoursewareSize
        {
            get { return l_CoursewareSize; }
            set { l_CoursewareSize = value; OnPropertyChanged("L_CoursewareSize"); }
        }

        /// <summary>
        /// The JSON field coursewareSize is parsed by its converter into a display string and a
        /// byte count.
        /// </summary>
        [JsonProperty(PropertyName = "coursewareSize")]
        [JsonConverter(typeof(FormatByteSizeConverter))]
        public FileItem CoursewareSizeChildrenObject
        {
            get { return coursewareSizeChildrenObject; }
            // Same pattern as the update time: both values go straight to the fields and the
            // helper is dropped.
            set { coursewareSize = value.CoursewareSize; l_CoursewareSize = value.L_CoursewareSize; coursewareSizeChildrenObject = null; }
        }
        /// <summary>
        /// The JSON file name arrives as a plain string and is turned into an IFileItem by the
        /// converter.
        /// </summary>
        [JsonProperty(PropertyName = "coursewareName")]
        [JsonConverter(typeof(CoursewareNameChildrenObjectConverter))]
        public IFileItem CoursewareNameChildrenObject
        {
            get { return coursewareNameChildrenObject; }
            // Copies the name, extension and file type without notification and keeps no reference
            // to the converted object.
            set { coursewareName = value.CoursewareName; extension = value.Extension; this.filetype = value.FileType; coursewareNameChildrenObject = null; }
        }


        public EnumFileType FileType
        {
            get { return filetype; }
            set { filetype = value; OnPropertyChanged("FileType"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public so other code can raise notifications; when no handler is attached it does
        /// nothing.
        /// </summary>
        public void OnPropertyChanged(string pname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pname));
        }
        #endregion
    }
}
