namespace TalmeRen.Cloud.ViewModels.Cloud
{
    /// <summary>
    /// 提示信息
    /// </summary>
    public enum EnumCloudMessageType
    {
        /// <summary>
        /// Only two kinds; there is no warning level.
        /// </summary>
        OK = 0,  //答复信息
        Error = 1,//错误
        // Names other parts use for the members above.
        OkMessage = OK,
        NgMessage = Error,
    }
}
