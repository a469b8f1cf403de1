using System.Collections.Generic;
using System.Windows.Ink;

namespace TalmeRen.Interface.Paint
{
    /// <summary>
    /// An ink item the stroke eraser cuts: its strokes are hit-tested while erasing, and on
    /// completion it returns the items left from it.
    /// </summary>
    public interface IEraser
    {
        /// <summary>
        /// The strokes being erased, in canvas coordinates.
        /// </summary>
        StrokeCollection EraseingStrokes { get; set; }

        Stroke OutsideStroke { get; set; }

        /// <summary>
        /// Set once an erase has cut this item's strokes.
        /// </summary>
        bool IsModified { get; set; }

        void OnEraseStarted();

        /// <summary>
        /// The items the strokes were cut into: one when trimmed, several when split, none when
        /// wholly erased.
        /// </summary>
        List<IEraser> OnEraseCompleted();
    }
}
