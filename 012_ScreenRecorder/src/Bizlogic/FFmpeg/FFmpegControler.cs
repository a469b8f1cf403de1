/*
 * Runs at most one ffmpeg.exe child process per instance, found in the FFExtension folder beside
 * the application. StartFFmpeg first ends any process still held, then starts a new one with stdin
 * and stderr redirected. Each stderr line is forwarded through FFmpegDataReceived, and process
 * exit is forwarded through FFmpegProcessExited. A synchronous start blocks until ffmpeg exits. An
 * asynchronous start keeps running until CloseFFmpeg sends ffmpeg its quit keystroke, waits and
 * releases the process. ServiceManager shares one instance, so every ffmpeg run in the program
 * uses this single process slot.
 */
using ScreenRecorder.Bizlogic.Interface;
using System;
using System.Diagnostics;
using System.IO;
using ScreenRecorder.Utility;

namespace ScreenRecorder.Bizlogic.FFmpeg
{
    public class FFmpegControler : IFFmpegControlerService
    {
        public event EventHandler FFmpegProcessExited;

        public event DataReceivedEventHandler FFmpegDataReceived;

        /// <summary>
        /// Fixed path under the application base directory, so ffmpeg.exe must be shipped in an
        /// FFExtension subfolder next to the executable.
        /// </summary>
        private readonly string ffmpeglocation = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"FFExtension\ffmpeg.exe");
        private Process ffmpegProcess;

        public bool StartFFmpeg(string arguments, bool isAsync = false)
        {
            // Ends and drops any earlier process first, so a new run never leaves an older
            // recording running unattended.
            CloseFFmpeg();
            // Standard input is redirected so CloseFFmpeg can type "q" into ffmpeg. Standard error
            // is redirected because ffmpeg writes its log and device listings there.
            // EnableRaisingEvents is required for Exited to fire.
            this.ffmpegProcess = new Process
                                     {
                                         StartInfo =
                                             {
                                                 FileName = this.ffmpeglocation,
                                                 Arguments = arguments,
                                                 UseShellExecute = false,
                                                 CreateNoWindow = true,
                                                 RedirectStandardInput = true,
                                                 RedirectStandardError = true
                                             },
                                         EnableRaisingEvents = true
                                     };

            this.ffmpegProcess.Exited += this.ffmpegProcess_Exited;
            this.ffmpegProcess.ErrorDataReceived += this.ffmpegProcess_ErrorDataReceived;
            var result = ffmpegProcess.Start();
            // Asynchronous reading has to begin after Start, or no ErrorDataReceived events
            // arrive.
            this.ffmpegProcess.BeginErrorReadLine();

            // In synchronous mode the finished process stays in the field until the next
            // StartFFmpeg or CloseFFmpeg, which then sees HasExited and returns true.
            if (!isAsync)
            {
                this.ffmpegProcess.WaitForExit();
            }

            // This reports only whether the process launched, not ffmpeg's exit code.
            return result;
        }
        /// <summary>
        /// Relays each stderr line unchanged to whoever is subscribed at that moment, for example
        /// the device-list parser in ScreenRecorderService.
        /// </summary>
        private void ffmpegProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (this.FFmpegDataReceived != null)
            {
                this.FFmpegDataReceived(sender, e);
            }
        }


        private void ffmpegProcess_Exited(object sender, EventArgs e)
        {
            if (this.FFmpegProcessExited != null)
            {
                this.FFmpegProcessExited(sender, e);
            }
        }


        /// <summary>
        /// Returns true when nothing is running or the process ended cleanly. It returns false only
        /// if talking to or releasing the process throws, and that error is logged. In every case
        /// the field is cleared in finally, so the next start begins fresh.
        /// </summary>
        public bool CloseFFmpeg()
        {
            bool result = true;
            try
            {
                if (this.ffmpegProcess == null) 
                    return result;
                if (this.ffmpegProcess.HasExited) 
                    return result;
                // "q" is ffmpeg's interactive quit key, which makes it finish and close the output
                // file rather than being killed mid-write.
                this.ffmpegProcess.StandardInput.WriteLine("q");
                this.ffmpegProcess.StandardInput.WriteLine("exit");
                // Waits up to 10 seconds for ffmpeg to finish writing. After that it closes and
                // disposes either way.
                this.ffmpegProcess.WaitForExit(10000);
                this.ffmpegProcess.Close();
                this.ffmpegProcess.Dispose();
                return result;
            }
            catch (Exception ex)
            {
                result = false;
                Logging.Error(@"CloseFfmpeg error:" + ex);
                return result;
            }
            finally
            {
                this.ffmpegProcess = null;
            }

        }

    }
}
