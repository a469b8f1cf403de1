/*
 * Keeps toolbar view-model state and runs two upload flows: queued courseware uploads and QR-code
 * sharing. Upload puts an AliYunFile in a queue and starts a one-second timer. On each tick the
 * timer looks only at the head item: it removes the item once its State is Error or Complete, and
 * starts a resumable upload task when the State is Waiting. The task's finish handler registers
 * the courseware with CloudCenter on a worker task, then sets State on the dispatcher so a later
 * tick can move on. The share methods run geneTempPdfSaveUpload on a background thread, and the
 * ShareFileByQrCode_ handlers build the QR text and show a modal window, unless isUploadStop was
 * set by a cancel.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Animation;
using TalmeRen.Cloud;
using TalmeRen.Cloud.AliYun;
using TalmeRen.Cloud.Common;
using TalmeRen.Cloud.QrCode;
using TalmeRen.Cloud.ViewModels.Cloud;
using TalmeRen.Entity;
using TalmeRen.Entity.Cloud.Results;
using TalmeRen.Entity.Document;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Enumerates;
using TalmeRen.FileExplorer;
using TalmeRen.Interface;
using TalmeRen.Office;
using TalmeRen.PDF;
using TalmeRen.SmallTools.UI.MainWindow;
using TalmeRen.Tree;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Cloud.Enums;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.WritingPaper;
using BrasatorLog;
using BribeRex.Common;
using BribeRex.UI.MainWindows;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Application = System.Windows.Application;
using DateTime = System.DateTime;
using MessageBox = TalmeRen.ExMessageBox.ShowMessageBox;
using Timer = System.Timers.Timer;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.ViewModels.Core
{
    public partial class ToolBarVM : NotificationObject
    {
        #region 迁移变量

        public readonly string TeachingToolBarMainPath = "/Resources/ToolBar/TeachingToolBar.xml";
        /// <summary>
        /// Keyed by int; filled from nothing here, so it stays empty until other code adds entries.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, TeachingToolBar> DicTeachingToolBar = new System.Collections.Generic.Dictionary<int, TeachingToolBar>();
        private bool isCheckedSelector = true;
        private string selectorTitle = "圈选";
        private string eraserTitle = "点擦";
        /// <summary>
        /// Resolved once, when the instance is constructed, so Application.Current must already
        /// exist; FindResource throws if the key is absent, and the as cast gives null only when
        /// the resource is not a Visual.
        /// </summary>
        Visual selectorImage = Application.Current.FindResource("appbar_CursorPointer") as Visual;
        private double dblPenSize = 5.0;
        /// <summary>
        /// The hex form parses to opaque white, the same colour that selectedColor starts with.
        /// </summary>
        private Color penColor = (Color)ColorConverter.ConvertFromString("#FFFFFFFF");
        private Color selectedColor = Colors.White;
        private PlacementMode popupPlacement = PlacementMode.Top;

        //内置对象清除按钮的图片
        public readonly string ObjectdeleteButtomImageUrl = "\\Images\\Texture\\icon_wlzidingyi.png";

        /// <summary>
        /// 用于放大镜打开的窗口源
        /// </summary>
        public WeakReference<WinBase> WindowSenderForMagnifier = new WeakReference<WinBase>(null);
        /// <summary>
        /// 用于透视镜打开的窗口源
        /// </summary>
        public WeakReference<WinBase> WindowSenderForXRayed = new WeakReference<WinBase>(null);
        /// <summary>
        /// 秒表计时器
        /// </summary>
        private WeakReference<WinShuttleTimer> w_WinShuttleTimer = new WeakReference<WinShuttleTimer>(null);

        //**********云端课件上台功能 begin*********************

        private ConcurrentQueue<AliYunFile> LstUploadFile = new ConcurrentQueue<AliYunFile>();
        /// <summary>
        /// Copied into each queued AliYunFile's StrFilePath at enqueue time, so it must point at
        /// the file to upload before Upload is called; changing it later does not affect items
        /// already queued.
        /// </summary>
        private string tempPathToUpload = "";
        /// <summary>
        /// Inside Upload a parameter of the same name hides this field, so the queued StrFileName
        /// comes from the argument, not from here.
        /// </summary>
        private string fileName = "";
        /// <summary>
        /// Both share methods set this to a new temporary .pdf path; the QR handlers show its file
        /// name as the courseware name, and the share handler also uses it for the name field when
        /// the document has no StrID.
        /// </summary>
        private string tempPathToShare = "";

        #endregion

        #region 备课模式

        //备课模式顶部栏菜单名
        public readonly string PrepareToolBarMainPath = "/Resources/ToolBar/PrepareToolBar.xml";

        public readonly string SubjectPicMainPath = "/Resources/ToolBar/SubjectToolPicture.xml";

        public Dictionary<int, PrepareToolBar> DicPrepareToolBar = new Dictionary<int, PrepareToolBar>();
        public Dictionary<int, ToolBarPicEntity> DicSubjectPicture = new Dictionary<int, ToolBarPicEntity>();

        //压缩任务池
        public List<string> coverTaskPool = new List<string>();
        /// <summary>
        /// Kept beside coverTaskPool as a separate list; the two lists are not linked by any code
        /// here.
        /// </summary>
        public List<StartCovertDelegate> coverTasDelegatekPool = new List<StartCovertDelegate>();

        #endregion

        #region 页面模式

        /// <summary>
        /// 是否全屏模式
        /// </summary>
        public bool isAllDesktop = true;

        /// <summary>
        /// Transparent by default, so an ink canvas painted with it shows what lies beneath it.
        /// </summary>
        private Color inkCanvasColor = Colors.Transparent;
        /// <summary>
        /// Read from ScreenHelper once, when the instance is constructed, so it is a snapshot and
        /// does not follow later changes to the screen layout.
        /// </summary>
        private double screenWidth = ScreenHelper.Instance.VirtualScreenWidth;

        private double screenHeight = ScreenHelper.Instance.VirtualScreenHeight;

        #endregion

        private bool boolMouseIsChecked = true;

        /// <summary>
        /// 简易白板顶部栏
        /// </summary>
        public ToolBarVM()
        {
            // Field initializers run before this call, so the resource lookup and the screen-size
            // snapshot are already taken when InitCommand starts.
            InitCommand();
        }

        #region 云端课件上台命名空间
        /// <summary>
        ///上传文件至第三方进行测评
        /// </summary>
        private void UploadFilesForEvaluationUploadFinished(object sender, TransmissionEventArgs e)
        {
            // The file size is written into the shared info dictionary before the insert call
            // sends that dictionary, so the record includes the size; the insert runs on the
            // calling thread, and only the dialog work goes to the dispatcher.
            UploadFilesForEvaluationInfo["fileSize"] = e.FileSize.ToString();
            string key = e.AliYunObjectKey;
            SWStatusMessage result = CloudCenter.Instance.InsertCoursewareInfo(CloudCenter.Instance.SwUserInfo.StrTicket, UploadFilesForEvaluationInfo);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    var document = ServiceRegistry.WinBase.GetDocument();
                    // The QR text is the evaluation address followed by id from questionsId, kj
                    // from the insert result's StrMsg, and the user's name and school name, joined
                    // as plain query parameters with no encoding applied.
                    string text = CloudCenter.Instance.QRCodeEvaluation + "?id=" + UploadFilesForEvaluationInfo["questionsId"] + "&kj=" + result.StrMsg
                        + "&username=" + CloudCenter.Instance.SwUserInfo.StrUserName + "&schoolname=" + CloudCenter.Instance.SwUserInfo.StrSchoolName;
                    var QrCodeVM = new QrCodeViewModel();
                    QrCodeVM.ImageSourceImage = QrCodeEncoder.EncodeMsgToQrCodeWithLogo(text);

                    QrCodeVM.StrCoursewareName = Path.GetFileName(tempPathToShare);

                    // LogoCompleted is reported before the dialog opens, so the progress animation
                    // closes first.
                    ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.LogoCompleted));

                    Window win = new TalmeRen.UI.BrasatorCloud.WinQrCodeForEvaluation(QrCodeVM, ServiceRegistry.WinBase);
                    win.Topmost = true;
                    // ShowDialog blocks this dispatcher callback until the window closes, so
                    // SendShareState runs only after the user dismisses it.
                    win.ShowDialog();
                    CloudCenter.Instance.SendShareState();
                }
                catch (Exception ex)
                {
                    // A failure anywhere in building the QR code or the window goes both to the
                    // progress error handler and to a visible message box.
                    ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(ex));
                    MessageBox.ShowError(ex.ToString(), ex, "", "", "");
                }
            }));
        }

        /// <summary>
        /// Queues one file for the timer-driven uploader and returns the queued item, or null if
        /// setting up throws; it returns without waiting for the upload, whose result arrives later
        /// in the finish or error handler.
        /// </summary>
        private AliYunFile Upload(string fileName, string id, string fileCode, SWDocument swDoc)
        {
            try
            {
                // The timer is created only once, with a one-second interval; a
                // System.Timers.Timer without a SynchronizingObject raises Elapsed on a
                // thread-pool thread, which is why the tick handler takes a lock.
                if (timerUploadFile == null)
                {
                    timerUploadFile = new Timer();
                    timerUploadFile.Interval = 1000;
                    timerUploadFile.Elapsed += TimerUploadFile_Elapsed;
                }

                // The timer is started here when the queue is empty, and again after each enqueue
                // under the queue lock, because the tick handler stops it only on empty.
                if (LstUploadFile.FirstOrDefault() == null)
                {
                    timerUploadFile.Start();
                }

                // No State is set here; the tick handler starts an upload only for a head item
                // whose State is Waiting.
                AliYunFile aliYunFile = new AliYunFile
                {
                    SwDocument = swDoc,
                    StrFileName = fileName,
                    StrFilePath = tempPathToUpload,
                    StrID = id,
                    StrFileCode = fileCode
                };
                // Locking the queue object makes the enqueue and the tick handler's
                // look-then-dequeue steps exclusive of each other, even though the queue itself is
                // concurrent.
                lock (LstUploadFile)
                {
                    LstUploadFile.Enqueue(aliYunFile);
                    timerUploadFile.Start();
                }
                // The UploadCompleted animation is posted as soon as the file is queued, before
                // any data has been sent.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.UploadCompleted));
                }));
                return aliYunFile;
            }
            catch (Exception ex)
            {
                // Only failures in queuing land here; upload failures are reported later through
                // AliYunUploadService_UploadError.
                ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(ex));
            }
            return null;
        }

        /// <summary>
        /// The failing upload must be the head item, because the tick handler starts a task only
        /// for the head and removes it only once it is Error or Complete, so at most one queued
        /// upload runs at a time.
        /// </summary>
        private void AliYunUploadService_UploadError(object sender, TransmissionEventArgs e)
        {
            var aliFile = LstUploadFile.FirstOrDefault();
            if (aliFile != null)
            {
                // Marking Error lets the next tick remove this item and go on to the next one;
                // this runs without the queue lock.
                aliFile.State = ExecutionState.Error;
            }
            ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(new Exception(e.ErrorMsg)));
        }

        private void AliYunUploadService_UploadFinish(object sender, TransmissionEventArgs e)
        {
            // The head is the finished item, for the same one-at-a-time reason given in the error
            // handler; with an empty queue the event is ignored.
            var aliYunFile = LstUploadFile.FirstOrDefault();
            if (aliYunFile == null)
            {
                return;
            }
            // The cloud registration calls run on a worker task, so the upload task's callback
            // returns without waiting for them.
            Task.Factory.StartNew(() =>
            {
                bool isSuccess = false;
                // A non-empty StrID means the courseware already has a cloud record, so the record
                // is updated with the new name and size; otherwise a new record is added with the
                // uploaded object key.
                if (!string.IsNullOrEmpty(aliYunFile.StrID))
                {
                    isSuccess = CloudCenter.Instance.UpdateCloudCourseware(CloudCenter.Instance.SwUserInfo.StrTicket, new List<string> { aliYunFile.StrID }, aliYunFile.StrFileName, e.FileSize, "", "");
                }
                else
                {
                    var addMsg = CloudCenter.Instance.AddCloudCourseware(CloudCenter.Instance.SwUserInfo.StrTicket, aliYunFile.StrFileName, e.FileSize, e.AliYunObjectKey, 0, "");
                    // The new ID is copied back only when the returned FileCode matches the
                    // document's own code. For example, a document with code X gets the ID only if
                    // the add result also reports X, which guards against binding the ID to a
                    // different document.
                    if (aliYunFile.SwDocument.StrFileCode == addMsg.FileCode)
                    {
                        aliYunFile.SwDocument.StrID = addMsg.ID;
                    }
                    isSuccess = addMsg.Result;
                }

                // The UI and the item state are updated on the dispatcher, after the registration
                // call has returned.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (isSuccess)
                    {
                        if (ServiceRegistry.WinBase != null)
                        {
                            ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.LogoCompleted));
                        }
                        // IsSaved is set only on success, so a failed registration leaves the
                        // document marked as unsaved.
                        aliYunFile.SwDocument.IsSaved = true;
                        CoursewareUploadComplete?.Invoke();
                    }
                    else
                    {
                        if (ServiceRegistry.WinBase != null)
                        {
                            ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(new Exception("文件上传失败")));
                        }
                    }
                    // Complete is set on both success and failure, and only inside this dispatcher
                    // callback. The head stays in the queue, blocking the next upload, until both
                    // the worker call and this callback have finished.
                    aliYunFile.State = ExecutionState.Complete;
                }));
            });
        }

        /// <summary>
        /// 第三方文件分享测试
        /// </summary>
        public event ShareCustomFileEventHandler ShareCustomFile;

        /// <summary>
        /// 学生画板扫码分享
        /// </summary>
        public void ShareFileByQrCode()
        {
            try
            {
                // The temporary path is created on the calling thread before the worker starts, so
                // tempPathToShare is already set when the worker and the upload handlers read it.
                tempPathToShare = IOHelper.Instance.CreateTempFileName(GlobalVariables.SWAppPath.TempFilesPath, ".pdf");
                Thread saveThread = new Thread(new ThreadStart(() =>
                {   //保存不为pdf格式的文件
                    // Passes true; ShareFileByQrCodeNoUser runs the same method with false.
                    geneTempPdfSaveUpload(true);
                })) { IsBackground = true };
                saveThread.Start();

            }
            catch (Exception ex)
            {
                // Only failures in starting the thread reach here; errors inside the worker are
                // not caught by this block.
                ServiceRegistry.WinBase.OnProgressEnd(this, new ProgressHandleEventArgs(ex));
            }
            finally
            {
                //添加埋点统计
                CentralizedControlHelper.AddEnd(OperationInteractiveType.学生画板分享,
                    CloudCenter.Instance.SwUserInfo?.StrPhone,
                    CloudCenter.Instance.SwUserInfo?.GradeNames,
                    CloudCenter.Instance.SwUserInfo?.SubjectNames);
            }
        }

        /// <summary>
        /// Stores the options dictionary first, because the evaluation finish handler later reads
        /// it and adds fileSize to it.
        /// </summary>
        public void UploadFilesForEvaluationExecuted(Dictionary<string, string> d)
        {
            UploadFilesForEvaluationInfo = d;
            var sWDocument = ServiceRegistry.WinBase.GetDocument();
            UploadFilesForEvaluation(sWDocument, "", AnimationType.Show);
        }

        /// <summary>
        /// Returns false and tells the user when the folder that IOHelper takes from the path does
        /// not exist; it does not create the folder.
        /// </summary>
        private bool CheckDocumentFolder(string documentPath)
        {
            string folder = IOHelper.Instance.GetDirectoryPath(documentPath);
            if (!IOHelper.Instance.ExistsDir(folder))
            {
                MessageBox.Show("存储此文件时发生错误。\r\n"
                                + "无法找到保存目录：" + folder);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Without a login the method returns before any cloud call; otherwise it calls the
        /// phase/subject lookup and then the grade lookup, in that order.
        /// </summary>
        public void UploadFilesForEvaluationShowOptionsExecuted()
        {
            if (!CheckLogin())
            {
                return;
            }
            CloudCenter.Instance.SchoolPhaseSubject();
            CloudCenter.Instance.SchoolGrade();
        }

        /// <summary>
        /// 直接导出文件，不需要分享
        /// </summary>
        public void ShareFileByQrCodeNoUser()
        {
            try
            {
                // Identical to ShareFileByQrCode except that it passes false to the worker; it
                // also records the same share statistic.
                tempPathToShare = IOHelper.Instance.CreateTempFileName(GlobalVariables.SWAppPath.TempFilesPath, ".pdf");
                Thread saveThread = new Thread(new ThreadStart(() =>
                {   //保存不为pdf格式的文件
                    geneTempPdfSaveUpload(false);
                })) { IsBackground = true };
                saveThread.Start();

            }
            catch (Exception ex)
            {
                ServiceRegistry.WinBase.OnProgressEnd(this, new ProgressHandleEventArgs(ex));
            }
            finally
            {
                //添加埋点统计
                CentralizedControlHelper.AddEnd(OperationInteractiveType.学生画板分享,
                    CloudCenter.Instance.SwUserInfo?.StrPhone,
                    CloudCenter.Instance.SwUserInfo?.GradeNames,
                    CloudCenter.Instance.SwUserInfo?.SubjectNames);
            }
        }

        /// <summary>
        /// Runs once per subscription: it sets the stop flag and unsubscribes itself. A later
        /// upload therefore needs a fresh subscription, and the flag is not cleared here.
        /// </summary>
        private void WinBase_ProgressCancel(object sender, EventArgs e)
        {
            isUploadStop = true;
            ServiceRegistry.WinBase.ProgressCancel -= WinBase_ProgressCancel;
        }

        private void ShareFileByQrCode_UploadFinished(object sender, TransmissionEventArgs e)
        {
            // After a cancel the finish event is ignored, so no QR window opens.
            if (!isUploadStop)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        var document = ServiceRegistry.WinBase.GetDocument();
                        StringBuilder strForQrCode = new StringBuilder();
                        strForQrCode.Append("name=");
                        // For a document without StrID the name is the temporary file's name
                        // without extension; otherwise it is the title without extension, so a
                        // title Lesson1.xbd gives Lesson1.
                        strForQrCode.Append(Path.GetFileNameWithoutExtension(string.IsNullOrWhiteSpace(document.StrID) ? tempPathToShare : document.StrTitle));
                        // The user parameter is added only while logged in; time is always today's
                        // date in yyyy-MM-dd form.
                        if (CloudCenter.Instance.LoginStatus)
                        {
                            strForQrCode.Append("&user=");
                            strForQrCode.Append(CloudCenter.Instance.SwUserInfo?.StrUserName);
                        }
                        strForQrCode.Append("&time=");
                        strForQrCode.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                        strForQrCode.Append("&bucket=");
                        strForQrCode.Append(e.BucketName);
                        strForQrCode.Append("&dir=brasator-cloud-pdfshare/&fid=");
                        // Empty segments are dropped and the second segment becomes fid. For
                        // example, a key a/b/c gives b; a key with fewer than two segments ends
                        // the callback with no dialog and no progress report.
                        var lstStr = e.AliYunObjectKey.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                        if (lstStr.Length < 2)
                        {
                            return;
                        }
                        strForQrCode.Append(lstStr[1]);//加密的
                        // The whole query string is URL-encoded, then passed to
                        // EncryptionHelper.Base64Encode with UTF-8, and the result is appended to
                        // the QRCodeShare address.
                        string text = CloudCenter.Instance.QRCodeShare + EncryptionHelper.Base64Encode(Encoding.UTF8, HttpUtility.UrlEncode(strForQrCode.ToString()));

                        var QrCodeVM = new QrCodeViewModel();
                        QrCodeVM.ImageSourceImage = QrCodeEncoder.EncodeMsgToQrCodeWithLogo(text);

                        QrCodeVM.StrCoursewareName = Path.GetFileName(tempPathToShare);

                        ServiceRegistry.WinBase.OnProgressing(this, new ProgressHandleEventArgs(AnimationOperaterType.LogoCompleted));

                        Window win = new TalmeRen.UI.BrasatorCloud.WinQrCode(QrCodeVM, ServiceRegistry.WinBase);
                        win.Topmost = true;
                        win.ShowDialog();
                        CloudCenter.Instance.SendShareState();
                    }
                    catch (Exception ex)
                    {
                        ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(ex));
                        MessageBox.ShowError(ex.ToString(), ex, "", "", "");
                    }
                }));
            }
        }

        /// <summary>
        /// A cancel takes effect only at the next progress report, so an upload that sends no
        /// further reports keeps running.
        /// </summary>
        private void ShareFileByQrCode_ProgressChanged(object sender, TransmissionEventArgs e)
        {
            if (isUploadStop && sender is AliYunUploadTask uploadTask)
            {
                uploadTask.StopUploadTask();
            }
        }

        private void ShareFileByQrCode_UploadError(object sender, TransmissionEventArgs e)
        {
            // Both the error report and the log entry run on the dispatcher, after this handler
            // has already returned.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ServiceRegistry.WinBase.OnProgressError(this, new ProgressHandleEventArgs(new Exception(e.ErrorMsg)));
                LogManager.WriteErrorLog("UpdateHelpe", "UpdateHelpe", "GetUpdateConfig", new Exception(e.ErrorMsg));
            }));
        }

        /// <summary>
        /// Each tick handles one step under the lock. If the head is finished, the tick removes it
        /// and returns; if it is Waiting, the tick starts its upload; if it is Executing, the tick
        /// does nothing. So after one upload ends, the next starts no sooner than the second tick:
        /// one tick dequeues, the following one starts.
        /// </summary>
        private void TimerUploadFile_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (LstUploadFile)
            {
                var aliFile = LstUploadFile.FirstOrDefault();
                if (aliFile == null)
                {
                    // Stopping on an empty queue idles the timer; Upload starts it again when it
                    // adds a file.
                    timerUploadFile.Stop();
                    return;
                }
                if (aliFile.State == ExecutionState.Error || aliFile.State == ExecutionState.Complete)
                {
                    // Under the lock only this handler removes items, so the dequeued item is the
                    // same head that was just checked.
                    LstUploadFile.TryDequeue(out aliFile);
                    return;
                }
                if (aliFile.State == ExecutionState.Waiting)
                {
                    // A new task is made for each file, given a fresh Guid and the file code.
                    var tempUp = new AliYunUploadTask("http://oss-cn-beijing.aliyuncs.com", "YOUR_ACCESS_KEY_ID", "YOUR_ACCESS_KEY_SECRET",
                        Guid.NewGuid().ToString(), aliFile.StrFileCode);
                    tempUp.UploadFinished += AliYunUploadService_UploadFinish;
                    tempUp.UploadError += AliYunUploadService_UploadError;
                    // The state is set before the asynchronous start, still inside the lock, so a
                    // callback that fires early is not overwritten.
                    aliFile.State = ExecutionState.Executeing;
                    // The file at StrFilePath is uploaded to the brasator-cloud-cour bucket, using
                    // StrFileCode as the object key.
                    tempUp.ResumableUploadAsyn("brasator-cloud-cour", aliFile.StrFileCode, aliFile.StrFilePath);
                }
            }
        }
        #endregion

        #region 绑定可视化属性
        /// <summary>
        /// 能否回退
        /// </summary>
        public bool RedoState
        {
            // RaisePropertyChanged uses the literal property name, so renaming the property also
            // needs this string changed.
            get { return redoState; }
            set { redoState = value; RaisePropertyChanged("RedoState"); }
        }
        /// <summary>
        /// 能否撤销
        /// </summary>
        public bool UndoState
        {
            get { return undoState; }
            set { undoState = value; RaisePropertyChanged("UndoState"); }
        }

        /// <summary>
        /// 自定义工具栏横竖屏图标数
        /// </summary>
        public int CustomizedToolBarCount
        {
            // The value is computed on every read: 6 in Teaching mode, 7 in Prepare mode, and 0 in
            // any other mode. No change notification is raised when the mode changes.
            get
            {
                int count = 0;
                switch (StartupManager.Instance.Mode)
                {
                    case AppStartupMode.Teaching:
                        count = 6;
                        break;
                    case AppStartupMode.Prepare:
                        count = 7;
                        break;
                }
                return count;
            }
        }

        /// <summary>
        /// 打开选项面板
        /// </summary>
        public Action AutoOpenOptionPanel { get; set; }

        /// <summary>
        /// 在打开画面之前验证文件是否合法
        /// </summary>
        public Func<string, object, bool?> ActionProcessPathAdd { get; set; }

        /// <summary>
        /// 屏幕打开后需要删除验证文件的一些信息
        /// </summary>
        public Action<object> ActionProcessPathDelete { get; set; }

        /// <summary>
        /// 屏幕打开后，需要进行一些操作
        /// </summary>
        public Action ActionProcessPathOpened { get; set; }
        #endregion

        #region 绑定命令
        /// <summary>
        /// 增加多边形
        /// </summary>
        public DelegateCommand AddPolygonCommand { get; set; }

        /// <summary>
        /// 增加函数图像
        /// </summary>
        public DelegateCommand AddMathFunctionCommand { get; set; }

        /// <summary>
        /// 添加教学图形
        /// </summary>
        public DelegateCommand<object> AddTeachingShapeCommand { get; set; }

        /// <summary>
        /// 增加线段
        /// </summary>
        public DelegateCommand AddLineSegmentCommand { get; set; }

        /// <summary>
        /// 增加3D正方体
        /// </summary>
        public DelegateCommand Add3DCubeCommand { get; set; }

        /// <summary>
        /// 增加3D圆柱体
        /// </summary>
        public DelegateCommand Add3DCylinderCommand { get; set; }

        /// <summary>
        /// 增加3D圆锥体
        /// </summary>
        public DelegateCommand Add3DConeCommand { get; set; }

        /// <summary>
        /// 增加图形
        /// </summary>
        public DelegateCommand<string> AddShapeCommand { get; set; }

        /// <summary>
        /// 绘制多边曲线
        /// </summary>
        public DelegateCommand AddCurveShapeCommand { get; set; }

        /// <summary>
        /// 添加文本
        /// </summary>
        public DelegateCommand AddTextCommand { get; set; }

        /// <summary>
        /// Like every command property here, this is a plain auto-property with no change
        /// notification, so a binding made before it is assigned does not see the later value.
        /// </summary>
        public DelegateCommand AddVerticalTextCommand { get; set; }

        /// <summary>
        /// 打开文件浏览器
        /// </summary>
        public DelegateCommand OpenFileExploreCommand { get; set; }
        /// <summary>
        /// 导入表格
        /// </summary>
        public DelegateCommand<int[]> AddTableCommand { get; set; }

        /// <summary>
        /// 导入思维导图
        /// </summary>
        public DelegateCommand AddMindMapTreeCommand { get; set; }

        public DelegateCommand AddChsTableCommand { get; set; }

        /// <summary>
        /// 导入诗词
        /// </summary>
        public DelegateCommand AddPoetryCommand { get; set; }

        /// <summary>
        /// 导入归类表
        /// </summary>
        public DelegateCommand AddEnTableCommand { get; set; }

        /// <summary>
        /// 增加圆
        /// </summary>
        public DelegateCommand AddGeometryCircleCommand { get; set; }

        //课件转化为白板页

        /// <summary>
        /// 导入ppt
        /// </summary>
        public DelegateCommand ImportPPTCommand { get; set; }

        /// <summary>
        /// 导入word
        /// </summary>
        public DelegateCommand ImportWordCommand { get; set; }

        /// <summary>
        /// 导入Excel
        /// </summary>
        public DelegateCommand ImportExcelCommand { get; set; }

        /// <summary>
        /// 导入pdf
        /// </summary>
        public DelegateCommand ImportPDFCommand { get; set; }

        //iSnap截图注入调用
        /// <summary>
        ///智能识别截图
        /// </summary>
        public DelegateCommand ChooseSnapCommand { get; set; }

        //iSnap截图
        /// <summary>
        ///iSnap识别截图
        /// </summary>
        public DelegateCommand SnapCommand { get; set; }

        //iSnap截图
        /// <summary>
        ///iSnap窗口截图
        /// </summary>
        public DelegateCommand SnapWinCommand { get; set; }

        //iSnap截图
        /// <summary>
        ///iSnap自定义截图
        /// </summary>
        public DelegateCommand SnapCustomCommand { get; set; }

        //iSnap截图
        /// <summary>
        ///iSnap全屏截图
        /// </summary>
        public DelegateCommand SnapAllCommand { get; set; }

        /// <summary>
        /// 导入教鞭文件
        /// </summary>
        public DelegateCommand ImportXBDCommand { get; set; }

        /// <summary>
        /// 导出当前白板至教鞭文件
        /// </summary>
        public DelegateCommand ExportXBDCommand { get; set; }

        /// <summary>
        /// 文件另存为
        /// </summary>
        public DelegateCommand SaveAsCommand { get; set; }

        /// <summary>
        /// 打开教育资源库
        /// </summary>
        public DelegateCommand OpenEduResourceCommand { get; set; }

        /// <summary>
        /// 打开快课资源库
        /// </summary>
        public DelegateCommand OpenLibResourceCommand { get; set; }

        /// <summary>
        /// 打开窗帘区
        /// </summary>
        public DelegateCommand OpenCurtainCommand { get; set; }

        /// <summary>
        /// 创建新的白板页面
        /// </summary>
        public DelegateCommand CreateDocumentCommand { get; set; }

        /// <summary>
        /// 保存图片
        /// </summary>
        public DelegateCommand SavePageImageCommand { get; set; }

        /// <summary>
        /// 退出简易白板
        /// </summary>
        public DelegateCommand ExitEasyBoardCommand { get; set; }

        /// <summary>
        /// 从备课模式中打开画板
        /// </summary>
        public DelegateCommand OpenFileInTeachingCommand { get; set; }

        /// <summary>
        /// 打开帮助文档
        /// </summary>
        public DelegateCommand HelpCommand { get; set; }
        /// <summary>
        /// 运维反馈页面
        /// </summary>
        public DelegateCommand FeedbackCommand { get; set; }

        /// <summary>
        /// 打开用户使用指南
        /// </summary>
        public DelegateCommand InstructionsCommand { get; set; }

        #region 备课模式

        /// <summary>
        /// The object parameter arrives from the view's CommandParameter; its expected type is set
        /// by whatever handler is assigned to the command.
        /// </summary>
        public DelegateCommand<object> DrawSubjectPicCommand { get; set; }

        public DelegateCommand<object> DrawSubjectFlashCommand { get; set; }
        //打开测试题窗口
        public DelegateCommand OpenTestQuestionsCommand { get; set; }

        //增加五角星模型
        public DelegateCommand<object> AddStarModelCommand { get; set; }

        //添加扩展统计图命令
        public DelegateCommand<object> AddExtendChartCommand { get; set; }

        public DelegateCommand AddGameCommand { get; set; }

        public DelegateCommand ExportJPGCommand { get; set; }

        //备课模式，为第三方设置软件路径
        public DelegateCommand<object> ProcessStartCommand { get; set; }

        //备课模式，打开第三方软件时加载
        public DelegateCommand<object> ProcessPathAddCommand { get; set; }

        /// <summary>
        /// The export commands are grouped in the prepare-mode region.
        /// </summary>
        public DelegateCommand ExportPDFCommand { get; set; }

        #endregion

        /// <summary>
        /// 打开电子文档
        /// </summary>
        public DelegateCommand EBookCommand { get; set; }

        /// <summary>
        /// 添加预估图命令
        /// </summary>
        public DelegateCommand AddYuGuTuCommand { get; set; }

        /// <summary>
        /// 添加组织架构图命令
        /// </summary>
        public DelegateCommand AddZuZhiJGCommand { get; set; }

        #endregion
    }
}
