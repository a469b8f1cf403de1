// Stand-in for the maker's logging library BrasatorLog (no registry serves it).
// Written from its callers: LogManager appends dated lines to a daily log file
// under the user's documents folder (Documents\TalmeRen\Logs\yyyy-MM-dd.log).
using System;
using System.IO;
using System.Text;

namespace BrasatorLog
{
    public static class LogManager
    {
        private static readonly object SyncRoot = new object();

        public static string LogDirectory { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TalmeRen", "Logs");

        public static string LogFilePath => Path.Combine(LogDirectory, DateTime.Now.ToString("yyyy-MM-dd") + ".log");

        public static void WriteLog(string message)
        {
            Append("INFO", message);
        }

        public static void WriteLog(string message, Exception exception)
        {
            Append("ERROR", exception == null ? message : message + Environment.NewLine + exception);
        }

        public static void WriteLog(string module, string className, string method, string message)
        {
            Append("INFO", Source(module, className, method) + message);
        }

        public static void WriteErrorLog(string module, string className, string method, Exception exception)
        {
            Append("ERROR", Source(module, className, method) + exception);
        }

        private static string Source(string module, string className, string method)
        {
            return $"[{module}.{className}.{method}] ";
        }

        private static void Append(string level, string text)
        {
            try
            {
                lock (SyncRoot)
                {
                    Directory.CreateDirectory(LogDirectory);
                    File.AppendAllText(LogFilePath,
                        $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {text}{Environment.NewLine}", Encoding.UTF8);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
