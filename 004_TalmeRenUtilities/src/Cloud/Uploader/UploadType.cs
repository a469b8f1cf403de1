namespace TalmeRen.Utilities.Cloud.Uploader
{
    /// <summary>
    /// 上传方式
    /// </summary>
    public enum UploadType
    {
        /// <summary>
        /// 追加
        /// </summary>
        Append = 0,

        /// <summary>
        /// 截断
        /// </summary>
        Truncate = 1,

        /// <summary>
        /// 新增
        /// </summary>
        Add = 2
    }
}
