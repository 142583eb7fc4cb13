// Stand-in for the outside control library Lib.Controls.MyControls: SpinnerControl, a numeric
// up/down box ("-" value "+", mouse wheel) for one EQ value. Only a user step raises
// onSpinValueClickChangeEvent; setting Value or valueTxt from code raises nothing.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Lib.Controls
{
    /// <summary>
    /// The pages name their spinners "spinFreq_N", "spinGain_N", "spinQ_N" and give no band or
    /// kind, so both are read from the name: N is the band (itg of the event), the word the kind.
    /// A spinner with a Tag (the accessory page: "0" frequency, "1" gain, "2" Q) reports
    /// EQFragType.OtherType. A step stays within the table the kind indexes (main EQ gain: 12..60).
    /// </summary>
    public class SpinnerControl : UserControl
    {
        public delegate void spinValueClickChange(object sender, int fvalue, EQFragType etpe, int itg, EventArgs e);

        /// <summary>Raised after a user step with the new value, the kind and the band.</summary>
        public event spinValueClickChange onSpinValueClickChangeEvent;

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(int), typeof(SpinnerControl), new FrameworkPropertyMetadata(0, OnValueChanged));

        private readonly TextBlock _text = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(4, 0, 4, 0)
        };

        public SpinnerControl()
        {
            RepeatButton down = new RepeatButton { Content = "-", Width = 20, Delay = 400, Interval = 80 };
            RepeatButton up = new RepeatButton { Content = "+", Width = 20, Delay = 400, Interval = 80 };
            down.Click += (s, e) => Step(-1);
            up.Click += (s, e) => Step(1);

            Grid grid = new Grid { MinWidth = 90, Height = 24, Margin = new Thickness(2) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Border box = new Border
            {
                BorderBrush = System.Windows.Media.Brushes.Gray,
                BorderThickness = new Thickness(0, 1, 0, 1),
                Child = _text
            };
            Grid.SetColumn(down, 0);
            Grid.SetColumn(box, 1);
            Grid.SetColumn(up, 2);
            grid.Children.Add(down);
            grid.Children.Add(box);
            grid.Children.Add(up);
            Content = grid;

            Loaded += (s, e) => { if (_text.Text.Length == 0) _text.Text = DefaultText(); };
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>The text shown. A new Value shows its own text again until this is set.</summary>
        public string valueTxt
        {
            get { return _text.Text; }
            set { _text.Text = value ?? DefaultText(); }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!IsEnabled)
                return;
            Step(e.Delta > 0 ? 1 : -1);
            e.Handled = true;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SpinnerControl s = (SpinnerControl)d;
            s._text.Text = s.DefaultText();
        }

        private void Step(int delta)
        {
            if (!IsEnabled)
                return;
            int min, max;
            Range(out min, out max);
            int old = Value;
            int now = Math.Max(min, Math.Min(max, old + delta));
            if (now == old)
                return;
            Value = now;
            onSpinValueClickChangeEvent?.Invoke(this, now, Kind(), Math.Max(0, NameIndex.Trailing(Name)), EventArgs.Empty);
        }

        private EQFragType Kind()
        {
            if (Tag != null)
                return EQFragType.OtherType;
            string n = Name ?? "";
            if (n.Contains("Freq")) return EQFragType.EQ_Freq;
            if (n.Contains("Gain")) return EQFragType.EQ_Gain;
            if (n.StartsWith("spinQ") || n.Contains("Q_")) return EQFragType.EQ_QV;
            return EQFragType.OtherType;
        }

        /// <summary>The table this spinner's value indexes, or null for a plain number.</summary>
        private double[] Table()
        {
            int band = NameIndex.Trailing(Name);
            switch (Kind())
            {
                case EQFragType.EQ_Freq: return FFTConstaint.FreqTable;
                case EQFragType.EQ_Gain: return FFTConstaint.EqGain;
                case EQFragType.EQ_QV: return StrValueTables.QVFactorTable;
            }
            switch (Tag as string)
            {
                case "0": return band >= 0 && band < FFTConstaint.FreqTables.Length ? FFTConstaint.FreqTables[band] : null;
                case "1": return Final.EqGain;
                case "2": return Final.PEQ_Q;
            }
            return null;
        }

        /// <summary>The indices of the spinner's table; 0..100 for a spinner without one.</summary>
        private void Range(out int min, out int max)
        {
            double[] table = Table();
            min = 0;
            max = table == null ? 100 : table.Length - 1;
            // The main EQ accepts gains 12..60 (-12..+12 dB) only.
            if (Kind() == EQFragType.EQ_Gain)
            {
                min = 12;
                max = 60;
            }
        }

        private string DefaultText()
        {
            int v = Value;
            double[] table = Table();
            if (table == null || v < 0 || v >= table.Length)
                return v.ToString();
            switch (Kind())
            {
                case EQFragType.EQ_Freq: return FormatHz(table[v]);
                case EQFragType.EQ_Gain: return table[v].ToString("0.0") + "dB";
                case EQFragType.EQ_QV: return StrValueTables.strQFactorTable[v];
            }
            switch (Tag as string)
            {
                case "0": return table[v].ToString() + "Hz";
                case "1": return table[v].ToString() + "dB";
                default: return table[v].ToString("F1");
            }
        }

        internal static string FormatHz(double f)
        {
            return f < 1000 ? f.ToString("0.#") + "Hz" : (f / 1000).ToString("0.##") + "kHz";
        }
    }
}
