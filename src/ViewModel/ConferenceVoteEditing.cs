/*
 * View model for a conference voting screen that edits up to five preset votes, starts and counts
 * down a vote, and shows the result as counts and a pie chart. Settings are kept in the shared
 * ConferenceData store: the slogan and time setters write straight to the record at
 * SelectVoteIndex, and SelectTimes writes the number of votes back for the next page load.
 * Messages registered in the constructor drive the same state changes as the commands: preview,
 * start from a device, end with received data, no voter, language change. A one-second timer
 * counts _SettingSecond down while a vote runs. Every start path stops and restarts it, and
 * EndVote or NoVoterExecute stops it. The CanStart, CanStop, Start and End flags describe which
 * page state is shown, and ChangeSlogan reads them to choose the localized texts.
 */
using DCS_100.BasicClass;
using DCS_100.MinorPage;
using DCS_100.Model;
using DCS_100.MyDatas;
using DCS_100.MyInformations;
using DCS_100.MyUserControl;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using LocalizationLib;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Media;
using static DCS_100.Model.ViewModelCommunication;

namespace DCS_100.ViewModel
{
    /// <summary>
    /// Implements IVoteInformation so a stored vote record can copy its slogans, time and counts
    /// into this object, and this object can copy them out again through CopyTo.
    /// </summary>
    class ConferenceVoteEditing : NotificationObject, IVoteInformation
    {
        #region 宣告區

        /// <summary>
        /// The three colours have setters that raise no change notification. The constructor reads
        /// them once to fill VoteColors, so assigning a colour later leaves the chart colours as
        /// they were.
        /// </summary>
        private Color _AgreeColor = Colors.LimeGreen;

        public Color AgreeColor
        {
            get { return _AgreeColor; }
            set { _AgreeColor = value; }
        }

        private Color _DisagreeColor = Colors.OrangeRed;

        public Color DisagreeColor
        {
            get { return _DisagreeColor; }
            set { _DisagreeColor = value; }
        }

        private Color _AbandonColor = Colors.SkyBlue;

        public Color AbandonColor
        {
            get { return _AbandonColor; }
            set { _AbandonColor = value; }
        }

        /// <summary>
        /// Controls whether the preview button is shown. The start paths set it to false and
        /// EndVote and EndVoteExecute set it back to true, so the button is hidden only while a
        /// vote runs.
        /// </summary>
        private bool yulan_Btn_Show;

        public bool Yulan_Btn_Show
        {
            get { return yulan_Btn_Show; }
            set
            {
                yulan_Btn_Show = value;
                OnPropertyChanged(() => this.Yulan_Btn_Show);
            }
        }

        /// <summary>
        /// Countdown length in minutes for the single-vote paths and the preview; the seconds count
        /// is MinuteCount times 60, so 2 gives 120 seconds shown as 02:00.
        /// </summary>
        private int _MinuteCount = 1;

        public int MinuteCount
        {
            get { return _MinuteCount; }
            set
            {
                _MinuteCount = value;
                OnPropertyChanged(() => this.MinuteCount);
                // Also copies the value into the static MinuteCount of
                // ConferenceProgressWindowViewModel, so that view reads the same length without
                // holding a reference to this instance.
                ConferenceProgressWindowViewModel.MinuteCount = value;
            }
        }

        /// <summary>
        /// Public static flag that this class sets to true only in SingleStartVoteExecute and never
        /// clears.
        /// </summary>
        public static bool isStart = false;
        #region Property

        #region General

        private string _SloganString;

        public string SloganString
        {
            get { return _SloganString; }
            set
            {
                _SloganString = value;
                OnPropertyChanged(() => this.SloganString);
            }
        }

        /// <summary>
        /// Colours are added in the order agree, disagree, abandon, which is also the order of the
        /// three pie series built in EndVote and ChangeSlogan.
        /// </summary>
        private LiveCharts.Wpf.ColorsCollection _VoteColors = new LiveCharts.Wpf.ColorsCollection();

        public LiveCharts.Wpf.ColorsCollection VoteColors
        {
            get { return _VoteColors; }
            set
            {
                _VoteColors = value;
                OnPropertyChanged(() => this.VoteColors);
            }
        }

        public RelayCommand<int> SetVoteInformationCommand { get; private set; }
        public RelayCommand DisplayPPTCommand { get; private set; }
        public RelayCommand EndVoteCommand { get; private set; }
        public RelayCommand SavePresetCommand { get; private set; }
        public RelayCommand PreviewCommand { get; private set; }
        public RelayCommand PageLoadCommand { get; private set; }
        public RelayCommand AnotherPageLoadCommand { get; private set; }

        #endregion General

        #region StartPage

        private bool _CanStop;

        public bool CanStop
        {
            get { return _CanStop; }
            set
            {
                _CanStop = value;
                OnPropertyChanged(() => this.CanStop);
            }
        }

        private bool _CanStart;

        public bool CanStart
        {
            get { return _CanStart; }
            set
            {
                _CanStart = value;
                OnPropertyChanged(() => this.CanStart);
            }
        }

        /// <summary>
        /// Choices for how many preset votes are edited, fixed to 1 through 5 in the constructor.
        /// </summary>
        private int[] _VoteTimes;

        public int[] VoteTimes
        {
            get { return _VoteTimes; }
            set
            {
                _VoteTimes = value;
                OnPropertyChanged(() => this.VoteTimes);
            }
        }

        /// <summary>
        /// Snapshot of ConferenceData.TimeCollection taken by ToArray when the constructor runs;
        /// later changes to that collection are not seen here.
        /// </summary>
        private int[] _VoteTimeCollection;

        public int[] VoteTimeCollection
        {
            get { return _VoteTimeCollection; }
            set
            {
                _VoteTimeCollection = value;
                OnPropertyChanged(() => this.VoteTimeCollection);
            }
        }

        public RelayCommand<int> VoteTimesSelectCommand { get; set; }
        public RelayCommand<int> StartVoteCommand { get; private set; }
        public RelayCommand SingleStartVoteCommand { get; private set; }

        private bool _CanUse;

        public bool CanUse
        {
            get { return _CanUse; }
            set
            {
                _CanUse = value;
                OnPropertyChanged(() => this.CanUse);
            }
        }

        /// <summary>
        /// Set in EndVote from the number of entries in DeviceData.SilentMembers.
        /// </summary>
        private int _Banned;
        public int Banned
        {
            get { return _Banned; }
            set
            {
                _Banned = value;
                OnPropertyChanged(() => this.Banned);
            }
        }
        #region VoteTimes

        /// <summary>
        /// Visibility1 to Visibility5 each show one preset vote row; VoteTimesSelectExecute sets
        /// the first N to true and the rest to false.
        /// </summary>
        private bool _Visibility1;

        public bool Visibility1
        {
            get { return _Visibility1; }
            set
            {
                _Visibility1 = value;
                OnPropertyChanged(() => this.Visibility1);
            }
        }

        private bool _Visibility2;

        public bool Visibility2
        {
            get { return _Visibility2; }
            set
            {
                _Visibility2 = value;
                OnPropertyChanged(() => this.Visibility2);
            }
        }

        private bool _Visibility3;

        public bool Visibility3
        {
            get { return _Visibility3; }
            set
            {
                _Visibility3 = value;
                OnPropertyChanged(() => this.Visibility3);
            }
        }

        private bool _Visibility4;

        public bool Visibility4
        {
            get { return _Visibility4; }
            set
            {
                _Visibility4 = value;
                OnPropertyChanged(() => this.Visibility4);
            }
        }

        private bool _Visibility5;

        public bool Visibility5
        {
            get { return _Visibility5; }
            set
            {
                _Visibility5 = value;
                OnPropertyChanged(() => this.Visibility5);
            }
        }

        private int _SelectTimes;

        public int SelectTimes
        {
            get { return _SelectTimes; }
            set
            {
                _SelectTimes = value;
                OnPropertyChanged(() => this.SelectTimes);
                // Stores the count in ConferenceData.EditedVoteTimes, which PageLoadExecute reads
                // back, so the chosen number of votes survives a page reload.
                ConferenceData.EditedVoteTimes = value;
            }
        }
        /// <summary>
        /// Written in SavePresetExecute after the count has been clamped to 1..5.
        /// </summary>
        public static int SavedSelectTimes;
        #endregion VoteTimes

        #endregion StartPage

        #region EditingPage

        #region Information

        private string _PreparationSlogan;

        public string PreparationSlogan
        {
            get { return _PreparationSlogan; }
            set
            {
                _PreparationSlogan = value;
                OnPropertyChanged(() => this.PreparationSlogan);
                // The setter writes to the record at the current SelectVoteIndex. The index must
                // point at the intended record before any of these four setters runs, or the value
                // lands on another vote.
                ConferenceData.ConferenceVoteInformation[SelectVoteIndex].PreparationSlogan = value;
            }
        }

        private string _StartSlogan;

        public string StartSlogan
        {
            get { return _StartSlogan; }
            set
            {
                _StartSlogan = value;
                OnPropertyChanged(() => this.StartSlogan);
                ConferenceData.ConferenceVoteInformation[SelectVoteIndex].StartSlogan = value;
            }
        }

        private string _StopSlogan;

        public string StopSlogan
        {
            get { return _StopSlogan; }
            set
            {
                _StopSlogan = value;
                OnPropertyChanged(() => this.StopSlogan);
                ConferenceData.ConferenceVoteInformation[SelectVoteIndex].StopSlogan = value;
            }
        }

        private int _VoteTime;

        public int VoteTime
        {
            get { return _VoteTime; }
            set
            {
                _VoteTime = value;
                OnPropertyChanged(() => this.VoteTime);
                // VoteTime is in minutes; StartVoteExecute multiplies the stored value by 60 to
                // get the countdown seconds.
                ConferenceData.ConferenceVoteInformation[SelectVoteIndex].VoteTime = value;
            }
        }

        #endregion Information

        #region Result

        private int _TotalMember;

        public int TotalMember
        {
            get { return _TotalMember; }
            set
            {
                _TotalMember = value;
                OnPropertyChanged(() => this.TotalMember);
            }
        }

        private int _AgreeMember;

        public int AgreeMember
        {
            get { return _AgreeMember; }
            set
            {
                _AgreeMember = value;
                OnPropertyChanged(() => this.AgreeMember);
            }
        }

        private int _DisagreeMember;

        public int DisagreeMember
        {
            get { return _DisagreeMember; }
            set
            {
                _DisagreeMember = value;
                OnPropertyChanged(() => this.DisagreeMember);
            }
        }

        private int _AbandonMember;

        public int AbandonMember
        {
            get { return _AbandonMember; }
            set
            {
                _AbandonMember = value;
                OnPropertyChanged(() => this.AbandonMember);
            }
        }

        /// <summary>
        /// Index of the preset vote being edited, from 0 to 4. It is also the index that
        /// PreviewExecute copies into ConferenceData.SelectVoteIndex.
        /// </summary>
        private int _SelectVoteIndex;

        public int SelectVoteIndex
        {
            get { return _SelectVoteIndex; }
            set
            {
                _SelectVoteIndex = value;
                OnPropertyChanged(() => this.SelectVoteIndex);
            }
        }

        #endregion Result

        #endregion EditingPage

        #region EndPage

        private string _ResultSloganString;

        public string ResultSloganString
        {
            get { return _ResultSloganString; }
            set
            {
                _ResultSloganString = value;
                OnPropertyChanged(() => this.ResultSloganString);
            }
        }

        private int _AgreeCount;

        public int AgreeCount
        {
            get { return _AgreeCount; }
            set
            {
                _AgreeCount = value;
                OnPropertyChanged(() => this.AgreeCount);
            }
        }

        private int _DisagreeCount;

        public int DisagreeCount
        {
            get { return _DisagreeCount; }
            set
            {
                _DisagreeCount = value;
                OnPropertyChanged(() => this.DisagreeCount);
            }
        }

        private int _AbandonCount;

        public int AbandonCount
        {
            get { return _AbandonCount; }
            set
            {
                _AbandonCount = value;
                OnPropertyChanged(() => this.AbandonCount);
            }
        }

        /// <summary>
        /// Number of members who may vote, copied from ConferenceData.VoteSumCount on preview,
        /// start and end.
        /// </summary>
        private int _VoteMemberCount;

        public int VoteMemberCount
        {
            get { return _VoteMemberCount; }
            set
            {
                _VoteMemberCount = value;
                OnPropertyChanged(() => this.VoteMemberCount);
            }
        }

        #endregion EndPage

        #endregion Property

        #region StartPage

        /// <summary>
        /// Interval of 1000 ms, so Elapsed fires once a second. It runs on a thread-pool thread
        /// because no SynchronizingObject is set.
        /// </summary>
        private System.Timers.Timer _countDownTimer = new System.Timers.Timer(1000);

        /// <summary>
        /// Multiplier that turns the seconds count into the tick count passed to new DateTime; the
        /// product is formatted as mm:ss for RestOfTimeString.
        /// </summary>
        private long _DateTimeRate = FinalConst.TransformParam_Datetime;

        private int _TimerRate = 1000;

        /// <summary>
        /// Remaining seconds of the running countdown. Every start path and VotePreviewExecute set
        /// it, and each timer tick reduces it by one.
        /// </summary>
        private int _SettingSecond;

        private string _RestOfTimeString;

        public string RestOfTimeString
        {
            get { return _RestOfTimeString; }
            set
            {
                _RestOfTimeString = value;
                OnPropertyChanged(() => this.RestOfTimeString);
            }
        }

        private bool _End;

        public bool End
        {
            get { return _End; }
            set
            {
                _End = value;
                OnPropertyChanged(() => this.End);
            }
        }

        private bool _Start;

        public bool Start
        {
            get { return _Start; }
            set
            {
                _Start = value;
                OnPropertyChanged(() => this.Start);
            }
        }

        #endregion StartPage

        #region EndPage

        /// <summary>
        /// Replaced as a whole in EndVote and ChangeSlogan, and cleared on preview and on every
        /// start.
        /// </summary>
        private LiveCharts.SeriesCollection _VoteSeries;

        public LiveCharts.SeriesCollection VoteSeries
        {
            get { return _VoteSeries; }
            set
            {
                _VoteSeries = value;
                OnPropertyChanged(() => this.VoteSeries);
            }
        }

        private bool _IsShowVotePie;

        public bool IsShowVotePie
        {
            get { return _IsShowVotePie; }
            set
            {
                _IsShowVotePie = value;
                OnPropertyChanged(() => this.IsShowVotePie);
            }
        }

        #endregion EndPage
        #endregion 宣告區

        #region 生成區

        /// <summary>
        /// Wires each command to its handler, sets the idle button state, fills the chart colours
        /// and registers message handlers. Registration happens here, so each instance gets its
        /// handlers from the moment it is built.
        /// </summary>
        public ConferenceVoteEditing()
        {
            // Assigns the field directly, so no change notification is raised during construction.
            yulan_Btn_Show = true;
            SetVoteInformationCommand = new RelayCommand<int>(SetVoteInformationExecute);
            VoteTimesSelectCommand = new RelayCommand<int>(VoteTimesSelectExecute);
            StartVoteCommand = new RelayCommand<int>(StartVoteExecute);
            SingleStartVoteCommand = new RelayCommand(SingleStartVoteExecute);
            EndVoteCommand = new RelayCommand(EndVoteExecute);
            SavePresetCommand = new RelayCommand(SavePresetExecute);
            PreviewCommand = new RelayCommand(PreviewExecute);
            PageLoadCommand = new RelayCommand(PageLoadExecute);
            AnotherPageLoadCommand = new RelayCommand(AnotherPageLoadExecute);
            SloganString = "";
            //按鈕的可否開啟設定
            CanStart = true;
            CanStop = false;
            //必要號誌資訊初始化
            VoteTimes = new int[5] { 1, 2, 3, 4, 5 };
            VoteTimeCollection = ConferenceData.TimeCollection.ToArray();
            //圖表資料初始化
            VoteSeries = new SeriesCollection();
            // Order matters: index 0 agree, 1 disagree, 2 abandon, matching the order of the pie
            // series.
            VoteColors.Add(AgreeColor);
            VoteColors.Add(DisagreeColor);
            VoteColors.Add(AbandonColor);
            //計時器狀態
            _countDownTimer.Elapsed += CountDownTimer_Elapsed;
            // With AutoReset true the timer keeps firing each second until one of the Stop calls;
            // the Stop here makes sure it is idle until a vote starts.
            _countDownTimer.AutoReset = true;
            _countDownTimer.Stop();
            //設定通訊方法
            MyMessager.Register<int>(ViewModelCommunication.TimeTicking, TimeTicking);
            // UpdateVote, SoftwareInitial, VotePreview and VoteEndDataReceive come from the
            // statically imported ViewModelCommunication; the remaining keys are plain strings.
            MyMessager.Register(UpdateVote, UpdateVoteInfo);
            MyMessager.Register(SoftwareInitial, DataInitial);
            MyMessager.Register(VotePreview, VotePreviewExecute);
            MyMessager.Register(VoteEndDataReceive, EndVote);
            MyMessager.Register("Lanuage", ChangeSlogan);
            MyMessager.Register("HiddenPie", HiddenPieExecute);
            MyMessager.Register("NOVOTER", NoVoterExecute);
            // A start signalled by the device goes to a separate handler that does not send the
            // vote-control command back.
            MyMessager.Register("VotingStart", SingleStartVoteFromDeviceExecute);
        }

        /// <summary>
        /// Called for the HiddenPie message; it only hides the pie and leaves the counts and series
        /// as they are.
        /// </summary>
        private void HiddenPieExecute()
        {
            IsShowVotePie = false;
        }

        /// <summary>
        /// Once the count reaches zero, every later tick sets End to true again. The timer keeps
        /// running until EndVote, NoVoterExecute or a start method stops it.
        /// </summary>
        private void CountDownTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_SettingSecond > 0)
            {
                --_SettingSecond;
                // Example: with 120 seconds left, one tick leaves 119, and the string shows 01:59
                // when _DateTimeRate is the number of ticks per second.
                RestOfTimeString = new DateTime(_SettingSecond * _DateTimeRate).ToString("mm:ss");
            }
            else
            {
                End = true;
            }
        }

        #endregion 生成區

        #region 功能區

        /// <summary>
        /// Handles the VotePreview message. It puts the page back in the preparing state with zero
        /// counts, a hidden pie and a countdown built from MinuteCount, but it does not start the
        /// timer.
        /// </summary>
        private void VotePreviewExecute()
        {
            SloganString = LocalizationManager.GetString("vote_prepare_S");
            End = false;
            VoteMemberCount = ConferenceData.VoteSumCount;
            AgreeCount = 0;
            DisagreeCount = 0;
            AbandonCount = 0;
            IsShowVotePie = false;
            // Uses MinuteCount rather than the selected record's VoteTime, so the preview time
            // matches the single-vote path.
            _SettingSecond = _MinuteCount * 60;
            RestOfTimeString = new DateTime(_SettingSecond * _DateTimeRate).ToString("mm:ss");
            VoteSeries.Clear();
        }
        private volatile bool noVoterBoxShown;
        /// <summary>
        /// Handles the NOVOTER message by stopping the countdown, zeroing the counts and clearing
        /// the voting flag.
        /// </summary>
        private void NoVoterExecute()
        {
            SloganString = LocalizationManager.GetString("vote_NV");
            End = false;
            VoteMemberCount = 0;
            AgreeCount = 0;
            DisagreeCount = 0;
            AbandonCount = 0;
            IsShowVotePie = false;
            RestOfTimeString = "";
            ConferenceData.DuringVoting = false;
            _countDownTimer.Stop();
            // Both buttons end disabled. CanStart becomes true again only through
            // AnotherPageLoadExecute, PreviewExecute or EndVote.
            CanStart = false;
            CanStop = false;
            // MessageBox.Show blocks until closed, so it runs in a task and this method goes on to
            // send the control command. The noVoterBoxShown flag limits the box to once per vote and is set
            // before the box opens; the start methods clear it.
            Task.Factory.StartNew(() =>
            {
                if (!noVoterBoxShown)
                {
                    noVoterBoxShown = true;
                    System.Windows.MessageBox.Show(LocalizationManager.GetString("vote_NV_MSG"), LocalizationManager.GetString("vote_NV"));
                }
            });
            // Sends the same vote-control value as EndVoteExecute (true); the start paths send
            // false.
            MainData.DCS100data.Sendcmd_VoteControl(true);
        }

        /// <summary>
        /// Only sends the end command and shows the preview button again. The result page is built
        /// later by EndVote when the VoteEndDataReceive message arrives.
        /// </summary>
        private void EndVoteExecute()
        {
            MainData.DCS100data.Sendcmd_VoteControl(true);
            Yulan_Btn_Show = true;
        }

        /// <summary>
        /// Resets the page when the voting view is shown again: idle buttons, zero counts, vote
        /// index 0, fresh vote records and one preset vote.
        /// </summary>
        private void AnotherPageLoadExecute()
        {
            CanStart = true;
            CanStop = false;
            Start = false;
            End = false;
            VoteMemberCount = 0;
            AgreeCount = 0;
            DisagreeCount = 0;
            AbandonCount = 0;
            // Index 0 is set before InitializeVoteInformations, so the shared selection points at
            // the first record of the new set.
            ConferenceData.SelectVoteIndex = 0;
            SloganString = LocalizationManager.GetString("vote_prepare_S");
            ConferenceData.InitializeVoteInformations();
            //再次出現會議投票頁面時會執行
            SelectTimes = 1;
            VoteTimesSelectExecute(SelectTimes);
            ConferenceData.DuringVoting = false;
            // Asks WPF to re-query CanExecute on all commands, so buttons bound to commands update
            // after DuringVoting changes.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            ScreenInformation.RefreshScreensInfo();
            // With two or more screens, the VotePreview message is sent. This instance handles it
            // too through VotePreviewExecute, which also resets the slogan, counts and countdown.
            if (ScreenInformation.ScreenCount >= 2)
            {
                MyMessager.Notify(VotePreview);
            }
        }

        /// <summary>
        /// Restores the edit page from shared data: it clears the error flag, shows as many rows as
        /// EditedVoteTimes and loads record 0 into the form.
        /// </summary>
        private void PageLoadExecute()
        {
            End = false;
            ConferenceData.VoteError = false;
            // If EditedVoteTimes is outside 1..5, VoteTimesSelectExecute hides every row.
            SelectTimes = ConferenceData.EditedVoteTimes;
            VoteTimesSelectExecute(SelectTimes);
            //將表單設為0的頁面
            SetVoteInformationExecute(0);
        }

        /// <summary>
        /// Prepares to preview the selected preset: idle buttons, zero counts, its preparation
        /// slogan, and its index copied into ConferenceData.SelectVoteIndex.
        /// </summary>
        private void PreviewExecute()
        {
            VoteMemberCount = 0;
            AgreeCount = 0;
            DisagreeCount = 0;
            AbandonCount = 0;
            CanStart = true;
            CanStop = false;
            CanUse = true;
            Start = false;
            End = false;
            // Reads the slogan from the record at SelectVoteIndex, so the index must already be
            // valid for ConferenceVoteInformation.
            SloganString = ConferenceData.ConferenceVoteInformation[SelectVoteIndex].PreparationSlogan;
            ConferenceData.SelectVoteIndex = SelectVoteIndex;
            ConferenceData.DuringVoting = false;
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            // Here the screen refresh's return value decides whether VotePreview is sent, while
            // AnotherPageLoadExecute checks ScreenCount of at least two.
            if (ScreenInformation.RefreshScreensInfo())
            {
                MyMessager.Notify(VotePreview);
            }
        }

        /// <summary>
        /// Rewrites the result table of the current conference with one row per preset vote. It
        /// does nothing if the conference name is null, empty or whitespace.
        /// </summary>
        private void SavePresetExecute()
        {
            if (String.IsNullOrWhiteSpace(ConferenceData.PresentConferenceName))
            {
                return;
            }
            // The table name is the conference name followed by the fixed suffix from SQL, so each
            // conference has its own table.
            string TableName = ConferenceData.PresentConferenceName + SQL.Table_ConferenceResultSuffix;
            // Every record is deleted before any insert, so after the loop the table holds only
            // the rows written in this call.
            DatabaseData.SystemDatabase.DeleteAllRecord(TableName);
            // Clamps the count to 1..5: 0 becomes 1, 7 becomes 5, 3 stays 3. The row visibility is
            // then refreshed to match.
            SelectTimes = Math.Max(Math.Min(5, this.SelectTimes), 1);
            VoteTimesSelectExecute(SelectTimes);
            // SavedSelectTimes keeps the saved count in a static, outside any one instance.
            SavedSelectTimes = SelectTimes;
            // The loop index runs from 1, as in the vote name and the stored order, while the
            // record index is index - 1. For SelectTimes 3 it reads records 0, 1 and 2.
            for (int index = 1; index <= SelectTimes; index++)
            {
                string Template = LocalizationManager.GetString("Str_VoteNameIndex");
                string VoteName = String.Format(Template, index);
                var tmp = ConferenceData.ConferenceVoteInformation[index - 1];
                // The final argument is always 0 for a newly saved row.
                DatabaseData.SystemDatabase.InsertNewResultOfVote(TableName, VoteName, tmp.VoteTime, index, tmp.PreparationSlogan, tmp.StartSlogan, tmp.StopSlogan, 0);
            }
        }

        /// <summary>
        /// Starts the preset vote whose record index is obj. That record becomes the present vote,
        /// and its VoteTime sets the countdown.
        /// </summary>
        private void StartVoteExecute(int obj)
        {
            // Clearing the flag lets the no-voter box appear once again during this vote.
            noVoterBoxShown = false;
            ConferenceData.DuringVoting = true;
            _countDownTimer.Stop();
            ConferenceData.PresentVoteInformation = ConferenceData.ConferenceVoteInformation[obj];
            ConferenceData.PresentVoteInformationIndex = obj;
            // Other view models are told about the start before the command goes out to the
            // hardware and before the local state changes.
            MyMessager.Notify(StartVote);
            MainData.DCS100data.Sendcmd_VoteControl(false);
            CanStart = false;
            CanStop = true;
            Start = true;
            End = false;
            SloganString = ConferenceData.PresentVoteInformation.StartSlogan;
            // Example: VoteTime 3 gives 180 seconds, shown as 03:00 when _DateTimeRate is the
            // number of ticks per second.
            _SettingSecond = ConferenceData.ConferenceVoteInformation[obj].VoteTime * 60;
            RestOfTimeString = new DateTime(_SettingSecond * _DateTimeRate).ToString("mm:ss");
            VoteMemberCount = ConferenceData.VoteSumCount;
            AgreeCount = 0;
            DisagreeCount = 0;
            AbandonCount = 0;
            // The shared agree and disagree counts are zeroed here, so EndVote reads counts from
            // this vote only.
            ConferenceData.AgreeCount = 0;
            ConferenceData.DisagreeCount = 0;
            //重新啟動計時器  10000000 == 1秒
            _countDownTimer.Start();
            IsShowVotePie = false;
            VoteSeries.Clear();
            Yulan_Btn_Show = false;
        }

        /// <summary>
        /// Starts a vote that has no preset, using MinuteCount for its length and the localized
        /// start slogan.
        /// </summary>
        private void SingleStartVoteExecute()
        {
            // isStart and noVoterBoxShown are set before the device check, so they change even when the
            // method returns with the no-device message.
            isStart = true;
            noVoterBoxShown = false;
            // Without a connected device the method shows a message and returns, so no state other
            // than the two flags above changes.
            if (!MainDeviceManager.connectDevice)
            {
                System.Windows.MessageBox.Show(LocalizationManager.GetString("Str_NoDevice"));
                return;
            }
            ConferenceData.DuringVoting = true;
            _countDownTimer.Stop();
            MyMessager.Notify(StartVote);
            MainData.DCS100data.Sendcmd_VoteControl(false);
            CanStart = false;
            CanStop = true;
            Start = true;
            End = false;
            SloganString = LocalizationManager.GetString("vote_start_S");
            _SettingSecond = _MinuteCount * 60;
            RestOfTimeString = new DateTime(_SettingSecond * _DateTimeRate).ToString("mm:ss");
            VoteMemberCount = ConferenceData.VoteSumCount;
            AgreeCount = 0;
            DisagreeCount = 0;
            AbandonCount = 0;
            ConferenceData.AgreeCount = 0;
            ConferenceData.DisagreeCount = 0;
            //重新啟動計時器  10000000 == 1秒
            _countDownTimer.Start();
            IsShowVotePie = false;
            VoteSeries.Clear();
            Yulan_Btn_Show = false;
        }
        /// <summary>
        /// Handles the VotingStart message. It matches SingleStartVoteExecute except that it leaves
        /// isStart alone and sends no vote-control command, since the start came from the device.
        /// </summary>
        private void SingleStartVoteFromDeviceExecute()
        {
            noVoterBoxShown = false;
            if (!MainDeviceManager.connectDevice)
            {
                System.Windows.MessageBox.Show(LocalizationManager.GetString("Str_NoDevice"));
                return;
            }
            ConferenceData.DuringVoting = true;
            _countDownTimer.Stop();
            MyMessager.Notify(StartVote);
            CanStart = false;
            CanStop = true;
            Start = true;
            End = false;
            SloganString = LocalizationManager.GetString("vote_start_S");
            _SettingSecond = _MinuteCount * 60;
            RestOfTimeString = new DateTime(_SettingSecond * _DateTimeRate).ToString("mm:ss");
            VoteMemberCount = ConferenceData.VoteSumCount;
            AgreeCount = 0;
            DisagreeCount = 0;
            AbandonCount = 0;
            ConferenceData.AgreeCount = 0;
            ConferenceData.DisagreeCount = 0;
            //重新啟動計時器  10000000 == 1秒
            _countDownTimer.Start();
            IsShowVotePie = false;
            VoteSeries.Clear();
            Yulan_Btn_Show = false;
        }

        /// <summary>
        /// Shows the first obj preset rows. Example: 3 turns on rows 1 to 3 and turns off rows 4
        /// and 5.
        /// </summary>
        private void VoteTimesSelectExecute(int obj)
        {
            switch (obj)
            {
                case 1:
                    Visibility1 = true;
                    Visibility2 = Visibility3 = Visibility4 = Visibility5 = false;
                    break;

                case 2:
                    Visibility1 = Visibility2 = true;
                    Visibility3 = Visibility4 = Visibility5 = false;
                    break;

                case 3:
                    Visibility1 = Visibility2 = Visibility3 = true;
                    Visibility4 = Visibility5 = false;
                    break;

                case 4:
                    Visibility1 = Visibility2 = Visibility3 = Visibility4 = true;
                    Visibility5 = false;
                    break;

                case 5:
                    Visibility1 = Visibility2 = Visibility3 = Visibility4 = Visibility5 = true;
                    break;

                // Any value outside 1..5, including 0 or a negative number, hides all five rows.
                default:
                    Visibility1 = Visibility2 = Visibility3 = Visibility4 = Visibility5 = false;
                    break;
            }
        }

        /// <summary>
        /// Loads record obj of ConferenceVoteInformation into the form properties.
        /// </summary>
        private void SetVoteInformationExecute(int obj)
        {
            SelectVoteIndex = obj;
            // SelectVoteIndex is set on the line before, so any slogan or time setter called
            // during the copy writes back to the same record obj.
            ConferenceData.ConferenceVoteInformation[obj].CopyTo(this);
        }

        /// <summary>
        /// Handles SoftwareInitial: one preset vote, one visible row and a one-minute VoteTime.
        /// </summary>
        private void DataInitial()
        {
            SelectTimes = 1;
            VoteTimesSelectExecute(1);
            // Written into the record at the current SelectVoteIndex through the setter.
            VoteTime = 1;
        }

        /// <summary>
        /// Handles VoteEndDataReceive by showing the result page with the final counts from
        /// ConferenceData and a three-slice pie.
        /// </summary>
        private void EndVote()
        {
            // Dispatcher.Invoke runs the property changes and the new SeriesCollection on the UI
            // thread and waits for them, so the timer below stops only after the result page is
            // set.
            App.Current.Dispatcher.Invoke(() =>
            {
                ConferenceData.DuringVoting = false;
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                //投票結果頁面
                End = true;
                CanStart = true;
                CanStop = false;
                Start = false;
                AgreeCount = ConferenceData.AgreeCount;
                DisagreeCount = ConferenceData.DisagreeCount;
                AbandonCount = ConferenceData.AbandonCount;
                VoteMemberCount = ConferenceData.VoteSumCount;
                // Counts the members in DeviceData.SilentMembers at the moment the vote ends.
                Banned = DeviceData.SilentMembers.Count;
                SloganString = LocalizationManager.GetString("vote_stop_S");
                ResultSloganString = LocalizationManager.GetString("Str_ResultOfVote");
                IsShowVotePie = true;
                // Each slice holds one ObservableValue with its count, and DataLabels shows the
                // number on the slice. A count of 0 still adds a series.
                VoteSeries = new SeriesCollection
                {
                new PieSeries
                {
                    Title = LocalizationManager.GetString("Str_Agree"),
                    Values = new ChartValues<ObservableValue> {new ObservableValue(AgreeCount)},
                    DataLabels = true
                },
                new PieSeries
                {
                    Title = LocalizationManager.GetString("Str_Disagree"),
                    Values = new ChartValues<ObservableValue> {new ObservableValue(DisagreeCount)},
                    DataLabels = true
                },
                new PieSeries
                {
                    Title = LocalizationManager.GetString("Str_Abandon"),
                    Values = new ChartValues<ObservableValue> {new ObservableValue(AbandonCount)},
                    DataLabels = true
                },
            };
                Yulan_Btn_Show = true;
            });

            // Called after the dispatcher work, so the countdown stops even though End may already
            // be true from a timer tick.
            _countDownTimer.Stop();
        }

        private void TimeTicking(int obj)
        {
        }

        private void UpdateVoteInfo()
        {
        }

        /// <summary>
        /// Copies the slogans, the vote time and the four member counts to the target through its
        /// interface setters. If the target is a ConferenceVoteEditing, its setters also write into
        /// ConferenceData at its own SelectVoteIndex.
        /// </summary>
        public void CopyTo(IVoteInformation voteInformation)
        {
            voteInformation.PreparationSlogan = this.PreparationSlogan;
            voteInformation.StartSlogan = this.StartSlogan;
            voteInformation.StopSlogan = this.StopSlogan;
            voteInformation.VoteTime = this.VoteTime;
            voteInformation.TotalMember = this.TotalMember;
            voteInformation.AgreeMember = this.AgreeMember;
            voteInformation.DisagreeMember = this.DisagreeMember;
            voteInformation.AbandonMember = this.AbandonMember;
        }

        #endregion 功能區

        #region 數據成員狀態響應區

        /// <summary>
        /// Handles the "Lanuage" message by reloading the localized texts that fit the current
        /// state.
        /// </summary>
        public void ChangeSlogan()
        {
            // CanStop is checked before End. A running vote always gets the start slogan, and only
            // a stopped vote with End true gets the result texts. Example: CanStop false and End
            // true gives the stop slogan and a rebuilt pie.
            if (!CanStop && !End)
            {
                SloganString = LocalizationManager.GetString("vote_prepare_S");
            }
            else if (CanStop)
            {
                SloganString = LocalizationManager.GetString("vote_start_S");
            }
            else if (End)
            {
                SloganString = LocalizationManager.GetString("vote_stop_S");
                ResultSloganString = LocalizationManager.GetString("Str_ResultOfVote");
                // The pie is rebuilt from the current counts so the slice titles use the new
                // language; IsShowVotePie is left as it was.
                VoteSeries = new SeriesCollection
                {
                new PieSeries
                {
                    Title = LocalizationManager.GetString("Str_Agree"),
                    Values = new ChartValues<ObservableValue> {new ObservableValue(AgreeCount)},
                    DataLabels = true
                },
                new PieSeries
                {
                    Title = LocalizationManager.GetString("Str_Disagree"),
                    Values = new ChartValues<ObservableValue> {new ObservableValue(DisagreeCount)},
                    DataLabels = true
                },
                new PieSeries
                {
                    Title = LocalizationManager.GetString("Str_Abandon"),
                    Values = new ChartValues<ObservableValue> {new ObservableValue(AbandonCount)},
                    DataLabels = true
                },
            };
            }
        }
        #endregion 數據成員狀態響應區
    }

}
