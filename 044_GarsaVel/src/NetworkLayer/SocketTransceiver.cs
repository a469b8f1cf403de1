/*
 * Socket transport: Initial starts a listener on port 9091 and re-raises each received string as a
 * Socket-type DataEventArgs, while SendData opens a new client to args.dest and args.port for each
 * message.
 */
using GarsaVel.Model;
using BrasatorServiceLib.Sockets;
using System;
using System.Net;
using System.Threading.Tasks;

namespace GarsaVel.NetworkLayer
{
    public class SocketTransceiver : ITransceiver
    {
        AsynchronousSocketListener Listener;
        public event EventHandler<DataEventArgs> ReceivedData;

        public TransceiverType GetTransceiverType()
        {
            return TransceiverType.Socket;
        }

        public void Initial()
        {
            // The listener is built inside a task, so Initial returns at once and Listener stays
            // null until that task runs.
            Task.Factory.StartNew(() =>
            {
                Listener = new AsynchronousSocketListener(9091);
                Listener.RecivedData += Listener_RecivedData;
                Listener.StartListening();
            });
        }

        private void Listener_RecivedData(object sender, string msg)
        {
            ReceivedData?.Invoke(sender, new DataEventArgs
            {
                dataType = TransceiverType.Socket,
                message = msg
            });
        }

        public void Release()
        {
        }

        public void SendData(DataEventArgs args)
        {
            // dest must be an IP address literal; IPAddress.Parse throws on a host name or on
            // null.
            var client = new AsynchronousClient(IPAddress.Parse(args.dest), args.port);

            client.Send(args.message);
        }
    }
}
