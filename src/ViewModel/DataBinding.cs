/*
 * Holds shared bindable state in one instance. This covers the speaker and monitor volumes, the
 * audio player's file name, times and progress, vote tallies and voting time as display strings,
 * and whether the whole machine is connected. The constructor is private, so the only instance is
 * the one GetDataBinding creates on its first call and returns afterwards. Every setter stores the
 * value and raises OnPropertyChanged, so any code holding the instance can change what bound views
 * show.
 */
using DCS_100.BasicClass;
using DCS_100.MyInformations;
using System.Windows;

namespace DCS_100.ViewModel
{
    /// <summary>
    /// Setters perform no validation or range check; whatever is assigned, including null for the
    /// string properties, is stored and announced.
    /// </summary>
    public class DataBinding : NotificationObject
    {
        //各类数据的记录

        #region AboltBasicData
        private static DataBinding DCS100DataBinding;
        /// <summary>
        /// 单例模式
        /// </summary>
        /// <returns></returns>
        private DataBinding() { }
        /// <summary>
        /// Creates the instance on the first call, while the static field is still null, and
        /// returns that same object on every later call, so all bindings and writers share one set
        /// of values.
        /// </summary>
        public static DataBinding GetDataBinding()
        {
            if (DCS100DataBinding == null)
            {
                DCS100DataBinding = new DataBinding();
            }
            return DCS100DataBinding;
        }//单例模式
        #endregion

        #region SliderInfo
        /// <summary>
        /// 音量
        /// </summary>
        private int speakervol = 0;

        /// <summary>
        /// 监听音量
        /// </summary>
        private int monitorvol = 0;

        /// <summary>
        /// SpeakerVol and MonitorVol start at 0 from their backing fields and accept any int.
        /// </summary>
        public int SpeakerVol
        {
            get { return speakervol; }
            set
            {
                speakervol = value;
                OnPropertyChanged(() => SpeakerVol);
            }
        }

        public int MonitorVol
        {
            get { return monitorvol; }
            set
            {
                monitorvol = value;
                OnPropertyChanged(() => MonitorVol);
            }
        }
        #endregion

        #region AudioPlayerInfo
        /// <summary>
        /// 文件总时间
        /// </summary>
        private long filetotaltime = 0;

        /// <summary>
        /// 文件当前时间
        /// </summary>
        private long filecurrenttime = 0;

        /// <summary>
        /// 文件名
        /// </summary>
        private string filename = "NO DEVICE";

        /// <summary>
        /// 音乐播放进度
        /// </summary>
        private int musicprogress = 2;

        /// <summary>
        /// 录音时间信息
        /// </summary>
        private string recordtime = "00:00";

        /// <summary>
        /// 文件总时间
        /// </summary>
        /// <returns></returns>
        public long FileTotalTime
        {
            // FileTotalTime and FileCurrentTime are longs that start at 0; nothing here keeps the
            // current time within the total.
            get { return filetotaltime; }
            set
            {
                filetotaltime = value;
                OnPropertyChanged(() => FileTotalTime);
            }
        }

        /// <summary>
        /// 文件当前位置
        /// </summary>
        /// <returns></returns>
        public long FileCurrentTime
        {
            get { return filecurrenttime; }
            set
            {
                filecurrenttime = value;
                OnPropertyChanged(() => FileCurrentTime);
            }
        }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName
        {
            // Reads "NO DEVICE" from the field initializer until a writer assigns a name.
            get { return filename; }
            set
            {
                filename = value;
                OnPropertyChanged(() => FileName);
            }
        }

        /// <summary>
        /// 音乐播放进度
        /// </summary>
        public int MusicProgress
        {
            // Starts at 2 from its field initializer rather than 0.
            get { return musicprogress; }
            set
            {
                musicprogress = value;
                OnPropertyChanged(() => MusicProgress);
            }
        }

        /// <summary>
        /// 录音时间信息
        /// </summary>
        public string RecordTime
        {
            // Starts as "00:00"; the text is stored as given and is not parsed or checked.
            get { return recordtime; }
            set
            {
                recordtime = value;
                OnPropertyChanged(() => RecordTime);
            }
        }
        #endregion

        #region VotingInfo
        /// <summary>
        /// 赞成人数
        /// </summary>
        private string agreenum = "";

        /// <summary>
        /// 反对人数
        /// </summary>
        private string disagreenum = "";

        /// <summary>
        /// 弃权人数
        /// </summary>
        private string abandonnum = "";

        /// <summary>
        /// 投票时间
        /// </summary>
        private string votingtime = "00:00:00";

        /// <summary>
        /// 赞成人数
        /// </summary>
        public string AgreeNum
        {
            // The tallies are strings that start empty, so writers supply already formatted text.
            get { return agreenum; }
            set
            {
                agreenum = value;
                OnPropertyChanged(() => AgreeNum);
            }
        }

        /// <summary>
        /// 反对人数
        /// </summary>
        public string DisagreeNum
        {
            get { return disagreenum; }
            set
            {
                disagreenum = value;
                OnPropertyChanged(() => DisagreeNum);
            }
        }

        /// <summary>
        /// 弃权人数
        /// </summary>
        public string AbandonNum
        {
            get { return abandonnum; }
            set
            {
                abandonnum = value;
                OnPropertyChanged(() => AbandonNum);
            }
        }

        /// <summary>
        /// 投票时间
        /// </summary>
        public string VotingTime
        {
            // Starts as "00:00:00" while the three tallies above start empty, so a bound view gets
            // a clock value but blank counts until they are written.
            get { return votingtime; }
            set
            {
                votingtime = value;
                OnPropertyChanged(() => VotingTime);
            }
        }
        #endregion

        #region MainWindowInfo
        /// <summary>
        /// 整机是否连接状态
        /// </summary>
        private bool _OnConnected = false;

        /// <summary>
        /// 整机是否连接状态
        /// </summary>
        public bool OnConnected
        {
            // Reads false until some writer sets it true.
            get { return _OnConnected; }
            set
            {
                _OnConnected = value;
                OnPropertyChanged(() => OnConnected);
            }
        }
        #endregion
    }
}
