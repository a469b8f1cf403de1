using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace GarsaVel
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
            Installers.Add(new ServiceInstaller { ServiceName = "GarsaVel", StartType = ServiceStartMode.Automatic });
        }
    }
}
