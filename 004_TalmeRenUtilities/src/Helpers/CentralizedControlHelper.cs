/*
 * Appends one tab-separated line per call to a log file named after today's date under
 * RecordDirectory. The line holds the time, the operation type's name followed by its numeric
 * value, the phone, the grade names and the subject names, with null text written as empty.
 */
using System;
using System.IO;
using System.Text;
using TalmeRen.Enumerates;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 集控的操作记录：每次交互操作在当天的记录文件末尾追加一行
    /// (Documents\TalmeRen\Operation\yyyyMMdd.log: time, type, phone, grades, subjects, tab-separated).
    /// </summary>
    public static class CentralizedControlHelper
    {
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Settable, so callers can send the records to another folder.
        /// </summary>
        public static string RecordDirectory { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TalmeRen", "Operation");

        public static void AddEnd(OperationInteractiveType type, string phone, string gradeNames, string subjectNames)
        {
            string line = string.Join("\t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), type.ToString(), (int)type,
                phone ?? string.Empty, gradeNames ?? string.Empty, subjectNames ?? string.Empty);
            // The lock serialises appends from threads in this process, and the directory is
            // recreated on every call in case it was removed.
            lock (SyncRoot)
            {
                Directory.CreateDirectory(RecordDirectory);
                File.AppendAllText(Path.Combine(RecordDirectory, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    line + Environment.NewLine, Encoding.UTF8);
            }
        }
    }
}
