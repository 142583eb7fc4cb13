/*
 * Integer spinner with minus and plus buttons around a text display. A click steps the value by
 * one within 0..31 and then raises ValueChangedEvent. Setting Value from code only updates the
 * display.
 */
using System.Windows;
using System.Windows.Controls;

namespace DCS_100.MyCustomControl
{
    /// <summary>
    /// 数值调节框: 上下按钮在 0..31 内改变数值, 用户改变时发出 ValueChangedEvent
    /// </summary>
    public class JSpinner : UserControl
    {
        public delegate void ValueChangedHandler(JSpinner spinner, int value);

        public event ValueChangedHandler ValueChangedEvent;

        private readonly TextBlock valueText = new TextBlock() { Width = 36, TextAlignment = TextAlignment.Center, VerticalAlignment = VerticalAlignment.Center };

        private int _Value;

        /// <summary>
        /// 代码设置数值时不发出事件
        /// </summary>
        public int Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                valueText.Text = value.ToString();
            }
        }

        public JSpinner()
        {
            Button down = new Button() { Content = "-", Width = 24 };
            Button up = new Button() { Content = "+", Width = 24 };
            down.Click += (s, e) => Step(-1);
            up.Click += (s, e) => Step(1);
            StackPanel panel = new StackPanel() { Orientation = Orientation.Horizontal };
            panel.Children.Add(down);
            panel.Children.Add(valueText);
            panel.Children.Add(up);
            Content = panel;
            Value = 0;
        }

        private void Step(int step)
        {
            int value = _Value + step;
            // A step that would leave 0..31 is dropped without an event; for example, minus at 0
            // does nothing. Value set from code is not limited to this range.
            if (value < 0 || value > 31) return;
            Value = value;
            // Raised after the display shows the new value, with that value as argument.
            ValueChangedEvent?.Invoke(this, value);
        }
    }
}
