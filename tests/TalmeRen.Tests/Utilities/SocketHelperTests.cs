/*
 * Checks that SocketHelper.CheckPortInUse reports a TCP port as used while a listener holds it and
 * as free once the listener stops.
 */
using System.Net;
using System.Net.Sockets;
using TalmeRen.Utilities;
using Xunit;

namespace TalmeRen.Tests.Utilities
{
    public class SocketHelperTests
    {
        [Fact]
        public void PortIsInUseOnlyWhileListenerIsOpen()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                Assert.True(SocketHelper.CheckPortInUse(port, SocketHelper.PortType.TCP));
            }
            finally
            {
                listener.Stop();
            }
            Assert.False(SocketHelper.CheckPortInUse(port, SocketHelper.PortType.TCP));
        }
    }
}
