/*
 * Holds message-name constants. Each value equals its constant's name, so code that compares the
 * text and code that compares the constant agree. Because they are const, the values are copied
 * into each assembly that uses them at compile time.
 */
namespace CyraVo.Messages
{
    public class NotificationMessages
    {
        public const string AddUploadTask = "AddUploadTask";
        public const string NotifyUploadTaskStart = "NotifyUploadTaskStart";
        public const string NotifyTaskFinished = "NotifyTaskFinished";
        public const string HideBalloonTip = "HideBalloonTip";
        public const string AddDownloadTask = "AddDownloadTask";
        public const string NotifyDownloadTaskStart = "NotifyDownloadTaskStart";
        public const string DownloadStreamAndInsert = "DownloadStreamAndInsert";//下载文件栏中，粘贴到白板之类的。
        public const string DownloadFileAndInsert = "DownloadFileAndInsert";//不是下载文件栏里的下载按钮，而是通用下载按钮（例如打开课件那里。）
        public const string DownloadXbdxFileForOpenCourseware = "DownloadXbdxFileForOpenCourseware";//不是下载文件栏里的下载按钮，而是用于打开课件的
    }
}
