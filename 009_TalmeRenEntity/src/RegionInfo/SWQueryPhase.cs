/*
 * Describes one school phase as returned by a query: id, code, name, state, creator and last
 * operator ids, display order and creation and update times, each mapped to a lowercase camel-case
 * JSON key. Every setter raises a notification under its own property name. String members start
 * null, while the order and the two times start at 0.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.RegionInfo
{
    /// <summary>
    /// 查询学段类
    /// </summary>
    [JsonObject()]
    public class SWQueryPhase : NotificationObject
    {
        private string strId;
        /// <summary>
        /// 学段ID
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string StrId
        {
            get { return strId; }
            set { strId = value; RaisePropertyChanged("StrId"); }
        }

        private string strPhaseCode;
        /// <summary>
        /// 学段编码
        /// </summary>
        [JsonProperty(PropertyName = "phaseCode")]
        public string StrPhaseCode
        {
            get { return strPhaseCode; }
            set { strPhaseCode = value; RaisePropertyChanged("StrPhaseCode"); }
        }

        private string strPhaseName;

        /// <summary>
        /// 学段名称
        /// </summary>
        [JsonProperty(PropertyName = "phaseName")]
        public string StrPhaseName
        {
            get { return strPhaseName; }
            set { strPhaseName = value; RaisePropertyChanged("StrPhaseName"); }
        }

        private string strState;

        /// <summary>
        /// 状态（0无效；1生效；2停用）,模板
        /// </summary>
        [JsonProperty(PropertyName = "state")]
        public string StrState
        {
            get { return strState; }
            set { strState = value; RaisePropertyChanged("StrState"); }
        }

        private string strCreatorId;

        /// <summary>
        /// 创建人ID
        /// </summary>
        [JsonProperty(PropertyName = "creatorId")]
        public string StrCreatorId
        {
            get { return strCreatorId; }
            set { strCreatorId = value; RaisePropertyChanged("StrCreatorId"); }
        }

        private string strOperatorId;

        /// <summary>
        /// 最后一次操作人ID
        /// </summary>
        [JsonProperty(PropertyName = "operatorId")]
        public string StrOperatorId
        {
            get { return strOperatorId; }
            set { strOperatorId = value; RaisePropertyChanged("StrOperatorId"); }
        }

        private int numPhaseOrder;
        /// <summary>
        /// 学段序
        /// </summary>
        [JsonProperty(PropertyName = "phaseOrder")]
        public int NumPhaseOrder
        {
            get { return numPhaseOrder; }
            set { numPhaseOrder = value; RaisePropertyChanged("NumPhaseOrder"); }
        }

        private long longCreateTime = 0;

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty(PropertyName = "createTime")]
        public long LongCreateTime
        {
            get { return longCreateTime; }
            set { longCreateTime = value; RaisePropertyChanged("LongCreateTime"); }
        }

        private long longUpdateTime = 0;
        /// <summary>
        /// 更新时间
        /// </summary>
        [JsonProperty(PropertyName = "updateTime")]
        public long LongUpdateTime
        {
            get { return longUpdateTime; }
            set { longUpdateTime = value; RaisePropertyChanged("LongUpdateTime"); }
        }
    }
}
