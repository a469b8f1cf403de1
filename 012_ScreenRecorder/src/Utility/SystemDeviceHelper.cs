/*
 * Queries Windows audio output devices through winmm P/Invoke calls. waveOutGetNumDevs gives the
 * device count, and each device's name is read by having waveOutGetDevCaps fill a WAVEOUTCAPS
 * structure for that device index.
 */
using System;
using System.Runtime.InteropServices;

namespace ScreenRecorder.Utility
{
    public static class SystemDeviceHelper
    {
        /// <summary>
        /// 系統聲卡原始信息
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct WAVEOUTCAPS
        {
            /// <summary>
            /// The fields follow the native WAVEOUTCAPS layout in order. With CharSet.Auto, the
            /// name is a fixed 32-character buffer of the platform character type, and
            /// Marshal.SizeOf reports the matching structure size.
            /// </summary>
            public ushort wMid;

            public ushort wPid;

            public uint vDriverVersion;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szPname;

            public uint dwFormats;

            public ushort wChannels;

            public ushort wReserved1;

            public uint dwSupport;
        }

        /// <summary>
        /// 獲取聲卡數量
        /// </summary>
        /// <returns></returns>
        [DllImport("winmm.dll", SetLastError = true)]
        static extern uint waveOutGetNumDevs();

        /// <summary>
        /// 獲取聲卡名稱
        /// </summary>
        /// <param name="hwo"></param>
        /// <param name="pwoc"></param>
        /// <param name="cbwoc"></param>
        /// <returns></returns>
        [DllImport("winmm.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint waveOutGetDevCaps(uint hwo, ref WAVEOUTCAPS pwoc, uint cbwoc);

        /// <summary>
        /// 是否有聲卡
        /// </summary>
        /// <returns></returns>
        public static bool HasWaveOutputDevice()
        {
            // The count is queried twice, once for console output and once for the result; a count
            // of zero means there is no output device.
            Console.WriteLine(waveOutGetNumDevs());
            return waveOutGetNumDevs() != 0;
        }

        /// <summary>
        /// 聲卡名稱
        /// </summary>
        /// <returns></returns>
        public static string[] GetSoundDevices()
        {
            uint iNumDevs = waveOutGetNumDevs();

            // There is one entry per device index from 0 to count-1, so with no devices the result
            // is an empty array.
            var devices = new string[iNumDevs];

            WAVEOUTCAPS woc = new WAVEOUTCAPS();
            for (uint i = 0; i < iNumDevs; ++i)
            {
                // The same structure is refilled for each index, and its marshaled size is passed
                // as the buffer length the native call expects.
                waveOutGetDevCaps(i, ref woc, (uint)Marshal.SizeOf(woc));

                devices[i] = woc.szPname;
            }

            return devices;
        }
    }
}
