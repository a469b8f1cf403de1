/*
 * Describes a group as read from JSON. SWGroupDetail carries an id, a name, a total score, people
 * and image counts, a logo and an observable student list; each of its setters raises a change
 * notification under the property's own name so bound views refresh. SWGroupDetailFile is a
 * lighter shape with id, name and file code only, and it raises no notifications. Both map server
 * keys through JsonProperty names.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace TalmeRen.Entity.Cloud.School.Groups
{
    /// <summary>
    /// 小组详情
    /// </summary>
    public class SWGroupDetail : NotificationObject
    {
        /// <summary>
        /// Id
        /// </summary>
        private string id;

        /// <summary>
        /// 小组名称
        /// </summary>
        private string name;

        /// <summary>
        /// 总分
        /// </summary>
        private int scoreTotal;

        /// <summary>
        /// 人数
        /// </summary>
        private int countPeople;

        /// <summary>
        /// 图片数量
        /// </summary>
        private int countImage;

        /// <summary>
        /// 小组的图标
        /// </summary>
        private string logo;

        /// <summary>
        /// 小组中学生列表
        /// </summary>
        private ObservableCollection<SWStudent> lstStudent;

        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string ID
        {
            get { return id; }
            set
            {
                // The field is written before the notification is raised, so a handler that reads
                // ID in response sees the new value. The same order holds in every setter of this
                // class.
                id = value;
                RaisePropertyChanged("ID");
            }
        }

        /// <summary>
        /// 小组名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// 总分
        /// </summary>
        [JsonProperty(PropertyName = "scoreTotal")]
        public int ScoreTotal
        {
            get { return scoreTotal; }
            set
            {
                // Score and counts are ints, so a group with no score data reads 0 rather than
                // null.
                scoreTotal = value;
                RaisePropertyChanged("ScoreTotal");
            }
        }

        /// <summary>
        /// 人数
        /// </summary>
        [JsonProperty(PropertyName = "countPeople")]
        public int CountPeople
        {
            get { return countPeople; }
            set
            {
                countPeople = value;
                RaisePropertyChanged("CountPeople");
            }
        }

        /// <summary>
        /// 图片数量
        /// </summary>
        [JsonProperty(PropertyName = "countImage")]
        public int CountImage
        {
            get { return countImage; }
            set
            {
                countImage = value;
                RaisePropertyChanged("CountImage");
            }
        }

        /// <summary>
        /// 小组的图标
        /// </summary>
        public string Logo
        {
            // Logo carries no JsonProperty attribute, unlike the other properties here, so its key
            // comes from the property name itself.
            get { return logo; }
            set
            {
                logo = value;
                RaisePropertyChanged("Logo");
            }
        }

        /// <summary>
        /// 小组中学生列表
        /// </summary>
        [JsonProperty(PropertyName = "students")]
        public ObservableCollection<SWStudent> LstStudent
        {
            get { return lstStudent; }
            set
            {
                // Assigning a new collection raises LstStudent. Adding or removing students in the
                // existing collection is reported by the ObservableCollection itself, without this
                // setter running.
                lstStudent = value;
                RaisePropertyChanged("LstStudent");
            }
        }
    }

    /// <summary>
    /// 小组
    /// </summary>
    public class SWGroupDetailFile
    {
        /// <summary>
        /// ID
        /// </summary>
        private string id;

        /// <summary>
        /// 小组名称
        /// </summary>
        private string name;

        /// <summary>
        /// 图片名称
        /// </summary>
        private string fileCode;

        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string ID { get { return id; } set { id = value; } }

        /// <summary>
        /// 小组名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// 图片名称
        /// </summary>
        [JsonProperty(PropertyName = "fileCode")]
        public string FileCode { get { return fileCode; } set { fileCode = value; } }
    }
}
