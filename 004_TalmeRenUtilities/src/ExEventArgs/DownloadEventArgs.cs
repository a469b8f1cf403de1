/*
 * Event data for a download, made of a URL plus an optional file name, save directory and extra
 * data text. Any optional value that is omitted becomes an empty string rather than null.
 */
using System;

namespace TalmeRen.Utilities.ExEventArgs
{
    public class DownloadEventArgs : EventArgs
    {
        public string Url { get; set; }

        public string FileName { get; set; }

        public string SaveDirectory { get; set; }

        public string ExperimentData { get; set; }

        public DownloadEventArgs(string url, string fileName = "", string saveDirectory = "", string experimentData = "")
        {
            Url = url;
            FileName = fileName;
            SaveDirectory = saveDirectory;
            ExperimentData = experimentData;
        }
    }
}
