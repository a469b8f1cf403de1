/*
 * Runs an update check on a background thread. It first confirms through ServerHelper that a
 * service with the name in serviceName exists, then sends the update command over the local socket
 * via SocketHelper. Failures, including a missing service or a refused connection, are logged and
 * not rethrown.
 */
using TalmeRen.Utilities;
using BrasatorLog;
using System;
using System.Threading;

namespace TalmeRen.Update
{
    public class VersionManager
    {
        private static VersionManager instance;
        string serviceName = "GarsaVel";
        private VersionManager()
        {

        }

        public static VersionManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new VersionManager();
                }
                return instance;
            }
        }

        public void StartUpdate()
        {
            // StartUpdate returns at once and gives the caller no result or completion signal.
            // Because the thread is a background thread, it does not keep the process alive.
            new Thread(StartTask) { IsBackground = true }.Start();
        }

        private void StartTask()
        {
            try
            {
                LogManager.WriteLog("TalmeRen.Update", "VersionManager", "StartTask", "开始检测更新");
                if (!HasUpdateServer())
                {
                    throw new Exception("优课服务不存在，无法检测版本更新");
                }
                SocketHelper.Instance.SendCmdToService();
            }
            catch (Exception ex)
            {
                LogManager.WriteErrorLog("TalmeRen.Update", "VersionManager", "StartTask", ex);
            }
        }

        private bool HasUpdateServer()
        {
            return ServerHelper.Instance.IsServiceExisted(serviceName);
        }
    }
}
