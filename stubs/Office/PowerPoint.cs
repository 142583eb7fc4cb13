// Stand-in for PowerPoint automation (namespace Microsoft.Office.Interop.PowerPoint), a plain
// model of the host program: Presentations.Open reads a .pptx package (a zip) and counts its
// ppt/slides/slideN.xml entries, a slide show keeps its current position and nothing is shown on
// screen. Closing, quitting and exporting do nothing.
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSlideShowType
    {
        ppShowTypeKiosk
    }

    /// <summary>
    /// The automation application. Creating it always works.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Presentations = new Presentations();
        }

        public Presentations Presentations { get; private set; }

        /// <summary>
        /// Always null: the stand-in keeps no record of open presentations.
        /// </summary>
        public Presentation ActivePresentation { get; }

        public MsoTriState Visible { get; set; }

        public void Quit()
        {
        }
    }

    public class Presentations
    {
        private static readonly Regex SlideEntry = new Regex(@"^ppt/slides/slide\d+\.xml$", RegexOptions.IgnoreCase);

        internal Presentations()
        {
        }

        /// <summary>
        /// Opens a .pptx. A missing file or one that is not a zip package throws (IOException /
        /// InvalidDataException), as opening a bad file fails in the host program.
        /// </summary>
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            int count = 0;
            using (ZipArchive zip = ZipFile.OpenRead(FileName))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (SlideEntry.IsMatch(entry.FullName))
                    {
                        count++;
                    }
                }
            }
            return new Presentation(count);
        }
    }

    /// <summary>
    /// An open presentation. SlideShowWindow is null until SlideShowSettings.Run starts a show.
    /// </summary>
    public class Presentation
    {
        internal Presentation(int slideCount)
        {
            Slides = new Slides(slideCount);
            SlideShowSettings = new SlideShowSettings(this);
        }

        public Slides Slides { get; private set; }

        public SlideShowSettings SlideShowSettings { get; private set; }

        public SlideShowWindow SlideShowWindow { get; internal set; }

        public void Close()
        {
        }
    }

    /// <summary>
    /// The slides of a presentation.
    /// </summary>
    public class Slides : IEnumerable<Slide>
    {
        private readonly List<Slide> _slides = new List<Slide>();

        internal Slides(int count)
        {
            for (int i = 0; i < count; i++)
            {
                _slides.Add(new Slide());
            }
        }

        public int Count
        {
            get { return _slides.Count; }
        }

        public IEnumerator<Slide> GetEnumerator()
        {
            return _slides.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _slides.GetEnumerator();
        }
    }

    public class Slide
    {
        internal Slide()
        {
        }

        /// <summary>
        /// Writes no file.
        /// </summary>
        public void Export(string FileName, string FilterName, int ScaleWidth, int ScaleHeight)
        {
        }
    }

    /// <summary>
    /// How a show runs. Run starts the show at StartingSlide.
    /// </summary>
    public class SlideShowSettings
    {
        private readonly Presentation _presentation;

        internal SlideShowSettings(Presentation presentation)
        {
            _presentation = presentation;
        }

        public MsoTriState LoopUntilStopped { get; set; }

        public int StartingSlide { get; set; }

        public int EndingSlide { get; set; }

        public PpSlideShowType ShowType { get; set; }

        public SlideShowWindow Run()
        {
            _presentation.SlideShowWindow = new SlideShowWindow(StartingSlide);
            return _presentation.SlideShowWindow;
        }
    }

    /// <summary>
    /// The (invisible) window of a running show. HWND is 0: there is no real window.
    /// </summary>
    public class SlideShowWindow
    {
        internal SlideShowWindow(int position)
        {
            View = new SlideShowView(position);
        }

        public SlideShowView View { get; private set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public float Left { get; set; }

        public float Top { get; set; }

        public int HWND
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// The position of a running show, 1-based: Next and Previous move it by one, GotoSlide sets
    /// it.
    /// </summary>
    public class SlideShowView
    {
        internal SlideShowView(int position)
        {
            CurrentShowPosition = position;
        }

        public int CurrentShowPosition { get; private set; }

        public void Next()
        {
            CurrentShowPosition++;
        }

        public void Previous()
        {
            CurrentShowPosition--;
        }

        public void GotoSlide(int Index, MsoTriState ResetSlide)
        {
            CurrentShowPosition = Index;
        }
    }

    // The three types below are only named as field types by the caller; none of their members
    // is used.
    public class SlideShowWindows
    {
    }

    public class SlideShowTransition
    {
    }

    public class SlideRange
    {
    }
}
