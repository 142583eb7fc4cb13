/*
 * Reads slide content from a presentation file with Spire.Presentation. The constructor loads the
 * file once, and that copy only supplies the slide count for the all-slides ReadPPTTextBox, which
 * gathers per-slide results in slide order. The per-slide overload reopens the file named by its
 * argument as PPTX and turns each auto shape's text range into a RunInformation through
 * CreateRunInfo. ReadPPTImage loads the file again and returns one slide's embedded picture.
 */
using DCS_100.MyInformations;
using DCS_100.MyDatas;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;

namespace DCS_100.Model
{
    public class SpirePPTReader
    {
        private Spire.Presentation.Presentation _presentation;

        /// <summary>
        /// 幻灯片资源文件的完整路径
        /// </summary>
        /// <param name="presentationFilePath"></param>
        public SpirePPTReader(string presentationFilePath)
        {
            _presentation = new Spire.Presentation.Presentation();
            _presentation.LoadFromFile(presentationFilePath);
        }

        /// <summary>
        /// 强制X64方法， 读取整个presentation中所有的可编辑TextBox的内容。
        /// </summary>
        /// <param name="presentationFile"></param>
        /// <returns></returns>
        public RunInformation[] ReadPPTTextBox(string presentationFile)
        {
            List<RunInformation> textBoxInfomationList = new List<RunInformation>();
            // The count comes from the file given to the constructor, while the content comes from
            // presentationFile, so both should name the same file. For a 3-slide file, the results
            // of slide 0 come first, then those of slides 1 and 2.
            for (int i = 0; i < _presentation.Slides.Count; ++i)
            {
                var textboxs = ReadPPTTextBox(presentationFile, i);
                foreach(var t in textboxs)
                {
                    textBoxInfomationList.Add(t);
                }
            }
            return textBoxInfomationList.ToArray();
        }

        /// <summary>
        /// 强制X64方法， 读取指定slide中所有的textbox
        /// </summary>
        /// <param name="presentation"></param>
        /// <param name="slideIndex"></param>
        /// <returns></returns>
        public RunInformation[] ReadPPTTextBox(string presentationFile, int slideIndex)
        {
            List<string> textList = new List<string>();
            // Each call opens and disposes its own copy in Pptx2007 format, so reading all slides
            // opens the file once per slide.
            using (Spire.Presentation.Presentation presentation = new Spire.Presentation.Presentation(presentationFile, Spire.Presentation.FileFormat.Pptx2007))
            {
                Spire.Presentation.ISlide slide = presentation.Slides[slideIndex];

                //遍历Shape对象识别TextFrame
                List<RunInformation> _list = new List<RunInformation>();
                foreach (Spire.Presentation.Shape shape in slide.Shapes)
                {
                    float offsetX = shape.Left;
                    float offsetY = shape.Top;
                    // Only auto shapes are read, and every other kind of shape is skipped. Each
                    // auto shape yields one RunInformation, even when its text is empty, with
                    // formatting taken from its whole text range.
                    Spire.Presentation.IAutoShape autoShape = shape as Spire.Presentation.IAutoShape;
                    if (autoShape == null)
                    {
                        continue;
                    }
                    Spire.Presentation.TextRange textRange = autoShape.TextFrame.TextRange;

                    RunInformation runInfo =
                        CreateRunInfo(
                                        textRange.Text,
                                        textRange.Fill.SolidColor.Color,
                                        textRange.FontHeight,
                                        textRange.IsItalic,
                                        textRange.IsBold,
                                        textRange.LatinFont,
                                        offsetX,
                                        offsetY,
                                        shape.Width,
                                        shape.Height
                                        );
                    _list.Add(runInfo);
                }
                return _list.ToArray();
            }
        }

        /// <summary>
        /// 创建TextBox信息
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        private RunInformation CreateRunInfo(
            string content, 
            System.Drawing.Color color, 
            float fontSize, 
            Spire.Presentation.TriState isItalic, 
            Spire.Presentation.TriState isBold, 
            Spire.Presentation.TextFont textFont, 
            float offsetX, 
            float offsetY, 
            float width, 
            float height)
        {
            RunInformation textBoxInformation = new RunInformation();
            textBoxInformation.Text = content;
            // The font size is truncated to whole points, so 10.5 becomes 10.
            textBoxInformation.FontSize = (int)fontSize;

            // A TriState.Null value leaves FontStyle, or FontWeight below, at whatever value
            // RunInformation starts with.
            if (isItalic != Spire.Presentation.TriState.Null)
            {
                textBoxInformation.FontStyle = isItalic == Spire.Presentation.TriState.True ? FontStyles.Italic : FontStyles.Normal;
            }
            if(isBold != Spire.Presentation.TriState.Null)
            {
                textBoxInformation.FontWeight = isBold == Spire.Presentation.TriState.True ?  FontWeights.Bold : FontWeights.Normal;
            }

            textBoxInformation.Width = width;
            textBoxInformation.Height = height;
            // Copies the four channels from the System.Drawing colour into a WPF colour. The font
            // family is then set to a fixed value rather than the run's Latin font.
            textBoxInformation.Foreground = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
            textBoxInformation.FontFamily = new FontFamily("宋体");

            return textBoxInformation;
        }

        /// <summary>
        /// 读取指定slide中所有的image
        /// </summary>
        /// <param name="presentation"></param>
        /// <param name="slideIndex"></param>
        /// <returns></returns>
        public System.Drawing.Image ReadPPTImage(string presentationFile, int slideIndex)
        {
            Spire.Presentation.Presentation presentation = new Spire.Presentation.Presentation();
            presentation.LoadFromFile(presentationFile);
            // slideIndex is 0-based, and the second shape on that slide must be a picture.
            // Otherwise the as cast yields null and the next line throws.
            Spire.Presentation.SlidePicture pic = presentation.Slides[slideIndex].Shapes[1] as Spire.Presentation.SlidePicture;
            float picLeft = pic.Left;
            float picTop = pic.Top;
            float picWidth = pic.Width;
            float picHeight = pic.Height;

            Spire.Presentation.PictureShape picShape = pic.PictureFill.Picture;
            // Returns the image embedded in the picture fill rather than a rendering of the slide.
            return picShape.EmbedImage.Image;
        }

    }
}
