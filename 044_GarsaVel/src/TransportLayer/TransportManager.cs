/*
 * Owns the transceivers and routes messages between them and the business-logic singletons. Start
 * builds the Socket, serial and HID transceivers in that order, initializes each one and attaches
 * a single shared handler that dispatches incoming data by dataType. SendData forwards to the
 * first transceiver of the requested type. Start must run before SendData because the list is
 * created only there.
 */
using BrasatorServiceLib;
using GarsaVel.BizlogicLayer;
using GarsaVel.Model;
using GarsaVel.NetworkLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarsaVel.TransportLayer
{
    public class TransportManager
    {
        /// <summary>
        /// Created lazily on the first access to Instance.
        /// </summary>
        private static TransportManager instance;

        private TransportManager()
        {
        }

        public static TransportManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TransportManager();
                }
                return instance;
            }
        }

        public System.Action<string> Analysis { get; set; }

        /// <summary>
        /// 给这个属性添加 发送给白板的方法，再让需要发送给白板的地方去获取。
        /// </summary>
        public System.Action<string> SendToBoard { get; set; }

        private List<ITransceiver> _transceivers;

        public List<ITransceiver> Transceivers
        {
            get
            {
                return _transceivers;
            }
            set
            {
                _transceivers = value;
            }
        }

        //开启
        public void Start()
        {
            CreateTransceivers();
            InitTransceivers();
        }

        /// <summary>
        /// The order also fixes the initialization order, so the serial probe in
        /// SerialPortTransceiver.Initial finishes before the HID transceiver starts.
        /// </summary>
        private void CreateTransceivers()
        {
            Transceivers = new List<ITransceiver>();
            //Socket收发器
            ITransceiver Socket = new SocketTransceiver();
            Transceivers.Add(Socket);
            //串口收发器
            ITransceiver Com = new SerialPortTransceiver();
            Transceivers.Add(Com);
            //Hid收发器
            ITransceiver Hid = new HIDTransceiver();
            Transceivers.Add(Hid);
        }

        private void InitTransceivers()
        {
            foreach (ITransceiver transceiver in Transceivers)
            {
                Logging.Info("初始化" + transceiver.GetType()?.ToString());
                transceiver.Initial();
                // The handler is attached only after Initial returns, so events raised during
                // Initial reach no subscriber.
                transceiver.ReceivedData += new EventHandler<DataEventArgs>(Transceiver_ReceivedData);
            }
        }

        private void Transceiver_ReceivedData(object sender, DataEventArgs e)
        {
            // Serial text starting with UTSP goes to SkyCampusBizlogic, and text starting with
            // UTSR or UTSX goes to RemoteControlBizlogic. Any other serial text is dropped. Serial
            // messages must not be null because StartsWith is called on them.
            switch (e.dataType)
            {
                case TransceiverType.SerialPort:
                    Logging.Info("接收到数据:" + e.message + e.dataType.ToString());
                    if (e.message.StartsWith("UTSP"))
                    {
                        SkyCampusBizlogic.Instance.Parse(e);

                    }
                    else if (e.message.StartsWith("UTSR") || e.message.StartsWith("UTSX"))
                    {
                        RemoteControlBizlogic.Instance.Parse(e);
                    }
                    break;

                case TransceiverType.Hid:
                    // HID data is handed over whole; the HID transceiver fills param rather than
                    // message.
                    WindowBizlogic.Instance.CheckTouchLight(e);
                    break;

                case TransceiverType.Socket:
                    Logging.Info("接收到数据:" + e.message + e.dataType.ToString());
                    SocketMessageBizlogic.Instance.Parse(e);
                    break;

                case TransceiverType.Com:
                case TransceiverType.Window:
                case TransceiverType.Key:
                case TransceiverType.Unkown:
                default:
                    break;
            }
        }

        public void SendData(DataEventArgs args)
        {
            // If no transceiver of the type exists, FirstOrDefault returns null and the call
            // throws NullReferenceException. Hid, Com and the remaining types are dropped without
            // sending.
            switch (args.dataType)
            {
                case TransceiverType.Socket:
                    Transceivers.FirstOrDefault(i => i.GetTransceiverType() == TransceiverType.Socket).SendData(args);
                    break;

                case TransceiverType.SerialPort:
                    Transceivers.FirstOrDefault(i => i.GetTransceiverType() == TransceiverType.SerialPort).SendData(args);
                    break;

                case TransceiverType.Com:
                case TransceiverType.Window:
                case TransceiverType.Key:
                case TransceiverType.Hid:
                case TransceiverType.Unkown:
                default:
                    break;
            }
        }

    }
}
