// Stand-in for the outside control library Lib.Controls.MyControls: CLimitGDSlider, a read-only
// panel that shows the compressor / limiter settings it was last given.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Lib.Controls
{
    public class CLimitGDSlider : UserControl
    {
        private readonly LimitEdit _data = new LimitEdit();
        private readonly TextBlock _text = new TextBlock { Margin = new Thickness(6), FontFamily = new FontFamily("Consolas") };

        public CLimitGDSlider()
        {
            Content = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = _text };
            Show();
        }

        /// <summary>Takes a copy of <paramref name="limit"/> and shows it.</summary>
        public void setLimitData_fresh(LimitEdit limit)
        {
            _data.copyLimitData(limit);
            Show();
        }

        private void Show()
        {
            _text.Text =
                "Bypass     " + (_data.limit_bypas == 0 ? "on" : "off") + "\n" +
                "Threshold  " + _data.limit_threshold + "\n" +
                "Ratio      " + _data.limit_ratio + "\n" +
                "Attack     " + _data.limit_attack + "\n" +
                "Release    " + _data.limit_release + "\n" +
                "Gain       " + _data.limit_gain;
        }
    }
}
