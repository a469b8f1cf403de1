/*
 * Progress and message data raised by a copy task. Each numeric field defaults to -1, meaning not
 * supplied; for example, the message constructor leaves all of them at -1.
 */
using TalmeRen.Utilities.Cloud.Enums;

namespace TalmeRen.Utilities.CopyFile
{
    public class CopyFileEventArgs
    {
        public ICopyFileService CopyTask
        {
            get;
            set;
        }
        public string Msg
        {
            get;
            set;
        }
        public double Percent
        {
            get;
            set;
        } = -1;
        public long TotalBytes
        {
            get;
            set;
        } = -1;
        public long TransferedBytes
        {
            get;
            set;
        } = -1;
        public long LastTransferByte
        {
            get;
            set;
        } = -1;
        /// <summary>
        /// Argument order here is (percent, total, transferred), and LastTransferByte stays -1.
        /// </summary>
        public CopyFileEventArgs(ICopyFileService task, double percent, long totalBytes, long transferedBytes)
        {
            CopyTask = task;
            Percent = percent;
            TotalBytes = totalBytes;
            TransferedBytes = transferedBytes;
        }

     
        public CopyFileEventArgs(ICopyFileService task,string msg)
        {
            CopyTask = task;
            Msg = msg;
        }

        /// <summary>
        /// Argument order differs from the four-argument overload: (percent, bytes since last timed
        /// report, transferred, total).
        /// </summary>
        public CopyFileEventArgs(ICopyFileService task, double percent, long lastTransferedBytes, long transferedBytes, long totalBytes)
        {
            CopyTask = task;
            Percent = percent;
            TotalBytes = totalBytes;
            TransferedBytes = transferedBytes;
            LastTransferByte = lastTransferedBytes;
        }

        public CopyFileEventArgs()
        { }
    }
}
