// Stand-in for the LiveCharts library (namespace LiveCharts.Wpf): the pie chart control the
// vote pages show, e.g. <lvc:PieChart Series="{Binding VoteSeries}" SeriesColors="{Binding VoteColors}"/>.
// Each series is one slice, drawn as a WPF Path sector sized by the sum of its values.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using LiveCharts;
using LiveCharts.Definitions.Series;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// Pie chart drawing on one Canvas. Slices start at the top and run clockwise in series
    /// order; series i is painted with SeriesColors[i] (wrapping round), and a series with no
    /// value (or a negative one) gets no slice but keeps its colour index. Setting Series or
    /// SeriesColors, or adding to or clearing the series collection, schedules one redraw on the
    /// element's dispatcher, so the collection may change on any thread. Without colours the
    /// chart draws nothing.
    /// </summary>
    public class PieChart : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            "Series", typeof(SeriesCollection), typeof(PieChart),
            new PropertyMetadata(null, OnSourcePropertyChanged));

        public static readonly DependencyProperty SeriesColorsProperty = DependencyProperty.Register(
            "SeriesColors", typeof(ColorsCollection), typeof(PieChart),
            new PropertyMetadata(null, OnSourcePropertyChanged));

        private readonly Canvas _canvas = new Canvas();
        private SeriesCollection _hookedCollection;
        private volatile bool _refreshPending;

        public PieChart()
        {
            _canvas.ClipToBounds = true;
            AddVisualChild(_canvas);
            Loaded += delegate { RequestRefresh(); };
            Unloaded += delegate { Unhook(); };
        }

        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        public ColorsCollection SeriesColors
        {
            get { return (ColorsCollection)GetValue(SeriesColorsProperty); }
            set { SetValue(SeriesColorsProperty, value); }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return _canvas;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            _canvas.Measure(availableSize);
            double width = double.IsInfinity(availableSize.Width) ? 200 : availableSize.Width;
            double height = double.IsInfinity(availableSize.Height) ? 200 : availableSize.Height;
            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _canvas.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            RequestRefresh();
        }

        private static void OnSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PieChart)d).RequestRefresh();
        }

        /// <summary>
        /// Schedules one redraw on the dispatcher; further requests before it runs are merged.
        /// </summary>
        private void RequestRefresh()
        {
            if (_refreshPending)
            {
                return;
            }
            _refreshPending = true;
            Dispatcher.BeginInvoke(new Action(Refresh), DispatcherPriority.Render);
        }

        /// <summary>
        /// Watches the current series collection (instead of the one watched before) and redraws.
        /// </summary>
        private void Refresh()
        {
            _refreshPending = false;
            Unhook();
            _hookedCollection = Series;
            if (_hookedCollection != null)
            {
                _hookedCollection.CollectionChanged += OnCollectionChanged;
            }
            _canvas.Children.Clear();
            Size size = new Size(ActualWidth, ActualHeight);
            if (size.Width > 0 && size.Height > 0)
            {
                Draw(_canvas, size);
            }
        }

        private void Unhook()
        {
            if (_hookedCollection != null)
            {
                _hookedCollection.CollectionChanged -= OnCollectionChanged;
                _hookedCollection = null;
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RequestRefresh();
        }

        /// <summary>
        /// Draws every slice and data label on the (already emptied) canvas.
        /// </summary>
        private void Draw(Canvas canvas, Size size)
        {
            SeriesCollection collection = Series;
            ColorsCollection colors = SeriesColors;
            if (collection == null || colors == null || colors.Count == 0)
            {
                return;
            }
            List<ISeriesView> seriesList = new List<ISeriesView>(collection);
            double[] sums = new double[seriesList.Count];
            double total = 0;
            for (int i = 0; i < seriesList.Count; i++)
            {
                sums[i] = SumOf(seriesList[i]);
                total += sums[i];
            }
            double radius = Math.Min(size.Width, size.Height) / 2 - 2;
            if (total <= 0 || radius <= 0)
            {
                return;
            }
            Point center = new Point(size.Width / 2, size.Height / 2);

            double angle = -90;
            for (int i = 0; i < seriesList.Count; i++)
            {
                double sweep = sums[i] / total * 360;
                if (sweep <= 0)
                {
                    continue;
                }
                Path slice = new Path();
                slice.Data = CreateSector(center, radius, angle, sweep);
                slice.Fill = new SolidColorBrush(colors[i % colors.Count]);
                slice.Stroke = Brushes.White;
                slice.StrokeThickness = 1;
                canvas.Children.Add(slice);

                PieSeries pie = seriesList[i] as PieSeries;
                if (pie != null && pie.DataLabels)
                {
                    double labelRadius = radius * 0.65;
                    Point at = PointAt(center, labelRadius, angle + sweep / 2);
                    TextBlock label = new TextBlock();
                    label.Text = sums[i].ToString("0.##", CultureInfo.CurrentCulture);
                    label.FontWeight = FontWeights.Bold;
                    label.Foreground = Brushes.Black;
                    label.IsHitTestVisible = false;
                    label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    Canvas.SetLeft(label, at.X - label.DesiredSize.Width / 2);
                    Canvas.SetTop(label, at.Y - label.DesiredSize.Height / 2);
                    canvas.Children.Add(label);
                }
                angle += sweep;
            }
        }

        private static double SumOf(ISeriesView series)
        {
            if (series == null || series.Values == null)
            {
                return 0;
            }
            double sum = 0;
            foreach (double value in series.Values.ToNumbers())
            {
                if (value > 0 && !double.IsInfinity(value))
                {
                    sum += value;
                }
            }
            return sum;
        }

        /// <summary>
        /// A sector from startDegrees sweeping clockwise (0 degrees points right, -90 up). A full
        /// turn is a circle.
        /// </summary>
        private static Geometry CreateSector(Point center, double radius, double startDegrees, double sweepDegrees)
        {
            if (sweepDegrees >= 359.99)
            {
                return new EllipseGeometry(center, radius, radius);
            }

            double endDegrees = startDegrees + sweepDegrees;
            bool isLargeArc = sweepDegrees > 180;
            PathFigure figure = new PathFigure();
            figure.IsClosed = true;
            figure.IsFilled = true;
            figure.StartPoint = center;
            figure.Segments.Add(new LineSegment(PointAt(center, radius, startDegrees), true));
            figure.Segments.Add(new ArcSegment(PointAt(center, radius, endDegrees), new Size(radius, radius),
                0, isLargeArc, SweepDirection.Clockwise, true));
            PathGeometry geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            return geometry;
        }

        private static Point PointAt(Point center, double radius, double degrees)
        {
            double radians = degrees * Math.PI / 180;
            return new Point(center.X + radius * Math.Cos(radians), center.Y + radius * Math.Sin(radians));
        }
    }
}
