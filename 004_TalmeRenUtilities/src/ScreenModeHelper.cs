/*
 * Reads and sets the Windows display topology through the user32 display-configuration calls.
 * GetScreen sizes unmanaged buffers with GetDisplayConfigBufferSizes, fills them with
 * QueryDisplayConfig, and turns the returned mode count into the 0/1/2 screen type listed in the
 * comment below, or -1. SetScreenMode applies the internal, clone or extend topology. ScreenHelper
 * reads GetScreen for its status bits and for PressedPoint.
 */
using System;
using System.Runtime.InteropServices;

namespace TalmeRen.Utilities
{
    // 屏幕类型
    // * 0-单主屏
    // * 1-单副屏
    // * 2-双机台

    public class ScreenModeHelper
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern int SetDisplayConfig(uint numPathArrayElements, IntPtr pathArray, uint numModeArrayElements, IntPtr modeArray, uint flags);
        const uint SDC_APPLY = 0x80;
        const uint SDC_TOPOLOGY_INTERNAL = 0x00000001; //仅电脑屏幕
        const uint SDC_TOPOLOGY_CLONE = 0x00000002; //复制
        const uint SDC_TOPOLOGY_EXTEND = 0x00000004; //扩展显示

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetDisplayConfigBufferSizes([In] uint flags, out uint numPathArrayElements, out uint numModeArrayElements);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int QueryDisplayConfig([In] uint flags, ref uint numPathArrayElements, IntPtr pathArray, ref uint numModeArrayElements, IntPtr modeArray, IntPtr currentTopologyId);

        private static bool SetScreen(uint displayModel)
        {
            return SetDisplayConfig(0, IntPtr.Zero, 0, IntPtr.Zero, SDC_APPLY | displayModel) == 0;
        }

        public static int GetScreen()
        {
            // Per-element byte sizes, multiplied by the counts to size each buffer.
            const uint numPathArrayElements = 72;//sizeof(DISPLAYCONFIG_PATH_INFO) 
            const uint numModeArrayElements = 64;//sizeof(DISPLAYCONFIG_MODE_INFO)
            uint pathCount = 0;
            uint modeCount = 0;
            IntPtr displayConfigPathInfos = IntPtr.Zero;
            IntPtr displayConfigModeInfos = IntPtr.Zero;
            IntPtr currentTopologyId = IntPtr.Zero;

            // Flag 1 asks for all paths, matching the query below; a non-zero result means failure
            // and gives -1 before anything is allocated.
            var result = GetDisplayConfigBufferSizes(1, out pathCount, out modeCount);
            if (result != 0)
            {
                return -1;
            }
            displayConfigPathInfos = Marshal.AllocHGlobal((int)(pathCount * numPathArrayElements));
            displayConfigModeInfos = Marshal.AllocHGlobal((int)(modeCount * numModeArrayElements));

            result = QueryDisplayConfig(
                        0x00000001, // QDC_ALL_PATHS
                        ref pathCount,     // number of paths
                        displayConfigPathInfos, // pointer to array of all possible paths structures
                        ref modeCount,     // number of modes
                        displayConfigModeInfos,     // pointer to array of all possible modes structures
                        currentTopologyId); // MUST be NULL

            // The buffers can be freed right after the query because only modeCount, as updated by
            // it, is used afterwards.
            Marshal.FreeHGlobal(displayConfigPathInfos);
            Marshal.FreeHGlobal(displayConfigModeInfos);

            // A mode count of 2 maps to 0, 3 to 1 and 4 to 2; any other count, such as 0 or 6,
            // gives -1.
            switch (modeCount)
            {
                case 2:
                    return 0;
                case 3:
                    return 1;
                case 4:
                    return 2;
                default:
                    return -1;
            }
        }
        public static bool SetScreenMode(int type)
        {
            uint mode;
            // 0 applies the internal topology, 1 clone and 2 extend, and any other type falls back
            // to internal; SDC_APPLY makes the change take effect at once. Returns true only when
            // SetDisplayConfig returns 0.
            switch (type)
            {
                case 0:
                    mode = SDC_TOPOLOGY_INTERNAL | SDC_APPLY;
                    break;
                case 1:
                    mode = SDC_TOPOLOGY_CLONE | SDC_APPLY;
                    break;
                case 2:
                    mode = SDC_TOPOLOGY_EXTEND | SDC_APPLY;
                    break;
                default:
                    mode = SDC_TOPOLOGY_INTERNAL | SDC_APPLY; ;
                    break;
            }
            return SetDisplayConfig(0, IntPtr.Zero, 0, IntPtr.Zero, mode) == 0;
        }

    }
}
