/*
 * Decides where downloads started by the Chromium control go. If the original URL begins with
 * "http" (which also covers "https"), the item's current URL is given to a new WinForms WebBrowser
 * to navigate. Any other download is continued to a file on the desktop named after the suggested
 * file name, with the dialog flag set to true. A suggested name that cannot be confined to the
 * desktop drops the download.
 */
using CefSharp;
using System;
using System.Windows.Forms;

namespace TalmeRen.WebBrowser.UI
{
  public class DownloadHandler : IDownloadHandler
  {
    public void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
    {
      // The prefix test is on OriginalUrl, but the navigation uses Url, which can differ after
      // redirects.
      if (downloadItem.OriginalUrl.IndexOf("http") == 0)
      {
        new System.Windows.Forms.WebBrowser().Navigate(downloadItem.Url);
      }
      else
      {
        if (callback.IsDisposed)
          return;
        string downloadPath = DownloadHandler.GetDesktopFilePath(downloadItem.SuggestedFileName);
        if (downloadPath == null)
          return;
        // The using block disposes the callback once Continue has been called.
        using (callback)
          callback.Continue(downloadPath, true);
      }
    }

    private static string GetDesktopFilePath(string suggestedFileName)
    {
      string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
      // GetFileName strips any directory parts, so "..\\x.txt" becomes "x.txt"; a null name
      // becomes "".
      string fileName = System.IO.Path.GetFileName(suggestedFileName ?? "");
      if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
        return null;
      string fullPath = System.IO.Path.GetFullPath(desktop + "\\" + fileName);
      string baseDir = System.IO.Path.GetFullPath(desktop).TrimEnd('\\') + "\\";
      // This is a second check that the resolved path still lies directly under the desktop. The
      // base path gets a trailing backslash so that a sibling folder such as "Desktop2" cannot
      // match.
      if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
        return null;
      return fullPath;
    }

    public void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
    {
    }

    public bool OnDownloadUpdated(DownloadItem downloadItem)
    {
      return false;
    }
  }
}
