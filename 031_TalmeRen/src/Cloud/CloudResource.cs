/*
 * Logs in to one of two web platforms on a configurable host from a background thread, then opens
 * the platform's home page with the returned token in Internet Explorer. OpenResourcePlatform and
 * OpenLibPlatform raise OnProgressStarted on the caller's thread and start a worker thread. The
 * worker calls LoginPlatform, raises OnProgressEnd once a non-empty token comes back, builds the
 * home URL and launches the browser. If something fails after that URL is built, the worker tries
 * other ways of opening it. Both progress handlers are public fields on the shared singleton, and
 * most of their calls come from the worker thread rather than the UI thread.
 */
using Newtonsoft.Json;
using TalmeRen.Entity.Cloud;
using TalmeRen.Entity.Cloud.Results;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace TalmeRen.Cloud
{
    public class CloudResource
    {
        /// <summary>
        /// Host of the resource and lab platforms: the ResourceHost value under HKCU\Software\TalmeRen,
        /// or this machine when it is missing or empty.
        /// </summary>
        private static readonly string ResourceHost = RegistHelper.GetRegistData(Microsoft.Win32.Registry.CurrentUser, "Software\\TalmeRen", "ResourceHost") is var host
            && !string.IsNullOrEmpty(host) ? host : "127.0.0.1";

        private string ResourcePlatformUrl = "http://" + ResourceHost + ":8080/erms/";
        private string resourceLoginUrl = "http://" + ResourceHost + ":8080/erms/servlet/erms.Api?type=login";
        private string LibPlatformUrl = "http://" + ResourceHost + ":82/erms/lab_index.html";
        private string libLoginUrl = "http://" + ResourceHost + ":82/erms/servlet/erms.Api?type=login";

        /// <summary>
        /// Both handlers are invoked with a null sender, and OnProgressEnd always gets null event
        /// args, so subscribers must not dereference them.
        /// </summary>
        public EventHandler<ProgressHandleEventArgs> OnProgressStarted = null;
        public EventHandler<ProgressHandleEventArgs> OnProgressEnd = null;


        private static CloudResource instance = null;

        public static CloudResource Instance
        {
            get
            {
                // Creates the single shared instance lazily, on first access.
                if (instance == null)
                {
                    instance = new CloudResource();
                }

                return instance;
            }
        }
        /// <summary>
        /// 打开资源平台
        /// </summary>
        public void OpenResourcePlatform()
        {
            if (this.OnProgressStarted != null)
            {
                OnProgressStarted(null, new ProgressHandleEventArgs(Enumerates.AnimationType.LandscapeWebsite, "正在打开资源平台，请稍等！"));
            }
            // A background thread keeps the login POST, which has a 20000 timeout argument, off
            // the caller's thread and does not keep the process alive on exit.
            Thread progressThread = new Thread(new ThreadStart(OpenResourcePlatformThread));
            progressThread.IsBackground = true;
            progressThread.Start();
        }

        /// <summary>
        /// 打开仿真实验平台
        /// </summary>
        public void OpenLibPlatform()
        {
            if (this.OnProgressStarted != null)
            {
                OnProgressStarted(null, new ProgressHandleEventArgs(Enumerates.AnimationType.LandscapeWebsite, "正在打开仿真实验，请稍等！"));
            }

            Thread progressThread = new Thread(new ThreadStart(OpenLibPlatformThread));
            progressThread.IsBackground = true;
            progressThread.Start();
        }

        private void OpenResourcePlatformThread()
        {
            string strResourceHome = null;
            try
            {
                string strToken = LoginPlatform(resourceLoginUrl, "<RESOURCE_USERNAME>", "<RESOURCE_PASSWORD>");
                // LoginPlatform returns string.Empty when the login fails or throws; nothing is
                // opened then, and only the throwing path has already raised OnProgressEnd.
                if (strToken != string.Empty)
                {
                    if (OnProgressEnd != null)
                    {
                        OnProgressEnd(null, null);
                    }

                    strResourceHome = "http://" + ResourceHost + ":8080/erms/servlet/erms.Server?func=resource&act=ViewIndexHtml&urltoken=" + strToken;

                    ProcessStartInfo startInfo = new ProcessStartInfo(strResourceHome);
                    startInfo.UseShellExecute = true;
                    startInfo.Verb = "open";
                    Process.Start("IExplore.exe", strResourceHome);


                }
            }
            catch (Exception e)
            {
                // strResourceHome is set only after a successful login, so the retry in
                // ProcessHelper's default browser runs only when the failure came from launching
                // Internet Explorer.
                ShowMessageBox.ShowError(e.ToString(), e);
                if (strResourceHome != null)
                {
                    System.Diagnostics.Process.Start(ProcessHelper.Instance.DefaultWebBrowserFilePath(), strResourceHome);
                }
            }
        }

        private void OpenLibPlatformThread()
        {
            string LibPlatformHome = null;
            try
            {
                string strToken = LoginPlatform(libLoginUrl, "<LAB_USERNAME>", "<LAB_PASSWORD>");

                if (strToken != string.Empty)
                {
                    if (OnProgressEnd != null)
                    {
                        OnProgressEnd(null, null);
                    }

                    // Unlike the resource URL, this appends the token as a query string to the
                    // lab's static index page on port 82.
                    LibPlatformHome = "http://" + ResourceHost + ":82/erms/lab_index.html?urltoken=" + strToken;

                    ProcessStartInfo startInfo = new ProcessStartInfo(LibPlatformHome);
                    startInfo.UseShellExecute = true;
                    startInfo.Verb = "open";
                    Process.Start("IExplore.exe", LibPlatformHome);


                }

            }
            catch (Exception e)
            {
                try
                {
                    // Nothing is retried, and no error is shown, when the exception came before
                    // the URL was built.
                    if (LibPlatformHome != null)
                    {
                        string progId = ProcessHelper.Instance.GetProId();
                        string browserPath = "";
                        if (!string.IsNullOrEmpty(progId))
                        {
                            browserPath = ProcessHelper.Instance.GetBrowserPath(progId);
                        }
                        //如果都未取到浏览器信息就默认打开
                        if (string.IsNullOrEmpty(progId) && string.IsNullOrEmpty(browserPath))
                        {
                            System.Diagnostics.Process.Start(LibPlatformHome);
                        }
                        else
                        {
                            System.Diagnostics.Process.Start(browserPath, LibPlatformHome);

                        }
                    }
                }
                catch (Exception se)
                {
                    // Only reached when the fallback itself throws; the text of the first
                    // exception is shown together with the second exception.
                    ShowMessageBox.ShowError(e.ToString(), se);
                }

            }
        }

        /// <summary>
        /// Posts the username, password and csrftoken as parameters and deserializes the JSON reply
        /// into SWStatusMessage; the token is kept only when IsSuccess is true, otherwise the
        /// method returns string.Empty.
        /// </summary>
        private string LoginPlatform(string url, string username, string password)
        {
            string strToken = string.Empty;

            Dictionary<string, string> postParameterCollection = new Dictionary<string, string>();
            postParameterCollection.Add("username", username);
            postParameterCollection.Add("password", password);
            postParameterCollection.Add("csrftoken", "<CSRF_TOKEN>");

            try
            {
                string strResponseStatusMessage = WebHelper.Instance.PostToServer(postParameterCollection, url, 20000);
                SWStatusMessage resultModel = JsonConvert.DeserializeObject<SWStatusMessage>(strResponseStatusMessage);
                if (resultModel.IsSuccess)
                {
                    strToken = resultModel.StrToken;
                }
            }
            catch (Exception e)
            {
                // Ends the progress here because the callers raise OnProgressEnd only when a token
                // was returned.
                if (OnProgressEnd != null)
                {
                    OnProgressEnd(null, null);
                }
                ShowMessageBox.ShowError(e.ToString(), e);
            }

            return strToken;
        }
    }
}
