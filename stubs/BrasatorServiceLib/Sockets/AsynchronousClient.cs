// Stand-in for the maker's service library BrasatorServiceLib (no registry serves it), written from
// its callers in 044, 016 and 020: sends one message per connection, without blocking the caller.
// The listeners act only on messages holding the "#ss#" marker and the callers send bare messages
// ("06TypeKeyF5", "05ShowWindow$xx$8000"), so the marker is appended when the message has none.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace BrasatorServiceLib.Sockets
{
    public class AsynchronousClient
    {
        private const string Marker = "#ss#";
        private readonly IPEndPoint remoteEndPoint;

        public AsynchronousClient(IPAddress address, int port)
        {
            remoteEndPoint = new IPEndPoint(address, port);
        }

        public void Send(string data)
        {
            if (!data.Contains(Marker))
            {
                data += Marker;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            var socket = new Socket(remoteEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            socket.BeginConnect(remoteEndPoint, result =>
            {
                try
                {
                    socket.EndConnect(result);
                    socket.Send(bytes);
                    socket.Shutdown(SocketShutdown.Both);
                }
                catch (Exception ex)
                {
                    Logging.Error(ex);
                }
                finally
                {
                    socket.Close();
                }
            }, null);
        }
    }
}
