using System;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.Interface.Paint
{
    /// <summary>
    /// The writing events of a pen surface. Each OnX method raises event X.
    /// </summary>
    public interface IWritingEvent
    {
        event EventHandler<StylusHandleEventArgs> WritingStarted;

        event EventHandler<StylusHandleEventArgs> WritingVerified;

        event EventHandler<StylusHandleEventArgs> Writing;

        event EventHandler<StylusHandleEventArgs> WritingEnd;

        void OnWritingStarted(object sender, StylusHandleEventArgs e);

        void OnWritingVerified(object sender, StylusHandleEventArgs e);

        void OnWriting(object sender, StylusHandleEventArgs e);

        void OnWritingEnd(object sender, StylusHandleEventArgs e);
    }
}
