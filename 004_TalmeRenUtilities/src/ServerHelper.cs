/*
 * Wraps Windows service tasks behind a shared instance: finding a service's executable path
 * through WMI, checking whether a service is registered, installing or uninstalling a service
 * assembly with AssemblyInstaller, and starting or stopping a service by name. Uninstall loads the
 * installer in a separate AppDomain that is unloaded afterwards.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Globalization;
using System.Linq;
using System.ServiceProcess;
using System.Reflection;
using System.Management;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 服务助手类
    /// </summary>
    public class ServerHelper
    {
        /// <summary>
        /// 单例模式
        /// </summary>
        private static ServerHelper instance;
        /// <summary>
        /// Private, so callers go through Instance, which creates the one instance on first read.
        /// </summary>
        private ServerHelper() { }
        public static ServerHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ServerHelper();
                }
                return instance;
            }
        }
        /// <summary>
        /// 获取服务可执行文件的位置
        /// 由于windows服务程序安装后，需要写服务命令行，该命令行就是服务可执行文件位置，
        /// 所以不推荐使用硬编码写命令行。可以使用该方法，通过获取服务名称，得到命令行
        /// </summary>
        /// <param name="servicename">服务名称</param>
        /// <returns>服务执行文件所在位置</returns>
        public string GetServicePathName(string servicename)
        {
            string pathname = string.Empty;
            // Backslashes and single quotes are escaped so the name stays inside the WQL string
            // literal; a null name becomes an empty one.
            string escapedName = (servicename ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            ManagementObjectSearcher ServiceSearcher = new ManagementObjectSearcher("select PathName from Win32_Service where name ='" + escapedName + "'");
            // Only the first matching service's PathName is taken; with no match the result stays
            // empty.
            foreach (ManagementObject mo in ServiceSearcher.Get())
            {
                pathname = mo["PathName"].ToString();
                break;
            }
            ServiceSearcher.Dispose();
            // Double quotes are stripped, so a quoted path with arguments such as "app.exe" -k
            // comes back as app.exe -k.
            return pathname.Replace("\"", "");
        }

        public bool IsServiceExisted(string serviceName)
        {
            ServiceController[] services = ServiceController.GetServices();
            // Compares lower-cased names, so "MySvc" and "mysvc" match.
            if (services.Any(s => s.ServiceName.ToLower() == serviceName.ToLower()))
            {
                return true;
            }
            return false;
        }
        public void InstallService(string serviceFilePath)
        {
            /// AssemblyInstaller类在System.Configuration.Install命名空间中
            /// AssemblyInstaller类在安装时所需要的安装类型信息直接传递给 AssemblyInstaller 实例对象。
            /// 因此，程序必须提供指向安装程序和安装信息的文件路径。通过将 UseNewContext 属性设置为 true 来指定是否在引用外部程序集之前，
            /// 创建包含该属性文件的新应用程序域。设置完属性值后可以调用 Install 方法。如果安装期间发生错误，该方法将执行回滚操作以删除部分已安装的程序集资源。
            using (AssemblyInstaller myAssemblyInstaller = new AssemblyInstaller())
            {
                myAssemblyInstaller.UseNewContext = true;
                myAssemblyInstaller.Path = serviceFilePath;
                // Install records into this dictionary and Commit reads the same one, so both
                // calls must get the same instance.
                IDictionary mySavedState = new Hashtable();
                myAssemblyInstaller.Install(mySavedState);
                myAssemblyInstaller.Commit(mySavedState);
            }
        }
        public void UninstallService(string serviceFilePath)
        {
            // The installer is created inside this domain, with the file path and an empty command
            // line as constructor arguments; Unwrap gives a proxy to it.
            var domain = AppDomain.CreateDomain("BrasatorDomain");
            using (AssemblyInstaller myAssemblyInstaller = domain.CreateInstance(typeof(AssemblyInstaller).Assembly.FullName,
                                            typeof(AssemblyInstaller).FullName, false, BindingFlags.CreateInstance
                                            | BindingFlags.Instance
                                            | BindingFlags.Public
                                            | BindingFlags.ExactBinding, null,
                                             new object[] { serviceFilePath, new string[0] }, CultureInfo.CurrentCulture,
                                            new object[0]).Unwrap() as AssemblyInstaller)
            {
                myAssemblyInstaller.UseNewContext = true;
                // Passing null means no saved state from an earlier install is supplied.
                myAssemblyInstaller.Uninstall(null);
                // After this, the domain is unloaded, which releases the service assembly the
                // installer loaded into it.
                myAssemblyInstaller.Dispose();
            }
            //强行卸载，
            AppDomain.Unload(domain);
        }
        public void ServiceStart(string serviceName)
        {
            using (ServiceController theController = new ServiceController(serviceName))
            {
                // Start is requested only from Stopped, and the call returns without waiting for
                // the service to reach Running.
                if (theController.Status == ServiceControllerStatus.Stopped)
                {
                    theController.Start();
                }
            }
        }

        public void ServiceStop(string serviceName)
        {
            using (ServiceController theController = new ServiceController(serviceName))
            {
                // Only a Running service is stopped; paused or pending services are left as they
                // are.
                if (theController.Status == ServiceControllerStatus.Running)
                {
                    theController.Stop();
                }
            }
        }
    }
}
