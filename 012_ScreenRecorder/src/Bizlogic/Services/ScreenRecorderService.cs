/*
 * Drives screen recording by building ffmpeg command lines and running them through the shared
 * controller in ServiceManager. Every start or resume records into its own file, whose path is
 * appended to filepathlst. Pause ends the ffmpeg process. Resume starts a fresh, timestamp-named
 * file in the same folder. Stop asks VideoEditorService to join all pieces into the first piece's
 * path, then deletes the rest. realtimeRecordStatus holds the live state read by the Is...
 * queries, while currentRecordStatus remembers the state at session lock so unlock can resume.
 * DirectShow device listing runs ffmpeg synchronously and scrapes its output lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using ScreenRecorder.Bizlogic.FFmpeg;
using ScreenRecorder.Bizlogic.Interface;
using ScreenRecorder.Models;
using ScreenRecorder.Utility;
using Microsoft.Win32;
using System.Linq;
using System.Windows;

namespace ScreenRecorder.Bizlogic.Services
{
    public class ScreenRecorderService : IScreenRecorderService
    {
        public event RecorderEventHandler RecordStarted;

        public event RecorderEventHandler RecordPaused;

        public event RecorderEventHandler RecordStopped;

        /// <summary>
        /// Pieces recorded since the last stop, in start order. The first entry is also the final
        /// output path, because resumes never replace recordParameter.
        /// </summary>
        private readonly IList<string> filepathlst = new List<string>();

        /// <summary>
        /// Filled by FFmpeg_DataReceived during GetDshowDevices. The same list object is returned
        /// to callers, so the next call clears what an earlier caller holds.
        /// </summary>
        private IList<string> deviceLst = new List<string>();
        /// <summary>
        /// Starts as Unkown, the enum's zero value, until the first successful start sets it.
        /// </summary>
        private RecordStatus realtimeRecordStatus;

        /// <summary>
        /// Snapshot taken at session lock. It is only compared against Start at unlock.
        /// </summary>
        private RecordStatus currentRecordStatus;

        /// <summary>
        /// Parameters of the recording in progress. Pause, resume and stop all read it, so
        /// StartRecord with a new recording must have run before any of them.
        /// </summary>
        private RecordParameter recordParameter;

        public ScreenRecorderService()
        {
            // Locking and unlocking the Windows session pause and resume an active recording
            // automatically.
            SystemEvents.SessionSwitch += SessionSwitched;
            currentRecordStatus = RecordStatus.Stop;
        }

        /// <summary>
        /// 处理电脑锁频更改录屏状态事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SessionSwitched(object sender, SessionSwitchEventArgs e)
        {
            // Example: recording is running at lock, so the snapshot is Start and ffmpeg is
            // closed. At unlock the snapshot is still Start, so a new piece starts, then the
            // snapshot is refreshed. If the user had paused before locking, the snapshot is Pause
            // and unlock does nothing.
            if (e.Reason == SessionSwitchReason.SessionLock)
            {
                //刚锁屏,记录当前录屏状态，并且暂停录屏
                currentRecordStatus = this.realtimeRecordStatus;
                if (currentRecordStatus == RecordStatus.Start)
                {
                    this.PauseRecord();
                }
            }
            else if (e.Reason == SessionSwitchReason.SessionUnlock)
            {
                //解锁屏，如果之前为开始录制，则恢复录制
                if (currentRecordStatus == RecordStatus.Start)
                {
                    this.ResumeRecord();
                }
                currentRecordStatus = this.realtimeRecordStatus;
            }
        }

        /// <summary>
        /// 开始录屏
        /// </summary>
        /// <param name="RecordParameter"></param>
        /// <param name="isStartNewRecord"></param>
        /// <param name="adjustSizeBaseOnDpi"></param>
        /// <returns></returns>
        public bool StartRecord(RecordParameter RecordParameter, bool isStartNewRecord = true, bool adjustSizeBaseOnDpi = true)
        {
            var result = false;

            // Resume passes false, so the stored parameters keep the first piece's path and type,
            // which StopRecord and every event use.
            if (isStartNewRecord)
                this.recordParameter = RecordParameter;

            // Zero or negative sizes in either the video or the capture rectangle are logged and
            // rejected with false, and nothing is added to filepathlst.
            if (RecordParameter.RecordVideoWidth > 0 && RecordParameter.RecordVideoHeight > 0)
            {
                if (RecordParameter.RecordRect.Width > 0 && RecordParameter.RecordRect.Height > 0)
                {
                    var filepath = RecordParameter.RecordFileFullPathName;
                    // The path is listed before ffmpeg starts, so a failed start still leaves it
                    // in the list. AssembleVideos later skips files that are missing or 500 bytes
                    // or smaller.
                    this.filepathlst.Add(filepath);
                    // The group "1" device is removed from the passed parameter's own list when no
                    // wave output device is found, so it is not among the inputs of this ffmpeg
                    // command.
                    var waveOutputDevice = RecordParameter.AudioInputDevices.FirstOrDefault(deviceItem => deviceItem.GroupName == "1");
                    if (waveOutputDevice != null && !SystemDeviceHelper.HasWaveOutputDevice())
                    {
                        RecordParameter.AudioInputDevices.Remove(waveOutputDevice);
                    }
                    // startFFmpeg may rescale the parameter's rectangle and video size in place
                    // when high-DPI recording is on.
                    result = this.startFFmpeg(RecordParameter, filepath, adjustSizeBaseOnDpi);
                    if (result)
                    {
                        this.realtimeRecordStatus = RecordStatus.Start;
                        // Event data comes from the stored parameters, so it names the final
                        // output path, not the piece just started.
                        var eventArgs = new RecordEventArgs
                        {
                            RecordParamType = this.recordParameter.ScreenRecordType,
                            RecordFileFullPathName = this.recordParameter.RecordFileFullPathName
                        };
                        this.OnRecordStarted(eventArgs);
                    }
                    return result;
                }

                Logging.Error("the width and height of the Record rect cann't be less than 0");
                return result;
            }
            Logging.Error("the width and height of the Record video cann't be less than 0");
            return result;
        }

        /// <summary>
        /// 暂停录屏
        /// </summary>
        /// <returns></returns>
        public bool PauseRecord()
        {
            // Closing ffmpeg finishes the current piece on disk. That piece stays in filepathlst
            // for joining at stop.
            var result = ServiceManager.FFmpegControlerService.CloseFFmpeg();
            if (result)
            {
                this.realtimeRecordStatus = RecordStatus.Pause;
                var eventArgs = new RecordEventArgs
                {
                    RecordParamType = this.recordParameter.ScreenRecordType,
                    RecordFileFullPathName = this.recordParameter.RecordFileFullPathName
                };
                this.OnRecordPaused(eventArgs);
            }

            return result;
        }


        /// <summary>
        /// 恢复暂停后录屏
        /// </summary>
        /// <returns></returns>
        public bool ResumeRecord()
        {
            // The clone gets a new file name in the original folder, formatted
            // yyyyMMddHHmmssfff.mp4 from local time, so successive pieces sort in recording order.
            // If the folder cannot be determined, the clone keeps the stored path.
            var clonedRecordParameter = this.recordParameter.Clone();
            var directory = Path.GetDirectoryName(this.recordParameter.RecordFileFullPathName);
            if (directory != null)
            {
                var newFileName = DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".mp4";
                clonedRecordParameter.RecordFileFullPathName = Path.Combine(directory, newFileName);
            }
            // No DPI adjustment on resume: the first start already scaled the stored parameters in
            // place, and scaling the clone again would multiply the sizes twice.
            return StartRecord(clonedRecordParameter, false, false);
        }

        /// <summary>
        /// 停止录屏
        /// </summary>
        /// <param name="intermediaAction"></param>
        /// <returns></returns>
        public bool StopRecord(Action intermediaAction = null)
        {
            // The return value is true only when both the close and the join succeeded. A failed
            // close leaves pieces and state as they were; a failed join keeps the pieces on disk.
            var totalResult = 0;
            // intermediaAction runs after ffmpeg has closed but before the join. The status
            // becomes Stop before joining, whatever the join result.
            var result = ServiceManager.FFmpegControlerService.CloseFFmpeg() ? 1 : 0;
            totalResult += result;
            if (result != 0)
            {
                if (intermediaAction != null)
                    intermediaAction();

                this.realtimeRecordStatus = RecordStatus.Stop;
                // AssembleVideos returns 1 or 0, so totalResult reaches 2 only when both the close
                // and the join succeeded.
                result = ServiceManager.VideoEditorService.AssembleVideos(this.filepathlst, this.recordParameter.RecordFileFullPathName);
                totalResult += result;
                foreach (var filepath in this.filepathlst)
                {
                    // The first piece is the final file and is kept. After a successful join every
                    // other piece is deleted, and a failed delete is only logged.
                    if (result != 0 && filepath != this.recordParameter.RecordFileFullPathName)
                    {
                        try
                        {
                            File.Delete(filepath);
                        }
                        catch (Exception ex)
                        {
                            Logging.Error("error deleting temp video file: " + ex);
                        }
                    }
                }
                // The list is emptied even after a failed join, so those pieces stay on disk but a
                // later stop no longer tracks them.
                this.filepathlst.Clear();
                var eventArgs = new RecordEventArgs
                {
                    RecordParamType = this.recordParameter.ScreenRecordType,
                    RecordFileFullPathName = this.recordParameter.RecordFileFullPathName
                };
                // Stopped is raised after every successful close, including when the join failed.
                this.OnRecordStopped(eventArgs);
                if (result == 0)
                {
                    Logging.Error("ConvertPauseRecordFile has failed");
                }
            }

            return totalResult == 2;
        }

        /// <summary>
        /// 获取当前录屏状态
        /// </summary>
        /// <returns></returns>
        public bool IsUnkownStatus()
        {
            // True before any recording has started, since nothing sets realtimeRecordStatus until
            // the first successful start.
            return realtimeRecordStatus == RecordStatus.Unkown;
        }

        /// <summary>
        /// 获取当前录屏状态
        /// </summary>
        /// <returns></returns>
        public bool IsStarting()
        {
            return realtimeRecordStatus == RecordStatus.Start;
        }

        /// <summary>
        /// 获取当前录屏状态
        /// </summary>
        /// <returns></returns>
        public bool IsPause()
        {
            return realtimeRecordStatus == RecordStatus.Pause;
        }

        /// <summary>
        /// 获取当前录屏状态
        /// </summary>
        /// <returns></returns>
        public bool IsStop()
        {
            return realtimeRecordStatus == RecordStatus.Stop;
        }

        /// <summary>
        /// 获取桌面可录制的设备列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetDshowDevices()
        {
            // The handler is attached only for this synchronous run. StartFFmpeg waits for ffmpeg
            // to exit, so the listing lines are collected before the handler is removed.
            ServiceManager.FFmpegControlerService.FFmpegDataReceived += FFmpeg_DataReceived;
            deviceLst.Clear();
            // The dummy input only asks ffmpeg to print its DirectShow device list to stderr.
            ServiceManager.FFmpegControlerService.StartFFmpeg(" -list_devices true -f dshow -i dummy");
            ServiceManager.FFmpegControlerService.FFmpegDataReceived -= FFmpeg_DataReceived;
            return (List<string>)deviceLst;
        }


        /// <summary>
        /// 根据录屏参数生成ffmpeg录屏执行语句并启动进程
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="filepath"></param>
        /// <param name="adjustSizeBaseOnDpi"></param>
        /// <returns></returns>
        private bool startFFmpeg(RecordParameter parameter, string filepath, bool adjustSizeBaseOnDpi = true)
        {
            var result = 0;
            var dpi = ScreenHelper.DpiX;
            // Scales capture coordinates from 96-DPI units to physical pixels, then caps the
            // output at 1920 by 1080 while keeping the aspect ratio. Example at DpiX 144, ratio
            // 1.5: a 2000x1000 video becomes 3000x1500 with aspect 2.0. The width cap gives
            // 1920x960. A 1000x2000 video becomes 1500x3000 with aspect 0.5, and the height cap
            // gives 540x1080.
            if (parameter.EnableHighDpiRecord & adjustSizeBaseOnDpi)
            {
                var ratio = dpi / 96.0;
                var recordRect = parameter.RecordRect;
                parameter.RecordRect = new IntRect()
                {
                    X = (int)(recordRect.X * ratio),
                    Y = (int)(recordRect.Y * ratio),
                    Width = (int)(recordRect.Width * ratio),
                    Height = (int)(recordRect.Height * ratio)
                };
                parameter.RecordVideoWidth = (int)(parameter.RecordVideoWidth * ratio);
                parameter.RecordVideoHeight = (int)(parameter.RecordVideoHeight * ratio);
                if (parameter.RecordVideoHeight > 0 && parameter.RecordVideoWidth > 0)
                {
                    var aspectRatio = (double)parameter.RecordVideoWidth / parameter.RecordVideoHeight;
                    if (parameter.RecordVideoWidth > 1920)
                    {
                        parameter.RecordVideoWidth = 1920;
                        parameter.RecordVideoHeight = (int)(parameter.RecordVideoWidth / aspectRatio);
                    }


                    if (parameter.RecordVideoHeight > 1080)
                    {
                        parameter.RecordVideoHeight = 1080;
                        parameter.RecordVideoWidth = (int)(parameter.RecordVideoHeight * aspectRatio);
                    }
                }
            }


            var audioSourceCount = 0;

            // Audio devices are added first, so they become inputs 0 to n-1 and the screen grab
            // becomes input n. The crop label and -map below depend on this order.
            string input = "-rtbufsize 1024M ";
            foreach (var deviceItem in parameter.AudioInputDevices)
            {
                // Colons in the device path are replaced with underscores before it is used as the
                // dshow audio name.
                input += string.Format(" -f dshow -i audio=\"{0}\" ", deviceItem.DevicePath.Replace(@":", @"_"));
            }


            switch (parameter.ScreenRecordType)
            {
                case RecordType.Window:
                    {
                        // If no window with this exact title exists, the failure is logged and no
                        // video input is added, but the command is still built and run.
                        if (this.canFindWindow(null, parameter.WindowTitle))
                        {
                            // Double quotes in the title are backslash-escaped so the title stays
                            // one quoted argument.
                            input += " -f gdigrab  -draw_mouse 1 -i title=\"" + parameter.WindowTitle.Replace("\"", "\\\"") + "\" ";
                        }
                        break;
                    }
                case RecordType.Screen:
                    {
                        input += " -f gdigrab   -draw_mouse 1 -i desktop ";
                        break;
                    }
                default:
                    {
                        Logging.Error("the RecordType of the ExcuteScreenRecord  has error.");
                        break;
                    }
            }

            input += " -s ";
            if (!string.IsNullOrEmpty(input))
            {
                // Appends the output size, for example " -s 1280*720" for a 1280 by 720 video.
                string mixArguments = string.Format("{0}{1}*{2}", input, parameter.RecordVideoWidth,parameter.RecordVideoHeight);
                string audiomix1 = string.Empty;
                string outputarguments = string.Empty;
                audioSourceCount = parameter.AudioInputDevices.Count;
                // Mixing is built only for two or more sources. Example with 2 devices:
                // ";[0:a][1:a]amix=inputs=2,volume=2[audio]" together with -map "[audio]". The
                // leading ";" lets it follow the crop filter.
                for (var i = 0; i < audioSourceCount  && audioSourceCount>1; i++)
                {
                    audiomix1 += string.Format("[{0}:a]", i);
                }

                if (audioSourceCount > 1)
                {
                    outputarguments = @" -map ""[audio]"" ";
                    audiomix1 += string.Format(@"amix=inputs={0},volume={0}[audio]", audioSourceCount);
                    audiomix1 = audiomix1.Insert(0, ";");
                }

                if (parameter.ScreenRecordType == RecordType.Screen)
                {
                    // Screen mode crops the desktop input at index n. Example with one audio
                    // device and an 800x600 rectangle at 10,20: "[1:v]crop=800:600:10:20". With
                    // fewer than two audio devices there is no mix and no -map.
                    mixArguments =string.Format(@"{0} -filter_complex ""[{7}:v]crop={1}:{2}:{3}:{4}{5}"" {6}", mixArguments, parameter.RecordRect.Width, parameter.RecordRect.Height, parameter.RecordRect.X, parameter.RecordRect.Y, audiomix1, outputarguments, audioSourceCount);
                }
                else if (parameter.ScreenRecordType == RecordType.Window)
                {
                    // Window mode uses no crop. A filter graph is added only for audio mixing: its
                    // leading ";" is stripped and the video is mapped explicitly from input n.
                    if (!string.IsNullOrEmpty(audiomix1))
                    {
                        audiomix1 = audiomix1.Remove(0, 1);
                        mixArguments = mixArguments + @" -filter_complex """ + audiomix1 + @""" " + outputarguments + " -map " + audioSourceCount + ":v ";
                    }
                }

                // An empty preset value leaves ffmpeg's default preset in place. Quality (-crf)
                // and frame rate (-r) are always appended.
                string encodingSpeedValue = parameter.GetRecordEncodingSpeedValue(parameter.EncodingSpeed);
                if (!string.IsNullOrEmpty(encodingSpeedValue))
                {
                    mixArguments = mixArguments + " -preset " + encodingSpeedValue + " ";
                }

                mixArguments = string.Format("{0} -crf {1} ", mixArguments, parameter.Crf);
                mixArguments = string.Format("{0} -r {1} ", mixArguments, parameter.Fps);
                FileHelper.EnsurePathValidate(ref filepath);
                var argument = this.GetFFmpegScript(mixArguments, filepath);
                Logging.Info("the arguments of the ExcuteScreenRecord is: " + argument);
                // Started asynchronously, so recording continues until PauseRecord or StopRecord
                // closes ffmpeg.
                result = ServiceManager.FFmpegControlerService.StartFFmpeg(argument, true) ? 1 : 0;
            }
            return result != 0;
        }

        /// <summary>
        /// 产生Ffmpeg执行语句
        /// </summary>
        /// <param name="inputArguments"></param>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public string GetFFmpegScript(string inputArguments, string filepath)
        {
            var arguments = new System.Text.StringBuilder();
            arguments.Append("-y");
            if (string.Empty != inputArguments)
            {
                arguments.Append(" ");
                arguments.Append(inputArguments);
            }
            arguments.Append(" ");
            arguments.Append(@"-pix_fmt yuv420p -profile:v baseline -level 3.0 -vcodec h264 -acodec aac -strict experimental ");
            if (string.Empty != filepath)
            {
                arguments.Append(" ");
                arguments.Append(filepath);
            }

            return arguments.ToString();
        }


        /// <summary>
        /// 检查窗体是否存在
        /// </summary>
        /// <param name="lpClassName"></param>
        /// <param name="lpWindowName"></param>
        /// <returns></returns>
        private bool canFindWindow(string lpClassName, string lpWindowName)
        {
            var result = true;
            if (Win32.FindWindow(lpClassName, lpWindowName) == IntPtr.Zero)
            {
                result = false;
                Logging.Error("the window \"" + lpWindowName + "\" is not exist.");
            }

            return result;
        }


        /// <summary>
        /// Parses lines of the form [prefix] "name": the text after the first "]" is trimmed of
        /// spaces and then of double quotes. For example, [dshow @ p] "Mic" yields Mic. Any line
        /// that starts with "[" and has text after the "]" is added.
        /// </summary>
        private void FFmpeg_DataReceived(object sender, DataReceivedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Data))
                return;

            var str = e.Data;

            if (str.StartsWith("[") && str.Contains("]"))
            {
                var begin = str.IndexOf("]", StringComparison.Ordinal) + 1;
                var length = str.Length - begin;
                if (length > 0)
                {
                    var result = str.Substring(begin, length).Trim().Trim('"');
                    this.deviceLst.Add(result);
                }
            }
        }


        protected void OnRecordStarted(RecordEventArgs recordEventArgs)
        {
            if (RecordStarted != null)
            {
                this.RecordStarted(this, recordEventArgs);
            }
        }

        protected void OnRecordPaused(RecordEventArgs recordEventArgs)
        {
            if (RecordPaused != null)
            {
                this.RecordPaused(this, recordEventArgs);
            }
        }

        protected void OnRecordStopped(RecordEventArgs recordEventArgs)
        {
            if (RecordStopped != null)
            {
                this.RecordStopped(this, recordEventArgs);
            }
        }
    }
}
