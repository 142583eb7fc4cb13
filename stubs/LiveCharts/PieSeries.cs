// Stand-in for the LiveCharts library (namespace LiveCharts.Wpf): a pie slice series and the
// colour list a chart paints its series with.
using System.Collections.ObjectModel;
using System.Windows.Media;
using LiveCharts;
using LiveCharts.Definitions.Series;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// One slice of a pie chart (the sum of its values sizes the slice). DataLabels shows the
    /// value on the slice. The program sets all three properties before the series reaches a chart.
    /// </summary>
    public class PieSeries : ISeriesView
    {
        public string Title { get; set; }

        public IChartValues Values { get; set; }

        public bool DataLabels { get; set; }
    }

    /// <summary>
    /// Colours of the series: series i takes colour i (wrapping round).
    /// </summary>
    public class ColorsCollection : ObservableCollection<Color>
    {
    }
}
