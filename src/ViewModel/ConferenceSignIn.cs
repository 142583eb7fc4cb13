/*
 * Backs the conference sign-in view with bindable text, a time limit, head counts and start and
 * end commands. Starting checks that LimitedTime is positive, broadcasts StartSignIn through
 * MyMessager, sends the sign-in command with true to the device layer in MainData and sets
 * CanStop. Ending broadcasts EndSignIn, sends the same command with false and clears CanStop. The
 * count properties are filled from ConferenceData, and absences are derived as total minus
 * attendance.
 */
using DCS_100.BasicClass;
using DCS_100.Model;
using static DCS_100.Model.ViewModelCommunication;
using DCS_100.MyDatas;
using System;
using System.Windows;

namespace DCS_100.ViewModel
{
    /// <summary>
    /// Every setter stores the value and raises OnPropertyChanged without comparing it to the old
    /// one, so even an equal assignment notifies bound controls.
    /// </summary>
    class ConferenceSignIn : NotificationObject
    {
        #region SloganString
        /// <summary>
        /// 签到口号，作为 <see cref="_SloganString"/> 的包装器
        /// </summary>
        public string SloganString
        {
            get
            {
                return _SloganString;
            }
            set
            {
                _SloganString = value;
                OnPropertyChanged(() => SloganString);
            }
        }
        private string _SloganString;
        #endregion

        #region LimitedTime
        /// <summary>
        /// 签到时间，作为 <see cref="_LimitedTime"/> 的包装器
        /// </summary>
        public int LimitedTime
        {
            get
            {
                return _LimitedTime;
            }
            set
            {
                _LimitedTime = value;
                OnPropertyChanged(() => LimitedTime);
            }
        }
        private int _LimitedTime;
        #endregion

        #region CanStop
        /// <summary>
        /// 是否可以结束签到，作为 <see cref="_CanStop"/> 的包装器
        /// </summary>
        public bool CanStop
        {
            get
            {
                return _CanStop;
            }
            set
            {
                _CanStop = value;
                OnPropertyChanged(() => CanStop);
            }
        }
        private bool _CanStop;
        #endregion

        #region AttendanceCount
        /// <summary>
        /// 出席人数，作为 <see cref="_AttendanceCount"/> 的包装器
        /// </summary>
        public int AttendanceCount
        {
            get
            {
                return _AttendanceCount;
            }
            set
            {
                _AttendanceCount = value;
                OnPropertyChanged(() => AttendanceCount);
            }
        }
        private int _AttendanceCount;
        #endregion

        #region AbsenceCount
        /// <summary>
        /// 缺席人数，作为 <see cref="_AbsenceCount"/> 的包装器
        /// </summary>
        public int AbsenceCount
        {
            get
            {
                return _AbsenceCount;
            }
            set
            {
                _AbsenceCount = value;
                OnPropertyChanged(() => AbsenceCount);
            }
        }
        private int _AbsenceCount;
        #endregion

        #region SumCount
        /// <summary>
        /// 总人数，作为 <see cref="_SumCount"/> 的包装器
        /// </summary>
        public int SumCount
        {
            get
            {
                return _SumCount;
            }
            set
            {
                _SumCount = value;
                OnPropertyChanged(() => SumCount);
            }
        }
        private int _SumCount;
        #endregion

        #region CountDownTime
        /// <summary>
        /// 倒计时时间，作为 <see cref="_CountDownTime"/> 的包装器
        /// </summary>
        public string CountDownTime
        {
            get
            {
                return _CountDownTime;
            }
            set
            {
                _CountDownTime = value;
                OnPropertyChanged(() => CountDownTime);
            }
        }
        private string _CountDownTime;
        #endregion

        #region AlreadySpentTime
        /// <summary>
        /// 计时器，作为 <see cref="_AlreadySpentTime"/> 的包装器
        /// </summary>
        public string AlreadySpentTime
        {
            get
            {
                return _AlreadySpentTime;
            }
            set
            {
                _AlreadySpentTime = value;
                OnPropertyChanged(() => AlreadySpentTime);
            }
        }
        private string _AlreadySpentTime;
        #endregion

        #region PPTCommand
        /// <summary>
        /// 点击显示PPT命令，作为命令变量 <see cref="DisplayPPTCommand"/> 的包装器
        /// </summary>
        public RelayCommand DisplayPPTCommand { get; private set; }
        #endregion

        #region Variable
        /// <summary>
        /// 点击开始命令，作为命令变量 <see cref="StartCommand"/> 的包装器
        /// </summary>
        public RelayCommand StartCommand { get; private set; }

        /// <summary>
        ///  点击结束命令，作为命令变量 <see cref="EndCommand"/> 的包装器
        /// </summary>
        public RelayCommand EndCommand { get; private set; }
        #endregion

        /// <summary>
        /// 默认构造函数，是一些指令的初始化
        /// </summary>
        public ConferenceSignIn()
        {
            StartCommand = new RelayCommand(SignInStartExecute);
            EndCommand = new RelayCommand(SignInEndExecute);
            // Starting at 1 lets SignInStartExecute pass its LimitedTime check before the user
            // edits the value; SloganString starts empty rather than null.
            LimitedTime = 1;
            SloganString = "";
        }

        #region MyRegion
        /// <summary>
        /// 倒计时事件
        /// </summary>
        /// <param name="obj"></param>
        private void TimeTicking(int obj)
        {
        }
        /// <summary>
        /// Clears CanStop and refreshes the counts from ConferenceData. SumCount and
        /// AttendanceCount are set first because AbsenceCount is computed by reading them back; for
        /// example, 20 members with 15 present gives 5 absent.
        /// </summary>
        private void EndSignIn()
        {
            CanStop = false;
            SumCount = ConferenceData.ConferenceAllMemberCount;
            AttendanceCount = ConferenceData.ConferenceAttendanceCount;
            AbsenceCount = SumCount - AttendanceCount;
        }
        /// <summary>
        /// Does the same count refresh as EndSignIn but leaves CanStop alone, and also renders
        /// LimitedTime as a clock string.
        /// </summary>
        private void UpdateSignInInfo()
        {
            SumCount = ConferenceData.ConferenceAllMemberCount;
            AttendanceCount = ConferenceData.ConferenceAttendanceCount;
            AbsenceCount = SumCount - AttendanceCount;

            // LimitedTime is taken as seconds and widened to long by TicksPerSecond, then
            // formatted as a time of day: 90 gives "00:01:30" and 3600 gives "01:00:00". From
            // 86400 on, the hours wrap back to 00, and a negative value makes the DateTime
            // constructor throw ArgumentOutOfRangeException.
            CountDownTime = new DateTime(LimitedTime * TimeSpan.TicksPerSecond).ToString("HH:mm:ss");
        }

        /// <summary>
        /// 点击开始签到
        /// </summary>
        private void SignInStartExecute()
        {
            // A zero or negative limit shows a message box and returns before anything is
            // broadcast or sent, leaving CanStop unchanged.
            if (LimitedTime <= 0)
            {
                MessageBox.Show("");
                return;
            }

            // Listeners hear StartSignIn before the device command goes out. CanStop becomes true
            // only after both calls return, so an exception in either leaves it as it was.
            MyMessager.Notify(ViewModelCommunication.StartSignIn);
            MainData.DCS100data.SendCMD_SignIn(true);

            CanStop = true;
        }

        /// <summary>
        /// 点击结束签到
        /// </summary>
        private void SignInEndExecute()
        {
            // Unlike the start path there is no check here: EndSignIn is broadcast and the off
            // command is sent on every call, then CanStop is cleared.
            MyMessager.Notify(ViewModelCommunication.EndSignIn);
            MainData.DCS100data.SendCMD_SignIn(false);

            CanStop = false;
        }

        #endregion
    }
}
