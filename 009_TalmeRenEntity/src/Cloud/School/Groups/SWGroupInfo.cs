using Newtonsoft.Json;

namespace TalmeRen.Entity.Cloud.School.Groups
{
    /// <summary>
    /// 小组
    /// </summary>
    public class SWGroupInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        private string id;

        /// <summary>
        ///小组名称
        /// </summary>
        private string groupName;

        /// <summary>
        /// 详细组数量
        /// </summary>
        private int countDetail;

        /// <summary>
        /// 总数人数
        /// </summary>
        private int countPeople;

        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string ID { get { return id; } set { id = value; } }

        /// <summary>
        /// 小组名称
        /// </summary>
        [JsonProperty(PropertyName = "groupName")]
        public string GroupName { get { return groupName; } set { groupName = value; } }

        /// <summary>
        /// 详细组数量
        /// </summary>
        [JsonProperty(PropertyName = "countDetail")]
        public int CountDetail { get { return countDetail; } set { countDetail = value; } }

        /// <summary>
        /// 总数人数
        /// </summary>
        [JsonProperty(PropertyName = "countPeople")]
        public int CountPeople { get { return countPeople; } set { countPeople = value; } }
    }
}
