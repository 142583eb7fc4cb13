/*
 * Draws a compressor transfer curve in a white box, with input level left to right and output
 * level bottom to top, both over -48..0 dB. Threshold and ratio come from indexes into AxisTexts
 * and RatioStrings. Setting either index redraws the control; changing the collections alone does
 * not.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace DCS_100.MyCustomControl
{
    /// <summary>
    /// 压缩器曲线: 横轴输入电平, 纵轴输出电平; 门限以上按比例压缩
    /// </summary>
    public class JLimitGDSlider : FrameworkElement
    {
        private int _RatioIndex;
        private int _ThresholdIndex;

        /// <summary>
        /// 门限刻度文字 (dB), 序号即 ThresholdIndex
        /// </summary>
        public ObservableCollection<string> AxisTexts { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// 比例文字, 序号即 RatioIndex; 最后一项为限幅
        /// </summary>
        public ObservableCollection<string> RatioStrings { get; set; } = new ObservableCollection<string>();

        public int RatioIndex
        {
            get { return _RatioIndex; }
            set { _RatioIndex = value; InvalidateVisual(); }
        }

        public int ThresholdIndex
        {
            get { return _ThresholdIndex; }
            set { _ThresholdIndex = value; InvalidateVisual(); }
        }

        /// <summary>
        /// 直接给出的门限 (dB), 没有刻度文字时使用
        /// </summary>
        public int Threshold
        {
            // Threshold and ThresholdIndex share one field. With no parsable axis text, the stored
            // number is read as dB and clamped to -48..0.
            get { return _ThresholdIndex; }
            set { _ThresholdIndex = value; InvalidateVisual(); }
        }

        public JLimitGDSlider()
        {
            MinWidth = 120;
            MinHeight = 120;
        }

        protected override void OnRender(DrawingContext dc)
        {
            double w = ActualWidth, h = ActualHeight, range = 48;
            dc.DrawRectangle(Brushes.White, new Pen(Brushes.Gray, 1), new Rect(0, 0, w, h));
            double threshold = ThresholdDb();
            double ratio = RatioValue();
            // 输入 -48..0 dB; 门限以下 1:1, 以上斜率 1/ratio
            Point ToPoint(double input, double output) => new Point((input + range) / range * w, h - (output + range) / range * h);
            // Output at 0 dB input. With threshold -24 and ratio 2 it is -24 + 24 / 2 = -12. A
            // ratio of 0 keeps it at the threshold, drawing a flat line.
            double top = ratio <= 0 ? threshold : threshold + (0 - threshold) / ratio;
            Pen pen = new Pen(Brushes.SteelBlue, 2);
            dc.DrawLine(pen, ToPoint(-range, -range), ToPoint(threshold, threshold));
            dc.DrawLine(pen, ToPoint(threshold, threshold), ToPoint(0, top));
            dc.DrawText(new FormattedText(threshold + " dB  " + (RatioIndex < RatioStrings.Count ? RatioStrings[RatioIndex] : ""),
                CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 11, Brushes.Black, 1.0), new Point(4, 4));
        }

        private double ThresholdDb()
        {
            if (ThresholdIndex >= 0 && ThresholdIndex < AxisTexts.Count && double.TryParse(AxisTexts[ThresholdIndex], NumberStyles.Float, CultureInfo.InvariantCulture, out double db))
                return db;
            // Fallback when the index has no parsable text: index 5 gives 0 dB, and index -60
            // gives -48.
            return System.Math.Max(-48, System.Math.Min(0, ThresholdIndex));
        }

        /// <summary>
        /// "2.5:1" → 2.5; 限幅 (非数字) → 0, 即水平线
        /// </summary>
        private double RatioValue()
        {
            // An index outside the list gives ratio 1, so the second segment continues the 1:1
            // diagonal up to (0, 0).
            if (RatioIndex < 0 || RatioIndex >= RatioStrings.Count) return 1;
            // Only the text before the first colon is parsed, with invariant culture, so "4:1"
            // gives 4.
            return double.TryParse(RatioStrings[RatioIndex].Split(':')[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double r) ? r : 0;
        }
    }
}
