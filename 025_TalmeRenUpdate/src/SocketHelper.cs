/*
 * Opens a TCP connection to port 9091 on the loopback address, sends one fixed UTF-8 command
 * string, and closes the connection. A lazily created single instance exposes this operation.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace TalmeRen.Update
{
    public class SocketHelper
    {
        private static SocketHelper instance;
        private SocketHelper()
        {

        }

        public static SocketHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SocketHelper();
                }
                return instance;
            }
        }

        public void SendCmdToService()
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPAddress ip = IPAddress.Parse("127.0.0.1");
            IPEndPoint point = new IPEndPoint(ip, 9091);
            // Nothing here catches a failed Connect, so the exception reaches the caller.
            socket.Connect(point);//建立Socket连接
            string info = "StartUpdateCommand#ss#";
            byte[] sendBytes = Encoding.UTF8.GetBytes(info);
            // No reply is read; the connection is closed right after the send.
            socket.Send(sendBytes);//发送Socket流
            socket.Close();
        }
    }
}
