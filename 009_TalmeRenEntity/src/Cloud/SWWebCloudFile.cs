/*
 * Models a file as listed by the web side, using snake_case JSON names, plus a collection type
 * that holds such files as a response's result list. Every settable property notifies on change.
 * File_Type is derived from File_code rather than stored.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.Cloud
{
    /// <summary>
    /// Web端课件数据模型
    /// </summary>
    [JsonObject]
    public class SWWebCloudFile : NotificationObject
    {
        /// <summary>
        /// 构造Web端课件数据模型
        /// </summary>
        public SWWebCloudFile()
        {

        }

        private string _id;
        /// <summary>
        /// 获取或设置文件ID
        /// </summary>
         [JsonProperty(PropertyName = "_id")]
        public string Id
        {
            get { return _id; }
             set { _id = value; RaisePropertyChanged("Id"); }
        }
        private string file_name;
        /// <summary>
        /// 获取或设置文件名称
        /// </summary>
        [JsonProperty(PropertyName = "file_name")]
        public string File_name
        {
            get { return file_name; }
            set 
            { 
                file_name = value;
                RaisePropertyChanged("File_name");
            }
        }
        /// <summary>
        /// 获取或设置文件大小
        /// </summary>
        private long file_size;
        
        [JsonProperty(PropertyName = "file_size")]
        public long File_size
        {
            get { return file_size; }
            set { file_size = value; RaisePropertyChanged("File_size"); }
        }

        private string file_code;
        /// <summary>
        /// 获取或设置文件编码
        /// </summary>
        [JsonProperty(PropertyName = "file_code")]
        public string File_code
        {
            get { return file_code; }
            set 
            { 
                file_code = value;
                RaisePropertyChanged("File_code");
                // File_Type has no backing field and is computed from file_code, so its
                // notification must be raised here. Without it, a bound view would keep showing
                // the old extension.
                RaisePropertyChanged("File_Type");
            }
        }

        /// <summary>
        /// 获取文件类型
        /// </summary>
        public string File_Type
        {
            // As a public read-only property without JsonIgnore, it is written out as File_Type on
            // serialization and ignored when reading.
            get
            {
                // Path.GetExtension returns the last extension including its dot: "lesson.doc"
                // gives ".doc" and "a.b.ppt" gives ".ppt". A code with no dot gives an empty
                // string, and a null code gives null.
                return System.IO.Path.GetExtension(file_code);
            }
           
        }

        /// <summary>
        /// Held as the raw long that was received. No conversion to a date happens in this class.
        /// </summary>
        private long create_time;
        /// <summary>
        /// 获取或设置文件创建时间
        /// </summary>
        [JsonProperty(PropertyName = "create_time")]
        public long Create_time
        {
            get { return create_time; }
            set 
            { 
                create_time = value;
                RaisePropertyChanged("Create_time");

            }
        }
        
    }

    /// <summary>
    /// Web端课件数据模型集合
    /// </summary>
    [JsonObject]
    public class SWWebCloudFileCollection : Results.SWResponseMessage
    {

        private System.Collections.Generic.List<SWWebCloudFile> lstSwWebCloudFiles;
        /// <summary>
        /// 获取或设置云盘课件集合
        /// </summary>
        [JsonProperty(PropertyName = "result")]
        public System.Collections.Generic.List<SWWebCloudFile> LstWebSwCloudFiles
        {
            // Reading never yields null, because an unset list is replaced by a new empty one
            // before it is returned.
            get { return lstSwWebCloudFiles == null ? lstSwWebCloudFiles = new System.Collections.Generic.List<SWWebCloudFile>() : lstSwWebCloudFiles; }
            set { lstSwWebCloudFiles = value; RaisePropertyChanged("LstWebSwCloudFiles"); }
        }

       
    }
}
