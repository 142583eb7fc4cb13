// Stand-in for the LiveCharts library (namespace LiveCharts.Defaults): a single number that
// tells its chart when it changes.
using System.ComponentModel;

namespace LiveCharts.Defaults
{
    /// <summary>
    /// A number that raises PropertyChanged("Value") when it is set to a different value.
    /// </summary>
    public class ObservableValue : INotifyPropertyChanged
    {
        private double _value;

        public ObservableValue()
        {
        }

        public ObservableValue(double value)
        {
            _value = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double Value
        {
            get { return _value; }
            set
            {
                if (_value.Equals(value))
                {
                    return;
                }
                _value = value;
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }
    }
}
