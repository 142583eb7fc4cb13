/*
 * Backs the conference sign-in screen: it holds the slogans and sign-in time the operator edits,
 * runs a one-second countdown during a round, and shows attendance totals. Edits to the slogans
 * and the time are written straight through to ConferenceData, which the start, preview and end
 * paths read back. Rounds move through three steps. SignInStartExecute opens a round, sends the
 * sign-in command and starts the timer. UpdateSignIn messages refresh the counts. The EndSignIn
 * message closes the round, guarded by End so it takes effect once. The preview paths and the
 * SignInPreview message reset the display to the preparation slogan and the full time.
 */
using DCS_100.BasicClass;
using DCS_100.Model;
using DCS_100.MyDatas;
using DCS_100.MyInformations;
using LocalizationLib;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Input;

namespace DCS_100.ViewModel
{
    /// <summary>
    /// 签到视图的编辑
    /// </summary>
    class ConferenceSignInEditing : NotificationObject
    {
        #region 字段
        private string _SloganString;
        private bool  yulan_btn_show ;//预览按钮显示与否
        private bool _CanStop;
        private bool _CanUse;
        private int[] _VoteTimeCollection;
        private string _PreparationSlogan;
        private string _StartSlogan;
        private string _StopSlogan;
        private int _SignInTime;

        private string _SloganString2;

        private int _AttendanceCount;
        private int _AbsenceCount;
        private int _SumCount;
        private string _RestOfTimeString;

        /// <summary>
        /// Volatile because EndSignIn reads it as its guard, and that handler can run off the UI
        /// thread.
        /// </summary>
        private volatile bool _End;
        private bool _Start;

        /// <summary>
        /// Seconds left in the current round, set from SignInTime times 60 and lowered by one on
        /// each timer tick.
        /// </summary>
        private int _SettingSecond;
        #endregion
        #region 属性
        public string SloganString
        {
            get { return _SloganString; }
            set
            {
                _SloganString = value;
                this.OnPropertyChanged(() => this.SloganString);
            }
        }
        public bool Yulan_btn_show
        {
            get { return yulan_btn_show; }
            set 
            { 
                yulan_btn_show = value;
                this.OnPropertyChanged(() => this.Yulan_btn_show);
            }
        }
        public bool CanStop
        {
            get { return _CanStop; }
            set
            {
                _CanStop = value;
                this.OnPropertyChanged(() => this.CanStop);
            }
        }
        public bool CanUse
        {
            get { return _CanUse; }
            set
            {
                _CanUse = value;
                this.OnPropertyChanged(() => this.CanUse);
            }
        }
        public int[] VoteTimeCollection
        {
            get { return _VoteTimeCollection; }
            set
            {
                _VoteTimeCollection = value;
                this.OnPropertyChanged(() => this.VoteTimeCollection);
            }
        }

        /// <summary>
        /// Each of the slogan and time setters also stores the value in ConferenceData, so the
        /// start, preview and end paths see the edit without a save.
        /// </summary>
        public string PreparationSlogan
        {
            get { return _PreparationSlogan; }
            set
            {
                _PreparationSlogan = value;
                this.OnPropertyChanged(() => this.PreparationSlogan);
                ConferenceData.SignInPreparationSlogan = value;
            }
        }

        public string StartSlogan
        {
            get { return _StartSlogan; }
            set
            {
                _StartSlogan = value;
                this.OnPropertyChanged(() => this.StartSlogan);
                ConferenceData.SignInStartSlogan = value;
            }
        }
        public string StopSlogan
        {
            get { return _StopSlogan; }
            set
            {
                _StopSlogan = value;
                this.OnPropertyChanged(() => this.StopSlogan);
                ConferenceData.SignInStopSlogan = value;
            }
        }
        /// <summary>
        /// Minutes, as the start and preview paths multiply it by 60; for example, 10 gives 600
        /// seconds.
        /// </summary>
        public int SignInTime
        {
            get { return _SignInTime; }
            set
            {
                _SignInTime = value;
                this.OnPropertyChanged(() => this.SignInTime);
                ConferenceData.SignInTime = value;
            }
        }

        public string SloganString2
        {
            get { return _SloganString2; }
            set
            {
                _SloganString2 = value;
                this.OnPropertyChanged(() => this.SloganString2);
            }
        }

        public int AttendanceCount
        {
            get { return _AttendanceCount; }
            set
            {
                _AttendanceCount = value;
                this.OnPropertyChanged(() => this.AttendanceCount);
            }
        }
        public int AbsenceCount
        {
            get { return _AbsenceCount; }
            set
            {
                _AbsenceCount = value;
                this.OnPropertyChanged(() => this.AbsenceCount);
            }
        }
        public int MemberSumCount
        {
            get { return _SumCount; }
            set
            {
                _SumCount = value;
                this.OnPropertyChanged(() => this.MemberSumCount);
            }
        }
        public string RestOfTimeString
        {
            get { return _RestOfTimeString; }
            set
            {
                _RestOfTimeString = value;
                this.OnPropertyChanged(() => this.RestOfTimeString);
            }
        }
        /// <summary>
        /// True once a round has ended; EndSignIn returns early while it is set, and starting or
        /// previewing clears it.
        /// </summary>
        public bool End
        {
            get { return _End; }
            set
            {
                _End = value;
                this.OnPropertyChanged(() => this.End);
            }
        }
        public bool Start
        {
            get { return _Start; }
            set
            {
                _Start = value;
                this.OnPropertyChanged(() => this.Start);
            }
        }
        #endregion
        #region 命令
        public RelayCommand StartCommand { get; private set; }
        public RelayCommand EndCommand { get; private set; }

        public RelayCommand SavePresetCommand { get; private set; }
        public RelayCommand PreviewCommand { get; private set; }

        public RelayCommand PageLoadCommand { get; private set; }
        public RelayCommand AnotherPageLoadCommand { get; private set; }
        #endregion

        public ConferenceSignInEditing()
        {
            StartCommand = new RelayCommand(SignInStartExecute);
            EndCommand = new RelayCommand(SignInEndExecute);
            SavePresetCommand = new RelayCommand(SavePresetExecute);
            PreviewCommand = new RelayCommand(PreviewExecute);
            PageLoadCommand = new RelayCommand(PageLoadExecute);
            AnotherPageLoadCommand = new RelayCommand(AnotherPageLoadExecute);

            // Copied to an array so the bound list is a snapshot taken when the view model is
            // built.
            VoteTimeCollection = ConferenceData.TimeCollection.ToArray();
            // Through the setter this also writes 10 into ConferenceData.SignInTime, so a later
            // PageLoadExecute reads 10 unless something else changed it.
            SignInTime = 10;

            _countDownTimer.Elapsed += new ElapsedEventHandler(CountDownTimer_Elapsed);
            // AutoReset keeps the timer firing every 1000 ms until Stop is called; the Stop here
            // keeps it idle until a round starts.
            _countDownTimer.AutoReset = true;
            _countDownTimer.Stop();

            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.SignInPreview, SignInPreviewExecute);
            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.UpdateSignIn, UpdateSignInInfo);
            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.EndSignIn, EndSignIn);

            // Set on the field, so no change notification is raised while the view model is being
            // built.
            yulan_btn_show = true;
        }

        /// <summary>
        /// Handler for the SignInPreview message; it stops any countdown and shows the preparation
        /// slogan, the member total, zero counts and the full time.
        /// </summary>
        private void SignInPreviewExecute()
        {
            _countDownTimer.Stop();
            SloganString = ConferenceData.SignInPreparationSlogan;
            this.End = false;
            this.MemberSumCount = ConferenceData.ConferenceAllMemberCount;
            this.AttendanceCount = 0;
            this.AbsenceCount = 0;

            _SettingSecond = ConferenceData.SignInTime * 60;
            // The seconds times _DateTimeRate become the tick count of a DateTime, and only its
            // minutes and seconds are shown.
            RestOfTimeString = new DateTime(_SettingSecond * _DateTimeRate).ToString("mm:ss");
        }
        private System.Timers.Timer _countDownTimer = new System.Timers.Timer(1000);
        private long _DateTimeRate = FinalConst.TransformParam_Datetime;
        private int _TimerRate = 1000;
        /// <summary>
        /// Runs on a timer thread every second; each tick lowers the seconds by one and redraws the
        /// time. At zero the timer keeps firing but only shows the preview button again; it does
        /// not end the round.
        /// </summary>
        private void CountDownTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_SettingSecond > 0)
            {
                _SettingSecond--;
                RestOfTimeString = new DateTime(_SettingSecond * _DateTimeRate).ToString("mm:ss");
            }
            else if (_SettingSecond == 0)
            {
                Yulan_btn_show =  true;
            }
        }

        /// <summary>
        /// Resets the view to an idle, not-started state, then requests a preview only when at
        /// least two screens are present after the refresh.
        /// </summary>
        private void AnotherPageLoadExecute()
        {
            CanStop = false;
            Start = false;

            this.End = false;
            this.MemberSumCount = 0;
            this.AttendanceCount = 0;
            this.AbsenceCount = 0;
            SloganString = ConferenceData.SignInPreparationSlogan;

            ConferenceData.DuringSignIn = false;
            CommandManager.InvalidateRequerySuggested();
            ScreenInformation.RefreshScreensInfo();
            if (ScreenInformation.ScreenCount < 2) { return; }
            ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.SignInPreview);
        }

        /// <summary>
        /// Reloads the editable fields from ConferenceData; each setter writes the same value back
        /// there.
        /// </summary>
        private void PageLoadExecute()
        {
            SignInTime = ConferenceData.SignInTime;
            PreparationSlogan = ConferenceData.SignInPreparationSlogan;
            StartSlogan = ConferenceData.SignInStartSlogan;
            StopSlogan = ConferenceData.SignInStopSlogan;
        }

        /// <summary>
        /// Same reset as AnotherPageLoadExecute, but it also enables CanUse, takes the slogan from
        /// the edited PreparationSlogan property, and sends the preview when RefreshScreensInfo
        /// returns true.
        /// </summary>
        private void PreviewExecute()
        {
            CanStop = false;
            Start = false;
     
            this.End = false;
            this.CanUse = true;
            this.MemberSumCount = 0;
            this.AttendanceCount = 0;
            this.AbsenceCount = 0;
            SloganString = PreparationSlogan;

            ConferenceData.DuringSignIn = false;
            CommandManager.InvalidateRequerySuggested();

            if (ScreenInformation.RefreshScreensInfo())
            {
                ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.SignInPreview);
            }
        }

        private void SavePresetExecute()
        {
            // Without a current conference name there is no table to write to, so nothing is
            // saved.
            if (string.IsNullOrWhiteSpace(ConferenceData.PresentConferenceName)) { return; }

            // The target table name is the conference name followed by the attendance suffix; the
            // time and three slogans are stored with zeros in the other numeric arguments.
            DatabaseData.SystemDatabase.InsertNewAttendance(ConferenceData.PresentConferenceName + SQL.Table_ConferenceAttendanceSuffix,
                0,
                0,
                SignInTime,
                0,
                0,
                PreparationSlogan,
                StartSlogan,
                StopSlogan);
        }

        /// <summary>
        /// 签到结束
        /// </summary>
        private void EndSignIn()
        {
            // Repeated EndSignIn messages after the first are ignored until a new round or preview
            // clears End.
            if (this.End)
            {
                return;
            }

            // Invoke waits until the UI thread has applied these changes, so the timer is stopped
            // only after the totals are shown.
            Application.Current.Dispatcher.Invoke(new Action(delegate()
            {
                ConferenceData.DuringSignIn = false;
                CommandManager.InvalidateRequerySuggested();
                CanStop = false;
                this.End = true;
                SloganString = ConferenceData.SignInStopSlogan;
                AttendanceCount = ConferenceData.ConferenceAttendanceCount;
                this.MemberSumCount = ConferenceData.ConferenceAllMemberCount;
                // Absences are derived rather than counted; for example, 50 members with 42 signed
                // in gives 8.
                this.AbsenceCount = this.MemberSumCount - AttendanceCount;
                SloganString2 = LocalizationManager.GetString("Str_ResultOfSignIn");

                Yulan_btn_show = true;
            }));

            _countDownTimer.Stop();
        }
        /// <summary>
        /// Handler for the UpdateSignIn message; it recomputes all three counts on the UI thread
        /// from ConferenceData.
        /// </summary>
        private void UpdateSignInInfo()
        {
            Application.Current.Dispatcher.Invoke(new Action(delegate()
            {
                AttendanceCount = ConferenceData.ConferenceAttendanceCount;
                MemberSumCount = ConferenceData.ConferenceAllMemberCount;
                AbsenceCount = MemberSumCount - AttendanceCount;
            }));
        }

        /// <summary>
        /// 开始签到倒计时
        /// </summary>
        private void SignInStartExecute()
        {
            // DuringSignIn is set before StartSignIn is announced, so listeners see the round as
            // running.
            ConferenceData.DuringSignIn = true;
            // The timer is stopped before _SettingSecond is reset, so a tick from an earlier round
            // cannot lower the new value before Start.
            _countDownTimer.Stop();
            ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.StartSignIn);
            MainData.DCS100data.SendCMD_SignIn(true);

            CanStop = true;
            Start = true;
            this.End = false;

            SloganString = ConferenceData.SignInStartSlogan;
            _SettingSecond = ConferenceData.SignInTime * 60;
            RestOfTimeString = new DateTime(_SettingSecond * _DateTimeRate).ToString("mm:ss");
            this.MemberSumCount = ConferenceData.ConferenceAllMemberCount;
            // The shared attendance count is cleared here so later UpdateSignIn and EndSignIn
            // messages count from zero for this round.
            ConferenceData.ConferenceAttendanceCount = 0;
            this.AttendanceCount = 0;
            this.AbsenceCount = 0;
            _countDownTimer.Start();  
          
            // The preview button stays hidden while the round runs; the end paths and the zero
            // tick show it again.
            Yulan_btn_show = false;
        }

        /// <summary>
        /// 结束签到倒计时
        /// </summary>
        private void SignInEndExecute()
        {
            // The actual end (stop slogan, totals, timer stop) happens in EndSignIn, which this
            // class registered for this message. The progress window's handler for it sends the
            // stop to the units while its round runs.
            ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.EndSignIn);
            // Set right away so the button is disabled even while EndSignIn is still being
            // handled.
            CanStop = false;
            Yulan_btn_show = true;
        }
    }
}
