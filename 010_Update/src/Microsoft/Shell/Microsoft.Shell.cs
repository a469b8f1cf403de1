/*
 * Declares the callback that a single-instance app implements and wraps the shell32
 * CommandLineToArgvW API, which splits a raw command line into separate arguments. The wrapper
 * walks the returned array of string pointers, copies each entry into a managed UTF-16 string and
 * frees the native block with LocalFree in a finally, so the block is released whether the copy
 * succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Collections;
using Microsoft.Win32;
using System.ComponentModel;

namespace Microsoft.Shell
{
    /// <summary>
    /// 添加一个单例在应用程序的委托。
    /// </summary>
    public interface ISingleInstanceApp
    {
        /// <summary>
        /// 信号，其他实例的命令行参数。
        /// </summary>
        /// <param name="args">命令行参数列表。</param>
        /// <returns>true if the first instance should respond; false if the first instance doesn't care. </returns>
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    [SuppressUnmanagedCodeSecurity]
    internal static class NativeMethods
    {
        [DllImport("shell32.dll", EntryPoint = "CommandLineToArgvW", CharSet = CharSet.Unicode)]
        static extern IntPtr _CommandLineToArgvW([MarshalAs(UnmanagedType.LPWStr)] string cmdLine, out int numArgs);

        [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true)]
        static extern IntPtr _LocalFree(IntPtr hMem);

        public static string[] CommandLineToArgvW(string cmdLine)
        {
            IntPtr argv = IntPtr.Zero;
            try
            {
                int numArgs = 0;

                argv = _CommandLineToArgvW(cmdLine, out numArgs);
                // A zero pointer means the API failed to parse, and no array is built.
                if (argv == IntPtr.Zero)
                {
                    throw new Win32Exception();
                }
                string[] result = new string[numArgs];

                for (int i = 0; i < numArgs; i++)
                {
                    // Entries are pointer-sized, so entry i is at offset i times IntPtr size; in a
                    // 64-bit process entry 2 starts at byte 16.
                    IntPtr currArg = Marshal.ReadIntPtr(argv, i * Marshal.SizeOf(typeof(IntPtr)));
                    result[i] = Marshal.PtrToStringUni(currArg);
                }

                return result;
            }
            finally
            {
                _LocalFree(argv);
            }
        }

        /// <summary>
        /// Signature for a window-message hook; the handler reports through handled whether it
        /// consumed the message.
        /// </summary>
        public delegate IntPtr MessageHandler(WM uMsg, IntPtr wParam, IntPtr lParam, out bool handled);
    }
}
