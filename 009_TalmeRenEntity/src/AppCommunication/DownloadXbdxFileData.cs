/*
 * Holds seven settable strings for one download: task, user and document ids, a courseware name,
 * bucket and object names, and the file name to save under. Nothing here checks or fills them.
 */
namespace TalmeRen.Entity.AppCommunication
{
    public class DownloadXbdxFileData
    {
        public string TaskId { get; set; }

        public string UserId { get; set; }

        public string DocumentId { get; set; }

        public string CoursewareName { get; set; }

        public string ObjectName { get; set; }

        public string BucketName { get; set; }

        public string SaveFileName { get; set; }
    }
}
