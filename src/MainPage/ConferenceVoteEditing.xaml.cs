/*
 * Code-behind for the voting editor page: it loads its XAML and implements ICanMove with settable
 * navigation fields and the fixed VotingEditor page type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DCS_100.Model;
using DCS_100.MyDatas;
using CommLibrary.Devices;

namespace DCS_100.MainPage
{
    public partial class ConferenceVoteEditing : Page, ICanMove
    {
        public ConferenceVoteEditing()
        {
            InitializeComponent();
        }

        public bool CanMoveForward { get; set; }

        public bool CanMoveBackward { get; set; }

        public int ForwardIndex { get; set; }

        public int BackwardIndex { get; set; }

        public PageType PageType => PageType.VotingEditor;
    }
}
