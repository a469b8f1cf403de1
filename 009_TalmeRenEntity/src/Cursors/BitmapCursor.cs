using System;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;

namespace TalmeRen.Entity.Cursors
{
    /// <summary>
    /// Provides conversions from bitmaps to cursors.
    /// </summary>
    public class BitmapCursor : SafeHandle
    {

        /// <summary>
        /// Creates a <see cref="Cursor"/> from a <see cref="System.Drawing.Bitmap"/>.
        /// </summary>
        /// <param name="cursorBitmap">The <see cref="System.Drawing.Bitmap"/> to create a <see cref="Cursor"/> from.</param>
        /// <returns>A cursor with the same visual image as the bitmap passed in.</returns>
        public static Cursor CreateBmpCursor(System.Drawing.Bitmap cursorBitmap)
        {
            // The returned Cursor owns the handle, and disposing it frees the icon. The caller
            // still owns the bitmap.
            return CursorInteropHelper.Create(new BitmapCursor(cursorBitmap));
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cursorBitmap">The <see cref="System.Drawing.Bitmap"/> to create the <see cref="Cursor"/> from.</param>
        protected BitmapCursor(System.Drawing.Bitmap cursorBitmap)
            : base((IntPtr)(-1), true)
        {
            // GetHicon makes a new icon, with the hotspot at the bitmap's centre; it must be freed
            // with DestroyIcon.
            this.handle = cursorBitmap.GetHicon();
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the handle is invalid.
        /// </summary>
        /// <returns>
        /// true if the handle is not valid; otherwise, false.
        /// </returns>
        public override bool IsInvalid
        {
            get
            {
                return (this.handle == (IntPtr)(-1));
            }
        }

        /// <summary>
        /// When overridden in a derived class, executes the code required to free the handle.
        /// </summary>
        /// <returns>
        /// true if the handle is released successfully; otherwise, if the handle was not released, false.
        /// </returns>
        protected override bool ReleaseHandle()
        {
            var result = DestroyIcon(this.handle);
            // Resetting to -1 makes IsInvalid true afterwards.
            this.handle = (IntPtr)(-1);
            return result;
        }

        /// <summary>
        /// Destroys a cursor.
        /// </summary>
        /// <param name="hIcon">The icon to destroy.</param>
        /// <returns>true if successful.</returns>
        [DllImport("user32")]
        static extern bool DestroyIcon(IntPtr hIcon);
    }
}
