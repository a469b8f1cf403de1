// Plain stand-in for the small Flash player window of the virtual lab: the Flash player is a renderer
// that is not rebuilt here. The window opens where the lab places it and names the movie it was given.
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.FlashPlayer
{
    public class WinFlashPlayerMini : Window
    {
        public WinFlashPlayerMini(string strPath)
        {
            Title = Path.GetFileName(strPath);
            WindowStartupLocation = WindowStartupLocation.Manual;
            ShowInTaskbar = false;
            Content = new TextBlock
            {
                Text = strPath,
                TextWrapping = TextWrapping.Wrap,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }
    }
}
