using BrasatorServiceLib.Sockets;
using GarsaVel.TransportLayer;
using System.Net;
using System.ServiceProcess;
using System.Threading;

namespace GarsaVel
{
    /// <summary>
    /// 后台服务GarsaVel：监听9091端口，收发串口与Hid数据
    /// </summary>
    public class GarsaVelService : ServiceBase
    {
        //服务App(SolviVo)监听的端口，以"05"开头的消息交给它处理
        private const int ServiceAppPort = 9092;
        private const string ServiceMessageId = "05";

        public GarsaVelService()
        {
            ServiceName = "GarsaVel";
        }

        protected override void OnStart(string[] args)
        {
            TransportManager.Instance.Analysis = SendToServiceApp;
            TransportManager.Instance.SendToBoard = SendToServiceApp;
            //串口检测要等待很久，放到后台线程
            new Thread(TransportManager.Instance.Start) { IsBackground = true }.Start();
        }

        private static void SendToServiceApp(string message)
        {
            new AsynchronousClient(IPAddress.Loopback, ServiceAppPort).Send(ServiceMessageId + message);
        }
    }
}
