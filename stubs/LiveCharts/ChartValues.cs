// Stand-in for the LiveCharts library (namespace LiveCharts): the value and series collections
// that DCS_100's vote view models fill. A collection tells its chart when a value changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using LiveCharts.Defaults;
using LiveCharts.Definitions.Series;

namespace LiveCharts
{
    /// <summary>
    /// The values of one series as numbers, with an event raised when any of them changes.
    /// </summary>
    public interface IChartValues : IEnumerable
    {
        event EventHandler Changed;

        double[] ToNumbers();
    }

    /// <summary>
    /// Values of one series. Raises Changed when items are added or removed, and when an item
    /// that notifies (such as ObservableValue) changes.
    /// </summary>
    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
        public event EventHandler Changed;

        public double[] ToNumbers()
        {
            List<double> numbers = new List<double>();
            foreach (T item in this)
            {
                numbers.Add(ToNumber(item));
            }
            return numbers.ToArray();
        }

        private static double ToNumber(object item)
        {
            ObservableValue observable = item as ObservableValue;
            if (observable != null)
            {
                return observable.Value;
            }
            IConvertible convertible = item as IConvertible;
            if (convertible != null)
            {
                try
                {
                    return convertible.ToDouble(null);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            return 0;
        }

        protected override void InsertItem(int index, T item)
        {
            Hook(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            Unhook(this[index]);
            Hook(item);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            Unhook(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                Unhook(item);
            }
            base.ClearItems();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            RaiseChanged();
        }

        private void Hook(T item)
        {
            INotifyPropertyChanged notifier = item as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += OnItemPropertyChanged;
            }
        }

        private void Unhook(T item)
        {
            INotifyPropertyChanged notifier = item as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged -= OnItemPropertyChanged;
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseChanged();
        }

        private void RaiseChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// The series a chart shows, in order. The chart redraws when series are added or removed.
    /// </summary>
    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
    }
}
