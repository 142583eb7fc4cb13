/*
 * WPF Page code-behind whose constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace DCS_100.MinorPage
{
    /// <summary>
    /// ConferenceProgress.xaml 的交互逻辑
    /// </summary>
    public partial class ConferenceProgress : Page
    {
        public ConferenceProgress()
        {
            InitializeComponent();
        }
    }
}
