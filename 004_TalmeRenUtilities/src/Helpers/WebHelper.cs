/*
 * Sends HTTP requests to the cloud API and downloads files. Every GET, POST and DELETE helper
 * funnels into Send, which attaches the shared CurrentCookie, the given headers and a UTF-8 body.
 * Send then reads the whole response as UTF-8 text and records its status in statusCode. The
 * Async-named variants run synchronously; they only convert a timeout given in seconds into
 * milliseconds. Because statusCode is a single field on the shared instance, it holds the status
 * of whichever request finished last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 云端接口的 HTTP 请求。每个请求的状态码记在 statusCode；服务器返回错误状态时，
    /// the body is still returned and statusCode holds the status. Network failures throw.
    /// </summary>
    public class WebHelper
    {
        /// <summary>
        /// Milliseconds, as HttpWebRequest.Timeout expects, so 100 seconds.
        /// </summary>
        private const int DefaultTimeout = 100000;

        private static WebHelper instance;

        public static WebHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    // Created on first access; all callers share its cookies and statusCode.
                    instance = new WebHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// 最近一次请求的状态码
        /// </summary>
        public HttpStatusCode statusCode;

        /// <summary>
        /// 各请求共用的 Cookie，退出登录时置空
        /// </summary>
        public CookieContainer CurrentCookie { get; set; } = new CookieContainer();

        /// <summary>
        /// 正在下载文件到本地
        /// </summary>
        public bool IsLoading { get; private set; }

        #region GET
        public string GetServerJson(string url, Dictionary<string, string> headers, int timeout = DefaultTimeout)
        {
            return Send(url, "GET", headers, null, null, timeout);
        }

        /// <summary>
        /// 超时以秒计，0 表示默认超时
        /// </summary>
        public string AsyncGetServerJson(string url, Dictionary<string, string> headers, int timeoutSeconds = 0)
        {
            // For example, 30 becomes 30000 ms, while 0 or a negative value falls back to
            // DefaultTimeout.
            return GetServerJson(url, headers, ToMilliseconds(timeoutSeconds));
        }

        public string GetServerResult(Dictionary<string, string> headers, string url, string method, int timeout)
        {
            // The verb is upper-cased, so "get" is sent as GET; no body is sent whatever the
            // method.
            return Send(url, method.ToUpperInvariant(), headers, null, null, timeout);
        }
        #endregion

        #region POST / DELETE
        public string SendJsonToServer(string url, string json, Dictionary<string, string> headers, int timeout = DefaultTimeout)
        {
            // Send encodes the JSON text as UTF-8, which matches the charset named in the content
            // type.
            return Send(url, "POST", headers, json, "application/json;charset=UTF-8", timeout);
        }

        /// <summary>
        /// 超时以秒计，0 表示默认超时
        /// </summary>
        public string AsyncSendJsonToServer(string url, string json, Dictionary<string, string> headers, int timeoutSeconds = 0)
        {
            return SendJsonToServer(url, json, headers, ToMilliseconds(timeoutSeconds));
        }

        /// <summary>
        /// 以表单形式提交
        /// </summary>
        public string PostToServer(Dictionary<string, string> parameters, string url, int timeout)
        {
            // Each key and value is URL-encoded, e.g. {a: "x y", b: "1&2"} becomes a=x+y&b=1%262;
            // no extra headers are sent.
            string body = string.Join("&", parameters.Select(p => HttpUtility.UrlEncode(p.Key) + "=" + HttpUtility.UrlEncode(p.Value)));
            return Send(url, "POST", null, body, "application/x-www-form-urlencoded", timeout);
        }

        /// <summary>
        /// 提交原样的正文；contentType 为空时按表单提交
        /// </summary>
        public string SendContentToServer(string content, string url, string contentType)
        {
            // The content is sent as given, encoded as UTF-8; a null content sends no body at all.
            return Send(url, "POST", null, content,
                string.IsNullOrEmpty(contentType) ? "application/x-www-form-urlencoded" : contentType, DefaultTimeout);
        }

        public string DeleteWebString(string url, string json, Dictionary<string, string> headers)
        {
            // The JSON goes in the body of the DELETE request; a null json sends none.
            return Send(url, "DELETE", headers, json, "application/json;charset=UTF-8", DefaultTimeout);
        }
        #endregion

        #region 文件
        /// <summary>
        /// 下载到本地路径，覆盖已有文件
        /// </summary>
        public void GetServerFileToLocation(string url, string localPath)
        {
            // IsLoading is true only while the download runs; the finally block clears it even
            // when the download throws.
            IsLoading = true;
            try
            {
                // Passes the folder of localPath to IOHelper before writing; DownloadFile itself
                // needs that folder to exist.
                IOHelper.Instance.CreateDir(Path.GetDirectoryName(localPath));
                using (var client = new WebClient())
                {
                    client.DownloadFile(url, localPath);
                }
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// 通过 HEAD 请求取文件长度；取不到时返回 -1
        /// </summary>
        public long GetFileSizeByUrl(string url)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                // HEAD asks only for headers, so the file body is not transferred.
                request.Method = "HEAD";
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    // ContentLength is -1 when the server sends no Content-Length header, the same
                    // value used for failure.
                    return response.ContentLength;
                }
            }
            catch (WebException)
            {
                // Network failures and HTTP error statuses both end here.
                return -1;
            }
        }

        /// <summary>
        /// Url 路径的最后一段（不含查询串），已解码
        /// </summary>
        public string GetFileNameFromUrl(string url)
        {
            Uri uri;
            // For an absolute URL the parsed path drops the query and fragment; otherwise the text
            // before the first '?' is used.
            string path = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.AbsolutePath : url.Split('?')[0];
            // Takes what follows the last '/', e.g. a path ending /a/b%20c.mp4 gives "b c.mp4";
            // with no '/', LastIndexOf returns -1 and the whole path is kept.
            return HttpUtility.UrlDecode(path.Substring(path.LastIndexOf('/') + 1));
        }
        #endregion

        private static int ToMilliseconds(int seconds)
        {
            return seconds > 0 ? seconds * 1000 : DefaultTimeout;
        }

        private string Send(string url, string method, Dictionary<string, string> headers, string body, string contentType, int timeout)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            // The same limit covers waiting for the response and each read or write on the request
            // and response streams.
            request.Timeout = timeout;
            request.ReadWriteTimeout = timeout;
            // Re-creates the container if CurrentCookie was set to null on logout, so cookies from
            // later responses are kept for the requests that follow.
            request.CookieContainer = CurrentCookie ?? (CurrentCookie = new CookieContainer());
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    // Indexer assignment replaces a header of the same name; restricted headers
                    // such as Content-Type cannot be set this way and throw.
                    request.Headers[header.Key] = header.Value;
                }
            }
            if (body != null)
            {
                // ContentLength is the UTF-8 byte count, not the character count: "中" is one char
                // but three bytes.
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                request.ContentType = contentType;
                request.ContentLength = bytes.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                // Error statuses such as 404 or 500 throw WebException but still carry a response,
                // so their body is read like any other; failures with no response, such as
                // timeouts or name-resolution errors, propagate.
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // Set before the body is read, so it holds this response's status even if reading
                // then fails.
                statusCode = response.StatusCode;
                return reader.ReadToEnd();
            }
        }
    }
}
