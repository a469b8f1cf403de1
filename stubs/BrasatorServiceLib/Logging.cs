// Stand-in for the maker's service library BrasatorServiceLib (no registry serves it), written from
// its callers in 044 and 016: Logging appends dated lines to a daily log file in the Logs folder
// beside the running program (Logs\yyyy-MM-dd.log).
using System;
using System.IO;

namespace BrasatorServiceLib
{
    public static class Logging
    {
        private static readonly object SyncRoot = new object();

        public static string LogFilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", DateTime.Now.ToString("yyyy-MM-dd") + ".log");

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        public static void Info(Exception exception)
        {
            Write("INFO", exception?.Message);
        }

        public static void Error(Exception exception)
        {
            Write("ERROR", exception?.ToString());
        }

        private static void Write(string level, string message)
        {
            try
            {
                lock (SyncRoot)
                {
                    string path = LogFilePath;
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.AppendAllText(path, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
                // A log that cannot be written must not stop the caller.
            }
        }
    }
}
