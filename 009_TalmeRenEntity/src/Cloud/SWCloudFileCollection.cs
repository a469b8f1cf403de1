/*
 * Wraps a server response whose result field is a list of SWCloudFile entries, alongside the
 * fields inherited from SWResponseMessage.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using TalmeRen.Entity.Cloud.Results;
using System.Collections.Generic;

namespace TalmeRen.Entity.Cloud
{
    /// <summary>
    /// 课件集合
    /// </summary>
    [JsonObject]
    public class SWCloudFileCollection : SWResponseMessage
    {
        private List<SWCloudFile> lstSwCloudFiles;
        /// <summary>
        /// 获取或设置云盘课件集合
        /// </summary>
        [JsonProperty(PropertyName = "result")]
        public List<SWCloudFile> LstSwCloudFiles
        {
            // The getter never returns null. A null field is replaced with a new empty list on
            // first read, and no notification is raised, so a response without a result still
            // yields an empty list.
            get { return lstSwCloudFiles == null ? lstSwCloudFiles = new List<SWCloudFile>() : lstSwCloudFiles; }
            set { lstSwCloudFiles = value; RaisePropertyChanged("LstSwCloudFiles"); }
        }
    }
}
