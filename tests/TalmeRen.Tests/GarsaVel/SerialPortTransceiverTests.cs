/*
 * Checks that SerialPortTransceiver.SendData returns without throwing when its comPort map holds a
 * port that was never opened. The map is swapped by reflection for one holding an unopened
 * SerialPort under "COM9".
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Reflection;
using GarsaVel.Model;
using GarsaVel.NetworkLayer;
using Xunit;

namespace TalmeRen.Tests.GarsaVel
{
    public class SerialPortTransceiverTests
    {
        [Fact]
        public void SendSkipsAPortThatFailedToOpen()
        {
            var transceiver = new SerialPortTransceiver();
            typeof(SerialPortTransceiver).GetField("comPort", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(transceiver, new Dictionary<string, SerialPort> { { "COM9", new SerialPort() } });

            Assert.Null(Record.Exception(() => transceiver.SendData(new DataEventArgs { message = "UTSPW!!!" })));
        }
    }
}
