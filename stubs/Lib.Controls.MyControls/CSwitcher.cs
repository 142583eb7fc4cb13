// Stand-in for the outside control library Lib.Controls.MyControls: CSwitcher, a button that
// shows a selected state. A click raises Click only; the program itself sets IsSelected.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Lib.Controls
{
    /// <summary>
    /// A Button with an IsSelected state (drawn highlighted and bold) and an integer tag.
    /// Clicking does not change IsSelected, and setting IsSelected raises no event.
    /// </summary>
    public class CSwitcher : Button
    {
        private static readonly Brush SelectedBackground = new SolidColorBrush(Color.FromRgb(0x2E, 0x7D, 0xC8));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            nameof(IsSelected), typeof(bool), typeof(CSwitcher),
            new FrameworkPropertyMetadata(false, OnIsSelectedChanged));

        public CSwitcher()
        {
            MinWidth = 60;
            MinHeight = 22;
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>A number the program reads back in its Click handlers.</summary>
        public int iTag { get; set; }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CSwitcher s = (CSwitcher)d;
            if ((bool)e.NewValue)
            {
                s.Background = SelectedBackground;
                s.Foreground = Brushes.White;
                s.FontWeight = FontWeights.Bold;
            }
            else
            {
                s.ClearValue(BackgroundProperty);
                s.ClearValue(ForegroundProperty);
                s.ClearValue(FontWeightProperty);
            }
        }
    }
}
