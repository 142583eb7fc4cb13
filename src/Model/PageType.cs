/*
 * Identifies each application page by a contiguous number from 0 to 23; ICanMove reports one
 * through its read-only PageType property.
 */
namespace DCS_100.Model
{
    public enum PageType
    {
        /// <summary>
        /// MainMenu is zero, so an uninitialized PageType field holds it.
        /// </summary>
        MainMenu = 0,
        ConferencePreEditing = 1,
        CreateGuide = 2,
        LoadGuide = 3,
        ConferenceSetting = 4,
        MemberManagement = 5,
        SlidesEditor = 6,
        SignInEditor = 7,
        VotingEditor = 8,
        DeviceManagement = 9,
        CameraSetting = 10,
        CreateConference = 11,
        EditingConference = 12,
        DisplayConference = 13,
        SignInPage = 14,
        VotingPage = 15,
        LoadConference = 16,
        ReportViewPage = 17,
        SlidesPlayer = 18,
        SoftwareSetting = 19,
        MembersReport = 20,
        SignInReport = 21,
        VoteReport = 22,
        SummaryReport = 23,
    }
}
