// Stand-in for the Spire.Presentation library (namespace Spire.Presentation): a presentation
// read from a .pptx package (a zip). It counts the ppt/slides/slideN.xml entries and takes the
// slide size from ppt/presentation.xml (sldSz, in EMU) or 960x540 points. Slide images are blank
// white pictures of the slide size.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Spire.Presentation
{
    public enum FileFormat
    {
        Auto,
        Pptx2007
    }

    /// <summary>
    /// A presentation. A new one has no slides; LoadFromFile / LoadFromStream give it the slides
    /// of a .pptx. SaveToFile writes the loaded package back unchanged.
    /// </summary>
    public class Presentation : IDisposable
    {
        private const double EmuPerPoint = 12700;
        private const string PresentationNs = "http://schemas.openxmlformats.org/presentationml/2006/main";
        private static readonly Regex SlideEntryName = new Regex(@"^ppt/slides/slide\d+\.xml$", RegexOptions.IgnoreCase);

        private byte[] _package = new byte[0];

        public Presentation()
        {
            Slides = new SlideCollection();
        }

        public Presentation(string file, FileFormat fileFormat)
            : this()
        {
            LoadFromFile(file);
        }

        public SlideCollection Slides { get; private set; }

        public void LoadFromFile(string file)
        {
            Load(File.ReadAllBytes(file));
        }

        public void LoadFromStream(Stream stream, FileFormat fileFormat)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                Load(copy.ToArray());
            }
        }

        public void SaveToFile(string file, FileFormat fileFormat)
        {
            File.WriteAllBytes(file, _package);
        }

        public void SaveToFile(Stream stream, FileFormat fileFormat)
        {
            stream.Write(_package, 0, _package.Length);
        }

        /// <summary>
        /// Holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        private void Load(byte[] bytes)
        {
            int count = 0;
            double width = 960;
            double height = 540;
            using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (SlideEntryName.IsMatch(entry.FullName))
                    {
                        count++;
                    }
                }
                ZipArchiveEntry presentationEntry = zip.GetEntry("ppt/presentation.xml");
                if (presentationEntry != null)
                {
                    using (Stream stream = presentationEntry.Open())
                    {
                        XElement size = XDocument.Load(stream).Root.Element(XName.Get("sldSz", PresentationNs));
                        double cx;
                        double cy;
                        if (size != null
                            && double.TryParse((string)size.Attribute("cx"), NumberStyles.Float, CultureInfo.InvariantCulture, out cx)
                            && double.TryParse((string)size.Attribute("cy"), NumberStyles.Float, CultureInfo.InvariantCulture, out cy)
                            && cx > 0 && cy > 0)
                        {
                            width = cx / EmuPerPoint;
                            height = cy / EmuPerPoint;
                        }
                    }
                }
            }

            SlideCollection slides = new SlideCollection();
            for (int i = 0; i < count; i++)
            {
                slides.Add(new Slide(width, height));
            }
            _package = bytes;
            Slides = slides;
        }
    }

    /// <summary>
    /// The slides of a presentation.
    /// </summary>
    public class SlideCollection
    {
        private readonly List<ISlide> _slides = new List<ISlide>();

        internal SlideCollection()
        {
        }

        public int Count
        {
            get { return _slides.Count; }
        }

        public ISlide this[int index]
        {
            get { return _slides[index]; }
        }

        internal void Add(ISlide slide)
        {
            _slides.Add(slide);
        }
    }
}
