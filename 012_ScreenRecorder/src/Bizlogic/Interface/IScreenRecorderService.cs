/*
 * Contract for the recorder: start, pause, resume and stop a recording, query its live status, and
 * list DirectShow devices. Events are raised on start, pause and stop, each handled by
 * RecorderEventHandler with RecordEventArgs naming the recording type and output path.
 */
using System;
using System.Collections.Generic;
using ScreenRecorder.Models;
using System.Runtime.InteropServices.ComTypes;

namespace ScreenRecorder.Bizlogic.Interface
{
    public delegate void RecorderEventHandler(object sender, RecordEventArgs e);
    public interface IScreenRecorderService
    {
        event RecorderEventHandler RecordStarted;

        event RecorderEventHandler RecordPaused;

        event RecorderEventHandler RecordStopped;

        bool StartRecord(RecordParameter recordParameter, bool isStartNewCapture = true, bool adjustSizeBaseOnDpi = true);

        bool PauseRecord();

        bool ResumeRecord();

        bool StopRecord(Action intermediaAction = null);

        bool IsUnkownStatus();

        bool IsStarting();

        bool IsPause();

        bool IsStop();

        List<string> GetDshowDevices();
    }
}
