/*
 * Contract for an application class to receive external command-line arguments and report a bool
 * result.
 */
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;
using System.Windows;

namespace Microsoft.Shell
{
    /// <summary>
    /// 建议由应用程序类来实现此接口。
    /// </summary>
    public interface ISingleInstanceApp
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }
}
