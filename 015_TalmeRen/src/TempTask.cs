using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace TalmeRen
{
    /// <summary>
    /// 临时版本的定时任务。每个任务文件名为 "yyyyMMdd.tk"，名字就是任务的日期：到了该日期
    /// （含当天）而本机还没有同名的标记文件时，删除临时版本的缓存文件（应用数据缓存与临时
    /// PPT 文件，下次使用时重新生成），再写下该标记文件，所以每个日期的任务只执行一次。
    /// 日期未到、已有标记、名字不是这种形式的任务都不执行。
    /// </summary>
    public class TempTask
    {
        private const string TaskFileExtension = ".tk";
        private const string DateFormat = "yyyyMMdd";

        private readonly List<string> lstTaskFile;

        /// <summary>
        /// 标记文件与缓存所在的文件夹（我的文档\TalmeRen）
        /// </summary>
        private readonly string taskFolder;

        public TempTask(List<string> lstTaskFile)
            : this(lstTaskFile, GlobalVariables.SWAppPath.GetSystemDocumentPath())
        {
        }

        public TempTask(List<string> lstTaskFile, string taskFolder)
        {
            this.lstTaskFile = lstTaskFile ?? new List<string>();
            this.taskFolder = taskFolder;
        }

        /// <summary>
        /// 执行今天已到期且还没有执行过的任务
        /// </summary>
        public void Start()
        {
            Start(DateTime.Today);
        }

        /// <summary>
        /// 执行在 today 已到期且还没有执行过的任务，返回执行了的任务文件名
        /// </summary>
        public List<string> Start(DateTime today)
        {
            var lstDone = new List<string>();
            foreach (var taskFile in lstTaskFile)
            {
                DateTime taskDate;
                // A task dated today counts as due. The time of day in today is dropped, so any
                // call on the due date runs it. Names that do not parse are skipped without a log
                // entry.
                if (!TryGetTaskDate(taskFile, out taskDate) || today.Date < taskDate)
                {
                    continue;
                }
                // The marker takes the task's own file name. A date repeated in the list runs only
                // once, because the first run writes the marker before the second is checked.
                string tagFile = Path.Combine(taskFolder, taskFile);
                if (File.Exists(tagFile))
                {
                    continue;
                }
                // If clearing the cache throws, no marker is written and the task runs again on
                // the next Start.
                try
                {
                    ClearTempFiles();
                    // The marker folder may not exist yet. ClearTempFiles removes only its
                    // subfolders, never the folder itself.
                    Directory.CreateDirectory(taskFolder);
                    File.WriteAllText(tagFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    lstDone.Add(taskFile);
                }
                catch (Exception ex)
                {
                    BrasatorLog.LogManager.WriteErrorLog("TalmeRen", "TempTask", "Start", ex);
                }
            }
            return lstDone;
        }

        /// <summary>
        /// "20181109.tk" 得到 2018-11-09；名字不是 8 位日期加 .tk 时返回 false
        /// </summary>
        public static bool TryGetTaskDate(string taskFile, out DateTime taskDate)
        {
            taskDate = DateTime.MinValue;
            if (string.IsNullOrEmpty(taskFile) || !string.Equals(Path.GetExtension(taskFile), TaskFileExtension, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // The exact "yyyyMMdd" pattern with the invariant culture rejects "2018119.tk" and
            // impossible dates such as "20181332", whatever the user's regional settings.
            return DateTime.TryParseExact(Path.GetFileNameWithoutExtension(taskFile), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out taskDate);
        }

        /// <summary>
        /// 删除临时版本的缓存：应用数据缓存（图形、游戏等）与临时 PPT 文件
        /// </summary>
        private void ClearTempFiles()
        {
            foreach (var folder in new[] { "ApplicationData", "TempPPT" })
            {
                string path = Path.Combine(taskFolder, folder);
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
        }
    }
}
