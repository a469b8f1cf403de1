using System;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.Interface.Paint
{
    /// <summary>
    /// The erasing events of a pen surface. Each OnX method raises event X.
    /// </summary>
    public interface IEraserEvent
    {
        event EventHandler<EraserHandleEventArgs> EraseStarted;

        event EventHandler<EraserHandleEventArgs> Eraseing;

        event EventHandler<EraserHandleEventArgs> EraseEnd;

        event EventHandler<EraserHandleEventArgs> EraserChanged;

        void OnEraseStarted(object sender, EraserHandleEventArgs e);

        void OnEraseing(object sender, EraserHandleEventArgs e);

        void OnEraseEnd(object sender, EraserHandleEventArgs e);

        void OnEraserChanged(object sender, EraserHandleEventArgs e);
    }
}
