// Stand-in for the maker's service library BrasatorServiceLib (no registry serves it), written from
// its callers in 044, 016 and 020: a TCP listener on this machine's loopback address. Each client
// connection carries one message, read to its end; a message that holds the "#ss#" marker is raised
// whole (marker included) through RecivedData, on a pool thread.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace BrasatorServiceLib.Sockets
{
    public class AsynchronousSocketListener
    {
        private const string Marker = "#ss#";
        private readonly int port;

        public event EventHandler<string> RecivedData;

        public AsynchronousSocketListener(int port)
        {
            this.port = port;
        }

        /// <summary>
        /// Listens until the process ends; callers run it on a worker task.
        /// </summary>
        public void StartListening()
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
                throw;
            }
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Task.Factory.StartNew(() => Receive(client));
            }
        }

        private void Receive(TcpClient client)
        {
            try
            {
                string message;
                using (client)
                using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                {
                    message = reader.ReadToEnd();
                }
                if (message.Contains(Marker))
                {
                    RecivedData?.Invoke(this, message);
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
        }
    }
}
