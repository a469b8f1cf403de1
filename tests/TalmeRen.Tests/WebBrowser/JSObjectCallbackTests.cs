/*
 * Checks that each script-facing method on JSObjectCallback raises its own event, with the
 * callback as sender and the method's string as payload.
 */
using System;
using System.Collections.Generic;
using TalmeRen.WebBrowser;
using Xunit;

namespace TalmeRen.Tests.WebBrowser
{
    public class JSObjectCallbackTests
    {
        [Fact]
        public void EachScriptCallRaisesItsOwnEventWithThePayload()
        {
            var callback = new JSObjectCallback();
            var raised = new List<string>();
            // The local function builds a handler that checks the sender and records
            // "name:payload", so one list shows which event fired, in what order and with what
            // argument.
            EventHandler<string> record(string name) => (s, e) => { Assert.Same(callback, s); raised.Add(name + ":" + e); };
            callback.AddToBoardByUrlEvent += record("url");
            callback.AddToBoardByPPTEvent += record("ppt");
            callback.AddToBoardByStreamEvent += record("stream");
            callback.HomeworkCompareEvent += record("homework");
            callback.AddToBoardForPoetryEvent += record("poetry");
            callback.PageEndEvent += record("end");

            callback.AddToBoardByUrl("a");
            callback.AddToBoardByPPT("b");
            callback.AddToBoardByStream("c");
            callback.HomeworkCompare("d");
            callback.AddToBoardForPoetry("e");
            callback.PageEnd("f");
            // ScanCode is called too, but the expected list has only the six entries above, so it
            // must raise none of the subscribed events.
            callback.ScanCode("ticket", "key");

            Assert.Equal(new[] { "url:a", "ppt:b", "stream:c", "homework:d", "poetry:e", "end:f" }, raised);
        }
    }
}
