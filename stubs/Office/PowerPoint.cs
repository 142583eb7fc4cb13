// Stand-in for PowerPoint automation (namespace Microsoft.Office.Interop.PowerPoint). PowerPoint
// is a host program and cannot be had here, so this is a plain model of it: Presentations.Open
// reads a .pptx package (a zip) and counts its ppt/slides/slideN.xml entries, a slide show keeps
// its current position (next, previous, go to, loop, exit) and nothing is shown on screen.
// Slide.Export writes a blank white BMP of the asked size.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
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
    /// The automation application. Creating it always works here.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Presentations = new Presentations(this);
            Visible = MsoTriState.msoFalse;
        }

        public Presentations Presentations { get; private set; }

        /// <summary>
        /// The presentation opened last and not closed since, or null.
        /// </summary>
        public Presentation ActivePresentation
        {
            get { return Presentations.Last(); }
        }

        public MsoTriState Visible { get; set; }

        /// <summary>
        /// Closes every open presentation.
        /// </summary>
        public void Quit()
        {
            Presentations.CloseAll();
        }
    }

    /// <summary>
    /// The open presentations of an application.
    /// </summary>
    public class Presentations
    {
        private readonly List<Presentation> _open = new List<Presentation>();
        private readonly Application _application;

        internal Presentations(Application application)
        {
            _application = application;
        }

        /// <summary>
        /// Opens a .pptx. A missing file or one that is not a zip package throws (IOException /
        /// InvalidDataException), as opening a bad file fails in the host program.
        /// </summary>
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            Presentation presentation = new Presentation(this, FileName, CountSlides(FileName));
            _open.Add(presentation);
            return presentation;
        }

        internal Presentation Last()
        {
            return _open.Count == 0 ? null : _open[_open.Count - 1];
        }

        internal void Remove(Presentation presentation)
        {
            _open.Remove(presentation);
        }

        internal void CloseAll()
        {
            foreach (Presentation presentation in _open.ToArray())
            {
                presentation.Close();
            }
        }

        private static int CountSlides(string fileName)
        {
            Regex slideEntry = new Regex(@"^ppt/slides/slide\d+\.xml$", RegexOptions.IgnoreCase);
            int count = 0;
            using (ZipArchive zip = ZipFile.OpenRead(fileName))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (slideEntry.IsMatch(entry.FullName))
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }

    /// <summary>
    /// An open presentation. SlideShowWindow is null until SlideShowSettings.Run starts a show
    /// and again after the show exits or the presentation closes.
    /// </summary>
    public class Presentation
    {
        private readonly Presentations _owner;

        internal Presentation(Presentations owner, string fileName, int slideCount)
        {
            _owner = owner;
            FullName = fileName;
            Slides = new Slides(slideCount);
            SlideShowSettings = new SlideShowSettings(this);
        }

        public string FullName { get; private set; }

        public Slides Slides { get; private set; }

        public SlideShowSettings SlideShowSettings { get; private set; }

        public SlideShowWindow SlideShowWindow { get; internal set; }

        public void Close()
        {
            if (SlideShowWindow != null)
            {
                SlideShowWindow.View.Exit();
            }
            _owner.Remove(this);
        }
    }

    /// <summary>
    /// The slides of a presentation, numbered from 1.
    /// </summary>
    public class Slides : IEnumerable<Slide>
    {
        private readonly List<Slide> _slides = new List<Slide>();

        internal Slides(int count)
        {
            for (int i = 1; i <= count; i++)
            {
                _slides.Add(new Slide(i));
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
        internal Slide(int slideIndex)
        {
            SlideIndex = slideIndex;
        }

        /// <summary>
        /// 1-based position in the presentation.
        /// </summary>
        public int SlideIndex { get; private set; }

        /// <summary>
        /// Writes a blank white picture of ScaleWidth x ScaleHeight pixels to FileName as a
        /// 24-bit BMP, whatever FilterName asks for (no renderer exists here).
        /// </summary>
        public void Export(string FileName, string FilterName, int ScaleWidth, int ScaleHeight)
        {
            int width = Math.Max(1, ScaleWidth);
            int height = Math.Max(1, ScaleHeight);
            int rowBytes = (width * 3 + 3) / 4 * 4;
            int pixelBytes = rowBytes * height;
            using (BinaryWriter writer = new BinaryWriter(new FileStream(FileName, FileMode.Create, FileAccess.Write)))
            {
                writer.Write((byte)'B');
                writer.Write((byte)'M');
                writer.Write(54 + pixelBytes);
                writer.Write(0);
                writer.Write(54);
                writer.Write(40);
                writer.Write(width);
                writer.Write(height);
                writer.Write((short)1);
                writer.Write((short)24);
                writer.Write(0);
                writer.Write(pixelBytes);
                writer.Write(3780);
                writer.Write(3780);
                writer.Write(0);
                writer.Write(0);
                byte[] row = new byte[rowBytes];
                for (int i = 0; i < width * 3; i++)
                {
                    row[i] = 0xFF;
                }
                for (int y = 0; y < height; y++)
                {
                    writer.Write(row);
                }
            }
        }
    }

    /// <summary>
    /// How a show runs: slide range, looping and kind. Run starts the show at StartingSlide.
    /// </summary>
    public class SlideShowSettings
    {
        private readonly Presentation _presentation;

        internal SlideShowSettings(Presentation presentation)
        {
            _presentation = presentation;
            StartingSlide = 1;
            EndingSlide = presentation.Slides.Count;
            LoopUntilStopped = MsoTriState.msoFalse;
            ShowType = PpSlideShowType.ppShowTypeKiosk;
        }

        public MsoTriState LoopUntilStopped { get; set; }

        public int StartingSlide { get; set; }

        public int EndingSlide { get; set; }

        public PpSlideShowType ShowType { get; set; }

        public SlideShowWindow Run()
        {
            if (_presentation.SlideShowWindow != null)
            {
                _presentation.SlideShowWindow.View.Exit();
            }
            SlideShowWindow window = new SlideShowWindow(_presentation, this);
            _presentation.SlideShowWindow = window;
            return window;
        }
    }

    /// <summary>
    /// The (invisible) window of a running show. HWND is 0: there is no real window.
    /// </summary>
    public class SlideShowWindow
    {
        internal SlideShowWindow(Presentation presentation, SlideShowSettings settings)
        {
            View = new SlideShowView(presentation, this, settings);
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
    /// The position of a running show, 1-based. The show runs over StartingSlide..EndingSlide
    /// (clamped to the presentation). Next past the end and Previous before the start wrap round
    /// when the show loops, and otherwise stay put.
    /// </summary>
    public class SlideShowView
    {
        private readonly Presentation _presentation;
        private readonly SlideShowWindow _window;
        private readonly int _first;
        private readonly int _last;
        private readonly bool _loop;

        internal SlideShowView(Presentation presentation, SlideShowWindow window, SlideShowSettings settings)
        {
            _presentation = presentation;
            _window = window;
            int count = presentation.Slides.Count;
            _first = Math.Max(1, Math.Min(settings.StartingSlide, count));
            _last = Math.Max(_first, Math.Min(settings.EndingSlide, count));
            _loop = settings.LoopUntilStopped != MsoTriState.msoFalse;
            CurrentShowPosition = count == 0 ? 0 : _first;
        }

        public int CurrentShowPosition { get; private set; }

        public void Next()
        {
            if (CurrentShowPosition == 0)
            {
                return;
            }
            if (CurrentShowPosition < _last)
            {
                CurrentShowPosition++;
            }
            else if (_loop)
            {
                CurrentShowPosition = _first;
            }
        }

        public void Previous()
        {
            if (CurrentShowPosition == 0)
            {
                return;
            }
            if (CurrentShowPosition > _first)
            {
                CurrentShowPosition--;
            }
            else if (_loop)
            {
                CurrentShowPosition = _last;
            }
        }

        /// <summary>
        /// Goes to slide Index (1-based). An index outside the presentation throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void GotoSlide(int Index, MsoTriState ResetSlide)
        {
            if (Index < 1 || Index > _presentation.Slides.Count)
            {
                throw new ArgumentOutOfRangeException("Index");
            }
            CurrentShowPosition = Index;
        }

        /// <summary>
        /// Ends the show: the presentation has no show window afterwards.
        /// </summary>
        public void Exit()
        {
            if (_presentation.SlideShowWindow == _window)
            {
                _presentation.SlideShowWindow = null;
            }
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
