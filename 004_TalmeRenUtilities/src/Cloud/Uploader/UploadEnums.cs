namespace TalmeRen.Utilities.Cloud.Uploader
{
    /// <summary>
    /// 上传业务类型（请求头 x-file-uploadtype）
    /// </summary>
    public enum UploadBuision
    {
        Normal = 0
    }

    /// <summary>
    /// 服务器上文件的状态（响应头 x-file-exists）
    /// </summary>
    public enum FileExsitType
    {
        NotExsit = 0,
        /// <summary>存在同名文件</summary>
        Exsit = 1,
        /// <summary>服务器上存在同名文件（已上传）</summary>
        NotExsitButUploaded = 2
    }
}
