// Stand-in for the LiveCharts library (namespace LiveCharts.Defaults): a single number, the
// value of one pie slice.
namespace LiveCharts.Defaults
{
    /// <summary>
    /// A number given when it is made.
    /// </summary>
    public class ObservableValue
    {
        private readonly double _value;

        public ObservableValue(double value)
        {
            _value = value;
        }

        public double Value
        {
            get { return _value; }
        }
    }
}
