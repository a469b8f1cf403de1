/*
 * Starts a background update check after a 20-second delay, unless an earlier check is still
 * running. It asks the app for its install path through RemoteControlBizlogic and waits for that
 * path to appear in ServiceSession. It then runs UpdateControllerBase with callbacks that clear
 * the isUpdating guard when the update ends.
 */
using BrasatorServiceLib;
using GarsaVel.BizlogicLayer;
using GarsaVel.Utility;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GarsaVel.UpdateBAL
{
    /// <summary>
    /// 程序更新助手类，检测到更新后运行更新升级服务
    /// </summary>
    public class UpdateHelper
    {
        /// <summary>
        /// 开始检测，20秒后检测更新模块是否存在
        /// </summary>
        public static void StartCheckUpdate()
        {
            Task.Factory.StartNew(() =>
            {
                // The guard is cleared by the early exits below and by the update callbacks, so a
                // check that started a download blocks later calls until it finishes.
                if (isUpdating)
                {
                    Logging.Info("上次更新线程还未结束，这次更新线程直接结束");
                    return;
                }
                isUpdating = true;
                Thread.Sleep(5000 * 4);
                try
                {
                    CheckUpgradeService();
                }
                catch (Exception ex)
                {
                    Logging.Error(new Exception("更新模块出错：" + ex.Message));
                    isUpdating = false;
                }
            });
        }
        /// <summary>
        /// 增加一个标记，防止更新出错的是偶出现，一直在运行的情况
        /// </summary>
        private static bool isUpdating = false;

        /// <summary>
        /// 获取更新模块启动权限
        /// </summary>
        private static void CheckUpgradeService()
        {
            Logging.Info("开始检测更新模块");
            if (ServiceHelper.Instance.IsServiceRunning("BrasatorUpgrade"))
            {
                Logging.Info("BrasatorUpgrade正在运行");
                isUpdating = false;
                return;
            }
            Logging.Info("BrasatorUpgrade没在运行");
            // The reply is expected to fill ServiceSession.StrEDUPath, which is cleared here and
            // then polled.
            RemoteControlBizlogic.Instance.SendCommandToApp("GetEDUPath");
            ServiceSession.StrEDUPath = null;
            // 2000 polls at 100 ms each give a wait of at most about 200 seconds.
            int loop = 2000;
            while (loop > 0)
            {
                loop--;
                if (ServiceSession.StrEDUPath != null)
                {
                    break;
                }
                Thread.Sleep(100);
            }
            // An empty path also fails here, even though it ended the polling loop.
            if (string.IsNullOrEmpty(ServiceSession.StrEDUPath))
            {
                Logging.Error(new Exception("从APP获取优课安装路径失败，无法安装更新服务"));
                isUpdating = false;
                return;
            }
            Logging.Info(new Exception("从APP获取优课安装路径：" + ServiceSession.StrEDUPath));
            var _update = new UpdateControllerBase(ServiceSession.StrEDUPath);
            _update.UpdateStart = () => { Logging.Info("升级服务开始更新*************************************"); };
            _update.UpdateCompleted = (e) => { Logging.Info("升级服务结束更新【" + e + "】*************************************"); isUpdating = false; };
            _update.UpdateError = (e) => { Logging.Info("升级服务更新出错【" + e + "】*************************************"); isUpdating = false; };
            _update.CheckVersionAndUpdate();
        }
    }
}
