/*
 * The key handler returns bool; with several subscribers, the raiser sees only the last result.
 */
using Microsoft.Win32;
using TalmeRen.Utilities;
using BrasatorLog;
using System.Windows.Forms;

namespace TalmeRen.Utilities
{
    public delegate bool RawKeyEventHandler(object sender, RawKeyEventArgs args);
}
