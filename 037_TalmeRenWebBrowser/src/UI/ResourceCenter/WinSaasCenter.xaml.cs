/*
 * A browser window that adds only its XAML-defined content to WinBrowser.
 */
using TalmeRen.Entity;
using System.Windows;

namespace TalmeRen.WebBrowser.UI.ResourceCenter
{
  public partial class WinSaasCenter : WinBrowser
  {
    public WinSaasCenter(string url)
      : base(url)
    {
      this.InitializeComponent();
    }
  }
}
