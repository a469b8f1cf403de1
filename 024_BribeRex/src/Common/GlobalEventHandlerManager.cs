using System.Threading.Tasks;
using BrasatorLog;

namespace BribeRex.Common
{
    /// <summary>
    /// 进程级事件的处理：程序入口（Main）在创建 App 之前调用一次。App 只处理界面线程与
    /// AppDomain 的未处理异常，这里处理后台任务（Task）中没有被观察的异常：写入日志并标记为已观察
    /// </summary>
    public static class GlobalEventHandlerManager
    {
        private static bool registered;

        public static void RegisterGlobalEventHandler()
        {
            if (registered) return;
            registered = true;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        }

        private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            LogManager.WriteErrorLog("BribeRex", "GlobalEventHandlerManager", "UnobservedTaskException", e.Exception);
            e.SetObserved();
        }
    }
}
