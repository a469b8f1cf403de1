// Stand-in for the maker's service library BrasatorServiceLib (no registry serves it), written from
// its callers in 044: asks the service control manager about a Windows service.
using System;
using System.ServiceProcess;

namespace BrasatorServiceLib
{
    public class ServiceHelper
    {
        private static ServiceHelper instance;

        public static ServiceHelper Instance => instance ?? (instance = new ServiceHelper());

        public bool IsServiceRunning(string serviceName)
        {
            try
            {
                using (var controller = new ServiceController(serviceName))
                {
                    return controller.Status == ServiceControllerStatus.Running;
                }
            }
            catch (InvalidOperationException)
            {
                // The service is not installed.
                return false;
            }
        }
    }
}
