/*
 * Finds a connected HID touch device by vendor and product ID, opens it on a background task, and
 * republishes each raw byte report through ReceivedData tagged as TransceiverType.Hid. Initial
 * starts that task and returns at once, and the task then stays inside OpenTouchDevice for the
 * life of the process. SendData and Release do nothing.
 */
using BrasatorServiceLib;
using BrasatorServiceLib.HID;
using GarsaVel.Model;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GarsaVel.NetworkLayer
{
    //校园白板Hid协议实现
    public class HIDTransceiver : ITransceiver
    {
        /// <summary>
        /// VID/PID pairs for several touch screens; InitialTouchDevice matches only the FCT pair.
        /// </summary>
        private const Int32 HID_TouchScreen_VID = 0x13FF;
        private const Int32 HID_TouchScreen_PID = 0x0008;

        private const Int32 HID_TouchScreen_VID_TST = 0x2309;
        private const Int32 HID_TouchScreen_PID_TST = 0x1005;

        private const Int32 HID_TouchScreen_VID_FCT = 0x28E1;
        private const Int32 HID_TouchScreen_PID_FCT = 0xB000;

        private const Int32 HID_TouchScreen_VID_HuaXin = 0x1FF7;
        private const Int32 HID_TouchScreen_PID_HuaXin1 = 0x0001;
        private const Int32 HID_TouchScreen_PID_HuaXin2 = 0x0002;
        private const Int32 HID_TouchScreen_PID_HuaXin3 = 0x0013;

        private const Int32 HID_TouchScreen_VID_ABD = 0x29DB;
        private const Int32 HID_TouchScreen_PID_ABD = 0x000A;

        private const Int32 HID_TouchScreen_VID_JRT = 0x1101;
        private const Int32 HID_TouchScreen_PID_JRT = 0x0011;

        public event EventHandler<DataEventArgs> ReceivedData;

        public TransceiverType GetTransceiverType()
        {
            return TransceiverType.Hid;
        }

        public void Initial()
        {
            // Runs on a task because OpenTouchDevice never returns, so a direct call would block
            // TransportManager's initialization loop.
            Task.Factory.StartNew(() =>
            {
                InitialTouchDevice();
            });
        }
        /// <summary>
        /// 查询含有轨迹能力的设备
        /// </summary>
        private void InitialTouchDevice()
        {
            // When no connected device has this VID and PID, FirstOrDefault yields the default
            // value, and its null devicePath skips opening.
            var hidDev = HIDDevice.getConnectedDevices().FirstOrDefault(i => i.PID == HID_TouchScreen_PID_FCT && i.VID == HID_TouchScreen_VID_FCT);
            if (hidDev.devicePath != null)
            {
                OpenTouchDevice(hidDev);
            }
        }

        private void OpenTouchDevice(BrasatorServiceLib.HID.HIDDevice.interfaceDetails hIDDevice)
        {
            HIDDevice device = new HIDDevice(hIDDevice.VID, hIDDevice.PID, 2, true);
            device.dataReceived += Device_dataReceived;
            // Never exits, which keeps the task busy and the local device referenced, so its
            // dataReceived handler stays attached.
            while (true)
            {
                Thread.Sleep(1000);
            }
        }

        private void Device_dataReceived(byte[] message)
        {
            DataEventArgs e = new DataEventArgs();
            e.dataType = TransceiverType.Hid;
            e.param = message;
            // The sender is null; TransportManager routes by dataType, so these reports go to
            // WindowBizlogic.CheckTouchLight.
            ReceivedData?.Invoke(null, e);
        }

        public void Release()
        {
        }

        public void SendData(DataEventArgs args)
        {
        }
    }
}
