/*
 * Event data carrying a peak level from 0 to 100 in percent of full scale.
 */
using System;

namespace ScreenRecorder.MediaDevice.Models
{
    public class AudioEventArgs : EventArgs
    {
        public float LastPeak;
    }
}
