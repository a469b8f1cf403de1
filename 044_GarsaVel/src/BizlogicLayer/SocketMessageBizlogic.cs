/*
 * Dispatches text commands that arrive over the socket by their prefix. Parse drops anything
 * without the "#ss#" separator, then tests prefixes in a fixed order and handles only the first
 * that matches. Key-type commands go to KeyboardBizlogic, "01Outside" payloads are forwarded to
 * the serial port, an update command starts UpdateHelper's check, and a path command stores a
 * folder path in ServiceSession. Other recognized prefixes end processing without action.
 */
using GarsaVel.Model;
using GarsaVel.TransportLayer;
using GarsaVel.UpdateBAL;
using BrasatorServiceLib;
using System;
using System.Management;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using static GarsaVel.TransportLayer.TransportManager;

namespace GarsaVel.BizlogicLayer
{
    public class SocketMessageBizlogic
    {
        private static SocketMessageBizlogic _instance;

        //服务APP的指令格式
        private const string ServiceAppMsgId = "06";

        #region 分解服务APP指令
        //分解后：06TypeKey#ss#up|3#ss#
        private const string GlobalKeyDownTag = "TypeKey";

        private const string EDUUpdateCompleted = "EDUUpdateCompleted";//升级完毕消息

        private const string UpgradeServerLoadedCompleted = "UpgradeServerLoadedCompleted";//加载文件完毕

        private const string StartUpdateCommand = "StartUpdateCommand";//告知升级服务开始检测更新

        //分解后：GetEDUPath#ss#搜索路径
        private const string GetEDUPath = "GetEDUPath";//获取App文件夹路径
        #endregion
        private SocketMessageBizlogic() { }


        public static SocketMessageBizlogic Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SocketMessageBizlogic();
                }
                return _instance;
            }
        }

        public void Parse(DataEventArgs e)
        {
            Logging.Info($"接收到Socket指令:{e.message}");
            // Even a bare command such as "StartUpdateCommand" is ignored unless the message also
            // contains "#ss#".
            if (string.IsNullOrEmpty(e.message) || !e.message.Contains("#ss#"))
            {
                return;
            }

            // Both board-type prefixes end processing without any further action.
            if (e.message.StartsWith("01NewBoard"))
            {
                int startIndex = "01NewBoard".Length - 1;
                string boardTypeStr = e.message.Substring(startIndex, e.message.IndexOf("#ss#") - "01NewBoard".Length);
                return;
            }

            if (e.message.StartsWith("01OldBoard"))
            {
                return;
            }

            // Any message starting with "06" stops here, whether or not the key-type tag follows,
            // so later branches never see such messages.
            if (e.message.StartsWith(ServiceAppMsgId))
            {
                if (e.message.StartsWith($"{ServiceAppMsgId}{GlobalKeyDownTag}"))
                {
                    int startIndex = $"{ServiceAppMsgId}{GlobalKeyDownTag}".Length;
                    // Takes the text between the tag and the first "#ss#": for
                    // "06TypeKeyup|3#ss#", startIndex is 9 and "#ss#" is at 13, giving "up|3".
                    string keyTypeStr = e.message.Substring(startIndex, e.message.IndexOf("#ss#") - startIndex);

                    KeyboardBizlogic.Instance.HandleKeydown(keyTypeStr);
                }

                return;
            }

            if (e.message.StartsWith("01Outside"))   //来自应用服务的指令
            {
                int startIndex = "01Outside".Length;
                // For "01OutsideUTSPB!!!#ss#", startIndex is 9 and "#ss#" is at 17, so the 8
                // characters "UTSPB!!!" are forwarded as a serial-port message.
                string requestStr = e.message.Substring(startIndex, e.message.IndexOf("#ss#") - "01Outside".Length);
                Logging.Info($"接收到外部程序指令:{requestStr}");

                DataEventArgs args = new DataEventArgs();
                args.dataType = TransceiverType.SerialPort;
                args.message = requestStr;
                TransportManager.Instance.SendData(args);
                return;
            }

            if (e.message.StartsWith(StartUpdateCommand))
            {
                Logging.Info($"接收到检测更新的命令");
                UpdateHelper.StartCheckUpdate();
                return;
            }

            if (e.message.StartsWith(EDUUpdateCompleted)) //服务App不再使用这个命令
            {
                return;
            }

            if (e.message.StartsWith(UpgradeServerLoadedCompleted))//服务App不再使用这个命令
            {
                return;
            }

            if (e.message.StartsWith($"{GetEDUPath}#ss#"))   //服务APP发送过来获取App目录的路径
            {
                // Replace removes every occurrence of the prefix, so the stored path is the
                // message with "GetEDUPath#ss#" stripped wherever it appears.
                ServiceSession.StrEDUPath = e.message.Replace("GetEDUPath#ss#", "");

                Logging.Info($"接收到服务APP指令:EDUServiceAPP#{ServiceSession.StrEDUPath}");
            }
        }

    }
}
