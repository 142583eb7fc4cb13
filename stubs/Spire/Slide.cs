// Stand-in for the Spire.Presentation library (namespace Spire.Presentation): a slide and the
// shapes read from its slideN.xml part. Positions and sizes are in points (EMU / 12700). Text
// boxes give their text and first run's size, bold, italic, colour and Latin font; pictures give
// a blank white image of their size, as no image decoding or rendering is done here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Spire.Presentation
{
    public enum TriState
    {
        Null,
        True,
        False
    }

    public interface ISlide
    {
        ShapeCollection Shapes { get; }

        Image SaveAsImage();
    }

    internal class Slide : ISlide
    {
        private const string PresentationNs = "http://schemas.openxmlformats.org/presentationml/2006/main";
        private readonly double _width;
        private readonly double _height;
        private readonly XDocument _xml;
        private ShapeCollection _shapes;

        internal Slide(double width, double height, XDocument xml)
        {
            _width = width;
            _height = height;
            _xml = xml;
        }

        public ShapeCollection Shapes
        {
            get
            {
                if (_shapes == null)
                {
                    _shapes = new ShapeCollection(ReadShapes());
                }
                return _shapes;
            }
        }

        /// <summary>
        /// A white picture of the slide size, one pixel per point.
        /// </summary>
        public Image SaveAsImage()
        {
            return BlankImage.Create(_width, _height);
        }

        private List<Shape> ReadShapes()
        {
            List<Shape> shapes = new List<Shape>();
            if (_xml == null || _xml.Root == null)
            {
                return shapes;
            }
            XElement tree = _xml.Root.Descendants(XName.Get("spTree", PresentationNs)).FirstOrDefault();
            if (tree == null)
            {
                return shapes;
            }
            foreach (XElement element in tree.Elements())
            {
                if (element.Name.NamespaceName != PresentationNs)
                {
                    continue;
                }
                string kind = element.Name.LocalName;
                Shape shape;
                if (kind == "sp")
                {
                    shape = new AutoShape(TextRange.FromShape(element));
                }
                else if (kind == "pic")
                {
                    shape = new SlidePicture();
                }
                else if (kind == "grpSp" || kind == "graphicFrame" || kind == "cxnSp")
                {
                    shape = new Shape();
                }
                else
                {
                    continue;
                }
                shape.ReadPlacement(element);
                shapes.Add(shape);
            }
            return shapes;
        }
    }

    /// <summary>
    /// The shapes of a slide in the order the slide lists them.
    /// </summary>
    public class ShapeCollection : IEnumerable<Shape>
    {
        private readonly List<Shape> _shapes;

        internal ShapeCollection(List<Shape> shapes)
        {
            _shapes = shapes;
        }

        public int Count
        {
            get { return _shapes.Count; }
        }

        public Shape this[int index]
        {
            get { return _shapes[index]; }
        }

        public IEnumerator<Shape> GetEnumerator()
        {
            return _shapes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _shapes.GetEnumerator();
        }
    }

    /// <summary>
    /// A shape on a slide: its box in points. Shapes placed only by their layout read as 0.
    /// </summary>
    public class Shape
    {
        internal Shape()
        {
        }

        public float Left { get; internal set; }

        public float Top { get; internal set; }

        public float Width { get; internal set; }

        public float Height { get; internal set; }

        internal void ReadPlacement(XElement element)
        {
            XElement transform = element.Descendants().FirstOrDefault(e => e.Name.LocalName == "xfrm");
            if (transform == null)
            {
                return;
            }
            XElement offset = transform.Elements().FirstOrDefault(e => e.Name.LocalName == "off");
            XElement extent = transform.Elements().FirstOrDefault(e => e.Name.LocalName == "ext");
            Left = (float)(Presentation.ReadNumber(offset, "x") / Presentation.EmuPerPoint);
            Top = (float)(Presentation.ReadNumber(offset, "y") / Presentation.EmuPerPoint);
            Width = (float)(Presentation.ReadNumber(extent, "cx") / Presentation.EmuPerPoint);
            Height = (float)(Presentation.ReadNumber(extent, "cy") / Presentation.EmuPerPoint);
        }
    }

    /// <summary>
    /// A shape that can hold text (every sp element of the slide).
    /// </summary>
    public interface IAutoShape
    {
        TextFrame TextFrame { get; }
    }

    internal class AutoShape : Shape, IAutoShape
    {
        internal AutoShape(TextRange range)
        {
            TextFrame = new TextFrame(range);
        }

        public TextFrame TextFrame { get; private set; }
    }

    public class TextFrame
    {
        internal TextFrame(TextRange range)
        {
            TextRange = range;
        }

        public TextRange TextRange { get; private set; }
    }

    /// <summary>
    /// All the text of a shape (paragraphs joined with new lines) with the format of its first
    /// run. Unset bold/italic read as TriState.Null; unset size as 18 points; unset colour as
    /// black.
    /// </summary>
    public class TextRange
    {
        private const string DrawingNs = "http://schemas.openxmlformats.org/drawingml/2006/main";

        internal TextRange()
        {
            Text = string.Empty;
            Fill = new TextFill(Color.Black);
            FontHeight = 18;
            IsBold = TriState.Null;
            IsItalic = TriState.Null;
            LatinFont = new TextFont(string.Empty);
        }

        public string Text { get; private set; }

        public TextFill Fill { get; private set; }

        public float FontHeight { get; private set; }

        public TriState IsBold { get; private set; }

        public TriState IsItalic { get; private set; }

        public TextFont LatinFont { get; private set; }

        internal static TextRange FromShape(XElement shape)
        {
            TextRange range = new TextRange();
            XElement body = shape.Elements().FirstOrDefault(e => e.Name.LocalName == "txBody");
            if (body == null)
            {
                return range;
            }
            List<string> paragraphs = new List<string>();
            foreach (XElement paragraph in body.Elements(XName.Get("p", DrawingNs)))
            {
                StringBuilder text = new StringBuilder();
                foreach (XElement part in paragraph.Elements())
                {
                    if (part.Name.LocalName == "br")
                    {
                        text.Append('\n');
                    }
                    else
                    {
                        XElement t = part.Element(XName.Get("t", DrawingNs));
                        if (t != null)
                        {
                            text.Append(t.Value);
                        }
                    }
                }
                paragraphs.Add(text.ToString());
            }
            range.Text = string.Join("\n", paragraphs);

            XElement format = body.Descendants(XName.Get("rPr", DrawingNs)).FirstOrDefault()
                ?? body.Descendants(XName.Get("endParaRPr", DrawingNs)).FirstOrDefault();
            if (format != null)
            {
                double size = Presentation.ReadNumber(format, "sz");
                if (size > 0)
                {
                    range.FontHeight = (float)(size / 100);
                }
                range.IsBold = ReadFlag(format, "b");
                range.IsItalic = ReadFlag(format, "i");
                XElement rgb = format.Elements(XName.Get("solidFill", DrawingNs))
                    .Elements(XName.Get("srgbClr", DrawingNs)).FirstOrDefault();
                int argb;
                if (rgb != null && rgb.Attribute("val") != null
                    && int.TryParse(rgb.Attribute("val").Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
                {
                    range.Fill = new TextFill(Color.FromArgb(255, Color.FromArgb(argb)));
                }
                XElement latin = format.Element(XName.Get("latin", DrawingNs));
                if (latin != null && latin.Attribute("typeface") != null)
                {
                    range.LatinFont = new TextFont(latin.Attribute("typeface").Value);
                }
            }
            return range;
        }

        private static TriState ReadFlag(XElement format, string name)
        {
            XAttribute flag = format.Attribute(name);
            if (flag == null)
            {
                return TriState.Null;
            }
            return flag.Value == "1" || flag.Value == "true" ? TriState.True : TriState.False;
        }
    }

    public class TextFill
    {
        internal TextFill(Color color)
        {
            SolidColor = new SolidColorValue(color);
        }

        public SolidColorValue SolidColor { get; private set; }
    }

    public class SolidColorValue
    {
        internal SolidColorValue(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }

    public class TextFont
    {
        public TextFont(string fontName)
        {
            FontName = fontName;
        }

        public string FontName { get; private set; }
    }

    /// <summary>
    /// A picture shape (a pic element). Its image is blank white, of the shape's size.
    /// </summary>
    public class SlidePicture : Shape
    {
        internal SlidePicture()
        {
        }

        public PictureFill PictureFill
        {
            get { return new PictureFill(new PictureShape(new EmbeddedImage(Width, Height))); }
        }
    }

    public class PictureFill
    {
        internal PictureFill(PictureShape picture)
        {
            Picture = picture;
        }

        public PictureShape Picture { get; private set; }
    }

    public class PictureShape
    {
        internal PictureShape(EmbeddedImage image)
        {
            EmbedImage = image;
        }

        public EmbeddedImage EmbedImage { get; private set; }
    }

    public class EmbeddedImage
    {
        private readonly double _width;
        private readonly double _height;

        internal EmbeddedImage(double width, double height)
        {
            _width = width;
            _height = height;
        }

        /// <summary>
        /// A new blank white image on each call, one pixel per point.
        /// </summary>
        public Image Image
        {
            get { return BlankImage.Create(_width, _height); }
        }
    }

    internal static class BlankImage
    {
        internal static Image Create(double width, double height)
        {
            int pixelsWide = Math.Max(1, (int)Math.Round(width));
            int pixelsHigh = Math.Max(1, (int)Math.Round(height));
            Bitmap bitmap = new Bitmap(pixelsWide, pixelsHigh);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
            }
            return bitmap;
        }
    }
}
