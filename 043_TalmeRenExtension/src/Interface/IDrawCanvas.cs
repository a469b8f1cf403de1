/*
 * Contract for a canvas that reports a finished drawing with the created extension and its bounds.
 */
using System;
using System.Windows;

namespace TalmeRen.Extension.Interface
{
    public interface IDrawCanvas
    {
        event Action<IExtension, Rect> DrawCompleted;
    }
}
