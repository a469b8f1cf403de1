/*
 * Reads one registry value as text under a given root key, turning an empty subkey path, a missing
 * key or a missing value into an empty string.
 */
using Microsoft.Win32;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 注册表读取
    /// </summary>
    public static class RegistHelper
    {
        /// <summary>
        /// 读取 root\subKey 下名为 name 的值；键或值不存在时返回空字符串
        /// </summary>
        public static string GetRegistData(RegistryKey root, string subKey, string name)
        {
            if (string.IsNullOrEmpty(subKey))
            {
                return string.Empty;
            }
            using (RegistryKey key = root.OpenSubKey(subKey))
            {
                // Non-string values such as DWORDs come back through ToString, e.g. 1 becomes "1".
                return key?.GetValue(name)?.ToString() ?? string.Empty;
            }
        }
    }
}
