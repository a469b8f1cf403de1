/*
 * Reads key-combination definitions from RemoteCommand.config beside the executable into a map
 * from command name to alternative key combinations. After StartMonitor subscribes to a global key
 * listener, it checks each key press against those combinations. SendKeyDownMessage forwards each
 * match to a target chosen by the foreground process: it starts TalmeRen with arguments, calls
 * PPTComService, or sends a socket message to a local service on port 9091. A lock, a stopwatch
 * and the last command name are shared across calls, so a repeat of the same command within 800 ms
 * is dropped. The single instance detaches and disposes the listener when the WPF application
 * exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Configuration;

using System.Windows;
using System.Windows.Input;
using System.Net;

using BrasatorLog;
using TalmeRen.Utilities;
using BrasatorServiceLib.Sockets;

namespace SolviVo.Service
{
    public class KeyboardListenerService
    {
        private const int EDUServicePort = 9091;
        private const string EDUServiceAppMsgId = "06";
        private const string TypeKeyTag = "TypeKey";

        /// <summary>
        /// Turned on and off by the BlackScreen command. While it is on, the next key press that
        /// matches no definition sends "OtherKey" and turns it off.
        /// </summary>
        private bool _isPPTSlideTurnOffLight = false;
        /// <summary>
        /// Together with _stopwatch, this holds the last command that was sent. Both are used to
        /// suppress the same command when it repeats within 800 ms.
        /// </summary>
        private string _lastCommandKey;
        private AsynchronousClient _eduServiceSocketClient;
        private static KeyboardListenerService _instance;
        /// <summary>
        /// Makes CheckKeyDown run one call at a time, whether it is called on the hook thread or on
        /// the background tasks started by KListener_KeyDown.
        /// </summary>
        private object _lockObj = new object();
        /// <summary>
        /// Definitions are loaded here, before any monitoring starts, so a later change to the
        /// config file has no effect until LoadKeyBoardDefinition runs again.
        /// </summary>
        private KeyboardListenerService()
        {
            LoadKeyBoardDefinition();
            Application.Current.Exit += (s, e) =>
            {
                StopMonitor();
                _keyListener?.Dispose();
            };
        }
        public static KeyboardListenerService Instance
        {
            get
            {
                // The instance is created lazily on first access and reused after that.
                if (_instance == null)
                {
                    _instance = new KeyboardListenerService();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Each setting value holds comma-separated alternatives, and each alternative holds
        /// "+"-separated tokens. For example, "Control+Shift+P,F5" becomes [[Control, Shift, P],
        /// [F5]]. Each token is tried as ModifierKeys before Key, and a token that is neither is
        /// dropped without any message.
        /// </summary>
        private void LoadKeyBoardDefinition()
        {
            // If the file is missing, the dictionary is left empty, so no key press ever matches
            // and only the BlackScreen fallback path stays inert.
            _dicKeyDefinitions.Clear();
            string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RemoteCommand.config");
            if (!File.Exists(configPath))
            {
                LogManager.WriteLog(nameof(SolviVo), nameof(KeyboardListenerService), "LoadKeyBoardDefinition", $"找不到文件{configPath}");
                return;
            }
            Configuration cfa = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap() { ExeConfigFilename = configPath }, ConfigurationUserLevel.None);
            foreach (string key in cfa.AppSettings.Settings.AllKeys)
            {
                KeyValueConfigurationElement configElement = cfa.AppSettings.Settings[key];
                List<List<object>> objss = new List<List<object>>();
                string[] strss = configElement.Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string strs in strss) 
                {
                    List<object> objs = new List<object>();
                    string[] strArray = strs.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string str in strArray)
                    {
                        if (Enum.TryParse(str, out ModifierKeys modifierKey))
                        {
                            objs.Add(modifierKey);
                            continue;
                        }
                        if (Enum.TryParse(str, out Key parsedKey))
                        {
                            objs.Add(parsedKey);
                            continue;
                        }
                    }
                    objss.Add(objs);
                }
                _dicKeyDefinitions[key] = objss;
            }
        }
        private TalmeRen.Utilities.KeyboardListener _keyListener = new TalmeRen.Utilities.KeyboardListener();
        private Dictionary<string, List<List<object>>> _dicKeyDefinitions = new Dictionary<string, List<List<object>>>();

        private Stopwatch _stopwatch = new Stopwatch();
        public void StartMonitor()
        {
            // The handler is removed before it is added, so calling StartMonitor more than once
            // never attaches it twice.
            _keyListener.KeyDown -= KListener_KeyDown;
            _keyListener.KeyDown += KListener_KeyDown;
        }
        public void StopMonitor()
        {
            if (_keyListener == null)
            {
                return;
            }
            _keyListener.KeyDown -= KListener_KeyDown;
        }
        #region KeyListener
        /// <summary>
        /// Hook callback. The returned flag is passed back to the listener as isPass. When
        /// BrabeRen is running, matching runs synchronously so that flag can be set;
        /// otherwise matching runs on a new task and false is returned at once, without waiting for
        /// CheckKeyDown.
        /// </summary>
        private bool KListener_KeyDown(object sender, RawKeyEventArgs e)
        {
            if (ProcessHelper.Instance.GetProcess("BrabeRen") != null)
            {
                bool isPass = false;
                CheckKeyDown(e, out isPass);
                return isPass;
            }
            else
            {
                new Task(() =>
                {
                    bool isPass = false;
                    CheckKeyDown(e, out isPass);
                }).Start();
                return false;
            }
        }

        private void CheckKeyDown(RawKeyEventArgs e, out bool isPass)
        {
            // Only a matched definition pressed with Ctrl and P sets this to true. Every other
            // path leaves it false.
            isPass = false;
            lock (_lockObj)
            {
                try
                {
                    bool isPressShift = false;
                    bool isPressCtrl = false;
                    bool isPressAlt = false;
                    bool isPressWinKey = false;
                    // Keyboard.Modifiers is read through the dispatcher, and the hook waits here
                    // while holding the lock until the UI thread runs this.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        isPressShift = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);
                        isPressCtrl = Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
                        isPressAlt = Keyboard.Modifiers.HasFlag(ModifierKeys.Alt);
                        isPressWinKey = Keyboard.Modifiers.HasFlag(ModifierKeys.Windows);
                    });
                    foreach (KeyValuePair<string, List<List<object>>> kvp in _dicKeyDefinitions)
                    {
                        foreach (List<object> objs in kvp.Value)
                        {
                            // The pressed modifiers must equal the group's modifiers exactly. For
                            // example, group [Control, P] does not match Ctrl+Shift+P, because
                            // Shift is pressed but not listed.
                            bool containSkift = objs.Any(a =>
                         {
                             if (a is ModifierKeys modifier)
                             {
                                 return modifier == ModifierKeys.Shift;
                             }
                             return false;
                         });
                            bool containCtrl = objs.Any(a =>
                            {
                                if (a is ModifierKeys modifier)
                                {
                                    return modifier == ModifierKeys.Control;
                                }
                                return false;
                            });
                            bool containAlt = objs.Any(a =>
                            {
                                if (a is ModifierKeys modifier)
                                {
                                    return modifier == ModifierKeys.Alt;
                                }
                                return false;
                            });
                            bool containWin = objs.Any(a =>
                            {
                                if (a is ModifierKeys modifier)
                                {
                                    return modifier == ModifierKeys.Windows;
                                }
                                return false;
                            });
                            // Only the first Key in a group is compared, and any further keys are
                            // ignored. A group with no Key never matches.
                            List<Key> keys = objs.OfType<Key>().ToList();
                            bool isEqKey = keys.Count != 0 && e.Key == keys.First();


                            if (isPressShift == containSkift &&
                                isPressCtrl == containCtrl &&
                                isPressAlt == containAlt &&
                                isPressWinKey == containWin &&
                                isEqKey)
                            {
                                // If the same command matches again within 800 ms, the method
                                // returns without sending and without restarting the stopwatch. A
                                // different command is sent at once.
                                if (kvp.Key == _lastCommandKey && _stopwatch.ElapsedMilliseconds < 800)
                                {
                                    return;
                                }
                                else
                                {
                                    _stopwatch.Restart();
                                    _lastCommandKey = kvp.Key;
                                    // Each BlackScreen match flips the flag, so pressing it twice
                                    // turns it off again. Any other matched command clears the
                                    // flag.
                                    if (kvp.Key == "BlackScreen")
                                    {
                                        _isPPTSlideTurnOffLight = !_isPPTSlideTurnOffLight;
                                    }
                                    else
                                    {
                                        _isPPTSlideTurnOffLight = false;
                                    }
                                    SendKeyDownMessage(kvp.Key);

                                    if (isPressCtrl && e.Key == Key.P)
                                    {
                                        isPass = true;
                                    }
                                    return;
                                }
                            }
                        }
                    }
                    // This point is reached only when no definition matched, because every match
                    // returns above.
                    if (_isPPTSlideTurnOffLight)
                    {
                        if ("OtherKey" == _lastCommandKey && _stopwatch.ElapsedMilliseconds < 800)
                        {
                            return;
                        }
                        else
                        {
                            _stopwatch.Restart();

                            _lastCommandKey = "OtherKey";
                            _isPPTSlideTurnOffLight = false;
                            SendKeyDownMessage("OtherKey");
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteErrorLog(nameof(SolviVo), nameof(KeyboardListenerService), "KListener_KeyDown", ex);
                }
                finally
                {
                    // The 50 ms sleep runs inside the lock, so each check holds the lock for at
                    // least that long. Key presses queued on tasks are spaced out by at least this
                    // much.
                    Thread.Sleep(50);
                }
            }
        }

        private void SendKeyDownMessage(string keyType)
        {
            // The foreground process decides where the command goes. If there is no foreground
            // process, the command is dropped.
            Process fp = Win32APIHelper.GetFrontProcess();
            if (fp == null)
            {
                return;
            }
            switch (fp.ProcessName)
            {
                // nameof on the namespace gives the plain string "TalmeRen", so this case matches
                // a foreground process with that name.
                case nameof(TalmeRen):
                    Process.Start(App.TalmeRenPath, $"KeyDown {keyType} GarsaVel");
                    break;
                case "BrabeRen":
                case "POWERPNT":
                case "wpp":
                    PPTComService.Instance.HandleKeyDown(keyType);
                    break;
                default:
                    // Outside the listed processes, LaunchWhiteBoard starts TalmeRen with no
                    // arguments and sends no socket message.
                    if ("LaunchWhiteBoard" == keyType)
                    {
                        Process.Start(App.TalmeRenPath);
                        return;
                    }
                    SendMessageToEDUService(keyType);
                    break;
            }
            
        }

        private void SendMessageToEDUService(string keyType)
        {
            // The client is created on the first send and reused for every later message.
            if (_eduServiceSocketClient == null)
            {
                _eduServiceSocketClient = new AsynchronousClient(IPAddress.Parse("127.0.0.1"), EDUServicePort);
            }
            // The message is the id, the tag and the command name joined with no separators. For
            // example, BlackScreen gives "06TypeKeyBlackScreen".
            string tmp = $"{EDUServiceAppMsgId}{TypeKeyTag}{keyType}";
            _eduServiceSocketClient.Send(tmp);
        }
        #endregion
    }
}
