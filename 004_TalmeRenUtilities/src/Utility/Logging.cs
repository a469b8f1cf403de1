using System;
using System.IO;
using System.Text;

namespace Utility
{
    /// <summary>
    /// 程序日志：向 OpenLogFile 打开的文件追加带时间的行；未打开时写入
    /// Documents\TalmeRen\Logs\yyyyMMdd.log.
    /// </summary>
    public static class Logging
    {
        private static readonly object SyncRoot = new object();
        private static string logFilePath;

        public static string LogFilePath
        {
            get
            {
                return logFilePath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                    "TalmeRen", "Logs", DateTime.Now.ToString("yyyyMMdd") + ".log");
            }
        }

        /// <summary>
        /// 之后的日志写入此文件（目录不存在时创建）
        /// </summary>
        public static void OpenLogFile(string path)
        {
            logFilePath = path;
        }

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        public static void Error(string message)
        {
            Write("ERROR", message);
        }

        public static void Error(Exception exception)
        {
            Write("ERROR", exception?.ToString());
        }

        /// <summary>
        /// 记录异常；连同内部异常的消息一起写出
        /// </summary>
        public static void LogUsefulException(Exception exception)
        {
            var sb = new StringBuilder();
            for (Exception e = exception; e != null; e = e.InnerException)
            {
                sb.Append(e.GetType().Name).Append(": ").Append(e.Message).Append(" | ");
            }
            sb.Append(exception?.StackTrace);
            Write("ERROR", sb.ToString());
        }

        private static void Write(string level, string message)
        {
            lock (SyncRoot)
            {
                string path = LogFilePath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.AppendAllText(path, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}", Encoding.UTF8);
            }
        }
    }
}
