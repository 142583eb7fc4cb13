/*
 * Shows one device as a name and an index over a background rectangle whose fill marks focus.
 * String dependency properties copy their values into XAML text elements through change callbacks,
 * and focus overrides switch the fill between ActivitedColor and a fixed RGB brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
// ReSharper disable UnusedParameter.Local
// ReSharper disable IdentifierTypo

namespace DCS_100.MyUserControl
{
    /// <summary>
    /// DeviceItem.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceItem
    {
        public DeviceItem()
        {
            InitializeComponent();
        }
        public Brush ActivitedColor
        {
            get => (Brush)GetValue(ActivitedColorProperty);
            set => SetValue(ActivitedColorProperty, value);
        }
        /// <summary>
        /// The default is LightGreen. Changing the brush while the control is focused does not
        /// repaint it, because the fill is read only in OnGotFocus.
        /// </summary>
        public static readonly DependencyProperty ActivitedColorProperty =
            DependencyProperty.Register(nameof(ActivitedColor), typeof(Brush), typeof(DeviceItem),
                new PropertyMetadata(new SolidColorBrush(Colors.LightGreen)));

        public string DeviceName
        {
            get => (string)GetValue(DeviceNameProperty);
            set => SetValue(DeviceNameProperty, value);
        }
        public static readonly DependencyProperty DeviceNameProperty =
            DependencyProperty.Register(nameof(DeviceName), typeof(string), typeof(DeviceItem),
                new PropertyMetadata(null, OnDeviceNameChanged));

        /// <summary>
        /// This runs only when the value changes, so the XAML text stays as written until
        /// DeviceName is first set.
        /// </summary>
        private static void OnDeviceNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DeviceItem)d).deviceName.Text = (string)e.NewValue;
        }

        public string DeviceIndex
        {
            get => (string)GetValue(DeviceIndexProperty);
            set => SetValue(DeviceIndexProperty, value);
        }
        public static readonly DependencyProperty DeviceIndexProperty =
            DependencyProperty.Register(nameof(DeviceIndex), typeof(string), typeof(DeviceItem),
                new PropertyMetadata(null, OnDeviceIndexChanged));

        private static void OnDeviceIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DeviceItem)d).deviceIndex.Text = ((string)e.NewValue);
        }

        /// <summary>
        /// The base handling runs first, then the rectangle takes the current ActivitedColor.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            backgroundRectangle.Fill = ActivitedColor;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // A new brush is built on every focus loss, not the earlier fill.
            backgroundRectangle.Fill = new SolidColorBrush(Color.FromRgb(0x7b, 0xa2, 0xc8));
        }
    }
}
