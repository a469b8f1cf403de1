/*
 * Runs AsynchronousSocketListener on a free loopback port and checks which messages reach its
 * RecivedData event: a raw TCP write with no marker, then two sends through AsynchronousClient.
 * Events are gathered in a BlockingCollection so the test thread can wait for each with a timeout.
 * WaitUntilListening polls by connecting, so no message is sent before the listener accepts.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrasatorServiceLib.Sockets;
using Xunit;

namespace TalmeRen.Tests.GarsaVel
{
    public class SocketTests
    {
        [Fact]
        public void ListenerDeliversWhatTheClientSendsWithTheMarker()
        {
            int port = Loopback.FreePort();
            var received = new BlockingCollection<string>();
            var listener = new AsynchronousSocketListener(port);
            listener.RecivedData += (sender, message) => received.Add(message);
            // StartListening runs on its own long-running task so the test thread can go on to
            // connect and send.
            Task.Factory.StartNew(listener.StartListening, TaskCreationOptions.LongRunning);
            // Without this wait the first connect could come before the socket is bound and fail;
            // the probe connections send no bytes.
            WaitUntilListening(port);

            using (var raw = new TcpClient())
            {
                raw.Connect(IPAddress.Loopback, port);
                byte[] bytes = Encoding.UTF8.GetBytes("06TypeKeyF5");
                raw.GetStream().Write(bytes, 0, bytes.Length);
            }
            new AsynchronousClient(IPAddress.Loopback, port).Send("05ShowWindow$xx$8000");
            // TryTake waits up to 5000 ms for an event and returns false if none comes.
            Assert.True(received.TryTake(out string first, 5000));
            new AsynchronousClient(IPAddress.Loopback, port).Send("GetEDUPath#ss#/x");
            Assert.True(received.TryTake(out string second, 5000));

            // The bare message from the raw client had no marker and was dropped; the client
            // appends the marker only to a message that has none.
            Assert.Equal("05ShowWindow$xx$8000#ss#", first);
            Assert.Equal("GetEDUPath#ss#/x", second);
            // Nothing more arrives within 200 ms, so neither the probe connections nor the raw
            // write raised an event.
            Assert.False(received.TryTake(out _, 200));
        }

        private static void WaitUntilListening(int port)
        {
            // Up to 100 attempts 50 ms apart, about 5 s in all; if none connects the method simply
            // returns.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, port);
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
        }
    }
}
