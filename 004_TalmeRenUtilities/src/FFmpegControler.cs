/*
 * Wraps one ffmpeg.exe child process behind a lazily created shared instance. StartFFmpeg first
 * shuts down any earlier process. It then launches a new one with stdin and stderr redirected, and
 * re-raises the process's stderr lines and exit through its own events. CloseFFmpeg asks a running
 * process to quit through stdin, waits a bounded time, and releases it.
 */
using System;
using System.IO;

namespace TalmeRen.Utilities
{
    public class FFmpegControler
    {
        private static FFmpegControler instance;
        public static FFmpegControler Instance
        {
            get
            {
                // The instance is created on the first read of Instance, and later reads return
                // the same object.
                if (instance == null)
                {
                    instance = new FFmpegControler();
                }
                return instance;
            }
        }

        /// <summary>
        /// The path is resolved under the application's base directory.
        /// </summary>
        readonly string ffmpeglocation = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FFExtension\\ffmpeg.exe");
        System.Diagnostics.Process ffmpegProcess;

        /// <summary>
        /// 进程退出
        /// </summary>
        public event EventHandler FFmpegProcessExited;

        /// <summary>
        /// ffmpeg日志事件
        /// </summary>
        public event System.Diagnostics.DataReceivedEventHandler FFmpegDataReceived;

        /// <summary>
        /// 启动 FFmpeg
        /// </summary>
        public bool StartFFmpeg(string arguments, bool isAsync = false)
        {
            // Only one process is tracked, so any earlier one is shut down before the field is
            // overwritten.
            CloseFFmpeg();//防止之前的ffmpeg进剂没有被释放

            ffmpegProcess = new System.Diagnostics.Process
            {
                StartInfo =
                {
                    FileName = ffmpeglocation,
                    Arguments = arguments,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardInput = true,
                    RedirectStandardError = true//页面日志输出
                },
                EnableRaisingEvents = true
            };

            // Subscribing here, before Start, means no exit or stderr line is missed.
            ffmpegProcess.Exited += ffmpegProcess_Exited;
            ffmpegProcess.ErrorDataReceived += ffmpegProcess_ErrorDataReceived;

            // BeginErrorReadLine must come after Start. ffmpeg writes its progress to stderr,
            // which feeds FFmpegDataReceived.
            bool result = ffmpegProcess.Start();
            //ffmpeg实时日志
            //ffmpeg更新的进度都会打印到标准错误输出流，不是标准输出流
            ffmpegProcess.BeginErrorReadLine();
            
            // In synchronous mode the caller blocks until ffmpeg exits. In async mode the method
            // returns right away and the exit arrives through FFmpegProcessExited.
            if (!isAsync)
            {
                //线程阻塞，知道进程退出
                ffmpegProcess.WaitForExit();
            }

            return result;
        }

        /// <summary>
        /// 关闭ffpeg
        /// </summary>
        public bool CloseFFmpeg()
        {
            bool bResult = true;
            try
            {
                if (ffmpegProcess == null)
                {
                    return bResult;
                }

                if (ffmpegProcess.HasExited)
                {
                    return bResult;
                }

                // Send the q command to FFMPEG to tell it to quit capturing.
                ffmpegProcess.StandardInput.WriteLine("q");

                ffmpegProcess.StandardInput.WriteLine("exit");

                // The wait is capped at 10 seconds. Close and Dispose run whether or not ffmpeg
                // has exited by then.
                ffmpegProcess.WaitForExit(10000); //10 seconds
                ffmpegProcess.Close();
                ffmpegProcess.Dispose();

                return bResult;
            }
            catch (Exception)
            {
                // False is returned only when an exception occurred. Already-exited or absent
                // processes count as success.
                bResult = false;
                return bResult;
            }
            finally
            {
                // The field is cleared on every path, so the next StartFFmpeg begins with nothing
                // tracked.
                ffmpegProcess = null;
            }
        }

        private void ffmpegProcess_ErrorDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            // e.Data is null when the stderr stream closes.
            FFmpegDataReceived?.Invoke(sender, e);
        }

        private void ffmpegProcess_Exited(object sender, EventArgs e)
        {
            // This is raised because EnableRaisingEvents was set when the process was built.
            FFmpegProcessExited?.Invoke(sender, e);
        }
    }
}
