// Stand-in for CefSharp's WPF browser control (CefSharp.Wpf.ChromiumWebBrowser), the view of a browser engine
// that no registry here serves. It loads and shows no page: it is an empty control that keeps its address, its
// handlers and the objects registered for script, and raises no load events.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly Dictionary<string, object> jsObjects = new Dictionary<string, object>();

        public string Address { get; set; }

        public IContextMenuHandler MenuHandler { get; set; }

        public IDownloadHandler DownloadHandler { get; set; }

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public event EventHandler<LoadErrorEventArgs> LoadError;

        public void RegisterJsObject(string name, object objectToBind, BindingOptions options = null)
        {
            jsObjects[name] = objectToBind;
        }
    }
}
