// Stand-in for the teaching cloud server (see CloudServer.cs): starts it on 127.0.0.1 and the port given on
// the command line, keeping its data in the folder given after the port (CloudData beside the exe when left
// out), until Ctrl+C.
using System;
using System.IO;
using System.Threading;

namespace CloudServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("CloudServer <port> [data folder]");
                return 1;
            }
            string folder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CloudData");
            using (var server = new CloudServer(port, folder))
            {
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                server.Start();
                Console.WriteLine("CloudServer: http://127.0.0.1:" + port + " , data in " + Path.GetFullPath(folder));
                stop.WaitOne();
            }
            return 0;
        }
    }
}
