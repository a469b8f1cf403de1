// Stand-in for PowerPoint (Microsoft.Office.Interop.PowerPoint), a host program reached over COM that is not
// present here: the PowerPoint types that 020's interop files, 016, 020 and 036 name and 020's folder does not
// hold, with the members called (the slide-show events included, which nothing raises here). PowerPoint is not started: creating an Application throws the COMException of a COM
// class that is not registered (REGDB_E_CLASSNOTREG), as on a machine without Office, and a running PowerPoint
// is not seen through these interfaces (their IIDs are this stand-in's own).
// Compiled into the interop project in 020_BrabeRen/src/Microsoft/.
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    [ComImport]
    [Guid("6C1D2E0A-3A57-4F0B-9C51-0B7E6A1F2001")]
    [CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        Presentations Presentations { get; }

        Presentation ActivePresentation { get; }

        SlideShowWindows SlideShowWindows { get; }

        event EApplication_SlideShowBeginEventHandler SlideShowBegin;

        event EApplication_SlideShowEndEventHandler SlideShowEnd;

        event EApplication_SlideShowNextSlideEventHandler SlideShowNextSlide;

        event EApplication_SlideShowNextClickEventHandler SlideShowNextClick;

        void Quit();
    }

    public delegate void EApplication_SlideShowBeginEventHandler(SlideShowWindow Wn);

    public delegate void EApplication_SlideShowNextClickEventHandler(SlideShowWindow Wn, Effect nEffect);

    public class ApplicationClass
    {
        public ApplicationClass()
        {
            throw new COMException("PowerPoint is not present on this machine.", unchecked((int)0x80040154));
        }
    }

    [ComImport]
    [Guid("6C1D2E0A-3A57-4F0B-9C51-0B7E6A1F2002")]
    public interface Collection : IEnumerable
    {
        int Count { get; }
    }

    [ComImport]
    [Guid("6C1D2E0A-3A57-4F0B-9C51-0B7E6A1F2003")]
    public interface Presentations : Collection
    {
        Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue);
    }

    [ComImport]
    [Guid("6C1D2E0A-3A57-4F0B-9C51-0B7E6A1F2004")]
    public interface Presentation
    {
        Slides Slides { get; }

        string Name { get; }

        string FullName { get; }

        string Path { get; }

        SlideShowWindow SlideShowWindow { get; }

        SlideShowSettings SlideShowSettings { get; }

        PageSetup PageSetup { get; }

        Master SlideMaster { get; }

        void Save();

        void Close();
    }

    [ComImport]
    [Guid("6C1D2E0A-3A57-4F0B-9C51-0B7E6A1F2005")]
    public interface Slide
    {
        int SlideIndex { get; }

        Shapes Shapes { get; }

        void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0);
    }

    [ComImport]
    [Guid("6C1D2E0A-3A57-4F0B-9C51-0B7E6A1F2006")]
    public interface Shape
    {
    }

    [ComImport]
    [Guid("6C1D2E0A-3A57-4F0B-9C51-0B7E6A1F2007")]
    public interface Master
    {
        float Width { get; }

        float Height { get; }
    }

    [ComImport]
    [Guid("6C1D2E0A-3A57-4F0B-9C51-0B7E6A1F2008")]
    public interface Effect
    {
    }
}
