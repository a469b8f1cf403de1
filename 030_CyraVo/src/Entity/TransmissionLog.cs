/*
 * Holds one row of the LessonRecorder table as filled by TransmissionHistoryService.ReadData. Its
 * properties are plain, with no change notification.
 */
using TalmeRen.Utilities.Cloud.Enums;

namespace CyraVo.Entity
{
    public class TransmissionLog
    {
        public string TaskId { get; set; }
        public string BucketName { get; set; }
        public string ObjectKey { get; set; }
        public string LocalFileName { get; set; }
        public ExecutionState State { get; set; }
        public string UserId { get; set; }
        public double TransferedPercent { get; set; }
        public string TaskName { get; set; }
    }
}
