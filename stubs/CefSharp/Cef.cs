// Stand-in for CefSharp's engine start-up (Cef, CefSettings, CefSharpSettings), a browser engine that no registry
// here serves. No engine is started: Initialize only marks the engine as initialised, Shutdown
// marks it as shut down again.
using System.Collections.Generic;

namespace CefSharp
{
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettings cefSettings, bool performDependencyCheck, IBrowserProcessHandler browserProcessHandler)
        {
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }
    }

    public class CefSettings
    {
        public string Locale { get; set; }

        public string AcceptLanguageList { get; set; }

        public string BrowserSubprocessPath { get; set; }

        public string CachePath { get; set; }

        public bool PersistSessionCookies { get; set; }

        public bool IgnoreCertificateErrors { get; set; }

        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }

    public static class CefSharpSettings
    {
        public static bool LegacyJavascriptBindingEnabled { get; set; }
    }

    public class BindingOptions
    {
        public bool CamelCaseJavascriptNames { get; set; }
    }

    public interface IBrowserProcessHandler
    {
    }
}
