// Stand-in for the Spire.Presentation library (namespace Spire.Presentation): a presentation
// read from a .pptx package (a zip). It counts the ppt/slides/slideN.xml entries, takes the
// slide size from ppt/presentation.xml (sldSz, in EMU) or 960x540 points, and reads each slide's
// shapes. No renderer exists here: slide images are blank white pictures of the slide size.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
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
    /// A presentation. A new one has one blank slide; LoadFromFile / LoadFromStream replace it
    /// with the slides of a .pptx. SaveToFile writes the loaded package back unchanged, or, for a
    /// presentation never loaded, a small .pptx package of its own with one entry per slide.
    /// </summary>
    public class Presentation : IDisposable
    {
        internal const double EmuPerPoint = 12700;
        private const string PresentationNs = "http://schemas.openxmlformats.org/presentationml/2006/main";
        private const string RelationshipNs = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private const string PackageRelationshipNs = "http://schemas.openxmlformats.org/package/2006/relationships";
        private static readonly Regex SlideEntryName = new Regex(@"^ppt/slides/slide(\d+)\.xml$", RegexOptions.IgnoreCase);

        private byte[] _package;
        private double _slideWidth = 960;
        private double _slideHeight = 540;

        public Presentation()
        {
            Slides = new SlideCollection();
            Slides.Add(new Slide(_slideWidth, _slideHeight, null));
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
            using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write))
            {
                SaveToFile(stream, fileFormat);
            }
        }

        public void SaveToFile(Stream stream, FileFormat fileFormat)
        {
            byte[] bytes = _package ?? BuildOwnPackage();
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            _package = null;
        }

        private void Load(byte[] bytes)
        {
            SortedDictionary<int, XDocument> slideXml = new SortedDictionary<int, XDocument>();
            double width = 960;
            double height = 540;
            using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    Match match = SlideEntryName.Match(entry.FullName);
                    if (match.Success)
                    {
                        slideXml[int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture)] = ReadXml(entry);
                    }
                }
                ZipArchiveEntry presentationEntry = zip.GetEntry("ppt/presentation.xml");
                if (presentationEntry != null)
                {
                    XElement size = ReadXml(presentationEntry).Root.Element(XName.Get("sldSz", PresentationNs));
                    if (size != null)
                    {
                        double cx = ReadNumber(size, "cx");
                        double cy = ReadNumber(size, "cy");
                        if (cx > 0 && cy > 0)
                        {
                            width = cx / EmuPerPoint;
                            height = cy / EmuPerPoint;
                        }
                    }
                }
            }

            SlideCollection slides = new SlideCollection();
            foreach (XDocument xml in slideXml.Values)
            {
                slides.Add(new Slide(width, height, xml));
            }
            _package = bytes;
            _slideWidth = width;
            _slideHeight = height;
            Slides = slides;
        }

        private static XDocument ReadXml(ZipArchiveEntry entry)
        {
            using (Stream stream = entry.Open())
            {
                return XDocument.Load(stream);
            }
        }

        internal static double ReadNumber(XElement element, string attribute)
        {
            double value;
            XAttribute found = element == null ? null : element.Attribute(attribute);
            if (found != null && double.TryParse(found.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// A .pptx package of this stand-in's own: content types, relationships, presentation.xml
        /// with the slide list and size, and one empty slide part per slide.
        /// </summary>
        private byte[] BuildOwnPackage()
        {
            int count = Slides.Count;
            long cx = (long)Math.Round(_slideWidth * EmuPerPoint);
            long cy = (long)Math.Round(_slideHeight * EmuPerPoint);
            using (MemoryStream output = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(output, ZipArchiveMode.Create, true))
                {
                    StringBuilder types = new StringBuilder();
                    types.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
                    types.Append("<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">");
                    types.Append("<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>");
                    types.Append("<Default Extension=\"xml\" ContentType=\"application/xml\"/>");
                    types.Append("<Override PartName=\"/ppt/presentation.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.presentationml.presentation.main+xml\"/>");
                    for (int i = 1; i <= count; i++)
                    {
                        types.Append("<Override PartName=\"/ppt/slides/slide" + i + ".xml\" ContentType=\"application/vnd.openxmlformats-officedocument.presentationml.slide+xml\"/>");
                    }
                    types.Append("</Types>");
                    WriteEntry(zip, "[Content_Types].xml", types.ToString());

                    WriteEntry(zip, "_rels/.rels",
                        "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>"
                        + "<Relationships xmlns=\"" + PackageRelationshipNs + "\">"
                        + "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"ppt/presentation.xml\"/>"
                        + "</Relationships>");

                    StringBuilder presentation = new StringBuilder();
                    StringBuilder rels = new StringBuilder();
                    presentation.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
                    presentation.Append("<p:presentation xmlns:p=\"" + PresentationNs + "\" xmlns:r=\"" + RelationshipNs + "\">");
                    presentation.Append("<p:sldIdLst>");
                    rels.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
                    rels.Append("<Relationships xmlns=\"" + PackageRelationshipNs + "\">");
                    for (int i = 1; i <= count; i++)
                    {
                        presentation.Append("<p:sldId id=\"" + (255 + i) + "\" r:id=\"rId" + i + "\"/>");
                        rels.Append("<Relationship Id=\"rId" + i + "\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/slide\" Target=\"slides/slide" + i + ".xml\"/>");
                    }
                    presentation.Append("</p:sldIdLst>");
                    presentation.Append("<p:sldSz cx=\"" + cx + "\" cy=\"" + cy + "\"/>");
                    presentation.Append("<p:notesSz cx=\"" + cy + "\" cy=\"" + cx + "\"/>");
                    presentation.Append("</p:presentation>");
                    rels.Append("</Relationships>");
                    WriteEntry(zip, "ppt/presentation.xml", presentation.ToString());
                    WriteEntry(zip, "ppt/_rels/presentation.xml.rels", rels.ToString());

                    for (int i = 1; i <= count; i++)
                    {
                        WriteEntry(zip, "ppt/slides/slide" + i + ".xml",
                            "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>"
                            + "<p:sld xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:p=\"" + PresentationNs + "\" xmlns:r=\"" + RelationshipNs + "\">"
                            + "<p:cSld><p:spTree><p:nvGrpSpPr><p:cNvPr id=\"1\" name=\"\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr>"
                            + "<p:grpSpPr/></p:spTree></p:cSld></p:sld>");
                    }
                }
                return output.ToArray();
            }
        }

        private static void WriteEntry(ZipArchive zip, string name, string text)
        {
            ZipArchiveEntry entry = zip.CreateEntry(name);
            using (Stream stream = entry.Open())
            {
                byte[] bytes = new UTF8Encoding(false).GetBytes(text);
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }

    /// <summary>
    /// The slides of a presentation, in slide-number order.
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
