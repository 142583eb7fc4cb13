// Stand-in for the LiveCharts library (namespace LiveCharts.Charts): the base of the chart
// control. It holds the series and colours, watches them for changes and has a derived chart
// redraw its shapes on a canvas.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using LiveCharts;
using LiveCharts.Definitions.Series;
using LiveCharts.Wpf;

namespace LiveCharts.Charts
{
    /// <summary>
    /// A chart element drawing on one Canvas. Any change to Series, to a series, to its values or
    /// to SeriesColors schedules one redraw on the element's dispatcher, so values may change on
    /// any thread.
    /// </summary>
    public abstract class Chart : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            "Series", typeof(SeriesCollection), typeof(Chart),
            new PropertyMetadata(null, OnSourcePropertyChanged));

        public static readonly DependencyProperty SeriesColorsProperty = DependencyProperty.Register(
            "SeriesColors", typeof(ColorsCollection), typeof(Chart),
            new PropertyMetadata(null, OnSourcePropertyChanged));

        private static readonly Color[] DefaultColors =
        {
            Color.FromRgb(0x3F, 0x7F, 0xBF),
            Color.FromRgb(0xE0, 0x6C, 0x2C),
            Color.FromRgb(0x5A, 0xA8, 0x4A),
            Color.FromRgb(0xB0, 0x45, 0x9A),
            Color.FromRgb(0xD4, 0xB0, 0x2A)
        };

        private readonly Canvas _canvas = new Canvas();
        private readonly List<INotifyPropertyChanged> _hookedSeries = new List<INotifyPropertyChanged>();
        private readonly List<IChartValues> _hookedValues = new List<IChartValues>();
        private SeriesCollection _hookedCollection;
        private ColorsCollection _hookedColors;
        private volatile bool _refreshPending;

        protected Chart()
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

        /// <summary>
        /// Draws every shape of the chart on the (already emptied) canvas.
        /// </summary>
        protected abstract void Draw(Canvas canvas, Size size);

        /// <summary>
        /// The brush of series number index: its own Fill, else SeriesColors, else a default.
        /// </summary>
        protected Brush BrushFor(ISeriesView series, int index)
        {
            PieSeries pie = series as PieSeries;
            if (pie != null && pie.Fill != null)
            {
                return pie.Fill;
            }
            ColorsCollection colors = SeriesColors;
            if (colors != null && colors.Count > 0)
            {
                return new SolidColorBrush(colors[index % colors.Count]);
            }
            return new SolidColorBrush(DefaultColors[index % DefaultColors.Length]);
        }

        private static void OnSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Chart)d).RequestRefresh();
        }

        /// <summary>
        /// Schedules one redraw on the dispatcher; further requests before it runs are merged.
        /// </summary>
        protected void RequestRefresh()
        {
            if (_refreshPending)
            {
                return;
            }
            _refreshPending = true;
            Dispatcher.BeginInvoke(new Action(Refresh), DispatcherPriority.Render);
        }

        private void Refresh()
        {
            _refreshPending = false;
            Unhook();
            Hook();
            _canvas.Children.Clear();
            Size size = new Size(ActualWidth, ActualHeight);
            if (size.Width > 0 && size.Height > 0)
            {
                Draw(_canvas, size);
            }
        }

        private void Hook()
        {
            _hookedCollection = Series;
            if (_hookedCollection != null)
            {
                _hookedCollection.CollectionChanged += OnCollectionChanged;
                foreach (ISeriesView series in _hookedCollection)
                {
                    if (series == null)
                    {
                        continue;
                    }
                    INotifyPropertyChanged notifier = series as INotifyPropertyChanged;
                    if (notifier != null)
                    {
                        notifier.PropertyChanged += OnSeriesPropertyChanged;
                        _hookedSeries.Add(notifier);
                    }
                    IChartValues values = series.Values;
                    if (values != null)
                    {
                        values.Changed += OnValuesChanged;
                        _hookedValues.Add(values);
                    }
                }
            }
            _hookedColors = SeriesColors;
            if (_hookedColors != null)
            {
                _hookedColors.CollectionChanged += OnCollectionChanged;
            }
        }

        private void Unhook()
        {
            if (_hookedCollection != null)
            {
                _hookedCollection.CollectionChanged -= OnCollectionChanged;
                _hookedCollection = null;
            }
            foreach (INotifyPropertyChanged notifier in _hookedSeries)
            {
                notifier.PropertyChanged -= OnSeriesPropertyChanged;
            }
            _hookedSeries.Clear();
            foreach (IChartValues values in _hookedValues)
            {
                values.Changed -= OnValuesChanged;
            }
            _hookedValues.Clear();
            if (_hookedColors != null)
            {
                _hookedColors.CollectionChanged -= OnCollectionChanged;
                _hookedColors = null;
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RequestRefresh();
        }

        private void OnSeriesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RequestRefresh();
        }

        private void OnValuesChanged(object sender, EventArgs e)
        {
            RequestRefresh();
        }
    }
}
