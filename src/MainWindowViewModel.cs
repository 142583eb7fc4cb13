/*
 * Drives the page shown in the main window's frame, the toolbar and section flags bound to it, and
 * the selection indices of three page lists. Messages registered on MyMessager in the constructor
 * are the entry points: ModeSwitch sets _ModeType, and the navigation handlers then use that mode
 * to choose which page list to search. Every page change goes through one of the three
 * FrameChanged overloads. The Page overload can refuse the change while sign-in or voting runs.
 * Assigning FrameContent records the new page's PageType in OldPageType and recomputes button
 * visibility from _ModeType, so the mode must be set before the frame changes.
 */
using DCS_100.BasicClass;
using DCS_100.MainPage;
using DCS_100.Model;
using static DCS_100.Model.ViewModelCommunication;
using DCS_100.MyDatas;
using LocalizationLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace DCS_100
{
    /// <summary>
    /// Each property setter stores its value and then raises OnPropertyChanged through
    /// NotificationObject, so bound views see every assignment, including one that repeats the
    /// current value.
    /// </summary>
    class MainWindowViewModel:NotificationObject
    {   
        private Page _FrameContent;
        /// <summary>
        /// Currently displayed page. The setter's side effects (OldPageType, OnOtherPage,
        /// UpdateVisibility) run on every assignment, including assignments made by the
        /// FrameChanged overloads.
        /// </summary>
        public Page FrameContent
        {
            get { return _FrameContent; }
            set 
            { 
                _FrameContent = value;
                // Pages that do not implement ICanMove give null here, so OldPageType keeps the
                // type of the last ICanMove page that was shown.
                ICanMove tempPage = value as ICanMove;
                if (tempPage!=null)
                {
                    OldPageType = tempPage.PageType;
                }

                this.OnPropertyChanged(() => FrameContent);

                // While the slide-show page is displayed, UpdateVisibility is skipped, so the
                // button flags set for the previous page stay as they were.
                if (value is PlaySlidesControl)
                {
                    OnOtherPage = true;
                }
                else
                {
                    OnOtherPage = false;
                    // UpdateVisibility compares FrameContent against _MainPageList entries, so it
                    // must run after _FrameContent has been assigned above.
                    UpdateVisibility();
                }
            }
        }

        /// <summary>
        /// Backing field for isDevicePage. ClearDevicePageDuringVoting can reset it without raising
        /// a change notification.
        /// </summary>
        private bool IsDevicePage;
        public bool isDevicePage
        {
            get { return IsDevicePage; }
            // While voting runs, ClearDevicePageDuringVoting clears the stored flag again right after the change has been
            // announced.
            set 
            { 
                IsDevicePage = value;
                this.OnPropertyChanged(() => isDevicePage);
                ClearDevicePageDuringVoting();
            }
        }

        private void ClearDevicePageDuringVoting()
        {
            // ConferenceData.DuringVoting is read at the moment of the call. When it is false, the
            // value just assigned stays stored.
            if(ConferenceData.DuringVoting)
            {
                IsDevicePage = false;
            }
        }

        private bool IsVotePage;
        /// <summary>
        /// Set together with isDevicePage by FrameChanged(Page): true for a VotingPage target,
        /// false for a DeviceManagement target. Other page types leave both flags unchanged.
        /// </summary>
        public bool isVotePage
        {
            get { return IsVotePage; }
            set
            {
                IsVotePage = value;
                this.OnPropertyChanged(() => isVotePage);
            }
        }

        private string _TopTitle;
        /// <summary>
        /// Filled from ConferenceData.PresentConferenceName whenever a CreateConference or
        /// LoadConference message arrives.
        /// </summary>
        public string TopTitle
        {
            get
            {
                return _TopTitle;
            }
            set 
            { 
                _TopTitle = value;
                this.OnPropertyChanged(() => TopTitle);
            }
        }
       

        private bool _OnOtherPage;
        /// <summary>
        /// True only while the PlaySlidesControl page is FrameContent. Every other page assignment
        /// sets it back to false.
        /// </summary>
        public bool OnOtherPage
        {
            get 
            { 
                return _OnOtherPage;
            }
            set
            {
                _OnOtherPage = value;
                this.OnPropertyChanged(() => OnOtherPage);
            }
        }

        private bool _BeforeConferenceVisibility;
        /// <summary>
        /// SectionChangeExecute sets this flag and the next two. In CreateConference mode at most
        /// one of the three is true. In MainHomePage mode all three are cleared. LoadConference
        /// mode leaves them untouched.
        /// </summary>
        public bool BeforeConferenceVisibility
        {
            get 
            { 
                return  _BeforeConferenceVisibility;
            }
            set
            {
                _BeforeConferenceVisibility = value;
                this.OnPropertyChanged(() => BeforeConferenceVisibility);
            }
        }

        private bool _DuringConferenceVisibility;
        public bool DuringConferenceVisibility
        {
            get { return _DuringConferenceVisibility; }
            set
            {
                _DuringConferenceVisibility = value;
                this.OnPropertyChanged(() => DuringConferenceVisibility);
            }
        }

        private bool _AfterConferenceVisbility;
        public bool AfterConferenceVisbility
        {
            get { return _AfterConferenceVisbility; }
            set
            {
                _AfterConferenceVisbility = value;
                this.OnPropertyChanged(() => AfterConferenceVisbility);
            }
        }

        private bool _MovePageButtonVisibility;
        /// <summary>
        /// This flag and the next four are written only by UpdateVisibility, which sets all five
        /// together for each mode and page case it handles.
        /// </summary>
        public bool MovePageButtonVisibility
        {
            get
            {
                return _MovePageButtonVisibility;
            } 
            set
            {
                _MovePageButtonVisibility = value;
                this.OnPropertyChanged(() => MovePageButtonVisibility);
            }
        }

        private bool _ExitButtonVisibility;
        public bool ExitButtonVisibility
        {
            get
            {
                return _ExitButtonVisibility;
            } 
            set
            {
                _ExitButtonVisibility = value;
                this.OnPropertyChanged(() => ExitButtonVisibility);
            }
        }

        private bool _UserSettingButtonVisibility;
        public bool UserSettingButtonVisibility
        {
            get
            {
                return _UserSettingButtonVisibility;
            } 
            set
            {
                _UserSettingButtonVisibility = value;
                this.OnPropertyChanged(() => UserSettingButtonVisibility);
            }
        }

        private bool _OnCreateConference;
        public bool OnCreateConference
        {
            get
            {
                return _OnCreateConference;
            } 
            set
            {
                _OnCreateConference = value;
                this.OnPropertyChanged(() => OnCreateConference);
            }
        }

        private bool _OnLoadConference;
        public bool OnLoadConference
        {
            get 
            { 
                return _OnLoadConference;
            }
            set
            {
                _OnLoadConference = value;
                this.OnPropertyChanged(() => OnLoadConference);
            }
        }

        private bool _IsBusy;
        /// <summary>
        /// Mirrors the bool payload of the IsBusy message.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                _IsBusy = value;
                this.OnPropertyChanged(() => IsBusy);
            }
        }

        private int _SelectFirstPageIndex;
        /// <summary>
        /// Position of the current page in _CreateFirstPageList. List.IndexOf gives -1 when the
        /// page is not in that list. The next two indices follow the same rule for the second and
        /// third lists.
        /// </summary>
        public int SelectFirstPageIndex
        {
            get { return _SelectFirstPageIndex; }
            set
            {
                _SelectFirstPageIndex = value;
                this.OnPropertyChanged(() => SelectFirstPageIndex);
            }
        }
        private int _SelectSecondPageIndex;
        public int SelectSecondPageIndex
        {
            get { return _SelectSecondPageIndex; }
            set
            {
                _SelectSecondPageIndex = value;
                this.OnPropertyChanged(() => SelectSecondPageIndex);
            }
        }
        private int _SelectThirdPageIndex;
        public int SelectThirdPageInde
        {
            get { return _SelectThirdPageIndex; }
            set
            {
                _SelectThirdPageIndex = value;
                this.OnPropertyChanged(() => SelectThirdPageInde);
            }
        }


        /// <summary>
        /// Type of the ICanMove page most recently assigned to FrameContent. FrameChanged(Page)
        /// reads it before assigning, so there it describes the page being left.
        /// </summary>
        public PageType OldPageType { get; set; }

        public RelayCommand NextPageCommand { get; private set; }
        public RelayCommand PreviousPageCommand { get; private set; }

        /// <summary>
        /// Each StateXPageYCommand is built in the constructor around the StateXPageYExecute method
        /// with the matching numbers.
        /// </summary>
        public RelayCommand State1Page1Command { get; private set; }
        public RelayCommand State1Page2Command { get; private set; }
        public RelayCommand State1Page3Command { get; private set; }
        public RelayCommand State1Page4Command { get; private set; }
        public RelayCommand State1Page5Command { get; private set; }
        public RelayCommand State1Page6Command { get; private set; }
        public RelayCommand State1Page7Command { get; private set; }

        public RelayCommand State2Page1Command { get; private set; }
        public RelayCommand State2Page2Command { get; private set; }
        public RelayCommand State2Page3Command { get; private set; }
        public RelayCommand State2Page4Command { get; private set; }
        public RelayCommand State2Page5Command { get; private set; }

        public RelayCommand State3Page1Command { get; private set; }
        public RelayCommand State3Page2Command { get; private set; }
        public RelayCommand State3Page3Command { get; private set; }
        public RelayCommand State3Page4Command { get; private set; }

        /// <summary>
        /// Built in the constructor with the same handler as State3Page4Command.
        /// </summary>
        public RelayCommand UserSettingCommand { get; private set; }
        public RelayCommand ExitCommand { get; private set; }

        private List<RelayCommand> relayCommandsList = new List<RelayCommand>();
        /// <summary>
        /// Searched by MoveToPageExecute, FrameChanged(PageType) and ExitExecute in
        /// CreateConference mode. FrameChanged(int) indexes it for previous and next navigation.
        /// </summary>
        private List<Page> _CreateConferencePageList = new List<Page>();
        private List<Page> _LoadConferencePageList = new List<Page>();

        /// <summary>
        /// Order is relied on elsewhere: [0] DeviceManagement, [1] ConferenceVote, [2]
        /// CameraManagement, [3] PlaySlidesControl. ExitExecute, UpdateVisibility and
        /// ReturnToPreviousPageExecute address entries 0 to 2 by index.
        /// </summary>
        private List<Page> _MainPageList = new List<Page>();

        /// <summary>
        /// Used only to compute SelectFirstPageIndex, SelectSecondPageIndex and SelectThirdPageInde
        /// for the current page.
        /// </summary>
        private List<Page> _CreateFirstPageList = new List<Page>();
        private List<Page> _CreateSecondPageList = new List<Page>();
        private List<Page> _CreateThirdPageList = new List<Page>();

        /// <summary>
        /// SectionChangeExecute opens element [0] of these lists in LoadConference mode. Each list
        /// must therefore hold at least one page before such a section change arrives, or the
        /// indexer throws ArgumentOutOfRangeException.
        /// </summary>
        private List<Page> _LoadFirstPageList = new List<Page>();
        private List<Page> _LoadSecondPageList = new List<Page>();
        private List<Page> _LoadThirdPageList = new List<Page>();


        private SystemModel _SystemModel;
       
        private PlaySlidesControl playSlideControlPage;

        /// <summary>
        /// Page to return to on a ReturnToPreviousPage message in MainHomePage mode. It is stored
        /// by MoveToPageExecute and must be set before that message arrives, because
        /// FrameChanged(Page) reads its PageType.
        /// </summary>
        private Page _PreviousMainPage;
        /// <summary>
        /// Read by ReturnToPreviousPageExecute in CreateConference mode, under the same non-null
        /// precondition as _PreviousMainPage.
        /// </summary>
        private Page _PreviousCreatePage;
        private Page _PreviousLoadPage;
        /// <summary>
        /// Selects the page list that navigation searches. It is assigned only by ModeSwitch,
        /// ExitExecute and ReturnToPreviousPageExecute.
        /// </summary>
        private SystemModeType _ModeType;

        /// <summary>
        /// Builds the main pages in the order _MainPageList relies on and shows the first one. It
        /// then creates the commands and registers the message handlers.
        /// </summary>
        public MainWindowViewModel()
        {
            playSlideControlPage = new PlaySlidesControl();

            DeviceManagement deviceManagementPage = new DeviceManagement();
            // The CanMove flags set here are what CanMoveToPreviousPage and CanMoveToNextPage
            // return while the page is displayed.
            deviceManagementPage.CanMoveBackward = true;
            deviceManagementPage.CanMoveForward = true;

            CameraManagement cameraManagementPage = new CameraManagement();
            cameraManagementPage.CanMoveBackward = true;
            cameraManagementPage.CanMoveForward = false;

            _MainPageList.Add(deviceManagementPage);
            ConferenceVote vote = new ConferenceVote();
            vote.CanMoveBackward = true;
            vote.CanMoveForward = false;
            _MainPageList.Add(vote);
            _MainPageList.Add(cameraManagementPage);
            _MainPageList.Add(playSlideControlPage);
            // Shows the DeviceManagement page before any message handler is registered, so no
            // incoming message can interleave with the first display. Its PageType also sets
            // isDevicePage through FrameChanged(Page).
            FrameChanged(_MainPageList[0]);

            _SystemModel = DCS_100.Model.SystemModel.GetInstance();

            State1Page1Command = new RelayCommand(State1Page1Execute);
            State1Page2Command = new RelayCommand(State1Page2Execute);
            State1Page3Command = new RelayCommand(State1Page3Execute);
            State1Page4Command = new RelayCommand(State1Page4Execute);
            State1Page5Command = new RelayCommand(State1Page5Execute);
            State1Page6Command = new RelayCommand(State1Page6Execute);
            State1Page7Command = new RelayCommand(State1Page7Execute);


            State2Page1Command = new RelayCommand(State2Page1Execute);
            State2Page2Command = new RelayCommand(State2Page2Execute);
            State2Page3Command = new RelayCommand(State2Page3Execute);
            State2Page4Command = new RelayCommand(State2Page4Execute);
            State2Page5Command = new RelayCommand(State2Page5Execute);

            State3Page1Command = new RelayCommand(State3Page1Execute);
            State3Page2Command = new RelayCommand(State3Page2Execute);
            State3Page3Command = new RelayCommand(State3Page3Execute);
            State3Page4Command = new RelayCommand(State3Page4Execute);

            UserSettingCommand = new RelayCommand(State3Page4Execute);
            ExitCommand = new RelayCommand(ExitExecute);

            // The "ToVote" and "ToDevice" string messages route to the voting and device page
            // handlers. The remaining keys are constants on ViewModelCommunication.
            MyMessager.Register("MainInitial", SoftwareInitialization);
			MyMessager.Register("ToVote", State2Page3Execute);
            MyMessager.Register("ToDevice", State2Page4Execute);
            MyMessager.Register<SystemModeType>(ViewModelCommunication.ModeSwitch, ModeSwitch);
            MyMessager.Register<OperationSection>(ViewModelCommunication.SectionChange, SectionChangeExecute);
            MyMessager.Register(ViewModelCommunication.ReturnToPreviousPage, ReturnToPreviousPageExecute);
            MyMessager.Register<PageType>(ViewModelCommunication.MoveToPage, MoveToPageExecute);
            MyMessager.Register<bool>(ViewModelCommunication.IsBusy, IsBusyChanged);

            // Both conference messages refresh the title. The bool payload of CreateConference is
            // ignored.
            MyMessager.Register<bool>(ViewModelCommunication.CreateConference, GetConferenceName);
            MyMessager.Register(ViewModelCommunication.LoadConference, GetConferenceName);
        }

        private void SoftwareInitialization()
        { }

        private void GetConferenceName()
        {
            TopTitle = ConferenceData.PresentConferenceName;
        }
        /// <summary>
        /// Overload matching the bool-typed CreateConference registration. The argument is not
        /// used.
        /// </summary>
        private void GetConferenceName(bool obj)
        {
            TopTitle = ConferenceData.PresentConferenceName;
        }

        private void IsBusyChanged(bool obj)
        {
            IsBusy = obj;
        }

        /// <summary>
        /// Searches the page list of the current mode for the first ICanMove page whose PageType
        /// matches, and switches to it. If nothing matches, or the mode is UserSetting, nothing
        /// happens. Only MainHomePage mode records the page being left.
        /// </summary>
        private void MoveToPageExecute(PageType pageType)
        {
            switch (_ModeType)
            {
                case SystemModeType.MainHomePage:
                    foreach (var item in _MainPageList)
                    {
                        ICanMove tempItem = item as ICanMove;

                        if (tempItem != null && tempItem.PageType == pageType)
                        {
                            // _PreviousMainPage is overwritten before FrameChanged runs, so it
                            // changes even when FrameChanged refuses the switch during sign-in or
                            // voting.
                            _PreviousMainPage = FrameContent;
                            FrameChanged(item);
                            break;
                        }
                    }
                    break;
                case SystemModeType.CreateConference:
                    foreach (var item in _CreateConferencePageList)
                    {
                        ICanMove tempItem = item as ICanMove;

                        if (tempItem != null && tempItem.PageType == pageType)
                        {
                            FrameChanged(item);
                            break;
                        }
                    }
                    break;
                case SystemModeType.LoadConference:
                    foreach (var item in _LoadConferencePageList)
                    {
                        ICanMove tempItem = item as ICanMove;

                        if (tempItem != null && tempItem.PageType == pageType)
                        {
                            FrameChanged(item);
                            break;
                        }
                    }
                    break;
                case SystemModeType.UserSetting:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Goes back to the remembered page of the current mode. In UserSetting mode it shows the
        /// device page and returns the mode to MainHomePage.
        /// </summary>
        private void ReturnToPreviousPageExecute()
        {
            switch (_ModeType)
            {
                case SystemModeType.MainHomePage:
                    FrameChanged(_PreviousMainPage);
                    break;
                case SystemModeType.CreateConference:
                    FrameChanged(_PreviousCreatePage);
                    break;
                case SystemModeType.LoadConference:
                    FrameChanged(_PreviousLoadPage);
                    break;
                case SystemModeType.UserSetting:
                    // FrameChanged runs while _ModeType is still UserSetting, so UpdateVisibility,
                    // which has no UserSetting case, leaves the button flags unchanged for this
                    // switch.
                    FrameChanged(_MainPageList[0]);
                    _ModeType = SystemModeType.MainHomePage;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// In CreateConference mode it only toggles the three section flags. Example:
        /// OperationSection.second gives Before false, During true, After false. In LoadConference
        /// mode it opens the first page of the matching section list instead.
        /// </summary>
        private void SectionChangeExecute(OperationSection obj)
        {
            switch (_ModeType)
            {
                case SystemModeType.MainHomePage:
                    BeforeConferenceVisibility = false;
                    DuringConferenceVisibility = false;
                    AfterConferenceVisbility = false;
                    break;
                case SystemModeType.CreateConference:
                    switch (obj)
                    {
                        case OperationSection.none:
                            BeforeConferenceVisibility = false;
                            DuringConferenceVisibility = false;
                            AfterConferenceVisbility = false;
                            break;
                        case OperationSection.first:
                            BeforeConferenceVisibility = true;
                            DuringConferenceVisibility = false;
                            AfterConferenceVisbility = false;
                            break;
                        case OperationSection.second:
                            BeforeConferenceVisibility = false;
                            DuringConferenceVisibility = true;
                            AfterConferenceVisbility = false;
                            break;
                        case OperationSection.third:
                            BeforeConferenceVisibility = false;
                            DuringConferenceVisibility = false;
                            AfterConferenceVisbility = true;
                            break;
                        default:
                            break;
                    }
                    break;
                case SystemModeType.LoadConference:
                    switch (obj)
                    {
                        case OperationSection.first:
                            FrameChanged(_LoadFirstPageList[0]);
                            break;
                        case OperationSection.second:
                            FrameChanged(_LoadSecondPageList[0]);
                            break;
                        case OperationSection.third:
                            FrameChanged(_LoadThirdPageList[0]);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Copies MainHomePage, CreateConference or LoadConference into _ModeType. Any other value,
        /// UserSetting included, leaves the mode as it was. The frame and button flags are not
        /// touched until the next page change.
        /// </summary>
        private void ModeSwitch(SystemModeType obj)
        {
            switch (obj)
            {
                case SystemModeType.MainHomePage:
                    _ModeType = SystemModeType.MainHomePage;
                    break;
                case SystemModeType.CreateConference:
                    _ModeType = SystemModeType.CreateConference;
                    break;
                case SystemModeType.LoadConference:
                    _ModeType = SystemModeType.LoadConference;
                    break;
                default:
                    break;
            }
        }

        

        /// <summary>
        /// Exit works in two steps. From a create-conference page, the first exit keeps
        /// CreateConference mode and shows _MainPageList[1]. That page is not in the create list,
        /// so a second exit switches to MainHomePage and the device page. LoadConference does the
        /// same with _MainPageList[2].
        /// </summary>
        private void ExitExecute()
        {
            switch (_ModeType)
            {
                case SystemModeType.MainHomePage:
                    FrameChanged(_MainPageList[0]);
                    break;
                case SystemModeType.CreateConference:
                    if (_CreateConferencePageList.Contains(FrameContent))
                    {
                        // The mode is assigned before FrameChanged because assigning FrameContent
                        // runs UpdateVisibility, which reads _ModeType.
                        _ModeType = SystemModeType.CreateConference;
                        FrameChanged(_MainPageList[1]);
                    }
                    else
                    {
                        _ModeType = SystemModeType.MainHomePage;
                        FrameChanged(_MainPageList[0]);
                    }
                    break;
                case SystemModeType.LoadConference:
                    if (_LoadConferencePageList.Contains(FrameContent))
                    {
                        _ModeType = SystemModeType.LoadConference;
                        FrameChanged(_MainPageList[2]);
                    }
                    else
                    {
                        _ModeType = SystemModeType.MainHomePage;
                        FrameChanged(_MainPageList[0]);
                    }
                    break;
                default:
                    break;
            }
        }
        private void PlayPPTExecute()
        { }




        /// <summary>
        /// Requires FrameContent to implement ICanMove; otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        private bool CanMoveToPreviousPage()
        {
            return ((ICanMove)FrameContent).CanMoveBackward;
        }
        private bool CanMoveToNextPage()
        {
            return ((ICanMove)FrameContent).CanMoveForward;
        }




        private void State3Page4Execute()
        { }
        private void State3Page3Execute()
        { }
        private void State3Page2Execute()
        { }
        private void State3Page1Execute()
        { }

        private void State2Page5Execute()
        { }
        /// <summary>
        /// When no vote is running, the minor window is hidden and "HiddenPie" is sent on a
        /// background task. The task is not awaited, so the frame switch below proceeds at once.
        /// </summary>
        private void State2Page4Execute()
        {
            if (!ConferenceData.DuringVoting)
            {
                Task.Factory.StartNew(() =>
                {
                    SystemModel.GetInstance().HideMinorWindow();
                    ViewModelCommunication.MyMessager.Notify("HiddenPie");
                });
            }
            // Searches only the page list of the current mode, so in LoadConference mode this
            // finds nothing unless that list contains a DeviceManagement page.
            FrameChanged(PageType.DeviceManagement);
        }

        /// <summary>
        /// Reached through the "ToVote" message. It switches to the first page of type VotingPage
        /// in the current mode's list, if one exists.
        /// </summary>
        private void State2Page3Execute()
        {
            FrameChanged(PageType.VotingPage);
        }

        private void State2Page2Execute()
        { }
        private void State2Page1Execute()
        { }

        private void State1Page7Execute()
        { }
        private void State1Page6Execute()
        { }
        private void State1Page5Execute()
        { }
        private void State1Page4Execute()
        { }
        private void State1Page3Execute()
        { }
        private void State1Page2Execute()
        { }
        private void State1Page1Execute()
        { }

        /// <summary>
        /// Steps back by position in the current mode's list. At index 0 the target is -1, which
        /// FrameChanged(int) rejects. A page not in the list gives IndexOf -1 and a target of -2,
        /// which is also rejected.
        /// </summary>
        private void PreviousPageExecute()
        {
            switch (_ModeType)
            {
                case SystemModeType.MainHomePage:
                    break;
                case SystemModeType.CreateConference:
                    FrameChanged(_CreateConferencePageList.IndexOf(FrameContent)-1);
                    break;
                case SystemModeType.LoadConference:
                    FrameChanged(_LoadConferencePageList.IndexOf(FrameContent) - 1);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Steps forward by position. Example: on the last of 5 pages (index 4) the target 5 is
        /// rejected. A page not in the list gives IndexOf -1, so the target is 0 and the first page
        /// of the list is shown.
        /// </summary>
        private void NextPageExecute()
        {
            switch (_ModeType)
            {
                case SystemModeType.MainHomePage:
                    break;
                case SystemModeType.CreateConference:
                    FrameChanged(_CreateConferencePageList.IndexOf(FrameContent) + 1);
                    break;
                case SystemModeType.LoadConference:
                    FrameChanged(_LoadConferencePageList.IndexOf(FrameContent) + 1);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the five toolbar flags for the page now shown. In MainHomePage mode only the device
        /// page changes them, so the other main pages keep whatever flags were set before.
        /// </summary>
        private void UpdateVisibility()
        {
            switch (_ModeType)
            {
                case SystemModeType.MainHomePage:
                    if (FrameContent == _MainPageList[0])
                    {
                        UserSettingButtonVisibility = true;

                        MovePageButtonVisibility = false;
                        ExitButtonVisibility = false;
                        OnCreateConference = false;
                        OnLoadConference = false;
                    }
                    break;

                case SystemModeType.CreateConference:
                    // _MainPageList[1] is the page ExitExecute shows after leaving the create
                    // pages. There only the exit button is visible.
                    if (FrameContent == _MainPageList[1])
                    {
                        UserSettingButtonVisibility = false;

                        MovePageButtonVisibility = false;
                        ExitButtonVisibility = true;
                        OnCreateConference = false;
                        OnLoadConference = false;
                    }
                    else
                    {
                        UserSettingButtonVisibility = false;

                        MovePageButtonVisibility = true;
                        ExitButtonVisibility = true;
                        OnCreateConference = true;
                        OnLoadConference = false;
                    }
                    break;
                case SystemModeType.LoadConference:
                    // _MainPageList[2] plays the same role for LoadConference mode.
                    if (FrameContent == _MainPageList[2])
                    {
                        UserSettingButtonVisibility = false;

                        MovePageButtonVisibility = false;
                        ExitButtonVisibility = true;
                        OnCreateConference = false;
                        OnLoadConference = false;

                    }
                    else
                    {
                        UserSettingButtonVisibility = false;
                        MovePageButtonVisibility = true;
                        ExitButtonVisibility = true;
                        OnCreateConference = false;
                        OnLoadConference = true;

                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Switches the frame to the given page unless a running sign-in or vote forbids leaving.
        /// The guard applies only when the page being left is a voting or sign-in page. Example:
        /// OldPageType VotingPage, DuringVoting true, target DeviceManagement: Str_DuringVote is
        /// shown and the frame stays.
        /// </summary>
        private void FrameChanged(Page page)
        {
            // The cast requires the page to implement ICanMove. A null page throws when PageType
            // is read.
            PageType type = ((ICanMove)page).PageType;

            if (OldPageType == PageType.VotingPage || OldPageType == PageType.VotingEditor || OldPageType == PageType.SignInPage || OldPageType == PageType.SignInEditor)
            {
                // Sign-in is checked first, so when sign-in and voting are both running, only the
                // sign-in message appears.
                if (ConferenceData.DuringSignIn && type != PageType.SignInEditor && type != PageType.SignInPage)
                {
                    MessageBox.Show(LocalizationManager.GetString("Str_DuringSignIn"));
                    // On refusal the three selection indices are recomputed for the page that
                    // stays displayed, overwriting any selection made for the refused target.
                    SelectFirstPageIndex = _CreateFirstPageList.IndexOf(FrameContent);
                    SelectSecondPageIndex = _CreateSecondPageList.IndexOf(FrameContent);
                    SelectThirdPageInde = _CreateThirdPageList.IndexOf(FrameContent);
                    return;
                }
                
                if (ConferenceData.DuringVoting && type != PageType.VotingEditor && type != PageType.VotingPage)
                {
                    MessageBox.Show(LocalizationManager.GetString("Str_DuringVote"));
                    SelectFirstPageIndex = _CreateFirstPageList.IndexOf(FrameContent);
                    SelectSecondPageIndex = _CreateSecondPageList.IndexOf(FrameContent);
                    SelectThirdPageInde = _CreateThirdPageList.IndexOf(FrameContent);
                    return;
                }
            }

            // Assigning FrameContent updates OldPageType and the button flags. The selection
            // indices are then recomputed for the new page.
            FrameContent = page;
            SelectFirstPageIndex = _CreateFirstPageList.IndexOf(page);
            SelectSecondPageIndex = _CreateSecondPageList.IndexOf(page);
            SelectThirdPageInde = _CreateThirdPageList.IndexOf(page);
            // Only these two page types change isDevicePage and isVotePage. Other targets leave
            // both flags as they were.
            if (type == PageType.DeviceManagement)
            {
                isDevicePage = true;
                isVotePage = false;
            }
            if (type == PageType.VotingPage)
            {
                isDevicePage = false;
                isVotePage = true;
            }
        }
        /// <summary>
        /// Index-based switch used by previous and next navigation. Out-of-range indices are
        /// ignored. Unlike FrameChanged(Page), it applies no sign-in or voting guard and does not
        /// touch isDevicePage or isVotePage.
        /// </summary>
        private void FrameChanged(int pageIndex)
        {
            switch (_ModeType)
            {
                case SystemModeType.CreateConference:
                    if (pageIndex >= 0 && pageIndex < _CreateConferencePageList.Count)
                    {
                        FrameContent = _CreateConferencePageList[pageIndex];
                        SelectFirstPageIndex = _CreateFirstPageList.IndexOf(FrameContent);
                        SelectSecondPageIndex = _CreateSecondPageList.IndexOf(FrameContent);
                        SelectThirdPageInde = _CreateThirdPageList.IndexOf(FrameContent);
                    }
                    break;
                case SystemModeType.LoadConference:
                    if (pageIndex >= 0 && pageIndex < _LoadConferencePageList.Count)
                    {
                        // In LoadConference mode the selection indices are not recomputed, so they
                        // keep their last values.
                        FrameContent = _LoadConferencePageList[pageIndex];
                    }
                    break;
                case SystemModeType.MainHomePage:                   
                case SystemModeType.UserSetting:
                default:
                    break;
            }
        }

        /// <summary>
        /// Same first-match search as MoveToPageExecute, but it records no previous page and has no
        /// UserSetting case. When no page in the list matches, nothing happens.
        /// </summary>
        private void FrameChanged(PageType pageType)
        {
            switch (_ModeType)
            {
                case SystemModeType.MainHomePage:
                    foreach (var item in _MainPageList)
                    {
                        ICanMove tempItem = item as ICanMove;

                        if (tempItem != null && tempItem.PageType == pageType)
                        {
                            FrameChanged(item);
                            break;
                        }
                    }
                    break;
                case SystemModeType.CreateConference:
                    foreach (var item in _CreateConferencePageList)
                    {
                        ICanMove tempItem = item as ICanMove;

                        if (tempItem != null && tempItem.PageType == pageType)
                        {
                            FrameChanged(item);
                            break;
                        }
                    }
                    break;
                case SystemModeType.LoadConference:
                    foreach (var item in _LoadConferencePageList)
                    {
                        ICanMove tempItem = item as ICanMove;

                        if (tempItem != null && tempItem.PageType == pageType)
                        {
                            FrameChanged(item);
                            break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
