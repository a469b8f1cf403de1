/*
 * Win32 constants and P/Invoke declarations for window system commands, and for enabling the
 * shutdown privilege on a process token before calling ExitWindowsEx.
 */
using System;
using System.Runtime.InteropServices;

namespace GarsaVel.Utility
{
    public static class NativeWin32
    {
        /// <summary>
        /// WM_SYSCOMMAND with SC_MAXIMIZE asks a window to maximize.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x112;
        public const int SC_MAXIMIZE = 0xF030;
        public const int SC_DoubleMax = 0xF122;

        public const int SE_PRIVILEGE_ENABLED = 0x00000002;
        public const int TOKEN_QUERY = 0x00000008;
        public const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;

        public const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";

        /// <summary>
        /// The EWX values are flags for ExitWindowsEx and can be OR-ed together; for example,
        /// EWX_SHUTDOWN | EWX_FORCE gives 0x5.
        /// </summary>
        public const int EWX_LOGOFF = 0;
        public const int EWX_SHUTDOWN = 0x00000001;
        public const int EWX_REBOOT = 0x00000002;
        public const int EWX_FORCE = 0x00000004;
        public const int EWX_POWEROFF = 0x00000008;
        public const int EWX_FORCEIFHUNG = 0x00000010;


        [DllImport("kernel32.dll", ExactSpelling = true)]
        public static extern IntPtr GetCurrentProcess();

        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool OpenProcessToken(IntPtr h, int acc, ref IntPtr phtok);
        /// <summary>
        /// A null host looks the privilege up on the local system.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]

        public static extern bool LookupPrivilegeValue(string host, string name, ref long pluid);

        /// <summary>
        /// Mirrors a TOKEN_PRIVILEGES that holds exactly one privilege; with Pack = 1 it is 16
        /// bytes: a 4-byte count, an 8-byte LUID and 4-byte attributes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]

        public struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public int Attr;
        }

        /// <summary>
        /// Passing 0 and null for the previous-state arguments means the old privileges are not
        /// returned.
        /// </summary>
        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]

        public static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref TokPriv1Luid newst, int len, IntPtr prev, IntPtr relen);

        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]

        public static extern bool ExitWindowsEx(int flg, int rea);
    }
}
