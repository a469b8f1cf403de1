// Stand-in for the Windows Script Host's WshShell (IWshRuntimeLibrary, a COM server of Windows; no registry
// serves an interop assembly for it). Only what the callers use: CreateShortcut, giving an IWshShortcut whose
// TargetPath is read, changed and saved. On Windows it drives the script host late bound through IDispatch
// (CLSID 72C24DD5-D70A-438B-8A42-98424B88AFB8, as 024 and 040 name it); where there is no script host,
// CreateShortcut throws PlatformNotSupportedException.
// Compiled into the IWshRuntimeLibrary project in 024_BribeRex/src/IWshRuntimeLibrary/.
using System;
using System.Reflection;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        private static readonly Guid ShellClsid = new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8");
        private object shell;

        public object CreateShortcut(string PathLink)
        {
            if (shell == null)
            {
                Type type = Type.GetTypeFromCLSID(ShellClsid, false);
                if (type == null || Environment.OSVersion.Platform != PlatformID.Win32NT)
                {
                    throw new PlatformNotSupportedException("Windows Script Host is not available");
                }
                shell = Activator.CreateInstance(type);
            }
            object link = shell.GetType().InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { PathLink });
            return new WshShortcut(link);
        }

        private class WshShortcut : IWshShortcut
        {
            private readonly object link;

            public WshShortcut(object link)
            {
                this.link = link;
            }

            public string FullName
            {
                get { return (string)Invoke("FullName", BindingFlags.GetProperty); }
            }

            public string TargetPath
            {
                get { return (string)Invoke("TargetPath", BindingFlags.GetProperty); }
                set { Invoke("TargetPath", BindingFlags.SetProperty, value); }
            }

            public void Save()
            {
                Invoke("Save", BindingFlags.InvokeMethod);
            }

            private object Invoke(string name, BindingFlags flags, params object[] args)
            {
                return link.GetType().InvokeMember(name, flags, null, link, args);
            }
        }
    }
}
