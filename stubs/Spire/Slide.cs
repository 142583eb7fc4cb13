// Stand-in for the Spire.Presentation library (namespace Spire.Presentation): a slide, whose
// image is a blank white picture of the slide size, and the shape, text and picture types the
// program names. A slide lists no shapes, so those types hold only their defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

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
        private readonly double _width;
        private readonly double _height;

        internal Slide(double width, double height)
        {
            _width = width;
            _height = height;
            Shapes = new ShapeCollection();
        }

        public ShapeCollection Shapes { get; }

        /// <summary>
        /// A white picture of the slide size, one pixel per point.
        /// </summary>
        public Image SaveAsImage()
        {
            Bitmap bitmap = new Bitmap(Math.Max(1, (int)Math.Round(_width)), Math.Max(1, (int)Math.Round(_height)));
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
            }
            return bitmap;
        }
    }

    /// <summary>
    /// The shapes of a slide (none).
    /// </summary>
    public class ShapeCollection : IEnumerable<Shape>
    {
        private readonly List<Shape> _shapes = new List<Shape>();

        internal ShapeCollection()
        {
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

    public class Shape
    {
        public float Left { get; }

        public float Top { get; }

        public float Width { get; }

        public float Height { get; }
    }

    public interface IAutoShape
    {
        TextFrame TextFrame { get; }
    }

    public class TextFrame
    {
        public TextRange TextRange { get; }
    }

    public class TextRange
    {
        public string Text { get; }

        public TextFill Fill { get; }

        public float FontHeight { get; }

        public TriState IsBold { get; }

        public TriState IsItalic { get; }

        public TextFont LatinFont { get; }
    }

    public class TextFill
    {
        public SolidColorValue SolidColor { get; }
    }

    public class SolidColorValue
    {
        public Color Color { get; }
    }

    public class TextFont
    {
    }

    public class SlidePicture : Shape
    {
        public PictureFill PictureFill { get; }
    }

    public class PictureFill
    {
        public PictureShape Picture { get; }
    }

    public class PictureShape
    {
        public EmbeddedImage EmbedImage { get; }
    }

    public class EmbeddedImage
    {
        public Image Image { get; }
    }
}
