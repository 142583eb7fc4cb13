/*
 * Code-behind for the voting page: it loads its XAML, preselects a time option and implements
 * ICanMove with settable navigation fields and the fixed VotingPage type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DCS_100.Model;
using CommLibrary.MessageCenter;
using DCS_100.MinorPage;
using DCS_100.MyDatas;
using LocalizationLib;
using CommLibrary.Devices;

namespace DCS_100.MainPage
{
    public partial class ConferenceVote : Page, ICanMove
    {
        public ConferenceVote()
        {
            InitializeComponent();
            // Preselects the second entry of timeselect, so its items must hold at least two
            // entries when this runs.
            timeselect.SelectedIndex = 1;
        }

        /// <summary>
        /// Each time the page is shown again.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            ((ViewModel.ConferenceVoteEditing)DataContext).AnotherPageLoadCommand.Execute(null);
        }

        public bool CanMoveForward { get; set; }

        public bool CanMoveBackward { get; set; }

        public int ForwardIndex { get; set; }

        public int BackwardIndex { get; set; }

        /// <summary>
        /// Fixed value; this page always reports VotingPage.
        /// </summary>
        public PageType PageType => PageType.VotingPage;
    }
}
