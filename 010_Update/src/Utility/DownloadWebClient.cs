/*
 * WebClient whose HTTP requests time out after 1000 ms, both waiting for the response and on each
 * stream read or write.
 */
using System;
using System.Net;
using Utility;

namespace Update.Utility
{
    public class DownloadWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri uri)
        {
            var w = base.GetWebRequest(uri) as HttpWebRequest;
            w.Timeout = 1000;
            w.ReadWriteTimeout = 1000;
            return w;
        }
    }
}
