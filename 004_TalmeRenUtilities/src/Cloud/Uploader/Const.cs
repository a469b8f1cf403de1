/*
 * Names the string keys used for upload requests and responses, plus an internal file-size
 * sentinel of -1.
 */
namespace TalmeRen.Utilities.Cloud.Uploader
{
    public class Const
    {
        internal static readonly long NotSupportedFileSize = -1;

        public static readonly string Request_Parameter_FileName = "x-file-name";

        public static readonly string Request_Parameter_ReNameFileName = "x-file-rename";

        public static readonly string Request_Parameter_FileSize = "x-file-size";

        public static readonly string Request_Parameter_Identity = "x-file-identity";

        public static readonly string Request_Parameter_UploadType = "x-file-uploadtype";


        public static readonly string Response_Parameter_CurrentPosition = "x-current-position";

        /// <summary>
        /// Same text as Request_Parameter_FileSize, so one key name serves the size in both
        /// directions.
        /// </summary>
        public static readonly string Response_Parameter_FileSize = "x-file-size";

        public static readonly string Response_Parameter_FileExsits = "x-file-exists";
    }
}
