/*
 * Holds one run of slide text with its font settings and size. Style and weight default to normal,
 * while Foreground and FontFamily stay null until set.
 */
using System.Windows;
using System.Windows.Media;

namespace DCS_100.MyInformations
{
    /// <summary>
    /// 幻灯片中一段文字及其字体, 大小和颜色
    /// </summary>
    public class RunInformation
    {
        public string Text { get; set; }

        public int FontSize { get; set; }

        public FontStyle FontStyle { get; set; } = FontStyles.Normal;

        public FontWeight FontWeight { get; set; } = FontWeights.Normal;

        public double Width { get; set; }

        public double Height { get; set; }

        public Brush Foreground { get; set; }

        public FontFamily FontFamily { get; set; }
    }
}
