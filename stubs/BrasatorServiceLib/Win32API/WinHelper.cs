// Stand-in for the maker's service library BrasatorServiceLib (no registry serves it), written from
// its callers in 044: starts a program with its arguments, in the program's own folder.
using System.Diagnostics;
using System.IO;

namespace BrasatorServiceLib.Win32API
{
    public static class WinHelper
    {
        public static void StartProcess(string filePath, string param)
        {
            var startInfo = new ProcessStartInfo(filePath, param)
            {
                WorkingDirectory = Path.GetDirectoryName(filePath)
            };
            Process.Start(startInfo);
        }
    }
}
