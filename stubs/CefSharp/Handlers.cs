// Stand-in for the CefSharp handler interfaces and event data that 037 implements or receives (context menu,
// downloads, frame load), from a browser engine that no registry here serves. The engine that would call the
// handlers is not here.
using System;

namespace CefSharp
{
    public interface IWebBrowser
    {
        string Address { get; set; }
    }

    public interface IBrowser
    {
    }

    public interface IFrame
    {
        bool IsMain { get; }
    }

    public interface IContextMenuParams
    {
    }

    public interface IMenuModel
    {
        bool Clear();
    }

    public interface IRunContextMenuCallback
    {
    }

    public enum CefMenuCommand
    {
        NotFound = -1
    }

    [Flags]
    public enum CefEventFlags
    {
        None = 0
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);

        bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);

        void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame);

        bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }

    public class DownloadItem
    {
        public string Url { get; set; }

        public string OriginalUrl { get; set; }

        public string SuggestedFileName { get; set; }
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }

        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadItemCallback
    {
    }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);

        void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    /// <summary>
    /// Keeps only the frame and status code here; CefSharp's version of these arguments also gives
    /// the browser and the URL.
    /// </summary>
    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IFrame frame, int httpStatusCode)
        {
            Frame = frame;
            HttpStatusCode = httpStatusCode;
        }

        public IFrame Frame { get; private set; }

        public int HttpStatusCode { get; private set; }
    }

    /// <summary>
    /// Empty in this stub, unlike CefSharp, whose load-error arguments carry the error code, error
    /// text, failed URL and frame.
    /// </summary>
    public class LoadErrorEventArgs : EventArgs
    {
    }
}
