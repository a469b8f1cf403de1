using TalmeRen.Entity.Document;
using TalmeRen.Utilities.Cloud.Enums;

namespace TalmeRen.Cloud.Common
{
    /// <summary>
    /// 阿里云上传下载实体
    /// </summary>
    public class AliYunFile
    {
        /// <summary>
        /// 上传的云文件文件类型
        /// </summary>
        public EnumFileType EnumFileType { get; set; }

        /// <summary>
        /// 上下传状态
        /// </summary>
        public ExecutionState State { get; set; }

        /// <summary>
        /// 上下传文件(备课文件与资源文件)
        /// </summary>
        public SWDocument SwDocument { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string StrFilePath { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string StrFileName { get; set; }

        /// <summary>
        /// 文件ID
        /// </summary>
        public string StrID { get; set; }

        /// <summary>
        /// 文件编码
        /// </summary>
        public string StrFileCode { get; set; }
    }
}
