/*
 * Backs the voting view with a question, a time limit, tallies and start and end commands. The
 * constructor subscribes to the EndVote, TimeTicking and UpdateVote messages on MyMessager. The
 * EndVote handler copies the agree, disagree, abandon and total counts from ConferenceData and
 * clears CanStop. Starting checks LimitedTime, broadcasts StartVote, sends the vote-control
 * command with false and sets CanStop; ending broadcasts EndVote, sends it with true and clears
 * CanStop. The EndVote handler therefore runs both when this view ends the vote and when any other
 * sender broadcasts that message.
 */
using DCS_100.BasicClass;
using DCS_100.Model;
using static DCS_100.Model.ViewModelCommunication;
using DCS_100.MyDatas;
using System.Windows;

namespace DCS_100.ViewModel
{
    /// <summary>
    /// Every setter stores the value and raises OnPropertyChanged, so the tallies copied in EndVote
    /// reach bound controls through these properties.
    /// </summary>
    class ConferenceVote : NotificationObject
    {
        #region SloganString
        /// <summary>
        /// 表决问题，作为 <see cref="_SloganString"/> 的包装器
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
        /// 限制时间，作为 <see cref="_LimitedTime"/> 的包装器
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
        /// 能否终止投票，作为 <see cref="_CanStop"/> 的包装器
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

        #region AgreeCount
        /// <summary>
        /// 赞同数，作为 <see cref="_AgreeCount"/> 的包装器
        /// </summary>
        public int AgreeCount
        {
            get
            {
                return _AgreeCount;
            }
            set
            {
                _AgreeCount = value;
                OnPropertyChanged(() => AgreeCount);
            }
        }
        private int _AgreeCount;
        #endregion

        #region DisagreeCount
        /// <summary>
        /// 反对数，作为 <see cref="_DisagreeCount"/> 的包装器
        /// </summary>
        public int DisagreeCount
        {
            get
            {
                return _DisagreeCount;
            }
            set
            {
                _DisagreeCount = value;
                OnPropertyChanged(() => DisagreeCount);
            }
        }
        private int _DisagreeCount;
        #endregion

        #region AbandonCount
        /// <summary>
        /// 弃权数，作为 <see cref="_AbandonCount"/> 的包装器
        /// </summary>
        public int AbandonCount
        {
            get
            {
                return _AbandonCount;
            }
            set
            {
                _AbandonCount = value;
                OnPropertyChanged(() => AbandonCount);
            }
        }
        private int _AbandonCount;
        #endregion

        #region SumCount
        /// <summary>
        /// 总票数，作为 <see cref="_SumCount"/> 的包装器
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

        #region AlreadySpendTime
        /// <summary>
        /// 计时器，作为 <see cref="_AlreadySpendTime"/> 的包装器
        /// </summary>
        public string AlreadySpendTime
        {
            get
            {
                return _AlreadySpendTime;
            }
            set
            {
                _AlreadySpendTime = value;
                OnPropertyChanged(() => AlreadySpendTime);
            }
        }
        private string _AlreadySpendTime;
        #endregion

        #region PPTCommand
        /// <summary>
        /// 点击显示PPT命令，作为命令变量 <see cref="DisplayPPTCommand"/>的包装器
        /// </summary>
        public RelayCommand DisplayPPTCommand { get; private set; }
        #endregion

        #region
        /// <summary>
        /// 点击开始命令，作为命令变量 <see cref="StartCommand"/> 的包装器
        /// </summary>
        public RelayCommand StartCommand { get; private set; }

        /// <summary>
        /// 点击结束命令，作为命令变量 <see cref="EndCommand"/> 的包装器
        /// </summary>
        public RelayCommand EndCommand { get; private set; }
        #endregion

        public ConferenceVote()
        {
            StartCommand = new RelayCommand(VoteStartExecute);
            EndCommand = new RelayCommand(VoteEndExecute);
            // LimitedTime starts at 1 so the first start passes its check. CanStop is assigned
            // false after the handlers are registered, which raises a change notification even
            // though false is already the field's default.
            LimitedTime = 1;
            SloganString = "";
            // Subscriptions are made in the constructor, so every new ConferenceVote instance adds
            // its own set of handlers for these three messages.
            MyMessager.Register(ViewModelCommunication.EndVote, EndVote);
            MyMessager.Register<int>(ViewModelCommunication.TimeTicking, TimeTicking);
            MyMessager.Register(ViewModelCommunication.UpdateVote, UpdateVoteInfo);
            CanStop = false;
        }

        #region MyRegion
        /// <summary>
        /// 投票结束
        /// </summary>
        private void EndVote()
        {
            // CanStop is cleared first. SumCount is then copied from ConferenceData.VoteSumCount
            // rather than computed from the three tallies set before it.
            CanStop = false;
            AgreeCount = ConferenceData.AgreeCount;
            DisagreeCount = ConferenceData.DisagreeCount;
            AbandonCount = ConferenceData.AbandonCount;
            SumCount = ConferenceData.VoteSumCount;
        }
        /// <summary>
        /// 倒计时
        /// </summary>
        /// <param name="obj"></param>
        private void TimeTicking(int obj)
        {

        }
        private void UpdateVoteInfo()
        {
        }
        #endregion

        #region val
        /// <summary>
        /// 点击开始投票
        /// </summary>
        private void VoteStartExecute()
        {
            // A zero or negative limit shows a message box and returns before StartVote is
            // broadcast or any command is sent.
            if (LimitedTime <= 0)
            {
                MessageBox.Show("");
                return;
            }

            // Starting passes false to Sendcmd_VoteControl, while VoteEndExecute passes true.
            // CanStop turns true only after both the broadcast and the command return.
            MyMessager.Notify(ViewModelCommunication.StartVote);
            MainData.DCS100data.Sendcmd_VoteControl(false);
            CanStop = true;
        }

        /// <summary>
        /// 点击结束投票
        /// </summary>
        private void VoteEndExecute()
        {
            // Mirrors start: broadcast EndVote, which refreshes the counts here, then stop the
            // vote on the devices, then clear CanStop.
            MyMessager.Notify(ViewModelCommunication.EndVote);
            MainData.DCS100data.Sendcmd_VoteControl(true);
            CanStop = false;
        }
        #endregion
    }
}
