/*
 * Holds a major's id and name from the majorId and majorName keys. TrimmingName offers a shortened
 * name for display.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace TalmeRen.Entity.Cloud.School
{
    public class SWMajorInfo : NotificationObject
    {
        /// <summary>
        /// id
        /// </summary>
        private string id;

        /// <summary>
        /// 专业名称
        /// </summary>
        private string name;

        /// <summary>
        /// id
        /// </summary>
        [JsonProperty(PropertyName = "majorId")]
        public string ID { get { return id; } set { id = value; } }

        /// <summary>
        /// 专业名称
        /// </summary>
        [JsonProperty(PropertyName = "majorName")]
        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// 截断后的专业名称
        /// </summary>
        public string TrimmingName
        {
            get
            {
                var nameTrimming = Name;
                // Names of up to 10 characters are returned unchanged. A 12-character name keeps
                // its first 9 characters plus "...", giving 12 characters, and an 11-character one
                // also becomes 12.
                if (nameTrimming.Length > 10)
                {
                    nameTrimming = nameTrimming.Substring(0, 9) + "...";
                }
                return nameTrimming;
            }
        }
    }
}
