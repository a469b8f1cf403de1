using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;


namespace TalmeRen.Entity.Cloud.Results
{
    /// <summary>
    /// 服务端返回信息
    /// </summary>
    public class SWResponseMessage : NotificationObject
    {
        /// <summary>
        /// 成功时返回的值。
        /// </summary>
        public const int SuccessCode = 200;

        /// <summary>
        /// 错误代码
        /// </summary>
        [JsonProperty("code")]
        public int Code { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        [JsonProperty("msg")]
        public string Msg { get; set; }
    }
}
