/*
 * Tests whether a DirectShow device path contains a given vid/pid pattern.
 */
using TalmeRen.CameraLib.Enumerates;
using System.Windows;
using System.Windows.Controls;
using WPFMediaKit.DirectShow.Controls;

namespace TalmeRen.CameraLib.Helper
{
    public class CameraTypeHelper
    {
        /// <summary>
        /// 判断是否为特定的摄像头
        /// </summary>
        /// <param name="devicePath"></param>
        /// <returns></returns>
        public static bool IsSpecificCamera(string devicePath, int vid,int pid)
        {
            if (string.IsNullOrWhiteSpace(devicePath))
            {
                return false;
            }

            // Both numbers are written as four lowercase hex digits and matched case-insensitively
            // anywhere in the path, with any single character between them. For example, vid 255
            // and pid 16 match "VID_00FF&PID_0010".
            var r = new System.Text.RegularExpressions.Regex(string.Format("vid_{0:x4}.pid_{1:x4}", vid, pid),
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            return r.IsMatch(devicePath);
        }
    }
}
