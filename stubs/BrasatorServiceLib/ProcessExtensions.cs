// Stand-in for the maker's service library BrasatorServiceLib (no registry serves it), written from
// its callers in 044: ends the running processes of a program.
using System;
using System.Diagnostics;

namespace BrasatorServiceLib
{
    public static class ProcessExtensions
    {
        public static void KillProcess(string processName)
        {
            foreach (Process process in Process.GetProcessesByName(processName))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception ex)
                {
                    Logging.Error(ex);
                }
            }
        }
    }
}
