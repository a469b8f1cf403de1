/*
 * Produces WPF ImageSource icons for a file path, or for the directory icon, through Shell32. A
 * small request gets an icon handle from SHGetFileInfo and converts it directly. A large request
 * reads only the icon index, takes that icon from the system image list that InitIImageList loads
 * into the static iImageList, turns it into a GDI+ Bitmap and hands it to LoadBitmap. LoadBitmap
 * samples two pixels to spot a mostly transparent jumbo image. In that case it reloads the
 * extra-large list and frames the icon with ResizeJumbo, then converts the result. The static list
 * and the blIsNowBig flag are shared by every call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 获取系统图标工具（Jumbo）、文件夹、文件等
    /// </summary>
    public class SystemIconHelper
    {
        /// <summary>
        /// The sequential layout and the fixed SizeConst buffer lengths keep Marshal.SizeOf equal
        /// to the structure size that is passed to SHGetFileInfo as cbFileInfo.
        /// </summary>
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            /// <summary>
            /// The shell fills this handle only when the flags ask for an icon, and every caller
            /// below destroys it with DestroyIcon.
            /// </summary>
            public IntPtr hIcon;
            /// <summary>
            /// This is the index into the system image list, and it is the only field the
            /// large-icon paths read.
            /// </summary>
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        /// <summary>
        /// 受管资源池
        /// </summary>
        static IImageList iImageList;

        /// <summary>
        /// InitIImageList sets this to true after any load, and LoadBitmap sets it back to false
        /// after loading the extra-large list, so the next large request reloads the list instead
        /// of reusing it.
        /// </summary>
        private static bool blIsNowBig;

        /// <summary>
        /// 返回文件图标
        /// </summary>
        /// <param name="pszPath">文件/文件夹路径</param>
        /// <param name="dwFileAttributes">文件属性</param>
        /// <param name="psfi">包含返回信息的结构</param>
        /// <param name="cbFileInfo">结构大小</param>
        /// <param name="uFlags">返回类型</param>
        [DllImport("Shell32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SHGetFileInfo(
            string pszPath, uint dwFileAttributes,
            ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        /// <summary>
        /// 销毁窗口图标
        /// </summary>
        /// <param name="hIcon">图标句柄</param> 
        [DllImport("User32.dll")]
        public static extern int DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// GDI的DeleteObject API 函数释放GDI资源
        /// </summary>
        /// <param name="hObject"></param>
        /// <returns></returns>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 从系统映像列表中获取一个映像列表的句柄
        /// </summary>
        /// <param name="iImageList"></param>
        /// <param name="riid"></param>
        /// <param name="ppv"></param>
        /// <returns></returns>
        [DllImport("shell32.dll", EntryPoint = "#727")]
        private extern static int SHGetImageList(
        int iImageList,
        ref Guid riid,
        ref IImageList ppv
        );

        /// <summary>
        /// 从 32×32 的图标列表中返回一个图标句柄
        /// </summary>
        /// <param name="iImageList"></param>
        /// <param name="riid"></param>
        /// <param name="handle"></param>
        /// <returns></returns>
        [DllImport("shell32.dll", EntryPoint = "#727")]
        private extern static int SHGetImageListHandle(
            int iImageList,
            ref Guid riid,
            ref IntPtr handle
        );

        /// <summary>
        /// 初始化IimageList
        /// </summary>
        /// <param name="size"></param>
        private static void InitIImageList(SysImageListSize size)
        {
            // The list is reused only when it is already loaded and the flag is true. In that case
            // the size argument is not looked at. For example, a second jumbo request reuses the
            // list, but after a fallback in LoadBitmap the flag is false and the requested size is
            // loaded again.
            if (iImageList == null || !blIsNowBig)
            {
                IntPtr hIml = IntPtr.Zero;
                System.Guid iidImageList = new System.Guid("46EB5926-582E-4017-9FDF-E8998DAA0950");
                // Both imports share ordinal entry point #727 with the same interface id and
                // differ only in the type of their last parameter.
                SHGetImageList((int)size, ref iidImageList, ref iImageList);
                SHGetImageListHandle((int)size, ref iidImageList, ref hIml);
                // The flag is set to true for whichever size was loaded, including the extra-large
                // one. LoadBitmap resets it itself.
                blIsNowBig = true;
            }

        }
        #region parameter
        /// <summary>
        /// 获取文件图标
        /// </summary>
        /// <param name="fileName">文件名称</param>
        /// <param name="isLargeIcon">是否获取大图标（64*64）,默认获取128*128的图标</param>
        /// <returns>文件图标</returns>
        public static ImageSource GetFileIcon(string fileName, bool isLargeIcon)
        {
            // The zeroed structure is filled in by SHGetFileInfo, and the return value of that
            // call is not checked on any path.
            SHFILEINFO info = new SHFILEINFO();
            //如果是大图标，就返回一个64*64投影法的图片
            if (isLargeIcon)
            {
                // The list must be loaded before GetIcon is called on iImageList below.
                InitIImageList(SysImageListSize.jumbo);
                uint flags = 0x4000 | 0x0000 | 0x0010;
                SHGetFileInfo(fileName, 0, ref info, (uint)Marshal.SizeOf(info), flags);
                IntPtr hOld = IntPtr.Zero;
                //先获取大图
                iImageList.GetIcon(info.iIcon, 0x00000001, ref hOld);
                DestroyIcon(info.hIcon);
                // hOld is destroyed only after ToBitmap has produced the managed Bitmap.
                Bitmap temp = Icon.FromHandle(hOld).ToBitmap();
                DestroyIcon(hOld);
                // The file name is passed along so that LoadBitmap can query the same path again
                // if it falls back to the extra-large list.
                return LoadBitmap(temp, fileName);
            }
            else//如果不是，就返回一个32*32的图片
            {
                // The small path never touches the image list or LoadBitmap, so it leaves the
                // shared static state alone.
                uint flags = 0x00000100 | 0x00000001 | 0x00000010;
                SHGetFileInfo(fileName, 0, ref info, (uint)Marshal.SizeOf(info), flags);
                // Int32Rect.Empty takes the whole icon, and the empty size options keep its own
                // size.
                var source = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                DestroyIcon(info.hIcon);
                return source;
            }

        }

        /// <summary>
        /// 获取文件夹图标，这个应该够了
        /// </summary>
        /// <param name="isLargeIcon">是否为大图标</param>
        /// <returns>文件夹图标</returns>
        public static ImageSource GetDirectoryIcon(bool isLargeIcon)
        {
            // The path is always empty, so the result doesn't depend on any real folder, and every
            // call returns the same icon for a given size.
            SHFILEINFO info = new SHFILEINFO();
            if (isLargeIcon)
            {
                InitIImageList(SysImageListSize.jumbo);
                // Unlike GetFileIcon, these flags leave out 0x0010. The rest of the large path is
                // the same.
                uint flags = 0x4000 | 0x0000;
                SHGetFileInfo("", 0, ref info, (uint)Marshal.SizeOf(info),
                    flags);
                IntPtr hOld = IntPtr.Zero;
                iImageList.GetIcon(info.iIcon, 0x00000001, ref hOld);
                DestroyIcon(info.hIcon);
                Bitmap temp = Icon.FromHandle(hOld).ToBitmap();
                DestroyIcon(hOld);
                // The empty name is passed on, so the extra-large fallback in LoadBitmap also
                // queries the empty path.
                return LoadBitmap(temp, "");
            }
            else
            {
                uint flags = 0x00000100 | 0x00000001;
                SHGetFileInfo("", 0, ref info, (uint)Marshal.SizeOf(info), flags);
                var source = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                DestroyIcon(info.hIcon);
                return source;
            }
        }

        /// <summary>
        /// 将Bitmap图像转化为可以显示的ImageSource图像
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static BitmapSource LoadBitmap(System.Drawing.Bitmap source, string fileName)
        {
            // This colour is fully transparent black, with alpha and all channels at zero.
            System.Drawing.Color color = System.Drawing.Color.FromArgb(0, 0, 0, 0);
            //当大图标不包含透明区域时
            if (source.GetPixel(100, 100) == color && source.GetPixel(200, 200) == color && source.GetPixel(200, 200) == color)
            {
                SHFILEINFO info = new SHFILEINFO();
                // Clearing the list makes InitIImageList load the extra-large list whatever the
                // flag says.
                iImageList = null;
                InitIImageList(SysImageListSize.extraLargeIcons);
                // Setting the flag to false makes the next large request reload the jumbo list
                // instead of reusing the extra-large one.
                blIsNowBig = false;
                uint flags = 0x4000 | 0x0000 | 0x0010;
                SHGetFileInfo(fileName, 0, ref info, (uint)Marshal.SizeOf(info), flags);
                IntPtr hOld = IntPtr.Zero;
                iImageList.GetIcon(info.iIcon, 0x00000001, ref hOld);
                // The replacement is a 200×200 canvas with the icon drawn in its centre and a
                // frame inset by 5 pixels.
                source = ResizeJumbo(Icon.FromHandle(hOld).ToBitmap(), new System.Drawing.Size(200, 200), 5);
                DestroyIcon(info.hIcon);
                DestroyIcon(hOld);
            }
            // The GDI bitmap handle created here is released in the finally block, even if the
            // conversion throws.
            IntPtr ptr = source.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero,
                    Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(ptr);
            }
        }

        /// <summary>
        /// 重新调整图片大小
        /// </summary>
        /// <param name="imgToResize">需调整大小的</param>
        /// <param name="size">期待的大小</param>
        /// <param name="spacing">间隔大小</param>
        /// <returns>调整后的图</returns>
        private static Bitmap ResizeJumbo(Bitmap imgToResize, System.Drawing.Size size, int spacing)
        {
            // The image is always drawn at a fixed 80×80, whatever the source size.
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;
            float sW, sH = 0.0f;
            sW = (float)size.Width / (float)sourceWidth;
            sH = (float)size.Height / (float)sourceHeight;
            int w = 80;
            int h = 80;
            // For the 200×200 canvas that LoadBitmap asks for, the offset is (200 − 80) / 2 = 60
            // on each axis, so the icon covers pixels 60 to 140.
            int offsetx = (size.Width - w) / 2;
            int offsety = (size.Height - h) / 2;
            Bitmap resizeBitmap = new Bitmap(size.Width, size.Height);
            Graphics g = Graphics.FromImage(resizeBitmap);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            //绘制边框
            g.DrawLines(System.Drawing.Pens.Silver, new PointF[]{new PointF(spacing,size.Height-spacing),
            new PointF(spacing,spacing),new PointF(size.Width-spacing,spacing)});
            // With spacing 5 on a 200×200 canvas, the silver line runs from (5,195) to (5,5) to
            // (195,5), forming the left and top edges. The gray line runs from (195,5) to
            // (195,195) to (5,195), forming the right and bottom edges.
            g.DrawLines(System.Drawing.Pens.Gray, new PointF[] { new PointF(size.Width-spacing, spacing), new PointF(size.Width-spacing, size.Height - spacing),
                new PointF(spacing, size.Height-spacing) });
            g.DrawImage(imgToResize, offsetx, offsety, w, h);
            // Only the Graphics object is disposed. The new bitmap is returned to the caller.
            g.Dispose();
            return resizeBitmap;
        }

        /// <summary>
        /// 将Bitmap类型转换成ImageSource类型
        /// </summary>
        /// <param name="bitmap">需要转化的Bitmap</param>
        /// <returns></returns>
        public static ImageSource ChangeBitmapToImageSource(Bitmap bitmap)
        {
            // This public helper does the same conversion as the end of LoadBitmap, but deletes
            // the GDI handle after the conversion without a finally block.
            IntPtr hBitmap = bitmap.GetHbitmap();
            ImageSource wpfBitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                hBitmap, IntPtr.Zero, Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            // A false result from DeleteObject is raised as a Win32Exception instead of being
            // ignored.
            if (!DeleteObject(hBitmap))
                throw new Win32Exception();
            return wpfBitmap;
        }
        #endregion
    }
}
