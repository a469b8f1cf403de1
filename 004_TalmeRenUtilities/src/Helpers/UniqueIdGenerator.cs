/*
 * Hands out new GUIDs as identifiers through one lazily created shared instance.
 */
using System;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 生成不重复的标识，可用于文件名
    /// </summary>
    public class UniqueIdGenerator
    {
        private static UniqueIdGenerator instance;

        public static UniqueIdGenerator Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UniqueIdGenerator();
                }
                return instance;
            }
        }

        public string GetUniqueId()
        {
            // Format "N" gives 32 hex digits with no hyphens or braces, which suits file names.
            return Guid.NewGuid().ToString("N");
        }
    }
}
