/*
 * Shuts the machine down through Win32: DoExitWin opens the current process token, enables the
 * shutdown privilege on it, then calls ExitWindowsEx with the flag that PCShutDown passes.
 */
using GarsaVel.Utility;
using System;
using static GarsaVel.Utility.NativeWin32;

namespace GarsaVel.BizlogicLayer
{
    public class ComputerBizlogic
    {
        public static bool PCShutDown()
        {
            DoExitWin(EWX_SHUTDOWN);
            return true;
        }

        private static void DoExitWin(int flg)
        {
            IntPtr hToken = GetCurrentProcess();
            TokPriv1Luid tokPriv1Luid;

            IntPtr htok = IntPtr.Zero;


            OpenProcessToken(hToken, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref htok);
            tokPriv1Luid.Count = 1;
            tokPriv1Luid.Luid = 0;
            tokPriv1Luid.Attr = SE_PRIVILEGE_ENABLED;
            LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, ref tokPriv1Luid.Luid);
            // ExitWindowsEx refuses a shutdown unless the calling token holds the shutdown
            // privilege, so this step has to come first.
            AdjustTokenPrivileges(htok, false, ref tokPriv1Luid, 0, IntPtr.Zero, IntPtr.Zero);
            ExitWindowsEx(flg, 0);
        }
    }
}
