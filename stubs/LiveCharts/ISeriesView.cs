// Stand-in for the LiveCharts library (namespace LiveCharts.Definitions.Series): what a chart
// needs to know of any series.
using LiveCharts;

namespace LiveCharts.Definitions.Series
{
    /// <summary>
    /// One series of a chart: its values.
    /// </summary>
    public interface ISeriesView
    {
        IChartValues Values { get; set; }
    }
}
