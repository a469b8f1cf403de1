/*
 * Uploads a local file in resumable chunks, then records the result at a second address.
 * StartAsync runs on the calling thread: a HEAD request from MakeUploadRequest asks the server,
 * via response headers, how far the file already got, and a complete file finishes at once.
 * Otherwise it builds a POST each pass and calls Upload, which re-asks the position and sends the
 * next chunk of up to 512000 bytes from there. Between chunks the UploadIsPauseStatus callback can
 * end the loop. Finally a form-encoded line with the server's returned path goes to
 * updateUploadInfoUrl, and its reply is raised with UploadFinish.
 */
using System;
using System.Net;
using System.Web;
using TalmeRen.Utilities.Cloud.Enums;
namespace TalmeRen.Utilities.Cloud.Uploader{
	/// <summary>
	///上传任务
	/// </summary>
	public class  HttpUploadFile_QcxService
	{
		#region 传入属性

		/// <summary>
		/// 教管端网盘文件ID
		/// </summary>
		private string strFileServerId = "";
		/// <summary>
		/// 教管端网盘文件的Md5值
		/// </summary>
		private string strMd5 = "";

		/// <summary>
		/// 教管端网盘文件ID  属性
		/// </summary>
		public string StrFileServerId
		{
			get{ return strFileServerId; }
			set{ strFileServerId = value; }
		}
		/// <summary>
		/// 教管端网盘文件Md5 属性
		/// </summary>
		public string StrMD5
		{
			get{ return strMd5; }
			set{ strMd5 = value; }
		}
		/// <summary>
		/// 教管端网盘文件名 属性
		/// </summary>
		private string strFileServerName = "";
		/// <summary>
		/// 教管端网盘文件名 属性
		/// </summary>
		public string StrFileServerName
		{
			get{ return strFileServerName; }
			set{ strFileServerName = value; }
		}
		    /// <summary>
		/// 文件执行状态
        /// </summary>
        public ExecutionState ExecutionState { get; set; }

        /// <summary>
        /// 是否正在上传
        /// </summary>
        public bool IsUploading { get; set; }

		#endregion

		#region 事件
		/// <summary>
		/// 开始上传
		/// </summary>
        public event UploadFileEventHandler UploadStart;
        public void OnUploadStart(UploadFileEventArgs e)
        {
            if (UploadStart != null)
            {
                UploadStart(this, e);    
            }
		}
		/// <summary>
		/// 进度条显示
		/// </summary>
        public event UploadFileEventHandler ProgressValue;

        public void OnProgressValue(UploadFileEventArgs e)
        {
            if (ProgressValue != null)
            {
                ProgressValue(this, e);
            }
		}
		/// <summary>
		///	上传错误
		/// </summary>
        public event UploadFileEventHandler UploadError;

        public void OnUploadError(UploadFileEventArgs e)
        {
            if (UploadError != null)
            {
                UploadError(this, e);
            }
        }
	
		/// <summary>
		///	上传完成
		/// </summary>
        public event UploadFileEventHandler UploadFinish;

        public void OnUploadFinish(UploadFileEventArgs e)
        {
            if (UploadFinish != null)
            {
                UploadFinish(this, e);
            }
		}

		/// <summary>
		///	停止上传
		/// </summary>
        public event UploadFileEventHandler UploadStop;

        public void OnUploadStop(UploadFileEventArgs e)
        {
            if (UploadStop != null)
            {
                UploadStop(this, e);
            }
        }
		#endregion

		#region 函数

		#region 构造函数

		/// <summary>
		/// 构造函数 
		/// </summary>
		/// <param name="strFileId">文件ID</param>
		/// <param name="strMd5">文件DM5</param>
		/// <param name="strFileName">文件要保存的名称</param>
		public HttpUploadFile_QcxService(string strFileId,string strMd5,string strFileName)
		{
			// These three values go into the record posted after the upload; when both id and name
			// are empty, the local file name is used instead.
			this.strFileServerId = strFileId;
			this.strMd5 = strMd5;
			this.strFileServerName = strFileName;
		}

		public HttpUploadFile_QcxService()
		{ }
		#endregion 构造函数

		/// <summary>
		/// 向服务器查询文件已上传的位置、大小及是否存在
		/// </summary>
		/// <returns></returns>
		/// <param name="url"></param>
		/// <param name="fileFullPath"></param>
		/// <param name="myRequest"></param>
		private PreUploadCheckInfo GetUploadStartIndex( string url, string fileFullPath , HttpWebRequest myRequest)
		{
			// Sends the given request and reads position, size and existence from response
			// headers. A missing or unparsable position or size becomes 0, since long.TryParse
			// leaves 0, and an unparsable existence flag becomes -1. A status other than 200
			// throws a WebException with status and description. In every case the finally block
			// closes the response and aborts the request.
			System.IO.Stream stream = null;
			HttpWebResponse myResponse = null;

			try
			{
				myResponse = (HttpWebResponse)myRequest.GetResponse();

				if (myResponse.StatusCode == HttpStatusCode.OK)
				{
					long _fileAlreadyLength = 0;
					long _alllength = 0;
					int _exsits = 0;
					long.TryParse(myResponse.Headers[Const.Response_Parameter_CurrentPosition], out _fileAlreadyLength );
					long.TryParse(myResponse.Headers[Const.Response_Parameter_FileSize], out  _alllength);
					if(!int.TryParse(myResponse.Headers[Const.Response_Parameter_FileExsits], out  _exsits))
					{
						_exsits =-1;
					} 
					return new PreUploadCheckInfo
					{
						LongPosition = _fileAlreadyLength,
						LongFileSize = _alllength,
						IntExsit = _exsits
					};
				}
				throw new WebException(myResponse.StatusCode.ToString() + " : " + myResponse.StatusDescription);
			}
			catch (System.Exception ex)
			{
				throw ex;	
			} 
			finally
			{
				try{if (stream != null){ stream.Close(); stream = null; }}catch{}
				try{if (myResponse != null){ myResponse.Close(); myResponse = null; }}catch{}
				try{if (myRequest != null){ myRequest.Abort(); myRequest = null; }}catch{}
				System.GC.Collect();
			}
		}

        /// <summary>
        /// 根据条件取得HttpWebRequest
        /// </summary>
        /// <returns></returns>
	    private static HttpWebRequest MakeUploadRequest(string url, string fileFullPath, int timeOut)
	    {
	        // Adds file metadata headers: the URL-encoded file name, a GUID-based rename, the
	        // current date as yyyyMMdd, the local file length and the Normal upload type. Setting
	        // Proxy to null bypasses any proxy, and one timeOut value covers both connecting and
	        // reading. FileInfo.Length throws when the file does not exist.
	        HttpWebRequest myRequest = (HttpWebRequest) HttpWebRequest.Create(url);
            myRequest.Proxy = null;
            myRequest.Timeout = timeOut;
            myRequest.ReadWriteTimeout = timeOut;

            //文件名
            var fileName = System.IO.Path.GetFileName(fileFullPath);
            var f = new System.IO.FileInfo(fileFullPath);
            //生成请求头
            myRequest.Headers[Const.Request_Parameter_FileName] = HttpUtility.UrlEncode(fileName);
            // The rename header is a new GUID plus the original extension: "a.docx" gives
            // "<guid>.docx". A name without a dot gets the GUID alone.
            myRequest.Headers[Const.Request_Parameter_ReNameFileName] = Guid.NewGuid().ToString() + (fileName.LastIndexOf('.') >= 0 ? fileName.Substring(fileName.LastIndexOf('.')) : "");
            myRequest.Headers[Const.Request_Parameter_Identity] = HttpUtility.UrlEncode(DateTime.Now.ToString("yyyyMMdd"));
            myRequest.Headers[Const.Request_Parameter_FileSize] = f.Length.ToString();
            myRequest.Headers[Const.Request_Parameter_UploadType] = ((int)UploadBuision.Normal).ToString();

	        return myRequest;
	    }

        /// <summary>
        /// 上传文件到服务器
        /// </summary>
        /// <param name="url">目标地址</param>
        /// <param name="filePath">源文件地址</param>
        /// <param name="request"></param>
        /// <param name="returnPath"> </param>
        private bool Upload(string url, string filePath, HttpWebRequest request, out string returnPath)
        {
            // Sends one chunk per call: it re-asks the server for its position, seeks the local
            // file there and writes up to 512000 bytes as the body. The result is true only when
            // the read ends exactly at the size the server reported. With size 1200000 and
            // position 1024000 it reads 176000 bytes and lands on 1200000, so true; from position
            // 512000 it reaches 1024000, so false and another chunk follows.
            returnPath = string.Empty;

            bool resultBool = false; //上传结果
            int writeSize = 512000; //请求数据包大少
            var fs =
                new System.IO.FileStream(filePath, System.IO.FileMode.Open,
                                          System.IO.FileAccess.Read);
            var testRequest = MakeUploadRequest(url, filePath, 60000);
            testRequest.Method = WebRequestMethods.Http.Head;
            PreUploadCheckInfo r = GetUploadStartIndex(url, filePath, testRequest);
            if (r.IntExsit == (int) FileExsitType.Exsit || r.IntExsit==(int)FileExsitType.NotExsitButUploaded)        //服务器上已经存在该文件并且文件的大小与本地文件相同
            {
                // When the server already holds every byte, no body is sent, returnPath stays
                // empty and UploadFinish is raised with null arguments.
                if (r.LongPosition == r.LongFileSize)
                {
                    OnUploadFinish(null);
                    return true;
                }
            }
            // Lg_value is the server's file size and Lg_value2 its position before this chunk is
            // sent.
            OnProgressValue(new UploadFileEventArgs { Lg_value = r.LongFileSize, Lg_value2 = r.LongPosition });
            fs.Position = r.LongPosition;
            // The body holds only the raw chunk bytes.
            using (System.IO.Stream stream = request.GetRequestStream())//得到请求流
            {
                using (fs)
                {
                    byte[] buffer = null;
                    int size = 0;
                    buffer = new byte[writeSize];
                    size = fs.Read(buffer, 0, buffer.Length);
                    stream.Write(buffer, 0, size);
                    if (fs.Position == r.LongFileSize)
                    {
                        resultBool = true;
                    }
                }
            }
            // The response is read as UTF-8 into returnPath on each call; StartAsync keeps only
            // the text from the last call.
            using (request.GetResponse())
            {
                //返回内容
                var myStreamReader = new System.IO.StreamReader(request.GetResponse().GetResponseStream(), System.Text.Encoding.GetEncoding("UTF-8"));
                returnPath = myStreamReader.ReadToEnd();
            }
           
            return resultBool;
        }

	    /// <summary>
		///	开始异步上传文件
		/// </summary>
		/// <returns></returns>
		/// <param name="updateUploadInfoUrl">更新数据库用的地址</param>
		/// <param name="url">接受文件的地址，school/UploadFileHandler.ashx</param>
		/// <param name="fileFullPath">文件地址表示</param>
		public void StartAsync(string updateUploadInfoUrl, string url, string fileFullPath, int timeOut, bool isShareToQrCode)
		{
			System.IO.FileStream fs = null;
			System.IO.BinaryReader r = null;
			System.IO.Stream stream = null;
			HttpWebRequest myRequest = null;
			HttpWebResponse hwr = null;
			try
			{
                // If the server already holds the whole file, the method raises UploadFinish and
                // returns before the loop.
                IsUploading = true;
				string fileName = System.IO.Path.GetFileName(fileFullPath);
                // This first HEAD check repeats the one inside Upload, but lets a file already
                // complete on the server finish without building a POST.
                HttpWebRequest getCurrentPositionRequst = MakeUploadRequest(url, fileFullPath, 60000);
                getCurrentPositionRequst.Method = WebRequestMethods.Http.Head;
			    PreUploadCheckInfo checkInfo = GetUploadStartIndex(url, fileFullPath, getCurrentPositionRequst);
                if (checkInfo.IntExsit == (int)FileExsitType.Exsit || checkInfo.IntExsit == (int)FileExsitType.NotExsitButUploaded)        //服务器上已经存在该文件并且文件的大小与本地文件相同
				{
                    if (checkInfo.LongPosition == checkInfo.LongFileSize)
					{
						//上传成功
						OnUploadFinish(new UploadFileEventArgs());
						return;
					}					
				}


                string strBackPath = string.Empty;

			    // Each pass builds a fresh request, since an HttpWebRequest cannot be reused once
			    // its response is taken. The loop ends when Upload reaches the end, when the pause
			    // callback returns true, or when an exception escapes; without a callback it keeps
			    // sending until completion or error.
			    while (true)
			    {
			        myRequest = MakeUploadRequest(url, fileFullPath, timeOut);
                    myRequest.Method = "Post";
                    myRequest.ContentType = "multipart/form-data";
			       
                    
                    if (Upload(url, fileFullPath, myRequest, out strBackPath))
                    {
                        break;
                    }

                    if (UploadIsPauseStatus != null)
                    {
                        // A pause raises UploadStop with null arguments. Each chunk starts at the
                        // position the server reports, so a later StartAsync call continues from
                        // there.
                        if (UploadIsPauseStatus())
                        {
                            OnUploadStop(null);
                            return;
                        }
                    }
			    }

				string returnResult = string.Empty;
				// The record is built by concatenation: article=0 with id, MD5 and path|name, or
				// when sharing, article=1 with path|local name.
				if (!isShareToQrCode)
				{
					string _fileName = "";
					if (StrFileServerId == "" || StrFileServerId == null)
					{
						if (strFileServerName == null || strFileServerName == "")
						{
							// The local name is the text after the last backslash, so
							// C:\docs\a.txt gives a.txt; a path with only forward slashes is kept
							// whole.
							_fileName = fileFullPath.Substring(fileFullPath.LastIndexOf('\\') + 1);
						}
						else
						{
							_fileName = strFileServerName;
						}
					}
					else
					{
						_fileName = strFileServerName;
					}
					returnResult = WebHelper.Instance.SendContentToServer(
						"article=0&fileid=" + StrFileServerId + "&md5=" + StrMD5 + "&filepathlist=" + strBackPath + "|" +
						 _fileName, updateUploadInfoUrl, "");
				}
				else
				{
					returnResult =
                        WebHelper.Instance.SendContentToServer("article=1&filepathlist=" + strBackPath + "|" + fileFullPath.Substring(fileFullPath.LastIndexOf('\\') + 1),
						updateUploadInfoUrl, "");
				}
                OnUploadFinish(new UploadFileEventArgs { Msg = returnResult});
				
			}
			catch (System.Exception ex)
			{
				// Any exception, including from the first HEAD check or the record post, becomes
				// UploadError carrying ex.ToString() with its stack trace.
				OnUploadError(new UploadFileEventArgs(ex.ToString()));    
			}
			finally
			{
                DisposeHepler.DisposeObject(r);
                DisposeHepler.DisposeObject(fs);
                DisposeHepler.DisposeObject(stream);
                DisposeHepler.DisposeObject(hwr);
                DisposeHepler.DisposeObject(myRequest);
                // Cleared on every exit, including the early returns for a complete file and for a
                // pause.
                IsUploading = false;
                System.GC.Collect();
			}
		}

        #region 委托事件
        /// <summary>
        /// 异步上传时判断文件上传是否暂停 下载是否停止
        /// </summary>
        /// <returns></returns>
        public delegate bool UploadStatusDelegate();
        #endregion

        /// <summary>
        /// Polled after each chunk that did not reach the end; it may be left null.
        /// </summary>
        public UploadStatusDelegate UploadIsPauseStatus;

	    #endregion
	}
}
