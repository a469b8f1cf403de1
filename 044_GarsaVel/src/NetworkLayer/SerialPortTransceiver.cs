/*
 * Opens every serial port on the machine at 115200 baud, 8 data bits, no parity and one stop bit,
 * then repeatedly writes a probe string until some port answers with a recognized token. All ports
 * share one DataReceived handler that drains every open port. Replies containing a probe token set
 * recivedflag, and any other text goes straight to RemoteControlBizlogic.Parse rather than through
 * ReceivedData. SendData broadcasts to every open port, so the port dictionary is the state shared
 * by opening, sending and receiving.
 */
using BrasatorServiceLib;
using GarsaVel.BizlogicLayer;
using GarsaVel.Model;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace GarsaVel.NetworkLayer
{
    //串口收发器
    public class SerialPortTransceiver : ITransceiver
    {
        /// <summary>
        /// Keyed by port name. CheckDirectPort can leave an entry null after closing it, which is
        /// why the send and receive paths skip null entries.
        /// </summary>
        private Dictionary<string, SerialPort> comPort;

        /// <summary>
        /// Set by the receive handler on the port's event thread when a probe reply arrives;
        /// Initial and CheckDirectPort clear it before probing and check it between sends.
        /// </summary>
        private Boolean recivedflag = false;

        public event EventHandler<DataEventArgs> ReceivedData;


        private Boolean initialed = false;

        public TransceiverType GetTransceiverType()
        {
            return TransceiverType.SerialPort;
        }

        #region Member
        private Dictionary<string, SerialPort> ComPort
        {
            get
            {
                if (comPort == null)
                {
                    comPort = new Dictionary<string, SerialPort>();
                }

                return comPort;
            }
            set { comPort = value; }
        }
        #endregion

        /// <summary>
        /// Runs synchronously and can block for five 15-second waits, about 75 seconds, before
        /// returning.
        /// </summary>
        public void Initial()
        {
            string[] portNames = SerialPort.GetPortNames();

            foreach (var portName in portNames)
            {
               
                if (OpenPort(portName))
                {
                    Logging.Info(string.Format("打开串口:{0},{1}", portName, ComPort[portName].IsOpen));
                    // Drops bytes buffered before the handler is attached, so stale data is not
                    // read as a reply.
                    ComPort[portName].DiscardInBuffer();
                    ComPort[portName].DataReceived -= ComPort_DataReceived;
                    ComPort[portName].DataReceived += ComPort_DataReceived;
                }
            }
            Logging.Info("发送校验数据" + string.Join(",", portNames) + ", 等待结果 ...");
            recivedflag = false;
            // Each pass waits 15 seconds and then sends. Once recivedflag is true the remaining
            // passes do nothing; for example, a reply after the second send leaves three passes
            // that end immediately.
            for (int i = 0; i < 5; i++)
            {
                if (!recivedflag)
                {
                    try
                    {
                        Thread.Sleep(15 * 1000);
                        DataEventArgs args = new DataEventArgs();
                        args.message = "UTSPW!!!";
                        SendData(args);
                    }
                    catch (System.Exception)
                    {

                    }
                }
            }
            Logging.Info("查询结束");
        }

        /// <summary>
        /// Probes one named port in up to five rounds: wait 15 s, open, send the probe, wait 3 s,
        /// then close the port and null its entry. A reply ends the loop by setting i to 5, after
        /// one more 15-second wait.
        /// </summary>
        private void CheckDirectPort(string name)
        {
            recivedflag = false;
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    Thread.Sleep(15 * 1000);
                    if (OpenPort(name))
                    {

                        Logging.Info("打开成功：" + name);
                        ComPort[name].DiscardInBuffer();
                        ComPort[name].DataReceived -= ComPort_DataReceived;
                        ComPort[name].DataReceived += ComPort_DataReceived;

                        Logging.Info("发送校验数据" + name + ", 等待结果 ...");
                        DataEventArgs args = new DataEventArgs();
                        args.message = "UTSPW!!!";
                        SendData(args);
                        Thread.Sleep(3 * 1000);

                        ComPort[name].Close();
                        ComPort[name] = null;
                        if (recivedflag)
                        {
                            Logging.Info("校验数据收到结果");
                            i = 5;
                            Thread.Sleep(15 * 1000);
                        }
                    }
                }
                catch (System.Exception)
                {

                }
            }

        }
        /// <summary>
        /// Replaces any port object already stored under the name, closing it first and tolerating
        /// a null entry. Returns true only if Open succeeds; exceptions such as a port in use are
        /// logged and give false.
        /// </summary>
        private bool OpenPort(string name)
        {
            try
            {
                Logging.Info("打开串口 :" + name);
                if (ComPort.ContainsKey(name))
                {
                    ComPort[name]?.Close();
                    ComPort[name] = new SerialPort();
                }
                else
                {
                    ComPort.Add(name, new SerialPort());
                }
                ComPort[name].PortName = name;
                ComPort[name].BaudRate = 115200;
                ComPort[name].DataBits = 8;
                ComPort[name].StopBits = StopBits.One;
                ComPort[name].Handshake = Handshake.None;
                ComPort[name].Parity = Parity.None;
                ComPort[name].Open();
                if (ComPort[name].IsOpen)
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                Logging.Error(ex);
            }
            return false;
        }


        /// <summary>
        /// args.message must not be null. Each character goes out in its own Write call to every
        /// open port, and an empty message writes nothing.
        /// </summary>
        public void SendData(DataEventArgs args)
        {

            string message = args.message;
            int length = message.Length;
            foreach (var key in ComPort.Keys)
            {
                if (ComPort[key] == null || !ComPort[key].IsOpen) continue;
                Logging.Info("串口" + key + "发送数据 :" + args.message);
                for (int i = 0; i < length; i++)
                {
                    string newMessage = message.Substring(i, 1);
                    ComPort[key].Write(newMessage);
                }
            }
        }

        #region 私有
        /// <summary>
        /// Fires for one port but reads all open ports with ReadExisting, so data waiting on other
        /// ports is consumed here too. A chunk containing a probe token counts only as a reply and
        /// is not forwarded.
        /// </summary>
        private void ComPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            Logging.Info("串口接收到数据");
            try
            {
                foreach (var key in ComPort.Keys)
                {
                    if (ComPort[key] == null || !ComPort[key].IsOpen) continue;
                    string content = ComPort[key].ReadExisting();
                    if (string.Empty != content)
                    {
                        Logging.Info("串口接收到数据 :" + content);
                        //检测成功
                        if (content.Contains("UTSPW!!!") || content.Contains("UTSPS000"))
                        {
                            Logging.Info("串口检测成功");
                            recivedflag = true;
                        }
                        else
                        {
                            OnReceivedData(content);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logging.Error(ex);
            }

        }

        /// <summary>
        /// This class never raises its ReceivedData event, so serial text reaches
        /// RemoteControlBizlogic here and not through TransportManager's prefix routing.
        /// </summary>
        private void OnReceivedData(string message)
        {
            DataEventArgs args = new DataEventArgs();
            args.dataType = TransceiverType.SerialPort;
            args.message = message;

            Logging.Info("串口数据" + message);

            RemoteControlBizlogic.Instance.Parse(args);

        }

        public void Release()
        {
        }
        #endregion

    }
}
