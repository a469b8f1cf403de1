/*
 * Models one node of a courseware group tree for JSON exchange and WPF binding. Each node carries
 * an Id and a Name and nests further nodes in Children, so a whole tree deserializes from one
 * nested JSON object. Every setter raises a change notification named after its property.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Entity.Cloud
{
    /// <summary>
    /// 文件组数据模型(树类型结构)
    /// </summary>
    [JsonObject]
    public class SWCloudCoursewareGroupViewModel : NotificationObject
    {

        private string id;
        /// <summary>
        /// 文件组的唯一标识 
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string Id
        {
            get { return id; }
            set { id = value; RaisePropertyChanged("Id"); }
        }
        
        private string name;
        /// <summary>
        /// 获取或设置文件组名称
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get { return name; }
            set { name = value; RaisePropertyChanged("Name"); }
        }

        /// <summary>
        /// Stays null until it is assigned or deserialized, so a node whose JSON lacks Children
        /// holds null rather than an empty collection, and a tree walk must check for null.
        /// </summary>
        private ObservableCollection<SWCloudCoursewareGroupViewModel> children;
        /// <summary>
        /// 获取或设置子文件组的集合
        /// </summary>
        [JsonProperty(PropertyName = "Children")]
        public ObservableCollection<SWCloudCoursewareGroupViewModel> Children
        {
            get { return children; }
            set { children = value; RaisePropertyChanged("Children"); }
        }
        
       

    }
}
