/*
 * Sets up the process-wide Chromium runtime once, before any browser control is created.
 * Initialize hooks an assembly resolver that loads CefSharp assemblies from the "x86" folder under
 * the application base, then builds the settings and calls Cef.Initialize. IsInit is set only
 * after both steps succeed, so a later call after a failure tries again. Shutdown tears the
 * runtime down only when this helper started it and Cef still reports it running, and it swallows
 * any error. Failures during start-up or assembly loading are shown in an error dialog instead of
 * being thrown.
 */
using CefSharp;
using TalmeRen.ExMessageBox;
using System;
using System.Runtime.CompilerServices;

namespace TalmeRen.WebBrowser
{
  public static class CefSharpHelper
  {
    public static bool IsInit;

    public static void Initialize()
    {
      try
      {
        if (CefSharpHelper.IsInit)
          return;
        // The resolver must be attached before InitializeCefSharp runs, because that method's
        // CefSharp types are loaded through it from the x86 folder.
        AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CefSharpHelper.Resolver);
        CefSharpHelper.InitializeCefSharp();
        // If anything above throws, the flag stays false and the next Initialize call repeats both
        // steps.
        CefSharpHelper.IsInit = true;
      }
      catch (Exception ex)
      {
        ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
      }
    }

    /// <summary>
    /// NoInlining keeps the CefSharp type references in their own method, so the JIT resolves them
    /// only when this is called, after the resolver is hooked.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void InitializeCefSharp()
    {
      CefSettings cefSettings = new CefSettings();
      cefSettings.BrowserSubprocessPath = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "x86", "CefSharp.BrowserSubprocess.exe");
      // Cache and plugin paths hang off the project root when running from bin\Debug or
      // bin\Release (see GetCurrentAppRootPath).
      string currentAppRootPath = CefSharpHelper.GetCurrentAppRootPath();
      cefSettings.Locale = "zh-CN";
      cefSettings.AcceptLanguageList = "zh-CN,zh";
      cefSettings.CachePath = currentAppRootPath + "\\Cache";
      cefSettings.PersistSessionCookies = true;
      cefSettings.CefCommandLineArgs["enable-system-flash"] = "1";
      cefSettings.CefCommandLineArgs.Add("ppapi-flash-path", currentAppRootPath + "\\Plugins\\pepflashplayer64_29_0_0_171.dll");
      cefSettings.CefCommandLineArgs.Add("ppapi-flash-version", "64.29.0.0.171");
      cefSettings.CefCommandLineArgs.Add("enable-media-stream", "1");
      cefSettings.IgnoreCertificateErrors = false;
      // When Cef was already started elsewhere, the settings built above are dropped.
      if (Cef.IsInitialized)
        return;
      Cef.Initialize(cefSettings, false, (IBrowserProcessHandler) null);
    }

    public static string GetCurrentAppRootPath()
    {
      string currentAppDirectory = CefSharpHelper.GetCurrentAppDirectory();
      // The match is case-insensitive. GetFullPath("../..") resolves against the process's current
      // directory, not the application base: with the current directory at C:\Proj\bin\Debug it
      // yields C:\Proj.
      if (currentAppDirectory.ToLower().Contains("bin\\debug") || currentAppDirectory.ToLower().Contains("bin\\release"))
        currentAppDirectory = System.IO.Path.GetFullPath("../..");
      return currentAppDirectory;
    }

    public static string GetCurrentAppDirectory()
    {
      return AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
    }

    private static System.Reflection.Assembly Resolver(object sender, ResolveEventArgs args)
    {
      if (args.Name.StartsWith("CefSharp"))
      {
        try
        {
          // Keeps the simple name before the first comma, e.g. "CefSharp.Core, Version=...,
          // Culture=neutral" becomes "CefSharp.Core.dll".
          string dllName = args.Name.Split(new char[1] { ',' }, 2)[0] + ".dll";
          string path = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "x86", dllName);
          // Returning null tells the runtime this handler could not supply the assembly.
          return !System.IO.File.Exists(path) ? null : System.Reflection.Assembly.LoadFile(path);
        }
        catch (Exception ex)
        {
          ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
        }
      }
      return null;
    }

    public static void Shutdown()
    {
      try
      {
        // Skips shutdown when this helper never initialized Cef.
        if (!CefSharpHelper.IsInit || !Cef.IsInitialized)
          return;
        Cef.Shutdown();
      }
      catch (Exception)
      {
      }
    }
  }
}
