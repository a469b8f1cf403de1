/*
 * Native file-information record whose two name fields are marshaled as fixed-length character
 * buffers inline in the struct.
 */
using Newtonsoft.Json;
using BrasatorLog;
using System;
using System.Runtime.InteropServices;

namespace TalmeRen.Utilities
{
    struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public int dwAttributes;

        /// <summary>
        /// Holds at most 260 characters, including the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }
}
