// Stand-in for the maker's service library BrasatorServiceLib (no registry serves it). Plain stand-in
// for a device: HIDDevice is the USB HID touch frame of the board, which is not attached here, so
// getConnectedDevices finds no device and no device can be opened.
using System;

namespace BrasatorServiceLib.HID
{
    public class HIDDevice
    {
        public struct interfaceDetails
        {
            public int VID;
            public int PID;
            public string devicePath;
        }

        public delegate void dataReceivedEvent(byte[] message);

        public event dataReceivedEvent dataReceived;

        public HIDDevice(int VID, int PID, int serialNumber, bool useAsyncReads)
        {
            throw new InvalidOperationException($"No HID device {VID:X4}:{PID:X4} is attached.");
        }

        public static interfaceDetails[] getConnectedDevices()
        {
            return new interfaceDetails[0];
        }
    }
}
