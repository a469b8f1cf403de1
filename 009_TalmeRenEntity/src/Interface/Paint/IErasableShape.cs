using System.Windows.Media;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.Interface.Paint
{
    /// <summary>
    /// A shape item the eraser clips: what is left visible is kept as its clip geometry.
    /// </summary>
    public interface IErasableShape
    {
        bool IsErased { get; set; }

        PathGeometry ClipGeometry { get; set; }

        void OnEraseStarted(EraserHandleEventArgs e);

        void OnErasing(EraserHandleEventArgs e);

        /// <summary>
        /// True if this erase removed part of the shape.
        /// </summary>
        bool OnEraseCompleted(EraserHandleEventArgs e);

        /// <summary>
        /// Restores the clip from its saved geometry text (undo and redo).
        /// </summary>
        void SetClipGeometry(string gmtryData);
    }
}
