/*
 * Declares an empty public audio input device class with no members.
 */
using DirectShowLib;
using ScreenRecorder.Bizlogic.Models;
using System.Runtime.InteropServices.ComTypes;

namespace ScreenRecorder.Bizlogic.Devices
{
    public class AudioInputDevices
    {
    }
}
