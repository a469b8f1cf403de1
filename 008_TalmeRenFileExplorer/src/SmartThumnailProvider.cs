using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TalmeRen.Utilities;

namespace TalmeRen.FileExplorer
{
    /// <summary>
    /// Preview image of a file or folder from the Windows shell: the picture's thumbnail where the
    /// shell has one, else the file type's icon. Null when the shell gives nothing.
    /// </summary>
    internal static class SmartThumnailProvider
    {
        public static ImageSource GetThumbInt(string fileName, int width, int height)
        {
            Guid iidImageFactory = new Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b");
            if (SHCreateItemFromParsingName(fileName, IntPtr.Zero, ref iidImageFactory, out IShellItemImageFactory factory) != 0 || factory == null)
            {
                return null;
            }
            try
            {
                if (factory.GetImage(new NativeSize { Width = width, Height = height }, ThumbnailOptions.BiggerSizeOk, out IntPtr hBitmap) != 0)
                {
                    return null;
                }
                try
                {
                    return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            }
            finally
            {
                Marshal.ReleaseComObject(factory);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeSize
        {
            public int Width;
            public int Height;
        }

        [ComImport]
        [Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IShellItemImageFactory
        {
            [PreserveSig]
            int GetImage(NativeSize size, ThumbnailOptions flags, out IntPtr phbm);
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHCreateItemFromParsingName(string path, IntPtr pbc, ref Guid riid, out IShellItemImageFactory shellItem);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
    }
}
