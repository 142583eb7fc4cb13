// Stand-in for the outside control library Lib.Controls.MyControls: CLed, a round status lamp
// whose colour shows its LED_Status.
using System.Windows;
using System.Windows.Media;

namespace Lib.Controls
{
    public enum LED_Status
    {
        LED_Normal,
        LED_Green
    }

    /// <summary>A filled circle: grey for LED_Normal, green for LED_Green.</summary>
    public class CLed : FrameworkElement
    {
        public static readonly DependencyProperty LedStatusProperty = DependencyProperty.Register(
            nameof(LedStatus), typeof(LED_Status), typeof(CLed),
            new FrameworkPropertyMetadata(LED_Status.LED_Normal, FrameworkPropertyMetadataOptions.AffectsRender));

        public LED_Status LedStatus
        {
            get { return (LED_Status)GetValue(LedStatusProperty); }
            set { SetValue(LedStatusProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(12, 12);
        }

        protected override void OnRender(DrawingContext dc)
        {
            double d = System.Math.Min(ActualWidth, ActualHeight);
            if (d <= 2)
                return;
            Brush fill = LedStatus == LED_Status.LED_Green ? Brushes.LimeGreen : Brushes.Gray;
            Point c = new Point(ActualWidth / 2, ActualHeight / 2);
            dc.DrawEllipse(fill, new Pen(Brushes.DimGray, 1), c, d / 2 - 1, d / 2 - 1);
        }
    }
}
