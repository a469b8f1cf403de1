using System;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.Interface.Progress
{
    /// <summary>
    /// Progress of a long task (opening or saving a document, playing animations). Each OnX
    /// method raises event X.
    /// </summary>
    public interface IProgressEvent
    {
        event EventHandler<ProgressHandleEventArgs> ProgressStarted;

        event EventHandler<ProgressHandleEventArgs> Progressing;

        event EventHandler<ProgressHandleEventArgs> ProgressEnd;

        event EventHandler<ProgressHandleEventArgs> ProgressError;

        event EventHandler ProgressCancel;

        event EventHandler ProgressExit;

        void OnProgressStarted(object sender, ProgressHandleEventArgs e);

        void OnProgressing(object sender, ProgressHandleEventArgs e);

        void OnProgressEnd(object sender, ProgressHandleEventArgs e);

        void OnProgressError(object sender, ProgressHandleEventArgs e);

        void OnProgressCancel(object sender, EventArgs e);

        void OnProgressExit(object sender, EventArgs e);
    }
}
