/*
 * Exposes one object to page scripts. Each public method raises its matching event with the string
 * it receives. The delegate is first copied to a local, so a handler removed between the null
 * check and the call cannot cause a null invocation. With no subscribers a call does nothing.
 * WndResourceCenter subscribes to the board and PageEnd events. HomeworkCompareEvent has no
 * subscriber in the code shown here.
 */
using System;

namespace TalmeRen.WebBrowser
{
  public class JSObjectCallback
  {
    public event EventHandler<string> AddToBoardByUrlEvent;

    public void AddToBoardByUrl(string url)
    {
      EventHandler<string> boardByUrlEvent = this.AddToBoardByUrlEvent;
      if (boardByUrlEvent == null)
        return;
      boardByUrlEvent(this, url);
    }

    public event EventHandler<string> AddToBoardByPPTEvent;

    public void AddToBoardByPPT(string url)
    {
      EventHandler<string> boardByPptEvent = this.AddToBoardByPPTEvent;
      if (boardByPptEvent == null)
        return;
      boardByPptEvent(this, url);
    }

    public event EventHandler<string> AddToBoardByStreamEvent;

    public void AddToBoardByStream(string url)
    {
      EventHandler<string> boardByStreamEvent = this.AddToBoardByStreamEvent;
      if (boardByStreamEvent == null)
        return;
      boardByStreamEvent(this, url);
    }

    public event EventHandler<string> HomeworkCompareEvent;

    /// <summary>
    /// Unlike the other methods, the argument is passed on as general data, not as a URL.
    /// </summary>
    public void HomeworkCompare(string data)
    {
      EventHandler<string> homeworkCompareEvent = this.HomeworkCompareEvent;
      if (homeworkCompareEvent == null)
        return;
      homeworkCompareEvent(this, data);
    }

    public void ScanCode(string ticket, string ckey)
    {
    }

    public event EventHandler<string> AddToBoardForPoetryEvent;

    public void AddToBoardForPoetry(string url)
    {
      EventHandler<string> boardForPoetryEvent = this.AddToBoardForPoetryEvent;
      if (boardForPoetryEvent == null)
        return;
      boardForPoetryEvent(this, url);
    }

    public event EventHandler<string> PageEndEvent;

    /// <summary>
    /// WndResourceCenter handles this by stopping its close timer, so a script calling it keeps the
    /// window open.
    /// </summary>
    public void PageEnd(string url)
    {
      EventHandler<string> pageEndEvent = this.PageEndEvent;
      if (pageEndEvent == null)
        return;
      pageEndEvent(this, url);
    }
  }
}
