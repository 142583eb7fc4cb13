// Stand-in for the LiveCharts library (namespace LiveCharts.Wpf): a pie slice series and the
// colour list a chart paints its series with.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using LiveCharts;
using LiveCharts.Definitions.Series;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// One slice of a pie chart (the sum of its values sizes the slice). Fill, when set, wins
    /// over the chart's SeriesColors. DataLabels shows the value on the slice.
    /// </summary>
    public class PieSeries : ISeriesView, INotifyPropertyChanged
    {
        private string _title;
        private IChartValues _values;
        private bool _dataLabels;
        private Brush _fill;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get { return _title; }
            set { _title = value; Raise("Title"); }
        }

        public IChartValues Values
        {
            get { return _values; }
            set { _values = value; Raise("Values"); }
        }

        public bool DataLabels
        {
            get { return _dataLabels; }
            set { _dataLabels = value; Raise("DataLabels"); }
        }

        public Brush Fill
        {
            get { return _fill; }
            set { _fill = value; Raise("Fill"); }
        }

        private void Raise(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// Colours for series without a Fill: series i takes colour i (wrapping round).
    /// </summary>
    public class ColorsCollection : ObservableCollection<Color>
    {
    }
}
