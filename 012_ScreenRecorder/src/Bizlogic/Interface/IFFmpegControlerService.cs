/*
 * Contract for running one ffmpeg process with given arguments, forwarding its exit and output
 * lines as events.
 */
using System;
using System.Diagnostics;

namespace ScreenRecorder.Bizlogic.Interface
{
    public interface IFFmpegControlerService
    {
        event EventHandler FFmpegProcessExited;

        event DataReceivedEventHandler FFmpegDataReceived;

        bool StartFFmpeg(string arguments, bool isAsync = false);
        bool CloseFFmpeg();
    }
}
