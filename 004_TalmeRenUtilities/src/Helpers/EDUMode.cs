/*
 * Holds one AppStartupMode value behind a lazily created single instance, so every part of the
 * program reads and sets the same mode.
 */
using TalmeRen.Enumerates;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 当前的系统模式，各部分共用
    /// </summary>
    public class EDUMode
    {
        private static EDUMode instance;

        public static EDUMode Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EDUMode();
                }
                return instance;
            }
        }

        public AppStartupMode StartupMode { get; set; }
    }
}
