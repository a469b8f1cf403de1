/*
 * Keeps the list of transfer tasks and drives each one. ExecuteCommand parses a launch command and
 * adds tasks: lesson-recording uploads through AliYunUploadTask, HTTP downloads through
 * HttpDownloadTask and cloud courseware downloads through AliYunDownloadTask. Each transfer object
 * is kept in dicTasks by task ID so the list commands can find it, while its events update the
 * task's progress and state. Upload state changes are written to the history store through Record.
 * When every file of a lesson directory finishes, the lesson is submitted with its ticket.
 * Finished downloads are handed to the main program by launching it with an argument.
 */
using BrasatorLog;
using CyraVo.DataBase;
using CyraVo.Entity;
using CyraVo.Enums;
using CyraVo.Messages;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TalmeRen.Cloud;
using TalmeRen.Cloud.AliYun;
using TalmeRen.Common;
using TalmeRen.Entity.AppCommunication;
using TalmeRen.Entity.GlobalVariables;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Cloud.Downloader;
using TalmeRen.Utilities.Cloud.Enums;

namespace CyraVo.ViewModel
{
    /// <summary>
    /// 传输列表。其他程序以 "命令 base64(json)"（命令名见 NotificationMessages）或录课的
    /// "LessonRecorder$Split$票据$Split$目录$Split$用户ID$Split$名称" 启动本程序；每个命令成为列表中的任务，
    /// 由上传/下载任务执行，录课上传记入 TransmissionHistoryService。
    /// </summary>
    public class UcTransmissionInfoViewModel : NotificationObject
    {
        private const string LessonRecorder = "LessonRecorder";
        /// <summary>
        /// The separator is matched as a whole string when splitting, not as single characters.
        /// </summary>
        private const string Split = "$Split$";

        /// <summary>任务ID → 执行中的上传/下载任务</summary>
        private readonly Dictionary<string, object> dicTasks = new Dictionary<string, object>();
        /// <summary>任务ID → 下载完成后插入白板的数据</summary>
        private readonly Dictionary<string, DownloadAndInsertData> dicInsertData = new Dictionary<string, DownloadAndInsertData>();
        /// <summary>录课的云端目录 → 票据</summary>
        private readonly Dictionary<string, string> dicLessonTicket = new Dictionary<string, string>();
        /// <summary>已载入传输历史的用户</summary>
        private readonly List<string> lstHistoryUser = new List<string>();

        /// <summary>
        /// The list and the commands exist before ExecuteCommand adds the tasks from the startup
        /// arguments.
        /// </summary>
        public UcTransmissionInfoViewModel(string[] args)
        {
            LstTransmissionTask = new ObservableCollection<TransmissionTask>();
            PauseCommand = new DelegateCommand<TransmissionTask>(Pause);
            StartCommand = new DelegateCommand<TransmissionTask>(Start);
            CancelCommand = new DelegateCommand<TransmissionTask>(Cancel);
            RemoveTaskCommand = new DelegateCommand<TransmissionTask>(RemoveTask);
            OpenFolderCommand = new DelegateCommand<TransmissionTask>(OpenFolder);
            AddToWhiteBoardCommand = new DelegateCommand<TransmissionTask>(InsertToWhiteBoard);
            ExecuteCommand(args);
        }

        /// <summary>
        /// 传输任务
        /// </summary>
        public ObservableCollection<TransmissionTask> LstTransmissionTask { get; private set; }

        public DelegateCommand<TransmissionTask> PauseCommand { get; private set; }
        public DelegateCommand<TransmissionTask> StartCommand { get; private set; }
        public DelegateCommand<TransmissionTask> CancelCommand { get; private set; }
        public DelegateCommand<TransmissionTask> RemoveTaskCommand { get; private set; }
        public DelegateCommand<TransmissionTask> OpenFolderCommand { get; private set; }
        public DelegateCommand<TransmissionTask> AddToWhiteBoardCommand { get; private set; }

        #region 命令
        /// <summary>
        /// 执行一条启动命令（不含程序路径的命令行参数）
        /// </summary>
        public void ExecuteCommand(IList<string> args)
        {
            // A plain launch with no arguments adds no task.
            if (args == null || args.Count == 0)
            {
                return;
            }
            try
            {
                // A lesson command is recognized only by the prefix of its first argument. Any
                // other command is a name followed by its base64 JSON.
                if (args[0].StartsWith(LessonRecorder + Split))
                {
                    // 目录和名称带引号，可能含空格
                    var parts = string.Join(" ", args).Split(new[] { Split }, StringSplitOptions.None).Select(part => part.Trim('"')).ToArray();
                    // Example: args "LessonRecorder$Split$t$Split$\"D:\My" and
                    // "Rec\"$Split$u1$Split$N" join into one string and split into LessonRecorder,
                    // t, D:\My Rec, u1, N. parts[0] is the prefix. Fewer than five parts throws,
                    // and the exception is only logged.
                    AddLessonRecorderTask(parts[1], parts[2], parts[3], parts[4]);
                    return;
                }
                // A non-lesson command needs its payload in args[1]. Any further arguments are
                // ignored.
                if (args.Count < 2)
                {
                    return;
                }
                // Decoding runs before the name is checked, so a malformed payload is logged even
                // when the command name is unknown.
                string json = args[1].Base64ToString();
                // An unknown command name matches no case and adds no task.
                switch (args[0])
                {
                    case NotificationMessages.DownloadFileAndInsert:
                    case NotificationMessages.DownloadStreamAndInsert:
                        AddDownloadAndInsertTask(json.ToObject<DownloadAndInsertData>());
                        break;
                    case NotificationMessages.DownloadXbdxFileForOpenCourseware:
                        AddDownloadXbdxTask(json.ToObject<DownloadXbdxFileData>());
                        break;
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("CyraVo", "UcTransmissionInfoViewModel", "ExecuteCommand", ex);
            }
        }

        /// <summary>
        /// 录课上传：目录中的视频与封面传到录课存储桶的同一个新目录，全部完成后提交录课
        /// </summary>
        private void AddLessonRecorderTask(string ticket, string localFolderPath, string userId, string taskName)
        {
            // The user's earlier uploads are listed before the new files are added.
            LoadHistory(userId);
            // All files of one recording share this new cloud directory. The directory is the key
            // that ties them to the ticket and to each other in SubmitLesson.
            string aliYunDir = AliCloudConfigData.LessonRecordBucketDir + "/" + CloudCenter.Instance.GenerateUniqeObjectName();
            dicLessonTicket[aliYunDir] = ticket;
            // Only files directly in the folder are listed. A missing folder throws, and
            // ExecuteCommand logs it.
            foreach (var file in Directory.GetFiles(localFolderPath))
            {
                string extension = Path.GetExtension(file).ToLower();
                // Only .mp4 and .png are uploaded. The extension is lowercased first, so .MP4 also
                // passes.
                if (extension != ".mp4" && extension != ".png")
                {
                    continue;
                }
                var task = new TransmissionTask()
                {
                    Id = Guid.NewGuid().ToString(),
                    StrTaskName = taskName,
                    StrFileName = Path.GetFileName(file),
                    StrLocalFileName = file,
                    IsUploadTask = true,
                    TransmissionType = TransmissionType.AliYunUploadTask,
                    FileType = GetFileType(file),
                    StrBucketName = AliCloudConfigData.LessonRecordBucketName,
                    StrAliYunDir = aliYunDir,
                    StrAliYunObjectKey = aliYunDir + "/" + Path.GetFileName(file),
                    LgFileSize = new FileInfo(file).Length,
                    State = ExecutionState.Waiting
                };
                LstTransmissionTask.Add(task);
                // The record is written in state Waiting before the upload starts, so the history
                // lists the file even if its upload never begins.
                Record(() => TransmissionHistoryService.Instance.AddOrUpdateRecord(task.Id, task.StrBucketName, task.StrAliYunObjectKey,
                    task.StrLocalFileName, task.State.ToString(), userId, taskName));
                // Each file's upload is started right away inside this loop.
                StartUpload(task);
            }
        }

        /// <summary>
        /// 下载文件，完成后插入白板
        /// </summary>
        private void AddDownloadAndInsertTask(DownloadAndInsertData data)
        {
            string saveDirectory = string.IsNullOrEmpty(data.SaveDirectory) ? SWAppPath.TrayDownloadTaskPath : data.SaveDirectory;
            string fileName = string.IsNullOrEmpty(data.SaveFileName) ? Path.GetFileName(new Uri(data.Url).LocalPath) : data.SaveFileName;
            // The ID comes from the caller. A repeated ID replaces the earlier entries in
            // dicInsertData and dicTasks.
            var task = new TransmissionTask()
            {
                Id = data.TaskId,
                StrTaskName = fileName,
                StrFileName = fileName,
                StrUrl = data.Url,
                StrLocalFileName = Path.Combine(saveDirectory, fileName),
                TransmissionType = TransmissionType.HttpDownloadTask,
                FileType = GetFileType(fileName),
                ExperimentData = data.ExperimentData,
                State = ExecutionState.Waiting
            };
            // The data is stored before the download starts, so DownloadError and
            // InsertToWhiteBoard can find it by ID.
            dicInsertData[task.Id] = data;
            LstTransmissionTask.Add(task);
            StartDownload(task);
        }

        /// <summary>
        /// 从云端下载课件，完成后在主程序中打开
        /// </summary>
        private void AddDownloadXbdxTask(DownloadXbdxFileData data)
        {
            // No dicInsertData entry is made, so on finish InsertToWhiteBoard sends only the
            // quoted local path to the main program.
            var task = new TransmissionTask()
            {
                Id = data.TaskId,
                StrTaskName = data.CoursewareName,
                StrFileName = data.CoursewareName,
                StrLocalFileName = data.SaveFileName,
                TransmissionType = TransmissionType.AliYunDownloadTask,
                FileType = FileType.Courseware,
                StrBucketName = data.BucketName,
                StrAliYunObjectKey = data.ObjectName,
                State = ExecutionState.Waiting
            };
            LstTransmissionTask.Add(task);
            var download = new AliYunDownloadTask(task.Id, AliCloudConfigData.Endpoint, AliCloudConfigData.AccessKeyId, AliCloudConfigData.AccessKeySecret);
            download.DownloadStart += (sender, e) => SetState(task, ExecutionState.Running);
            download.ProgressChanged += (sender, e) => ShowProgress(task, e);
            download.DownloadPaused += (sender, e) => SetState(task, ExecutionState.Paused);
            download.DownloadStop += (sender, e) => SetState(task, ExecutionState.Stopped);
            download.DownloadError += (sender, e) => SetState(task, ExecutionState.Error);
            download.DownloadFinish += (sender, e) =>
            {
                SetState(task, ExecutionState.Finished);
                InsertToWhiteBoard(task);
            };
            dicTasks[task.Id] = download;
            // The download starts only after its handlers are attached and it is stored in
            // dicTasks, so Pause and Cancel can reach it.
            download.ResumableDownloadAsyn(task.StrBucketName, task.StrAliYunObjectKey, task.StrLocalFileName);
        }
        #endregion

        #region 执行
        private void StartUpload(TransmissionTask task)
        {
            // Handlers are attached before ResumableUploadAsyn, so the start and progress events
            // reach the task.
            var upload = new AliYunUploadTask(AliCloudConfigData.Endpoint, AliCloudConfigData.AccessKeyId, AliCloudConfigData.AccessKeySecret, task.Id, task.StrAliYunObjectKey);
            upload.UploadStartted += (sender, e) => SetState(task, ExecutionState.Running);
            upload.ProgressChanged += (sender, e) => ShowProgress(task, e);
            upload.UploadPaused += (sender, e) => SetState(task, ExecutionState.Paused);
            upload.UploadStopped += (sender, e) => SetState(task, ExecutionState.Stopped);
            upload.UploadError += (sender, e) => SetState(task, ExecutionState.Error);
            // Every finished file calls SubmitLesson. Only a call that finds the whole directory
            // finished actually submits.
            upload.UploadFinished += (sender, e) =>
            {
                SetState(task, ExecutionState.Finished);
                SubmitLesson(task);
            };
            // This replaces any earlier transfer object stored under the same ID.
            dicTasks[task.Id] = upload;
            upload.ResumableUploadAsyn(task.StrBucketName, task.StrAliYunObjectKey, task.StrLocalFileName);
        }

        private void StartDownload(TransmissionTask task)
        {
            var download = new HttpDownloadTask() { Id = task.Id, StrUrl = task.StrUrl, StrPath = task.StrLocalFileName };
            download.DownloadStart += (sender, e) =>
            {
                // The total size is known only once the download starts, so it is set here rather
                // than when the task is created.
                task.LgFileSize = e.TotalBytes;
                SetState(task, ExecutionState.Running);
            };
            download.ProgressValue += (sender, e) =>
            {
                task.LgTransferedSize = e.TransferedBytes;
                // Percent is scaled by 100, matching the 100 set on finish; 0.42 becomes 42.
                task.DblTransferPercent = e.Percent * 100;
            };
            download.DownloadStop += (sender, e) => SetState(task, ExecutionState.Stopped);
            // On error, a task that came with insert data also makes the main program show that
            // data's ErrorTip for the same user, document and tag.
            download.DownloadError += (sender, e) =>
            {
                SetState(task, ExecutionState.Error);
                DownloadAndInsertData data;
                if (dicInsertData.TryGetValue(task.Id, out data))
                {
                    var message = new CommunicationMessage() { UserId = data.UserId, DocumentId = data.DocumentId, Message = data.ErrorTip, Tag = data.Tag };
                    SendToTalmeRen("ShowMessage " + message.ToJson().ToBase64String());
                }
            };
            download.DownloadFinish += (sender, e) =>
            {
                // The percent is set to 100 on finish, whatever the last progress event reported.
                task.DblTransferPercent = 100;
                SetState(task, ExecutionState.Finished);
                InsertToWhiteBoard(task);
            };
            dicTasks[task.Id] = download;
            // StartAsync is started through Task.Factory.StartNew and not awaited, so this method
            // returns at once.
            Task.Factory.StartNew(download.StartAsync);
        }

        /// <summary>
        /// Shared by cloud uploads and downloads. Each event overwrites all four progress fields.
        /// </summary>
        private void ShowProgress(TransmissionTask task, TransmissionEventArgs e)
        {
            task.LgFileSize = e.FileSize;
            task.LgTransferedSize = e.TransferedSize;
            task.LgLastTransferByte = e.LastTransferByte;
            task.DblTransferPercent = e.TransferPercent;
        }

        /// <summary>
        /// Only upload tasks are written to history, together with the percent current at the
        /// moment the state changes.
        /// </summary>
        private void SetState(TransmissionTask task, ExecutionState state)
        {
            task.State = state;
            if (task.IsUploadTask)
            {
                Record(() => TransmissionHistoryService.Instance.UpdateRecord(task.Id, state.ToString(), task.DblTransferPercent));
            }
        }

        /// <summary>
        /// 同一录课的文件都已上传时提交录课
        /// </summary>
        private void SubmitLesson(TransmissionTask task)
        {
            string ticket;
            // Without a ticket for the directory, for example after it was already submitted,
            // nothing is sent.
            if (!dicLessonTicket.TryGetValue(task.StrAliYunDir, out ticket))
            {
                return;
            }
            // ToList takes a snapshot. Any task of the directory still waiting, running, paused or
            // failed blocks submission. Example: with a.mp4 finished and cover.png running, this
            // call returns; when cover.png finishes, all match and the lesson is sent.
            if (LstTransmissionTask.ToList().Where(item => item.StrAliYunDir == task.StrAliYunDir).All(item => item.State == ExecutionState.Finished))
            {
                // The ticket is removed before sending, so a later finish in the same directory
                // fails the lookup above and cannot submit again.
                dicLessonTicket.Remove(task.StrAliYunDir);
                // The local folder comes from this file's path, and every file of a lesson was
                // taken from that same folder.
                CloudCenter.Instance.SentRecordedDataToServer(Path.GetDirectoryName(task.StrLocalFileName), task.StrAliYunDir, ticket, task.StrTaskName);
            }
        }

        /// <summary>
        /// 下载完成的文件交给主程序：插入白板，或打开课件
        /// </summary>
        private void InsertToWhiteBoard(TransmissionTask task)
        {
            DownloadAndInsertData data;
            // Tasks without insert data, such as courseware downloads, send the quoted local path
            // as the only argument.
            if (!dicInsertData.TryGetValue(task.Id, out data))
            {
                SendToTalmeRen("\"" + task.StrLocalFileName + "\"");
                return;
            }
            var insertData = new InsertFileToBoardData()
            {
                UserId = data.UserId,
                DocumentId = data.DocumentId,
                PageId = data.PageId,
                FileName = task.StrLocalFileName,
                IsTeaching = data.IsTeaching,
                ExperimentData = task.ExperimentData
            };
            // The message uses the same form this program accepts: a command name, a space, then
            // base64 JSON.
            SendToTalmeRen("InsertFileToBoard " + insertData.ToJson().ToBase64String());
        }

        /// <summary>
        /// Each message starts the main program's executable with the message as its argument
        /// string. A failure to start is logged and ignored.
        /// </summary>
        private static void SendToTalmeRen(string args)
        {
            try
            {
                ProcessHelper.Instance.Start(RegisterAppConfig.Instance.AppConfig.TalmeRen, args);
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("CyraVo", "UcTransmissionInfoViewModel", "SendToTalmeRen", ex);
            }
        }
        #endregion

        #region 列表操作
        /// <summary>
        /// A task with no entry in dicTasks, such as one from history, is left alone. Each cast
        /// calls pause on whichever interface the stored object implements.
        /// </summary>
        private void Pause(TransmissionTask task)
        {
            object running;
            dicTasks.TryGetValue(task.Id, out running);
            (running as IUploadTask)?.PauseUploadTask();
            (running as IDownloadTask)?.PauseDownloadTask();
        }

        /// <summary>
        /// 继续暂停或停止的任务；没有执行中的任务（历史记录、HTTP 下载）时重新开始
        /// </summary>
        private void Start(TransmissionTask task)
        {
            object running;
            dicTasks.TryGetValue(task.Id, out running);
            if (running is IUploadTask)
            {
                (running as IUploadTask).ContinueUploadTask();
            }
            else if (running is IDownloadTask)
            {
                (running as IDownloadTask).ContinueDownloadTask();
            }
            else if (task.IsUploadTask)
            {
                // A history task has no transfer object, so its upload restarts with the saved
                // bucket, object key and local file.
                StartUpload(task);
            }
            else
            {
                StartDownload(task);
            }
        }

        /// <summary>
        /// Each cast is tried on its own, so an object matching several types gets every matching
        /// stop call. An unknown ID does nothing.
        /// </summary>
        private void Cancel(TransmissionTask task)
        {
            object running;
            dicTasks.TryGetValue(task.Id, out running);
            (running as IUploadTask)?.StopUploadTask();
            (running as IDownloadTask)?.StopDownloadTask();
            (running as HttpDownloadTask)?.Stop();
        }

        /// <summary>
        /// No stop method is called here; the task and its dictionary entries are only dropped.
        /// Upload tasks also lose their history record.
        /// </summary>
        private void RemoveTask(TransmissionTask task)
        {
            LstTransmissionTask.Remove(task);
            dicTasks.Remove(task.Id);
            dicInsertData.Remove(task.Id);
            if (task.IsUploadTask)
            {
                Record(() => TransmissionHistoryService.Instance.DeleteRecord(task.Id));
            }
        }

        private void OpenFolder(TransmissionTask task)
        {
            // The /select argument opens the folder with the file highlighted. The path is quoted
            // so spaces survive.
            Process.Start("explorer.exe", "/select,\"" + task.StrLocalFileName + "\"");
        }
        #endregion

        #region 传输历史
        /// <summary>
        /// 用户第一次上传时列出其以往的录课上传，未完成的可以继续
        /// </summary>
        private void LoadHistory(string userId)
        {
            // Each user's history is read once per run. The user is added before the query, so an
            // empty or failing query is not retried.
            if (lstHistoryUser.Contains(userId))
            {
                return;
            }
            lstHistoryUser.Add(userId);
            var lstLogs = TransmissionHistoryService.Instance.QueryLessonRecords(userId);
            if (lstLogs == null)
            {
                return;
            }
            // Records whose ID is already in the list are skipped.
            foreach (var log in lstLogs.Where(log => LstTransmissionTask.All(item => item.Id != log.TaskId)))
            {
                // Any saved state other than Finished becomes Stopped, since no transfer runs for
                // it. Start then uploads it again through StartUpload.
                LstTransmissionTask.Add(new TransmissionTask()
                {
                    Id = log.TaskId,
                    StrTaskName = log.TaskName,
                    StrFileName = Path.GetFileName(log.LocalFileName),
                    StrLocalFileName = log.LocalFileName,
                    IsUploadTask = true,
                    TransmissionType = TransmissionType.AliYunUploadTask,
                    FileType = GetFileType(log.LocalFileName),
                    StrBucketName = log.BucketName,
                    StrAliYunObjectKey = log.ObjectKey,
                    DblTransferPercent = log.TransferedPercent,
                    State = log.State == ExecutionState.Finished ? ExecutionState.Finished : ExecutionState.Stopped
                });
            }
        }

        /// <summary>
        /// 传输历史读写失败（如记录库不可用）不影响传输
        /// </summary>
        private static void Record(Func<bool> action)
        {
            // The Func's result is ignored; only exceptions are handled.
            try
            {
                action();
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("CyraVo", "UcTransmissionInfoViewModel", "Record", ex);
            }
        }
        #endregion

        /// <summary>
        /// The checks run in a fixed order, so an extension found in several lists gets the first
        /// match. .xbdx is checked before the Office list. The extension is lowercased first, so
        /// .PNG is tested as .png.
        /// </summary>
        private static FileType GetFileType(string fileName)
        {
            string extension = Path.GetExtension(fileName).ToLower();
            if (SWFileSuffix.ArrStrPictur.Contains(extension)) return FileType.Image;
            if (SWFileSuffix.ArrStrTxt.Contains(extension)) return FileType.Text;
            if (SWFileSuffix.ArrStrAudio.Contains(extension)) return FileType.Audio;
            if (SWFileSuffix.ArrStrVideo.Contains(extension)) return FileType.Video;
            if (extension == ".xbdx") return FileType.Courseware;
            if (SWFileSuffix.ArrOffice.Contains(extension)) return FileType.Document;
            return FileType.Unknown;
        }
    }
}
