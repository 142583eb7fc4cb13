/*
 * Code-behind for a slide player page that only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace DCS_100.MinorPage
{
    /// <summary>
    /// slidesPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class SlidesPlayer : Page
    {
        public SlidesPlayer()
        {
            InitializeComponent();
        }
    }
}
