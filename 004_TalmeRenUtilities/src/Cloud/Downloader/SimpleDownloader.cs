/*
 * Gives one lazily created shared instance two ways to fetch a file into a folder. The first is a
 * direct WebClient download named after the URL's last path segment. The second is an image
 * returned as JSON whose data field holds a data URI, decoded and saved under a timestamp name.
 * Both return the saved path, or null when an exception is caught.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Web;
using Newtonsoft.Json.Linq;
namespace TalmeRen.Utilities.Cloud.Downloader
{
    /// <summary>
    /// 简单的下载器，适用于小文件快速下载，或单次下载
    /// </summary>
    public class SimpleDownloader
    {
        #region 单例模式
        private static SimpleDownloader instance;

        /// <summary>
        /// Read by DownloadAddToBoardData, which URL-encodes it into the ticket query parameter.
        /// </summary>
        public string ticket;
        private SimpleDownloader() { }
        //实现对象锁
        private static object lockObject = new object();
        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists, and the
        /// inner test stops two threads that both passed the outer test from each creating an
        /// instance.
        /// </summary>
        public static SimpleDownloader Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            instance = new SimpleDownloader();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region 接口
        public string DowloadCloudCenterFile(string url, string folder)
        {
            try
            {
                Uri uri = new Uri(url);
                // The name is the last segment of the URL path, so a path ending in /a/b.png saves
                // as b.png in folder. Any failure, such as a bad URL or network error, returns
                // null.
                string path = Path.Combine(folder, Path.GetFileName(uri.LocalPath));
                WebClient wc = new WebClient();
                wc.DownloadFile(url, path);
                return path;
            }
            catch (Exception)
            {
                //忽略错误
            }
            return null;
        }

        /// <summary>
        /// 下载ADDTOBOARD的图片数据
        /// </summary>
        public string DownloadAddToBoardData(string url, string folder)
        {
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                url = "http://" + url;
            }
            Dictionary<string, string> getPars = new Dictionary<string, string>();
            getPars.Add("ticket", HttpUtility.UrlEncode(ticket));
            string base64Str = WebHelper.Instance.GetServerResult(getPars, url, "GET", 20000);
            return SaveImageFromBase64(base64Str, folder);
        }
        #endregion

        #region 辅助函数
        /// <summary>
        /// 将base64图片全保存到指定路径文件中
        /// </summary>
        /// <param name="b64String"></param>
        /// <param name="folder"></param>
        public string SaveImageFromBase64(string b64String, string folder)
        {
            try
            {
                // 提取出base64图片字符串
                string imgBase64Data = JObject.Parse(b64String)["data"].ToString();

                string imgFormat = GetImgFormatFromBase64Data(imgBase64Data);

                MemoryStream ms = new MemoryStream(Convert.FromBase64String(GetRealBase64Data(imgBase64Data)));

                Bitmap bitmap = new Bitmap(ms);

                // The name is the current time to the second plus the format, so two saves to one
                // folder within the same second share a path.
                string fileName = DateTime.Now.ToString("yyyyMMddHHmmss.") + imgFormat;
                string path = Path.Combine(folder, fileName);
                // A type matching none of these cases is not written, yet the
                // path is still returned.
                switch (imgFormat)
                {
                    case "jpeg":
                    case "jpg":
                        bitmap.Save(path, ImageFormat.Jpeg);
                        break;
                    case "bmp":
                        bitmap.Save(path, ImageFormat.Bmp);
                        break;
                    case "gif":
                        bitmap.Save(path, ImageFormat.Gif);
                        break;
                    case "png":
                        bitmap.Save(path, ImageFormat.Png);
                        break;
                }

                ms.Close();
                return path;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string GetImgFormatFromBase64Data(string base64string)
        {
            // Takes the text between the first '/' and the first ';'. For
            // data:image/png;base64,AAAA the slash is at 10 and the semicolon at 14, giving
            // Substring(11, 3), which is png. Without a ';' the length is negative and Substring
            // throws.
            return base64string.Substring(base64string.IndexOf('/') + 1, base64string.IndexOf(';') - base64string.IndexOf('/') - 1);
        }

        private string GetRealBase64Data(string str)
        {
            // Keeps everything after the first comma; with no comma IndexOf gives -1, so the whole
            // string is returned.
            return str.Substring(str.IndexOf(',') + 1);
        }
        #endregion
    }
}
