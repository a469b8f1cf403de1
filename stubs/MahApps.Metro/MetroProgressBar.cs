// Stand-in for MahApps.Metro's MetroProgressBar (not served by any registry here): a plain ProgressBar.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class MetroProgressBar : ProgressBar
    {
    }
}
