/*
 * Drives the live sign-in and voting display: message handlers registered in the constructor move
 * it through preview, start, update and end states, copying counts from ConferenceData into
 * bindable properties. A round runs preview, then start (which calls StartTiming), any number of
 * updates, then an end handler, which calls EndTiming. Two System.Timers.Timer instances share
 * _SettingSecond: a one-shot timer fires once when the whole round has elapsed and ends it, while
 * a repeating one-second timer counts down into RestOfTimeString. Ending a sign-in also writes the
 * attendance result to the system database, and ending a vote builds a three-slice pie chart.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using LiveCharts.Wpf;
using LiveCharts.Definitions.Series;
using System.Windows.Media;
using LiveCharts.Defaults;
using DCS_100.BasicClass;
using DCS_100.Model;
using LiveCharts;
using DCS_100.MyDatas;
using System.Windows.Input;
using System.Threading;
using LocalizationLib;

namespace DCS_100.MinorPage
{
    public class ConferenceProgressWindowViewModel : NotificationObject
    {
        /// <summary>
        /// Filled in the constructor in agree, disagree, abandon order, the same order in which the
        /// pie series are added.
        /// </summary>
        private ColorsCollection _VoteColors = new ColorsCollection();
        /// <summary>
        /// One-shot timer whose interval is set to the whole round length in milliseconds; when it
        /// fires, Timer_Elapsed ends the round.
        /// </summary>
        private System.Timers.Timer _Timer = new System.Timers.Timer();//计时器
        /// <summary>
        /// Repeating one-second timer; each tick takes one second off _SettingSecond and refreshes
        /// the countdown text.
        /// </summary>
        private System.Timers.Timer _countDownTimer = new System.Timers.Timer(1000);
        /// <summary>
        /// Multiplier that turns a count of seconds into the tick count passed to the
        /// DateTime(long) constructor for the mm:ss text.
        /// </summary>
        private long _DateTimeRate = FinalConst.TransformParam_Datetime;
        /// <summary>
        /// Milliseconds per second, used to turn a length in minutes into a timer interval.
        /// </summary>
        private int _TimerRate = 1000;
        private Color _agreeColor = Colors.LimeGreen;
        private Color _disagreeColor = Colors.OrangeRed;
        private Color _abandonColor = Colors.SkyBlue;
        /// <summary>
        /// Vote length in minutes. It is static, so a value set through MinuteCount applies to
        /// every instance; only VotePreviewExecute and StartVoteExecute read it.
        /// </summary>
        private static int _MinuteCount = 1;
        public static int MinuteCount
        {
            get { return _MinuteCount; }
            set { _MinuteCount = value; }
        }
        private string _SloganString;
        public string SloganString
        {
            get { return _SloganString; }
            set
            {
                _SloganString = value;
                OnPropertyChanged(() => SloganString);
            }
        }

        private string _SloganString2;
        public string SloganString2
        {
            get { return _SloganString2; }
            set
            {
                _SloganString2 = value;
                OnPropertyChanged(() => SloganString2);
            }
        }

        private int _AgreeCount;
        public int AgreeCount
        {
            get { return _AgreeCount; }
            set
            {
                _AgreeCount = value;
                OnPropertyChanged(() => AgreeCount);
            }
        }

        private int _DisagreeCount;
        public int DisagreeCount
        {
            get { return _DisagreeCount; }
            set
            {
                _DisagreeCount = value;
                OnPropertyChanged(() => DisagreeCount);
            }
        }

        private int _AbandonCount;
        public int AbandonCount
        {
            get { return _AbandonCount; }
            set
            {
                _AbandonCount = value;
                OnPropertyChanged(() => AbandonCount);
            }
        }

        private int _AttendanceCount;
        public int AttendanceCount
        {
            get { return _AttendanceCount; }
            set
            {
                _AttendanceCount = value;
                OnPropertyChanged(() => AttendanceCount);
            }
        }
        private int _AbsenceCount;
        public int AbsenceCount
        {
            get { return _AbsenceCount; }
            set
            {
                _AbsenceCount = value;
                OnPropertyChanged(() => AbsenceCount);
            }
        }

        private int _SumCount;
        public int MemberSumCount
        {
            get { return _SumCount; }
            set
            {
                _SumCount = value;
                OnPropertyChanged(() => MemberSumCount);
            }
        }

        private int _VoteMemberCount;
        public int VotersCount
        {
            get { return _VoteMemberCount; }
            set
            {
                _VoteMemberCount = value;
                OnPropertyChanged(() => VotersCount);
            }
        }

        /// <summary>
        /// The handlers set DuringVoting and DuringSigningIn together so that at most one is true;
        /// Timer_Elapsed reads both to choose its end action.
        /// </summary>
        private bool _DuringVoting;
        public bool DuringVoting
        {
            get { return _DuringVoting; }
            set
            {
                _DuringVoting = value;
                OnPropertyChanged(() => DuringVoting);
            }
        }

        private bool _DuringSigningIn;
        public bool DuringSigningIn
        {
            get { return _DuringSigningIn; }
            set
            {
                _DuringSigningIn = value;
                OnPropertyChanged(() => DuringSigningIn);
            }
        }

        private string _RestOfTimeString;
        public string RestOfTimeString
        {
            get { return _RestOfTimeString; }
            set { _RestOfTimeString = value; OnPropertyChanged(() => RestOfTimeString); }
        }

        /// <summary>
        /// Set to true by the end handlers, by EndTiming and by the countdown reaching zero, and
        /// cleared by the preview and start handlers.
        /// </summary>
        private bool _End;
        public bool End
        {
            get { return _End; }
            set { _End = value; OnPropertyChanged(() => End); }
        }

        private bool _HasSave;
        public bool HasSave
        {
            get { return _HasSave; }
            set { _HasSave = value; OnPropertyChanged(() => HasSave); }
        }

        private bool _VoteStart;
        public bool VoteStart
        {
            get { return _VoteStart; }
            set { _VoteStart = value; OnPropertyChanged(() => VoteStart); }
        }

        private bool _SignInStart;
        public bool SignInStart
        {
            get { return _SignInStart; }
            set { _SignInStart = value; OnPropertyChanged(() => SignInStart); }
        }

        private bool _IsShowVotePie;
        public bool IsShowVotePie
        {
            get { return _IsShowVotePie; }
            set { _IsShowVotePie = value;
                OnPropertyChanged(() => IsShowVotePie);
            }
        }
        private SeriesCollection _VoteSeries;
        public SeriesCollection VoteSeries
        {
            get { return _VoteSeries; }
            set
            {
                _VoteSeries = value;
                OnPropertyChanged(() => VoteSeries);
            }
        }

        public Color AgreeColor 
        { 
            get=>_agreeColor;
            set 
            { 
                _agreeColor = value;
                OnPropertyChanged(() => AgreeColor);
            }
        }
        public Color DisagreeColor 
        { 
            get=>_disagreeColor;
            set
            {
                _disagreeColor = value;
                OnPropertyChanged(() => DisagreeColor);
            } 
        }
        public Color AbandonColor 
        { 
            get=>_abandonColor; 
            set
            {
                _abandonColor = value;
                OnPropertyChanged(() => AbandonColor);
            }
        }
        public ColorsCollection VoteColors
        {
            get { return _VoteColors; }
            set
            {
                _VoteColors = value;
                OnPropertyChanged(() => VoteColors);
            }
        }

        /// <summary>
        /// Set to minutes × 60 at preview and start, lowered by one on each countdown tick, and
        /// never taken below zero.
        /// </summary>
        private int _SettingSecond;//倒计时剩余的秒数

        public ConferenceProgressWindowViewModel()
        {
            VoteColors.Add(AgreeColor);
            VoteColors.Add(DisagreeColor);
            VoteColors.Add(AbandonColor);


            _Timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
            // AutoReset false makes it fire only once per Start, so one round ends once.
            _Timer.AutoReset = false;
            _Timer.Stop();
            _countDownTimer.Elapsed += new System.Timers.ElapsedEventHandler(CountDownTimer_Elapsed);
            // AutoReset true keeps it ticking every second until EndTiming stops it.
            _countDownTimer.AutoReset = true;
            _countDownTimer.Stop();
            
            // Each message key is bound to one handler; Timer_Elapsed raises EndSignIn itself, and
            // the other keys come from senders that use the same messenger.
            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.VotePreview, VotePreviewExecute);
            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.SignInPreview, SignInPreviewExecute);

            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.StartVote, StartVoteExecute);
            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.StartSignIn, StartSignInExecute);

            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.UpdateSignIn, UpdateSignInExecute);
            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.UpdateVote, UpdateVoteExecute);

            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.EndSignIn, EndSignInExecute);
            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.VoteEndDataReceive, EndVoteExecute);

            // The key is matched as written, so a sender must use exactly "Lanuage" to reach
            // ChangeSlogan.
            ViewModelCommunication.MyMessager.Register("Lanuage", ChangeSlogan);
            ViewModelCommunication.MyMessager.Register("HiddenPie", HiddenPieExecute);

            ViewModelCommunication.MyMessager.Register("NOVOTER", NoVoterExecute);
        }

        private void HiddenPieExecute()
        {
            IsShowVotePie = false;
        }
        /// <summary>
        /// Resets the display to a waiting vote: zero counts, no pie, and the full countdown shown
        /// but not yet running.
        /// </summary>
        private void VotePreviewExecute()
        {

            SloganString = LocalizationManager.GetString("vote_prepare_S");

            DuringSigningIn = false;
            DuringVoting = true;
            VoteStart = false;
            End = false;

            // Taken from all conference members at preview; StartVoteExecute later replaces it
            // with ConferenceData.VoteSumCount.
            VotersCount = ConferenceData.ConferenceAllMemberCount;//登录人数应当以录制时刻的人数为准
            AgreeCount = 0;
            DisagreeCount = 0;
            AbandonCount = 0;
            // Example: _MinuteCount 1 gives an interval of 1 × 60 × 1000 = 60000 ms and 60 seconds
            // on the countdown.
            _Timer.Interval = _MinuteCount * 60 * _TimerRate;
            _SettingSecond = _MinuteCount * 60;//持续的秒数，这种方式不会超时
            // The mm:ss format drops hours, so the text covers only lengths under one hour.
            RestOfTimeString = new DateTime(_SettingSecond * _DateTimeRate).ToString("mm:ss");//将这个倒计时转换为分钟/秒
            IsShowVotePie = false;
        }

        /// <summary>
        /// Clears the vote display when there are no voters; End is set to false here but EndTiming
        /// sets it back to true.
        /// </summary>
        private void NoVoterExecute()
        {

            SloganString = LocalizationManager.GetString("vote_NV");

            DuringSigningIn = false;
            DuringVoting = false;
            VoteStart = false;
            End = false;

            VotersCount = 0;
            AgreeCount = 0;
            DisagreeCount = 0;
            AbandonCount = 0;
            IsShowVotePie = false;
            EndTiming();
        }

        /// <summary>
        /// Prepares a sign-in round with the preparation slogan and the full time shown, without
        /// starting the timers.
        /// </summary>
        private void SignInPreviewExecute()
        {
            SloganString = ConferenceData.SignInPreparationSlogan;

            DuringSigningIn = true;
            DuringVoting = false;
            SignInStart = false;
            End  = false;

            MemberSumCount = ConferenceData.ConferenceAllMemberCount;
            AttendanceCount = 0;
            AbsenceCount = 0;
            // ConferenceData.SignInTime is in minutes; for example 3 gives 180000 ms and a
            // countdown of "03:00".
            _Timer.Interval = ConferenceData.SignInTime * 60 * _TimerRate;
            _SettingSecond = ConferenceData.SignInTime * 60;
            RestOfTimeString = new DateTime(_SettingSecond * _DateTimeRate).ToString("mm:ss");
        }

        /// <summary>
        /// Ends a vote from the final counts in ConferenceData and shows the result pie.
        /// </summary>
        private void EndVoteExecute()
        {

            // Invoke blocks until the UI thread has applied the counts, so EndTiming below runs
            // after the result is shown.
            Application.Current.Dispatcher.Invoke(() =>
            {
                End = true;
                VoteStart = false;


                AgreeCount = ConferenceData.AgreeCount;
                DisagreeCount = ConferenceData.DisagreeCount;
                AbandonCount = ConferenceData.AbandonCount;
                VotersCount = ConferenceData.VoteSumCount;

                SloganString = LocalizationManager.GetString("vote_stop_S");
                SloganString2 = LocalizationManager.GetString("Str_ResultOfVote");
                IsShowVotePie = true;
                // One pie series per choice, each holding one value, so the slices split by count;
                // for example 5, 2 and 1 give 5/8, 2/8 and 1/8 of the pie.
                VoteSeries = new SeriesCollection
                {

                    new PieSeries
                    {
                        Title = LocalizationManager.GetString("Str_Agree"),

                        Values = new ChartValues<ObservableValue> { new ObservableValue(AgreeCount) },
                        DataLabels = true
                    },
                    new PieSeries
                    {
                        Title = LocalizationManager.GetString("Str_Disagree"),
                        Values = new ChartValues<ObservableValue> { new ObservableValue(DisagreeCount) },
                        DataLabels = true
                    },
                    new PieSeries
                    {
                        Title = LocalizationManager.GetString("Str_Abandon"),
                        Values = new ChartValues<ObservableValue> { new ObservableValue(AbandonCount) },
                        DataLabels = true
                    }
                };
            });

            EndTiming();
        }

        /// <summary>
        /// Ends a sign-in round: it stops the devices if a started round is still open, publishes
        /// the final counts, and stores the result when a conference name is set.
        /// </summary>
        private void EndSignInExecute()
        {
            // The stop command and SilentAbsentMember run only for a started, unended sign-in, so
            // a repeat EndSignIn after End is true does not send them again.
            if (!End && SignInStart&& DuringSigningIn)
            {
                MainData.DCS100data.SendCMD_SignIn(false);
                DeviceData.SilentAbsentMember();
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                
                End=true;
                SignInStart = false;
                SloganString = ConferenceData.SignInStopSlogan;
                AttendanceCount = ConferenceData.ConferenceAttendanceCount;
                MemberSumCount = ConferenceData.ConferenceAllMemberCount;
                // Absence is derived rather than counted: for example 10 members with 7
                // attendances give 3.
                AbsenceCount = MemberSumCount - AttendanceCount;

                SloganString2 = LocalizationManager.GetString("Str_ResultOfSignIn");
            });
            int result = 0;
            // Integer division sets the threshold: with 7 members 7 / 2 = 3, so 4 attendances are
            // needed; with 0 members the result stays 0.
            if (AttendanceCount > MemberSumCount / 2)//签到成功
            {
                result = 1;
            }
            // With a blank conference name no database record is written, but the round still
            // ends.
            if (!string.IsNullOrWhiteSpace(ConferenceData.PresentConferenceName))
            {
                DatabaseData.SystemDatabase.UpdateRecord(SQL.Table_Conferences, "Name", ConferenceData.PresentConferenceName, "TotalMember", ConferenceData.ConferenceAllMemberCount);
                DatabaseData.SystemDatabase.UpdateRecord(SQL.Table_Conferences, "Name", ConferenceData.PresentConferenceName, "Attendances", ConferenceData.ConferenceAttendanceCount);
                // The attendance row goes to a table named after the conference plus
                // Table_ConferenceAttendanceSuffix.
                DatabaseData.SystemDatabase.InsertNewAttendance(
                    ConferenceData.PresentConferenceName + SQL.Table_ConferenceAttendanceSuffix, result, 0,
                    ConferenceData.SignInTime, ConferenceData.ConferenceAllMemberCount, ConferenceData.ConferenceAttendanceCount,
                    ConferenceData.SignInPreparationSlogan, ConferenceData.SignInStartSlogan, ConferenceData.SignInStopSlogan);
            }

            EndTiming();
        }

        private void UpdateVoteExecute()
        {
        }
        /// <summary>
        /// Refreshes the live counts on the UI thread from ConferenceData each time an UpdateSignIn
        /// message arrives.
        /// </summary>
        private void UpdateSignInExecute()
        {
            
            Application.Current.Dispatcher.Invoke(() =>
            {
                AttendanceCount = ConferenceData.ConferenceAttendanceCount;
                MemberSumCount = ConferenceData.ConferenceAllMemberCount;
                AbsenceCount = MemberSumCount - AttendanceCount;
            });
        }



        /// <summary>
        /// Starts a sign-in round: it resets counts and flags, sets the round length and starts
        /// both timers.
        /// </summary>
        private void StartSignInExecute()
        {
            // Clears the previous round's signed-in members before any new sign-in can arrive.
            DeviceData.SignInMembers.Clear();
            MemberSumCount = ConferenceData.ConferenceAllMemberCount;
            AttendanceCount = 0;
            AbsenceCount = 0;
            DuringSigningIn = true;
            DuringVoting = false;
            SignInStart = true;
            End = false;
            SloganString = ConferenceData.SignInStartSlogan;
            _Timer.Interval = ConferenceData.SignInTime * 60 * _TimerRate;
            _SettingSecond = ConferenceData.SignInTime * 60;

            RestOfTimeString = new DateTime(_SettingSecond * _DateTimeRate).ToString("mm:ss");

            // Called after the interval and _SettingSecond are set, because the one-shot timer
            // uses the interval it holds when started.
            StartTiming();
        }
        private void StartVoteExecute()
        {
            // Voter count comes from ConferenceData.VoteSumCount here, not from the member total
            // used at preview.
            VotersCount = ConferenceData.VoteSumCount;
            AgreeCount = 0;
            DisagreeCount = 0;
            AbandonCount = 0;
            DuringVoting = true;
            DuringSigningIn = false;
            VoteStart = true;
            End = false;


            SloganString = LocalizationManager.GetString("vote_start_S");


            _Timer.Interval = _MinuteCount * 60 * _TimerRate;
            _SettingSecond = _MinuteCount * 60;//持续的秒数，这种方式不会超时
            RestOfTimeString = new DateTime(_SettingSecond * _DateTimeRate).ToString("mm:ss");//将这个倒计时转换为分钟/秒
            StartTiming();
            IsShowVotePie = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread, since no SynchronizingObject is set, so the countdown text
        /// changes off the UI thread.
        /// </summary>
        private void CountDownTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)//计时一秒的响应函数
        {
            if (_SettingSecond > 0)
            {
                _SettingSecond--;
                RestOfTimeString = new DateTime(_SettingSecond* _DateTimeRate).ToString("mm:ss");
            }
            else
            {
                // At zero the round is marked ended, but the timer keeps ticking until EndTiming
                // stops it.
                End = true;
            }

        }

        /// <summary>
        /// Fires once when the full round time has passed, on a thread-pool thread.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (DuringSigningIn)
            {
                // Raising EndSignIn runs EndSignInExecute, which stores the result and calls
                // EndTiming.
                ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.EndSignIn);

                MainData.DCS100data.SendCMD_SignIn(false);
                DeviceData.SilentAbsentMember();

            }
            if (DuringVoting)
            {
                // For a vote only the control command is sent; the vote display ends when the
                // VoteEndDataReceive message arrives.
                MainData.DCS100data.Sendcmd_VoteControl(true);
            }
            _Timer.Stop();
        }

        /// <summary>
        /// Starts both timers together; callers set _Timer.Interval and _SettingSecond first.
        /// </summary>
        public void StartTiming()
        {
            _Timer.Start();
            _countDownTimer.Start();
        }
        /// <summary>
        /// InvalidateRequerySuggested makes WPF re-query CanExecute, so command-bound controls
        /// reflect the ended round. The command manager is per thread, so it is raised on the UI
        /// thread even when a timer thread ends the round.
        /// </summary>
        public void EndTiming()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
            // End is set to true even if no round was running.
            End = true;
            if (_Timer.Enabled)
            {
                _Timer.Stop();
            }
            if (_countDownTimer.Enabled)
            {
                _countDownTimer.Stop();
            }
        }

        /// <summary>
        /// Reapplies localized vote text after a language change. The first branch wins when no
        /// vote is running and nothing has ended. It checks ConferenceData.DuringVoting, not this
        /// view model's DuringVoting. During or after a sign-in round the texts are left alone.
        /// </summary>
        public void ChangeSlogan()
        {
            if (DuringSigningIn)
                return;
            // Example: after a vote ends ConferenceData.DuringVoting is false and End is true, so
            // the third branch runs.
            if (!ConferenceData.DuringVoting && !End)
            {
                SloganString = LocalizationManager.GetString("vote_prepare_S");
            }
            else if (ConferenceData.DuringVoting)
            {
                SloganString = LocalizationManager.GetString("vote_start_S");
            }
            else if (End)
            {
                SloganString = LocalizationManager.GetString("vote_stop_S");
                SloganString2 = LocalizationManager.GetString("Str_ResultOfVote");
                // Rebuilds the series so the slice titles take the new language while keeping the
                // stored counts.
                VoteSeries = new SeriesCollection
                {

                    new PieSeries
                    {
                        Title = LocalizationManager.GetString("Str_Agree"),

                        Values = new ChartValues<ObservableValue> { new ObservableValue(AgreeCount) },
                        DataLabels = true
                    },
                    new PieSeries
                    {
                        Title = LocalizationManager.GetString("Str_Disagree"),
                        Values = new ChartValues<ObservableValue> { new ObservableValue(DisagreeCount) },
                        DataLabels = true
                    },
                    new PieSeries
                    {
                        Title = LocalizationManager.GetString("Str_Abandon"),
                        Values = new ChartValues<ObservableValue> { new ObservableValue(AbandonCount) },
                        DataLabels = true
                    }
                };
            }
        }

       
    }
}
