/*
 * Code-behind for the slide playback page: it loads its XAML and implements ICanMove, and its
 * Page_Loaded handler runs the view model's PageLoadCommand each time the page is shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using Spire.Presentation;
using DCS_100.Model;
using DCS_100.MyDatas;
using CommLibrary.MessageCenter;
using CommLibrary.Devices;

namespace DCS_100.MainPage
{
    public partial class PlaySlidesControl : Page, ICanMove
    {
        public PlaySlidesControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each time the page is shown, the slide list is rebuilt.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            ((ViewModel.PlaySlideControl)DataContext).PageLoadCommand.Execute(null);
        }

        public bool CanMoveForward { get; set; }

        public bool CanMoveBackward { get; set; }

        public int ForwardIndex { get; set; }

        public int BackwardIndex { get; set; }

        /// <summary>
        /// Fixed value; this page always reports SlidesPlayer to navigation code.
        /// </summary>
        public PageType PageType => PageType.SlidesPlayer;
    }
}
