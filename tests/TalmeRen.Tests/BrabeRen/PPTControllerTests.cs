/*
 * Drives PPTController through hand-written fakes of the PowerPoint interop types: the fake
 * application's active presentation hands out a show window, and that window's view logs each
 * navigation call it receives. The test sets PPTApplication, then issues next, previous and
 * go-to-slide commands. It waits for the logged calls to appear, then checks their order and the
 * index the controller reports.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BrabeRen.PPTCore;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Xunit;

namespace TalmeRen.Tests.BrabeRen
{
    public class PPTControllerTests
    {
        [Fact]
        public void PageCommandsTurnTheRunningShowOfTheActivePresentation()
        {
            var view = new FakeView();
            var controller = new PPTController { PPTApplication = new FakeApplication(new FakePresentation(new FakeShowWindow(view))) };
            // The test polls the log instead of checking right after each command, so calls may
            // reach the view after the command method has returned; the short pauses space the
            // steps apart.
            Thread.Sleep(50);

            controller.NextPage();
            Assert.True(view.WaitFor(1));
            Thread.Sleep(50);
            controller.PreviousPage();
            Assert.True(view.WaitFor(2));
            // QuickPositioning(4) is expected to become GotoSlide(4, msoTrue); this call is not
            // waited for, only given the 100 ms sleep below before the log is read.
            controller.QuickPositioning(4);

            Thread.Sleep(100);
            Assert.Equal(new[] { "Next", "Previous", "GotoSlide 4 msoTrue" }, view.Calls.ToArray());
            // FakeSlide.SlideIndex and CurrentShowPosition both report 3, so this holds whichever
            // of the two the controller reads.
            Assert.Equal(3, controller.GetCurrentIndex());
        }

        private class FakeView : SlideShowView
        {
            /// <summary>
            /// ConcurrentQueue keeps calls in arrival order and can be filled from another thread
            /// while the test reads its Count.
            /// </summary>
            public readonly ConcurrentQueue<string> Calls = new ConcurrentQueue<string>();

            public bool WaitFor(int count)
            {
                // Polls for up to 5 seconds and returns false on timeout, so a call that never
                // arrives fails the assertion instead of hanging the test.
                return SpinWait.SpinUntil(() => Calls.Count >= count, 5000);
            }

            public int Zoom => 100;
            public Slide Slide => new FakeSlide();
            public PpSlideShowState State { get; set; }
            public void Next() => Calls.Enqueue("Next");
            public void Previous() => Calls.Enqueue("Previous");
            public void GotoSlide(int Index, MsoTriState ResetSlide = MsoTriState.msoTrue) => Calls.Enqueue($"GotoSlide {Index} {ResetSlide}");
            public void Exit() => Calls.Enqueue("Exit");
            public int CurrentShowPosition => 3;
        }

        private class FakeSlide : Slide
        {
            public int SlideIndex => 3;
            public Shapes Shapes => null;
            public void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0) { }
        }

        private class FakeShowWindow : SlideShowWindow
        {
            public FakeShowWindow(SlideShowView view) { View = view; }
            public SlideShowView View { get; }
            public MsoTriState Active => MsoTriState.msoTrue;
            public Presentation Presentation => null;
            public float Left { get; set; }
            public float Top { get; set; }
            public float Width { get; set; }
            public float Height { get; set; }
        }

        private class FakePresentation : Presentation
        {
            public FakePresentation(SlideShowWindow window) { SlideShowWindow = window; }
            public Slides Slides => null;
            public string Name => "lesson.pptx";
            public string FullName => "/tmp/lesson.pptx";
            public string Path => "/tmp";
            public SlideShowWindow SlideShowWindow { get; }
            public SlideShowSettings SlideShowSettings => null;
            public PageSetup PageSetup => null;
            public Master SlideMaster => null;
            public void Save() { }
            public void Close() { }
        }

        private class FakeApplication : Microsoft.Office.Interop.PowerPoint.Application
        {
            public FakeApplication(Presentation presentation) { ActivePresentation = presentation; }
            public Presentations Presentations => null;
            public Presentation ActivePresentation { get; }
            public SlideShowWindows SlideShowWindows => null;
            public event EApplication_SlideShowBeginEventHandler SlideShowBegin;
            public event EApplication_SlideShowEndEventHandler SlideShowEnd;
            public event EApplication_SlideShowNextSlideEventHandler SlideShowNextSlide;
            public event EApplication_SlideShowNextClickEventHandler SlideShowNextClick;
            public void Quit() { }
        }
    }
}
