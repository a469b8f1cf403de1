using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BrasatorLog;
using BrasatorServiceLib.Sockets;
using TalmeRen.Utilities;

namespace SolviVo.Server.SocketMsgServer
{
    /// <summary>
    /// What SolviVo does with the commands of the classroom remote that GarsaVel hands on (through
    /// its TransportManager, or as "05" messages on port 9092): a program button starts that
    /// program, a key button presses the key on this machine, and "GetEDUPath" is answered to the
    /// service with TalmeRen's path.
    /// </summary>
    public class ServerBizlogic
    {
        private const int GarsaVelServicePort = 9091;
        private const string GetEDUPath = "GetEDUPath";
        private const uint KEYEVENTF_KEYUP = 0x0002;

        private static ServerBizlogic _instance;

        /// <summary>
        /// Key buttons of the remote and the keys they press, in order (released in reverse).
        /// F1 to F12 press the key of that name.
        /// </summary>
        private static readonly Dictionary<string, Keys[]> KeyCommands = new Dictionary<string, Keys[]>
        {
            { "WIN", new[] { Keys.LWin } },
            { "PGUP", new[] { Keys.PageUp } },
            { "PGDOWN", new[] { Keys.PageDown } },
            { "SPACE", new[] { Keys.Space } },
            { "RIGHT", new[] { Keys.Right } },
            { "ALTTAB", new[] { Keys.Menu, Keys.Tab } },
            { "ALTF4", new[] { Keys.Menu, Keys.F4 } },
        };

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        private ServerBizlogic()
        {
        }

        public static ServerBizlogic Instance => _instance ?? (_instance = new ServerBizlogic());

        public void Analysis(string command)
        {
            LogManager.WriteLog("SolviVo", nameof(ServerBizlogic), nameof(Analysis), command);
            switch (command)
            {
                case GetEDUPath:
                    SendEDUPath();
                    return;
                case "board":
                    StartProgram(App.TalmeRenPath);
                    return;
                case "record":
                    StartProgram(App.TalmeRenRecordPath);
                    return;
                case "teacherAssistant":
                    StartProgram(App.TalmeRenTeacherAssistantPath);
                    return;
            }
            if (KeyCommands.TryGetValue(command, out Keys[] keys))
            {
                PressKeys(keys);
            }
            else if (Regex.IsMatch(command, "^F([1-9]|1[0-2])$"))
            {
                PressKeys(new[] { (Keys)Enum.Parse(typeof(Keys), command) });
            }
        }

        /// <summary>
        /// Data for the interactive board (the infrared frame's generation); no program of this
        /// machine takes it, so it is only recorded.
        /// </summary>
        public void SendToBoard(string data)
        {
            LogManager.WriteLog("SolviVo", nameof(ServerBizlogic), nameof(SendToBoard), data);
        }

        private void SendEDUPath()
        {
            new AsynchronousClient(IPAddress.Parse("127.0.0.1"), GarsaVelServicePort).Send($"{GetEDUPath}#ss#{App.TalmeRenPath}");
        }

        private void StartProgram(string path)
        {
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                ProcessHelper.Instance.Start(path, "");
            }
        }

        private static void PressKeys(Keys[] keys)
        {
            foreach (var key in keys)
            {
                keybd_event((byte)key, 0, 0, UIntPtr.Zero);
            }
            for (var i = keys.Length - 1; i >= 0; i--)
            {
                keybd_event((byte)keys[i], 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
            }
        }
    }
}
