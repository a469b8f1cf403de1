/*
 * Brings up the touch keyboard. It first toggles the input panel through the ITipInvocation COM
 * interface on a UIHostNoLaunch object. If that throws, it starts TabTip.exe from the Common
 * Program Files ink folder instead, and any failure there is swallowed, so the caller never sees
 * an exception.
 */
using System;
using System.Runtime.InteropServices;

namespace TalmeRen.Utilities
{
    public static partial class ScreenKeyBoardHelper
    {
        /// <summary>
        /// 显示键盘
        /// </summary>
        public static void ShowKeyBoard()
        {
            // 首先保证Win10如何调用，Win7是保持原样
            try
            {
                ShowVirtualKeyboardInWin10();
            }
            catch
            {
                try
                {
                    // Virtual keyboard handling changes for Windows 8.1
                    var file = System.IO.Path.Combine(GetCommonProgramFilePath(), @"microsoft shared\ink\TabTip.exe");
                    // 检测TabTip目录在C:\Program Files (x86)，如果有替换为C:\Program Files。
                    file = file.Replace(" (x86)", "");
                    if (System.IO.File.Exists(file))
                    {
                        // Started only when the file exists; otherwise nothing happens.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(file) { UseShellExecute = true, CreateNoWindow = true });
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Needed only for fallback to OSK (none UWP compliant machines)
        /// </summary>
        /// <returns></returns>
        private static string GetCommonProgramFilePath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
        }

        [ComImport, Guid("37c994e7-432b-4834-a2f7-dce1f13b834b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        interface ITipInvocation
        {
            void Toggle(IntPtr hwnd);
        }

        private static void ShowVirtualKeyboardInWin10()
        {
            UIHostNoLaunch uiHostNoLaunch = new UIHostNoLaunch();
            ((ITipInvocation)uiHostNoLaunch).Toggle(Win32APIHelper.GetDesktopWindow());
            // Releases the runtime callable wrapper's reference to the COM object once Toggle has
            // been called.
            Marshal.ReleaseComObject(uiHostNoLaunch);
        }
    }
}
