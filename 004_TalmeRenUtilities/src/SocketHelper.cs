/*
 * Reports whether a local port number has an active listener. It reads a snapshot of the machine's
 * TCP or UDP listener endpoints from IPGlobalProperties and scans it for a matching port. Each
 * call reads a fresh snapshot and keeps no state, and PortType picks which protocol table is read.
 */
using System.Net;
using System.Net.NetworkInformation;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 端口操作相关的类
    /// </summary>
    public static class SocketHelper
    {
        /// <summary>
        /// 检测端口是否被占用(测试通过)
        /// </summary>
        /// <param name="port">端口号</param>
        /// <param name="type">请求是UDP还是TCP</param>
        /// <returns>true代表端口被占用，false反之</returns>
        public static bool CheckPortInUse(int port, PortType type)
        {
            bool result = false;
            IPGlobalProperties iproperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipendpoints = null;
            // Any value other than TCP reads the UDP table, including an integer cast to PortType
            // that has no named member.
            switch (type)
            {
                case PortType.TCP:
                    ipendpoints = iproperties.GetActiveTcpListeners();
                    break;
                default:
                    ipendpoints = iproperties.GetActiveUdpListeners();
                    break;
            }

            foreach (IPEndPoint ipendpoint in ipendpoints)
            {
                if (ipendpoint.Port == port)
                {
                    result = true;
                    // The scan stops at the first match, because one listener is enough to report
                    // the port as in use.
                    break;
                }
            }

            ipendpoints = null;
            iproperties = null;

            return result;
        }

        /// <summary>
        /// 请求类型：TCP和UDP
        /// </summary>
        public enum PortType
        {
            /// <summary>
            /// TCP
            /// </summary>          
            TCP,
            /// <summary>
            /// UDP
            /// </summary>
            UDP
        }
    }
}
