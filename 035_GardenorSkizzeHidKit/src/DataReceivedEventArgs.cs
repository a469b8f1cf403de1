/*
 * Carries the bytes of one device data report to DataReceived handlers, stored as given without
 * copying.
 */
using System;

namespace Gardenor.SkizzeHidKit
{
    public class DataReceivedEventArgs : EventArgs
    {
        private byte[] _Data;
        public byte[] Data
        {
            get { return _Data; }
        }

        public DataReceivedEventArgs(byte[] data)
        {
            _Data = data;
        }
    }
}
