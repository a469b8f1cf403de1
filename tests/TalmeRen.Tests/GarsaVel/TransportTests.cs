/*
 * Drives the GarsaVel transport path: socket messages go through SocketMessageBizlogic and
 * remote-control keys through RemoteControlBizlogic. What they produce is caught by two
 * FakeTransceivers and by the Analysis and SendToBoard callbacks that the constructor installs on
 * TransportManager.Instance. xUnit builds a new instance for each test, so every test starts with
 * empty fake Sent lists and empty toApp and toBoard lists, and the singleton is pointed at them
 * again. The last test reaches the private CompareVersion of UpdateControllerBase by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BrasatorServiceLib;
using GarsaVel.BizlogicLayer;
using GarsaVel.Model;
using GarsaVel.NetworkLayer;
using GarsaVel.TransportLayer;
using GarsaVel.UpdateBAL;
using Xunit;

namespace TalmeRen.Tests.GarsaVel
{
    /// <summary>
    /// TransportManager.Instance is one per process, so every test that sets its transceivers or
    /// callbacks is in this class and runs one after another.
    /// </summary>
    public class TransportTests
    {
        /// <summary>
        /// Each fake records every DataEventArgs sent through it in Sent; the type given here is
        /// what SendData matches against a message's dataType.
        /// </summary>
        private readonly FakeTransceiver socket = new FakeTransceiver(TransceiverType.Socket);
        private readonly FakeTransceiver serial = new FakeTransceiver(TransceiverType.SerialPort);
        private readonly List<string> toApp = new List<string>();
        private readonly List<string> toBoard = new List<string>();

        public TransportTests()
        {
            TransportManager.Instance.Transceivers = new List<ITransceiver> { socket, serial };
            TransportManager.Instance.Analysis = toApp.Add;
            TransportManager.Instance.SendToBoard = toBoard.Add;
        }

        private static void Socket(string message)
        {
            SocketMessageBizlogic.Instance.Parse(new DataEventArgs { dataType = TransceiverType.Socket, message = message });
        }

        [Fact]
        public void OutsideCommandIsForwardedToTheSerialPorts()
        {
            // The "01Outside" prefix and the "#ss#" marker are stripped, and what remains goes to
            // the serial fake only, retyped as SerialPort.
            Socket("01OutsideUTSPB!!!#ss#");

            DataEventArgs sent = Assert.Single(serial.Sent);
            Assert.Equal("UTSPB!!!", sent.message);
            Assert.Equal(TransceiverType.SerialPort, sent.dataType);
            Assert.Empty(socket.Sent);
        }

        [Fact]
        public void GetEDUPathStoresThePathAfterTheMarker()
        {
            Socket("GetEDUPath#ss#/x/TalmeRen.exe");

            Assert.Equal("/x/TalmeRen.exe", ServiceSession.StrEDUPath);
        }

        [Fact]
        public void MessagesWithoutMarkerOrForNobodyAreDropped()
        {
            // No marker, two marked commands that send to neither fake, and a null message; a
            // throw from any of these would fail the test.
            Socket("01OutsideUTSPB!!!");
            Socket("01OldBoard#ss#");
            Socket("EDUUpdateCompleted#ss#");
            Socket(null);

            Assert.Empty(serial.Sent);
            Assert.Empty(socket.Sent);
        }

        [Fact]
        public void RemoteKeysGoToTheAppAndInfraredVersionsToTheBoard()
        {
            // UTSRF!!! (power off) is never sent here: it shuts the machine down.
            foreach (string key in new[] { "UTSRA!!!", "UTSR3!!!", "UTSR<!!!", "UTSRbw!!", "UTSRbR!!", "UTSRZ!!!" })
            {
                RemoteControlBizlogic.Instance.Parse(new DataEventArgs { dataType = TransceiverType.SerialPort, message = key });
            }

            // The expected lists fix both which keys reach each callback and the order in which
            // they arrive.
            Assert.Equal(new[] { "record", "F2", "F12" }, toApp);
            Assert.Equal(new[] { "6", "15" }, toBoard);
        }

        [Fact]
        public void SendDataPicksTheTransceiverOfTheMessageType()
        {
            TransportManager.Instance.SendData(new DataEventArgs { dataType = TransceiverType.Socket, message = "s" });
            TransportManager.Instance.SendData(new DataEventArgs { dataType = TransceiverType.SerialPort, message = "p" });
            // The list holds no Window transceiver, so this message reaches neither fake and must
            // not throw.
            TransportManager.Instance.SendData(new DataEventArgs { dataType = TransceiverType.Window, message = "w" });

            Assert.Equal("s", Assert.Single(socket.Sent).message);
            Assert.Equal("p", Assert.Single(serial.Sent).message);
        }

        [Fact]
        public void CompareVersionComparesEachLevelAsANumber()
        {
            MethodInfo compare = typeof(UpdateControllerBase).GetMethod("CompareVersion", BindingFlags.Instance | BindingFlags.NonPublic);
            var controller = new UpdateControllerBase("/x/TalmeRen/TalmeRen.exe");
            // A positive result means newV is the newer version, a negative one that currentV is.
            int Compare(string newV, string currentV) => (int)compare.Invoke(controller, new object[] { newV, currentV });

            Assert.True(Compare("1.2.10", "1.2.9") > 0);
            Assert.True(Compare("1.2.0", "1.10.0") < 0);
            Assert.Equal(0, Compare("2.1", "2.1.0"));
            Assert.True(Compare("2.1.0.1", "2.1") > 0);
        }
    }
}
