/*
 * Turns fixed eight-character serial-port codes from a remote control into actions. Parse matches
 * the whole message against each code. It then forwards a command name to the app through
 * TransportManager's Analysis delegate, sends a whiteboard infrared generation number through the
 * SendToBoard delegate, or shuts the computer down via ComputerBizlogic. The class is a lazily
 * created singleton, so every caller shares one instance.
 */
using GarsaVel.Model;
using GarsaVel.TransportLayer;
using BrasatorServiceLib;
using BrasatorServiceLib.Win32API;
using System.Windows.Forms;

namespace GarsaVel.BizlogicLayer
{
    public class RemoteControlBizlogic : SeriaPortStatement
    {
        private static RemoteControlBizlogic instance;

        public static RemoteControlBizlogic Instance
        {
            get
            {
                // The instance is built on the first read of Instance; the private constructor
                // keeps other code from creating more.
                if (instance == null)
                {
                    instance = new RemoteControlBizlogic();
                }
                return instance;
            }
        }

        private RemoteControlBizlogic()
        {
        }

        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="args"></param>
        public void Parse(DataEventArgs args)
        {
            // Every received message is logged before matching, including ones that match no case.
            Logging.Info($"处理串口数据:{args.message}");

            string data = args.message;
            // Matching is exact and case-sensitive over the whole string: 'UTSRbP!!' selects
            // generation 8 while 'UTSRbp!!' selects 11, and a code with extra whitespace or a
            // missing '!' matches nothing.
            switch (data)
            {
                // Record, board, resolution and teacherAssistant are app-level command names
                // rather than key names.
                case "UTSRA!!!":
                    SendCommandToApp("record"); //录制
                    break;
                case "UTSRB!!!":
                    SendCommandToApp("board");  //板书
                    break;
                case "UTSRf!!!":
                    SendCommandToApp("resolution"); //分辨率
                    break;
                case "UTSXA!!!":
                    SendCommandToApp("teacherAssistant");//启动智能辅教App 
                    break;
                case "UTSRF!!!":    //关机
                    // Shutdown is done directly here rather than through the app delegate, and its
                    // boolean result is not used.
                    ComputerBizlogic.PCShutDown();
                    break;

                case "UTSRbw!!":    //六代红外报文
                    // Each infrared case sends only the generation number as text, such as "6" for
                    // 'UTSRbw!!', not the received code.
                    SendDataToWhiteBoard("6");
                    break;
                case "UTSRbs!!":    //七代红外报文
                    SendDataToWhiteBoard("7");
                    break;
                case "UTSRbP!!":    //八代红外报文
                    SendDataToWhiteBoard("8");
                    break;
                case "UTSRbe!!":    //九代红外报文
                    SendDataToWhiteBoard("9");
                    break;
                case "UTSRbt!!":    //十代红外报文
                    SendDataToWhiteBoard("10");
                    break;
                case "UTSRbp!!":    //十一代红外报文
                    SendDataToWhiteBoard("11");
                    break;
                case "UTSRbn!!":    //十二代红外报文
                    SendDataToWhiteBoard("12");
                    break;
                case "UTSRbu!!":    //十三代红外报文
                    SendDataToWhiteBoard("13");
                    break;
                case "UTSRbr!!":    //十四代红外报文
                    SendDataToWhiteBoard("14");
                    break;
                case "UTSRbR!!":    //十五代红外报文
                    SendDataToWhiteBoard("15");
                    break;

                case "UTSRW!!!":    //#符遥控Windows键指令
                    // Keyboard-style cases send a key name such as "WIN" or "PGUP"; what then
                    // happens is decided by whatever handler is assigned to Analysis.
                    SendCommandToApp("WIN");
                    break;
                case "UTSRP!!!":    //#左遥控Page Up键指令
                    SendCommandToApp("PGUP");
                    break;
                case "UTSRp!!!":    //#右遥控Page Down键指令
                    SendCommandToApp("PGDOWN");
                    break;
                case "UTSRS!!!":    //#下遥控Space键指令
                    SendCommandToApp("SPACE");
                    break;
                case "UTSR1!!!":    //#1遥控F1键指令
                    SendCommandToApp("F1");
                    break;
                case "UTSR2!!!":    //#2遥控F2键指令
                    SendCommandToApp("F2");
                    break;
                case "UTSR3!!!":    //#3遥控F3键指令
                    SendCommandToApp("F2"); //DLL拆分优化，F3键指令与F2键指令功能一致
                    break;
                case "UTSR4!!!":    //#4遥控F4键指令
                    SendCommandToApp("F4");
                    break;
                case "UTSR5!!!":    //#5遥控F5键指令
                    SendCommandToApp("F5");
                    break;
                case "UTSR6!!!":    //#6遥控F6键指令
                    SendCommandToApp("F6");
                    break;
                case "UTSR7!!!":    //#7遥控F7键指令
                    SendCommandToApp("F7");
                    break;
                case "UTSR8!!!":    //#8遥控F8键指令
                    SendCommandToApp("F8");
                    break;
                case "UTSR9!!!":    //#9遥控F9键指令
                    SendCommandToApp("F9");
                    break;
                case "UTSR:!!!":    //#10遥控F10键指令
                    SendCommandToApp("F10");
                    break;
                case "UTSR;!!!":    //#11遥控F11键指令
                    SendCommandToApp("F11");
                    break;
                case "UTSR<!!!":    //#12遥控F12键指令
                    SendCommandToApp("F12");
                    break;
                case "UTSRT!!!":    //#9遥控ALT+TAB组合键指令
                    SendCommandToApp("ALTTAB");
                    break;
                case "UTSRC!!!":    //#10遥控ALT+F4组合键指令
                    SendCommandToApp("ALTF4");
                    break;
                case "UTSRr!!!":    //利用无线语音教鞭右按键，遥控PPT或演示文档向前翻页;
                    SendCommandToApp("RIGHT"); 
                    break;
                    // Unknown codes, and a null message, fall through to here and are dropped
                    // after being logged.
                    default:
                    break;
            }
        }

        /// <summary>
        /// 发送指令到App
        /// </summary>
        /// <param name="key"></param>
        public void SendCommandToApp(string key)
        {
            Logging.Info($"发送指令到App:{key}");
            DataEventArgs args = new DataEventArgs();
            args.dataType = TransceiverType.SerialPort;
            args.message = key;
            // Only the key string reaches the delegate; if no handler is assigned to Analysis, the
            // ?. makes this call a no-op and the command goes nowhere.
            TransportManager.Instance.Analysis?.Invoke(key);
        }


        /// <summary>
        /// 通知电子白板红外版本
        /// </summary>
        /// <param name="data"></param>
        private void SendDataToWhiteBoard(string data)
        {
            DataEventArgs args = new DataEventArgs();
            args.dataType = TransceiverType.SerialPort;
            args.message = data;
            // Works the same way as SendCommandToApp, but goes through SendToBoard and does no
            // logging; a null SendToBoard means nothing is sent.
            TransportManager.Instance.SendToBoard?.Invoke(data);
        }
    }
}
