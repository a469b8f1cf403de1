/*
 * Helpers for releasing memory and closing I/O and web objects. FlushMemory forces a garbage
 * collection, waits for finalizers, then on Windows NT asks the OS to trim the process working
 * set. Each DisposeObject overload does nothing when given null.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

namespace Update.Utility
{
    public class DisposeHepler
    {
        [DllImport("kernel32.dll")]
        public static extern bool SetProcessWorkingSetSize(IntPtr proc, int min, int max);

        public static void FlushMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Passing -1 for both sizes asks Windows to remove as many pages as possible from
                // the working set; they are paged back in on next use.
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);
            }
        }

        public static void DisposeObject(Stream obj)
        {
            if (obj != null)
            {
                obj.Close();
                obj.Dispose();
                obj = null;
            }
        }

        public static void DisposeObject(StreamReader obj)
        {
            if (obj != null)
            {
                obj.Close();
                obj.Dispose();
                obj = null;
            }
        }

        public static void DisposeObject(HttpWebResponse obj)
        {
            if (obj != null)
            {
                // The response is only closed, not separately disposed.
                obj.Close();
                obj = null;
            }
        }

        public static void DisposeObject(HttpWebRequest obj)
        {
            if (obj != null)
            {
                // Abort cancels any pending request or response instead of closing a stream.
                obj.Abort();
                obj = null;
            }
        }

        public static void DisposeObject(object obj)
        {
            if (obj != null)
            {
                obj = null;
            }
        }
    }
}
