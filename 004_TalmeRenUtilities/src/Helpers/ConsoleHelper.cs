/*
 * Writes a console line headed by the local time to the millisecond, as in "14:03:07.250 ready".
 */
using System;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 调试输出
    /// </summary>
    public static class ConsoleHelper
    {
        public static void WriteLine(string message)
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {message}");
        }
    }
}
