/*
 * Carries either a message or a pair of numbers for upload events; during progress, Lg_value holds
 * the server's file size and Lg_value2 the position already uploaded.
 */
namespace TalmeRen.Utilities.Cloud.Uploader
{
    /// <summary>
    /// 上传事件数据
    /// </summary>
    public class UploadFileEventArgs : System.EventArgs
    {
        private string msg;
        private long lg_value2;
        private long lg_value;

        /// <summary>
        /// 任务信息
        /// </summary>
        public string Msg
        {
            get { return msg; }
            set { msg = value; }
        }

        /// <summary>
        /// 已上传位置
        /// </summary>
        public long Lg_value2
        {
            get { return lg_value2; }
            set { lg_value2 = value; }
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        public long Lg_value
        {
            get { return lg_value; }
            set { lg_value = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="msg"></param>
        public UploadFileEventArgs(string msg)
        {
            // Message-only form used for errors, where both numbers stay 0.
            Msg = msg;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UploadFileEventArgs()
        { }
    }
}
