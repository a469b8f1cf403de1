using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TalmeRen.Tests
{
    /// <summary>Local servers for the tests, on loopback ports that are free at the time.</summary>
    internal static class Loopback
    {
        /// <summary>A loopback port that nothing listens on now.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Starts the listener at http://127.0.0.1:port/ on a free port and hands each request to answer on a
        /// background thread until the listener is closed or an answer fails. Returns "http://127.0.0.1:port".
        /// </summary>
        public static string Serve(HttpListener listener, Action<HttpListenerContext> answer)
        {
            string domain = "http://127.0.0.1:" + FreePort();
            listener.Prefixes.Add(domain + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        answer(listener.GetContext());
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
            return domain;
        }
    }
}
