using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;

namespace Microsoft.Shell
{
    /// <summary>
    /// 应用程序单实例：第一个实例持有以 uniqueName 命名的互斥量，并在同名管道上等待；
    /// a later launch sends its command-line arguments through the pipe and ends, and the first
    /// instance hands them to SignalExternalCommandLineArgs on its UI thread.
    /// </summary>
    public static class SingleInstance<TApplication> where TApplication : Application, ISingleInstanceApp
    {
        private static Mutex singleInstanceMutex;
        private static string pipeName;
        private static Thread listenThread;

        /// <summary>
        /// 本次启动的命令行参数（[0] 为程序路径，SignalExternalCommandLineArgs 从 [1] 读命令）
        /// </summary>
        public static IList<string> CommandLineArgs { get; private set; }

        /// <summary>
        /// 是第一个实例时返回 true；否则把参数交给第一个实例并返回 false
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            CommandLineArgs = Environment.GetCommandLineArgs().ToList();
            string name = uniqueName + Environment.UserName;
            pipeName = "SingleInstance_" + name;

            bool firstInstance;
            singleInstanceMutex = new Mutex(true, name, out firstInstance);
            if (firstInstance)
            {
                listenThread = new Thread(Listen) { IsBackground = true, Name = pipeName };
                listenThread.Start();
            }
            else
            {
                SignalFirstInstance(CommandLineArgs);
            }
            return firstInstance;
        }

        /// <summary>
        /// 释放互斥量，之后的启动成为新的第一个实例
        /// </summary>
        public static void Cleanup()
        {
            if (singleInstanceMutex != null)
            {
                try
                {
                    singleInstanceMutex.ReleaseMutex();
                }
                catch (ApplicationException)
                {
                    // Released from another thread than the one that took it.
                }
                singleInstanceMutex.Close();
                singleInstanceMutex = null;
            }
        }

        private static void SignalFirstInstance(IList<string> args)
        {
            try
            {
                using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
                {
                    client.Connect(3000);
                    using (var writer = new StreamWriter(client, Encoding.UTF8))
                    {
                        foreach (string arg in args)
                        {
                            writer.WriteLine(Convert.ToBase64String(Encoding.UTF8.GetBytes(arg)));
                        }
                    }
                }
            }
            catch (TimeoutException)
            {
                // The first instance is not listening (yet); the arguments are dropped.
            }
            catch (IOException)
            {
            }
        }

        private static void Listen()
        {
            while (true)
            {
                try
                {
                    using (var server = new NamedPipeServerStream(pipeName, PipeDirection.In, 1))
                    {
                        server.WaitForConnection();
                        var args = new List<string>();
                        using (var reader = new StreamReader(server, Encoding.UTF8))
                        {
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                args.Add(Encoding.UTF8.GetString(Convert.FromBase64String(line)));
                            }
                        }
                        Application app = Application.Current;
                        app?.Dispatcher.BeginInvoke(new Action(() => ((TApplication)app).SignalExternalCommandLineArgs(args)));
                    }
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
