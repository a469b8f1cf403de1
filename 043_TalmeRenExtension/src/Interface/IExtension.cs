/*
 * Contract for every embeddable extension control. Init sets it up from its entity. DataChanged
 * reports changes as old and new text, and the host hands that text back to Undo and Redo. Release
 * frees resources. CheckCanSave returns text, and both implementations here return null.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using TalmeRen.Entity.Extension;
using TalmeRen.Extension.Enums;

namespace TalmeRen.Extension.Interface
{
    public interface IExtension
    {
        EditMode Mode { get; set; }

        SWExtensionBase Data { get; set; }

        /// <summary>
        /// The two strings are passed back unchanged: the first to Undo and the second to Redo.
        /// </summary>
        event Action<string, string> DataChanged;

        event Action<DragStartedEventArgs> DragStarted;

        event Action<DragDeltaEventArgs> DragDelta;

        event Action<DragCompletedEventArgs> DragCompleted;

        event Action<Rect> BoundsChanged;

        event Action<string> ErrorTipChanged;

        void Init(SWExtensionBase swExtension, EditMode mode = EditMode.Default);

        void Release();

        void Redo(string strNewData);

        void Undo(string strOldData);

        Size GetDefaultSize();

        string CheckCanSave();
    }
}
