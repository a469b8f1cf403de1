/*
 * Carries download state between the update service and its listeners: an outcome flag and
 * message, file details, a per-file list, and progress counters for a dialog.
 */
using System.Collections.Generic;

namespace GarsaVel.UpdateBAL
{
    public class DownloadFileEventArgs
    {
        public bool Isok;
        public string FileType;
        public string FileNames;
        public string Md5;
        public string[] Arcgs;
        public string Msg;
        /// <summary>
        /// One entry of Files: where to fetch the file, its name and its MD5.
        /// </summary>
        public class FileInformation
        {
            public string FilePathUrl;
            public string FileName;
            public string FileMD5;
        }

        public List<FileInformation> Files;

        #region UI(对话框)的接口
        public int TotalProgress { get; set; }
        public int TotalDownloadedByte { get; set; }
        #endregion 
    }
}
