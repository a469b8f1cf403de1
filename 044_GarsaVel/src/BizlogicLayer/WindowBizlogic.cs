/*
 * Drives an automatic light over the serial port and launches helper work. Once EnableAutoLight is
 * called, a 5-second timer runs. Each CheckTouchLight call restarts it, and if it elapses while
 * the feature is enabled, the dark command is sent. DisableAutoLight stops the timer and sends the
 * light command. The class is a lazily created singleton.
 */
using GarsaVel.Model;
using GarsaVel.TransportLayer;
using GarsaVel.Utility;
using BrasatorServiceLib;
using BrasatorServiceLib.Win32API;
using System;
using System.Windows.Forms;

namespace GarsaVel.BizlogicLayer
{
    public class WindowBizlogic
    {
        #region Execute APP
        const string LightCommand = "UTSPB!!!";
        const string DarkCommand = "UTSPb!!!";
        private bool enableLight = false;
        private System.Timers.Timer timer;

        private static WindowBizlogic instance;
        public static WindowBizlogic Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WindowBizlogic();
                }
                return instance;
            }
        }

        public void CheckTouchLight(DataEventArgs args)
        {
            if (enableLight)
            {
                // Stopping and then starting resets the countdown, so the dark command goes out
                // only after 5 seconds pass with no CheckTouchLight call.
                StopTimer();
                StartTimer();
            }
        }

        public void EnableAutoLight()
        {
            enableLight = true;
            StartTimer();
        }

        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread; the timer is stopped after it fires, so it acts as a
            // one-shot until it is restarted.
            if (enableLight)
            {
                SendDarkControl();
            }
            StopTimer();
        }

        public void DisableAutoLight()
        {
            enableLight = false;
            StopTimer();
            SendLightControl();
        }

        private void SendLightControl()
        {
            DataEventArgs args = new DataEventArgs();
            args.dataType = TransceiverType.SerialPort;
            args.message = LightCommand;
            TransportManager.Instance.SendData(args);
        }

        private void SendDarkControl()
        {
            DataEventArgs args = new DataEventArgs();
            args.dataType = TransceiverType.SerialPort;
            args.message = DarkCommand;
            TransportManager.Instance.SendData(args);
        }

        private void StopTimer()
        {
            if (timer != null)
            {
                timer.Enabled = false;
                timer.Stop();
            }
        }

        private void StartTimer()
        {
            // The timer is built once; detaching the handler before attaching it keeps
            // Timer_Elapsed subscribed a single time.
            if (timer == null)
            {
                timer = new System.Timers.Timer();
                // Interval is in milliseconds, so 5000 means 5 seconds before the dark command is
                // sent.
                timer.Interval = 5000;
                timer.Elapsed -= Timer_Elapsed;
                timer.Elapsed += Timer_Elapsed;
            }
            timer.Enabled = true;
            timer.Start();
        }

        /// <summary>
        /// 上传教室信息
        /// </summary>
        public void UploadSkyCampusInfo()
        {
            // Scan runs on a background thread, so it doesn't block the caller or keep the process
            // alive at exit.
            var tCommand = new System.Threading.Thread(new System.Threading.ThreadStart(new CentralizedService().Scan));
            tCommand.IsBackground = true;
            tCommand.Start();
        }

        /// <summary>
        /// 运行App
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="param">参数（为空字符串即可）</param>
        public void Start(string filePath, string param = "")
        {
            // Exceptions thrown while launching the process are caught and discarded, so Start
            // returns normally either way.
            try
            {
                WinHelper.StartProcess(filePath, param);
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
