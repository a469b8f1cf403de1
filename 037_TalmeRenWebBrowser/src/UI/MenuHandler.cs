/*
 * Removes every entry from the page's context menu, so right-clicking shows nothing. The other
 * callbacks return false or do nothing, leaving default handling, which then has no items to show.
 */
using CefSharp;

namespace TalmeRen.WebBrowser.UI
{
  public class MenuHandler : IContextMenuHandler
  {
    public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
    {
      // Clearing here, before the menu is shown, is what suppresses it.
      model.Clear();
    }

    public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
    {
      return false;
    }

    public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
    {
    }

    public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
    {
      return false;
    }
  }
}
