// Stand-in for the LiveCharts library (namespace LiveCharts): the value and series collections
// that DCS_100's vote view models fill.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LiveCharts.Defaults;
using LiveCharts.Definitions.Series;

namespace LiveCharts
{
    /// <summary>
    /// The values of one series as numbers.
    /// </summary>
    public interface IChartValues : IEnumerable
    {
        double[] ToNumbers();
    }

    /// <summary>
    /// Values of one series. An ObservableValue counts as its Value, any other item as 0.
    /// </summary>
    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
        public double[] ToNumbers()
        {
            List<double> numbers = new List<double>();
            foreach (T item in this)
            {
                ObservableValue observable = item as ObservableValue;
                numbers.Add(observable != null ? observable.Value : 0);
            }
            return numbers.ToArray();
        }
    }

    /// <summary>
    /// The series a chart shows, in order. The chart redraws when series are added or removed.
    /// </summary>
    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
    }
}
