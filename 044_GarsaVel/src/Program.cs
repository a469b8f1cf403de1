using System.ServiceProcess;

namespace GarsaVel
{
    internal static class Program
    {
        private static void Main()
        {
            ServiceBase.Run(new GarsaVelService());
        }
    }
}
