using System;
using Microsoft.Win32;
using TalmeRen.Cloud;

namespace TalmeRen.Tests
{
    /// <summary>
    /// Points CloudCenter at a domain through the CloudDomain setting (HKCU\Software\TalmeRen), from which
    /// InitUrl builds every URL; Dispose puts the old setting back.
    /// </summary>
    internal sealed class CloudDomainSetting : IDisposable
    {
        private const string SettingKey = "Software\\TalmeRen";

        private readonly object oldDomain;

        public CloudDomainSetting(string domain)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(SettingKey))
            {
                oldDomain = key.GetValue("CloudDomain");
                key.SetValue("CloudDomain", domain);
            }
            CloudCenter.Instance.InitUrl();
        }

        public void Dispose()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(SettingKey))
            {
                if (oldDomain == null)
                {
                    key.DeleteValue("CloudDomain", false);
                }
                else
                {
                    key.SetValue("CloudDomain", oldDomain);
                }
            }
            CloudCenter.Instance.InitUrl();
        }
    }
}
