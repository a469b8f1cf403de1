namespace TalmeRen.Utilities.Cloud.Uploader
{
    /// <summary>
    /// Comparing LongPosition with LongFileSize shows how much of the file the server holds.
    /// </summary>
    public class PreUploadCheckInfo
    {
        /// <summary>
        /// 服务器端上传文件的长度
        /// </summary>
        public long LongPosition { get; set; }

        /// <summary>
        /// 文件长度
        /// </summary>
        public long LongFileSize { get; set; }

        //文件是否存在 1：存在同名文件 2：服务器上存在同名文件
        public int IntExsit { get; set; }
    }
}
