/*
 * Event data naming the kind of recording and its output file path.
 */
using System;

namespace ScreenRecorder.Models
{
    public class RecordEventArgs : EventArgs
    {
        public RecordType RecordParamType;
        public string RecordFileFullPathName;
    }
}
