/*
 * Maps a server status reply. A numeric status, a message and a url token come from named JSON
 * keys, and Result, ID and FileCode come under their own property names. IsSuccess is derived from
 * the status.
 */
using Newtonsoft.Json;

namespace TalmeRen.Entity.Cloud.Results
{
    [JsonObject]
    public class SWStatusMessage
    {
        /// <summary>
        /// 错误代码。0表示成功
        /// </summary>
        private int intStatus;

        /// <summary>
        /// 错误代码描述
        /// </summary>
        private string strMsg;

        /// <summary>
        /// 令牌
        /// </summary>
        private string strToken;
        /// <summary>
        /// 是否成功
        /// </summary>
        [JsonIgnore]
        public bool IsSuccess
        {
            // Success means a status of exactly 0, so a reply with status 3 gives false. A reply
            // missing the key leaves the int at its default 0, which also reads as success; this
            // differs from SWResponseMessage, where success is 200.
            get { return intStatus == 0; }
        }

        /// <summary>
        /// 错误代码。0表示成功
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public int IntStatus
        {
            get { return intStatus; }
            set { intStatus = value; }
        }

        /// <summary>
        /// 错误代码描述
        /// </summary>
        [JsonProperty(PropertyName = "msg")]
        public string StrMsg
        {
            get { return strMsg; }
            set { strMsg = value; }
        }

        /// <summary>
        /// 令牌
        /// </summary>
        [JsonProperty(PropertyName = "urltoken")]
        public string StrToken
        {
            get { return strToken; }
            set { strToken = value; }
        }

        public bool Result { get; set; }

        /// <summary>
        /// 返回常用ID
        /// </summary>
        public string ID { get; set; }

        public string FileCode { get; set; }
    }
}
