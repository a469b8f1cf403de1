using System;
using System.Runtime.InteropServices;

namespace SolviVo.Utils.PPT
{
    /// <summary>
    /// COM message filter of the registering thread: a call that PowerPoint rejects because it is
    /// busy (SERVERCALL_RETRYLATER) is retried instead of failing with RPC_E_CALL_REJECTED.
    /// </summary>
    public class ExceptionMessageFilter : IOleMessageFilter
    {
        private const int SERVERCALL_ISHANDLED = 0;
        private const int SERVERCALL_RETRYLATER = 2;
        private const int PENDINGMSG_WAITDEFPROCESS = 2;
        private const int RetryDelayMilliseconds = 100;

        [DllImport("Ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

        public static void Register()
        {
            // The filter covers COM calls made from the thread that registers it. The previous
            // filter is not kept.
            CoRegisterMessageFilter(new ExceptionMessageFilter(), out IOleMessageFilter oldFilter);
        }

        public static void Revoke()
        {
            // Passing null removes the filter. The thread is left with no filter at all, not with
            // the one it had before Register.
            CoRegisterMessageFilter(null, out IOleMessageFilter oldFilter);
        }

        int IOleMessageFilter.HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            // Every incoming call is accepted.
            return SERVERCALL_ISHANDLED;
        }

        /// <summary>
        /// 100 - 1 gives 99, the top of the retry range. Any other reject type cancels the call.
        /// </summary>
        int IOleMessageFilter.RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            // A value from 0 to 99 asks COM to retry after that many milliseconds; -1 cancels.
            return dwRejectType == SERVERCALL_RETRYLATER ? RetryDelayMilliseconds - 1 : -1;
        }

        int IOleMessageFilter.MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            // Keeps waiting for the reply while COM gives the pending message default processing.
            return PENDINGMSG_WAITDEFPROCESS;
        }
    }

    [ComImport]
    [Guid("00000016-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleMessageFilter
    {
        [PreserveSig]
        int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo);

        [PreserveSig]
        int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType);

        [PreserveSig]
        int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType);
    }
}
