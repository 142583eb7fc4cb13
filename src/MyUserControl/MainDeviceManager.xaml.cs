/*
 * Drives the main device panel of a WPF user control: speaker and monitor volume dials and sliders
 * (levels 0–30), music playback and repeat buttons, recording, speaker priority, discussion count,
 * FIFO/buzzer mode and silent modes. User actions go out as commands through MainData.DCS100data,
 * most of them only when SystemModel reports a connection; offline, several handlers change the
 * panel locally instead. Device state comes back through ConnectionModel events and messenger
 * messages, whose handlers apply control changes through the Dispatcher. The constructor wires
 * every subscription, so the handlers assume UIDataBinding and systemModel are already set.
 */
using LocalizationLib;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using DCS_100.Model;
using static DCS_100.Model.ViewModelCommunication;
using DCS_100.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using DCS_100.AttachedPropertys;
using DCS_100.MyDatas;
using Lib.Controls;

namespace DCS_100.MyUserControl
{
    /// <summary>
    /// 音量调节、麦克风优先、音频控制、录音控制、使能手机端摄像头
    /// </summary>
    public partial class MainDeviceManager : UserControl
    {
        /// <summary>
        /// Static, so every instance of the control shares it; only OnConnectionChangedExecute
        /// writes it.
        /// </summary>
        public static bool connectDevice = false;
        /// <summary>
        /// Auto-hide timer for the two volume sliders. It is started when the pointer leaves a
        /// slider and stopped when it enters a dial, and the constructor sets its 2000 ms interval.
        /// It keeps repeating until Timer_Elapsed finds the conditions to hide the sliders and
        /// stops it.
        /// </summary>
        System.Timers.Timer timer = new System.Timers.Timer();
        /// <summary>
        /// Index 0 is true while the speaker dial is the target and index 1 while the monitor dial
        /// is; the MouseEnter handlers set one and clear the other. Index 2 is set only by
        /// SliderHidden1 and is cleared by every wheel or slider change, so the timer hides the
        /// sliders only after the pointer has left with no adjustment since.
        /// </summary>
        public bool[] VolSign = { false, false, true }; //度盘 滑块 滚轮
        /// <summary>
        /// Allowed discussion counts in ascending order. SetDiscussNumFromData treats the first
        /// entry as the minimum and the last as the maximum, so the list must stay sorted.
        /// </summary>
        public List<int> DiscussMode = new List<int>() { 1, 3, 6, 9, 12 };
        public int[] VolumeArray = new int[2];//记录音乐播放前的音量
        /// <summary>
        /// Ticks once a second while an offline recording runs; each tick adds one to
        /// recordSeconds.
        /// </summary>
        System.Timers.Timer RecordTimer = new System.Timers.Timer(1000);
        DataBinding UIDataBinding;
        /// <summary>
        /// True means playback is stopped. It is toggled by the stop button while disconnected and
        /// set from the state the device reports.
        /// </summary>
        bool StopSign = false;//为真时停止播放
        bool RepeatSign = false;
        public bool RecordSign = false;
        /// <summary>
        /// Seconds since the local recording started; it is reset to zero each time offline
        /// recording is switched on.
        /// </summary>
        private int recordSeconds = 0;                       //录音计时器时间   
        /// <summary>
        /// Flipped locally by the priority button and overwritten whenever a PriorityChanged
        /// message arrives.
        /// </summary>
        private bool PrioritySign = false;
        /// <summary>
        /// Filled in by InitialUpdateEvent during construction. Research_MouseDown reads it without
        /// a null check, so that call has to stay in the constructor.
        /// </summary>
        SystemModel systemModel = null;//获取系统状态
        //判断USB是否插入
        private bool USBExist = false;
        public MainDeviceManager()
        {
            UIDataBinding = DataBinding.GetDataBinding();
            InitializeComponent();
            // InitialEvent and InitialBinding touch named XAML controls, which exist only after
            // InitializeComponent, so they must stay below it.
            InitialEvent();
            timer.Interval = 2000;
            timer.Elapsed += Timer_Elapsed;
            InitialBinding();
            InitialUpdateEvent();
            MyMessager.Register<bool>(ViewModelCommunication.PriorityChanged, PriorityChangedExecute);
            MyMessager.Register<bool>(ViewModelCommunication.OnConnected, OnConnectionChangedExecute);
            // The byte payload selects the discussion mode: 1 means FIFO and any other value means
            // buzzer.
            MyMessager.Register<byte>("0x7e", OnFIFOChanged);
            // researchTimer is created by its field initializer, so it already exists here. With
            // AutoReset off it fires once per Start, 3 seconds later.
            researchTimer.Elapsed += ResearchTimer_Elapsed;
            researchTimer.AutoReset = false;
        }


        /// <summary>
        /// One-shot 3000 ms cooldown for device scanning, used by Research_MouseDown.
        /// </summary>
        System.Timers.Timer researchTimer = new System.Timers.Timer(3000);

        /// <summary>
        /// Stores the device-reported priority state so the next button press toggles from it, then
        /// paints the indicator Snow for on and DarkGray for off. Dispatcher.Invoke makes the
        /// sender wait until the repaint is done.
        /// </summary>
        void PriorityChangedExecute(bool obj)
        {
            PrioritySign = obj;
            this.Dispatcher.Invoke(() =>
            {
                if (obj)
                    prioritybody.Fill = new SolidColorBrush(Colors.Snow);
                else
                    prioritybody.Fill = new SolidColorBrush(Colors.DarkGray);
            });
        }

        /// <summary>
        /// Mirrors the device's mode on the FIFO and Buzzer switches and in DeviceData.DiscussMode.
        /// This keeps them in step with the mode that Mode_Click requested.
        /// </summary>
        void OnFIFOChanged(byte obj)
        {
            this.Dispatcher.Invoke(() =>
            {
                if (obj == 1)
                {
                    FIFO.IsSelected = true;
                    Buzzer.IsSelected = false;
                    DeviceData.DiscussMode = MyDatas.DiscussMode.FIFO;
                }
                else
                {
                    FIFO.IsSelected = false;
                    Buzzer.IsSelected = true;
                    DeviceData.DiscussMode = MyDatas.DiscussMode.Buzzer;
                }
            });
        }



        /// <summary>
        /// On connect it turns the three LEDs green, relabels the link button as disconnect, stops
        /// the device scan and clears both silent modes. On disconnect it relabels the button and
        /// broadcasts SYSUNLOCK, toMain, Clear and version for other listeners.
        /// </summary>
        void OnConnectionChangedExecute(bool obj)
        {
            this.Dispatcher.Invoke(() =>
            {
                connectDevice = obj;
                ConLED.LedStatus = obj ? LED_Status.LED_Green : LED_Status.LED_Normal;
                MainWindow.Led.LedStatus = obj ? LED_Status.LED_Green : LED_Status.LED_Normal;
                MainWindow.Led2.LedStatus = obj ? LED_Status.LED_Green : LED_Status.LED_Normal;
                if (obj)
                {
                    MainWindow._Link.IsEnabled = true;

                    MainWindow._Link.Content = LocalizationManager.GetString("disconnect_btn");
                    SystemModel.GetInstance().ConnectionModel.DeviceScaner.stopScan();
                    Member.SilentMode = false;
                    AllSilent.IsSelected = false;
                    PickSilent.IsSelected = false;
                }
                else
                {
                    MainWindow._Link.Content = LocalizationManager.GetString("connect_btn");
                    ViewModelCommunication.MyMessager.Notify("SYSUNLOCK");
                    ViewModelCommunication.MyMessager.Notify("toMain");
                    ViewModelCommunication.MyMessager.Notify("Clear");
                    MyMessager.Notify("version");
                }
            });
        }

        //数值绑定
        public void InitialBinding()
        {
            // Every binding uses the shared DataBinding singleton as its source. Changes made
            // anywhere to SpeakerVol, MonitorVol, the file times, FileName, MusicProgress or
            // RecordTime therefore reach these labels without further code.
            speakerLabel.SetBinding(Label.ContentProperty, new Binding("SpeakerVol") { Source = DataBinding.GetDataBinding(), Converter = Converter.MyConverters.VolumeValeConverter });
            monitorLabel.SetBinding(ContentProperty, new Binding("MonitorVol") { Source = DataBinding.GetDataBinding(), Converter = Converter.MyConverters.VolumeValeConverter });
            MusicTotalTime.SetBinding(Label.ContentProperty, new Binding("FileTotalTime") { Source = DataBinding.GetDataBinding(), Converter = Converter.MyConverters.TimeToStringConverter });
            MusicCurrentTime.SetBinding(Label.ContentProperty, new Binding("FileCurrentTime") { Source = DataBinding.GetDataBinding(), Converter = Converter.MyConverters.TimeToStringConverter });
            filename.SetBinding(Label.ContentProperty, new Binding("FileName") { Source = DataBinding.GetDataBinding() });
            // MusicProgress drives the end X of the progress line directly, so it is a length in
            // the line's own units. The stop paths reset it to 2.
            MusicProgressBar.SetBinding(Line.X2Property, new Binding("MusicProgress") { Source = DataBinding.GetDataBinding() });
            RecordTime.SetBinding(Label.ContentProperty, new Binding("RecordTime") { Source = DataBinding.GetDataBinding() });

        }

        //控件事件绑定
        private void InitialEvent()
        {
            // Play, pause, stop, previous and next send control codes 0x01, 0x00, 0x02, 0x03 and
            // 0x04 through Sendcmd_MusicControl. While connected, the button faces are repainted
            // when the device reports back through SetMusicControlFromData.
            this.music_stop_sign0.MouseDown += Music_stop_sign0_MouseDown;
            this.music_pre_sign0.MouseDown += Music_pre_sign0_MouseDown;
            this.music_start_sign0.MouseDown += Music_start_sign0_MouseDown;
            this.music_next_sign0.MouseDown += Music_next_sign0_MouseDown;
            this.music_pause_sign0.MouseDown += Music_pause_sign0_MouseDown;
            this.repeat_sign0.MouseDown += Repeat_sign0_MouseDown;
            this.record_sign0.MouseDown += Record_sign0_MouseDown;
            // RecordTimer raises Elapsed on a thread-pool thread, so its handler must reach
            // controls through the Dispatcher.
            this.RecordTimer.Elapsed += RecordTimer_Elapsed;
            priority_sign0.MouseDown += Priority_sign0_MouseDown;
        }

        //音频控制命令
        private void Music_stop_sign0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Connected: only the stop code goes out, and the button faces wait for the device's
            // state report. Offline: each press flips StopSign and swaps the pause and start
            // faces, so a second press shows pause again.
            if (SystemModel.GetInstance().OnConnected)
            {
                MainData.DCS100data.Sendcmd_MusicControl(0x02);
            }
            else
            {
                StopSign = !StopSign;
                if (StopSign)
                {
                    MusicPause.Visibility = Visibility.Hidden;
                    MusicPauseLabel.Visibility = Visibility.Hidden;
                    MusicStart.Visibility = Visibility.Visible;
                    MusicStartLabel.Visibility = Visibility.Visible;
                }
                else
                {
                    MusicPause.Visibility = Visibility.Visible;
                    MusicPauseLabel.Visibility = Visibility.Visible;
                    MusicStart.Visibility = Visibility.Hidden;
                    MusicStartLabel.Visibility = Visibility.Hidden;
                }
            }
            // The time labels and progress line are cleared on every press, connected or not,
            // before any reply from the device.
            UIDataBinding.FileCurrentTime = 0;
            UIDataBinding.FileTotalTime = 0;
            UIDataBinding.MusicProgress = 2;
        }

        /// <summary>
        /// Previous track works only with a device connected; offline the press does nothing.
        /// </summary>
        private void Music_pre_sign0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SystemModel.GetInstance().OnConnected)
            {
                MainData.DCS100data.Sendcmd_MusicControl(0x03);
            }
        }

        /// <summary>
        /// Offline, the press only shows the pause face, as if playback had started.
        /// </summary>
        private void Music_start_sign0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SystemModel.GetInstance().OnConnected)
            {
                MainData.DCS100data.Sendcmd_MusicControl(0x01);
            }
            else
            {
                MusicPause.Visibility = Visibility.Visible;
                MusicPauseLabel.Visibility = Visibility.Visible;
                MusicStart.Visibility = Visibility.Hidden;
                MusicStartLabel.Visibility = Visibility.Hidden;
            }
        }

        private void Music_next_sign0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SystemModel.GetInstance().OnConnected)
            {
                MainData.DCS100data.Sendcmd_MusicControl(0x04);
            }
        }

        /// <summary>
        /// Offline, pause shows the start face again; neither path touches StopSign.
        /// </summary>
        private void Music_pause_sign0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SystemModel.GetInstance().OnConnected)
            {
                MainData.DCS100data.Sendcmd_MusicControl(0x00);
            }
            else
            {
                MusicPause.Visibility = Visibility.Hidden;
                MusicPauseLabel.Visibility = Visibility.Hidden;
                MusicStart.Visibility = Visibility.Visible;
                MusicStartLabel.Visibility = Visibility.Visible;

            }
        }

        //单曲循环
        private void Repeat_sign0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // RepeatSign is flipped before the send so the device receives the new state: 0x01 for
            // on, 0x00 for off. The indicator is painted right away, and SetMusicRepeatFromData
            // repaints it from whatever the device reports.
            RepeatSign = !RepeatSign;
            if (SystemModel.GetInstance().OnConnected)
            {
                MainData.DCS100data.Sendcmd_Repeat(RepeatSign ? (byte)0x01 : (byte)0x00);
            }
            if (RepeatSign)
            {
                RepeatSignNum.Fill = new SolidColorBrush(Colors.PowderBlue);
            }
            else
            {
                RepeatSignNum.Fill = new SolidColorBrush(Colors.LightGray);
            }
        }

        //录音
        private void Record_sign0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Connected: the new state is sent as 0x01 or 0x00, and the controls are updated later
            // by SetRecordFromData. Offline: the timer and the locking of the playback buttons
            // happen here, and unlike SetRecordFromData this path leaves the MusicControlRow
            // opacity alone.
            RecordSign = !RecordSign;
            if (SystemModel.GetInstance().OnConnected)
            {
                MainData.DCS100data.Sendcmd_Record(RecordSign ? (byte)0x01 : (byte)0x00);
            }
            else
            {
                if (RecordSign)
                {
                    // Counting restarts at zero for each offline recording, so RecordTime shows
                    // the length of the current take.
                    recordSeconds = 0;
                    this.RecordTimer.Start();
                    record_sign2.Fill = new SolidColorBrush(Colors.LightBlue);
                    MusicPause.IsEnabled = false;
                    MusicStart.IsEnabled = false;
                    MusicStop.IsEnabled = false;
                    MusicPre.IsEnabled = false;
                    MusicNext.IsEnabled = false;
                    Repeat.IsEnabled = false;
                    // The record button itself stays usable, so the same control can stop the
                    // recording.
                    record_sign0.IsEnabled = true;

                }
                else
                {
                    this.RecordTimer.Stop();
                    record_sign2.Fill = new SolidColorBrush(Colors.LightGray);
                    MusicPause.IsEnabled = true;
                    MusicStart.IsEnabled = true;
                    MusicStop.IsEnabled = true;
                    MusicPre.IsEnabled = true;
                    MusicNext.IsEnabled = true;
                    Repeat.IsEnabled = true;
                    // Unlike the start branch, this branch also touches MusicControl, enabling it.
                    MusicControl.IsEnabled = true;
                }
            }
        }

        //计时器控件
        private void RecordTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The handler runs on a thread-pool thread, so the label is written through DpInvoke,
            // while recordSeconds is incremented here on that thread.
            recordSeconds = recordSeconds + 1;
            DpInvoke(() =>
            {
                // One DateTime tick is 100 ns, so 10,000,000 ticks make one second: recordSeconds = 75
                // gives 00:01:15 and shows "01:15". The "mm" part wraps back to 00 after 59:59.
                this.RecordTime.Content = new DateTime(recordSeconds * FinalConst.TransformParam_Datetime).ToString("mm:ss");
            });
        }

        //发言优先
        private void Priority_sign0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The flag is flipped and sent as a talk request for DeviceData.PriorityDevice. The
            // indicator is repainted only when the PriorityChanged message comes back, and that
            // message also overwrites this flag.
            PrioritySign = !PrioritySign;
            if (SystemModel.GetInstance().OnConnected)
            {
                MemberManager.MemberTalkRequest(DeviceData.PriorityDevice, PrioritySign);
            }
        }
        /// <summary>
        /// Cleared when a scan starts and set again by ResearchTimer_Elapsed, so a scan can be
        /// started at most once every 3 seconds.
        /// </summary>
        bool canResearch = true;
        private void Research_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The same button disconnects while a connection exists and starts a scan otherwise.
            // Presses during the cooldown are ignored.
            if (systemModel.OnConnected)
            {
                systemModel.ConnectionModel.Disconnect();
            }
            else
            {
                if (canResearch)
                {
                    SystemModel.GetInstance().ConnectionModel.DeviceScaner.startScan();
                    canResearch = false;
                    researchTimer.Start();
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and only writes the flag, which the next press reads on the
        /// UI thread.
        /// </summary>
        private void ResearchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            canResearch = true;
        }

        //音量控件

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Once either dial has been entered, the sliders are hidden only when VolSign[2] says
            // the pointer left and no adjustment followed. Otherwise the repeating timer checks
            // again 2 seconds later. Example: leave the slider and roll the wheel within 2
            // seconds; VolSign[2] goes false, and the sliders stay until the pointer leaves again.
            if(VolSign[0]||VolSign[1])
            {  
                if(VolSign[2])
                {
                    VolControlHidden();
                    timer.Stop();
                }
            }
        }

        /// <summary>
        /// Both sliders are hidden together, whichever dial was in use. DpInvoke is needed because
        /// the timer calls this from a thread-pool thread.
        /// </summary>
        private void VolControlHidden()
        {
            DpInvoke(() =>
            {
                VolControl.Visibility = Visibility.Hidden;
                MVolControl.Visibility = Visibility.Hidden;
            });
        }

        //滚轮控制
        private void Vol_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel reports 120 per notch, so one notch gives +1 or -1, and integer division
            // turns a partial delta such as 60 into 0. The step goes to whichever dial VolSign
            // marks as active.
            int volume = e.Delta / 120;
            VolSign[2] = false;
            int[] Vol = new int[2];
            Vol[0] = UIDataBinding.SpeakerVol;
            Vol[1] = UIDataBinding.MonitorVol;

            if (VolSign[0])
            {
                Vol[0] = Vol[0] + volume;
                // A step that would leave 0..30 is undone, so nothing is sent, but the dial,
                // binding and slider are still refreshed with the unchanged level. Example: at 30,
                // +1 gives 31, which is reverted to 30.
                if (Vol[0] < 0 || Vol[0] > 30)
                {
                    Vol[0] = Vol[0] - volume;
                }
                else
                {
                    if (SystemModel.GetInstance().OnConnected)
                    {
                        // Sendcmd_volumechange takes the monitor level first and the speaker level
                        // second, and every call carries both, so the untouched level is resent
                        // unchanged.
                        MainData.DCS100data.Sendcmd_volumechange(Vol[1], Vol[0]);
                       
                    }
                   
                }
                // The dial turns 287.5 degrees over the 0..30 range: level 12 gives 12 * 287.5 /
                // 30 = 115 degrees.
                RotationProperty.SetAngle(speakerVol, Vol[0] * 287.5 / 30);
                DataBinding.GetDataBinding().SpeakerVol = Vol[0];
                VolControl.Value = Vol[0];

            }

            if (VolSign[1])
            {
                Vol[1] = Vol[1] + volume;
                if (Vol[1] < 0 || Vol[1] > 30)
                {
                    Vol[1] = Vol[1] - volume;
                }
                else
                {
                    if (SystemModel.GetInstance().OnConnected)
                    {
                        MainData.DCS100data.Sendcmd_volumechange(Vol[1], Vol[0]);
                    }                       
                }
                RotationProperty.SetAngle(monitorVol, Vol[1] * 287.5 / 30);
                DataBinding.GetDataBinding().MonitorVol = Vol[1];
                MVolControl.Value = Vol[1];
            }
            VolSign[2] = false;

        }

        /// <summary>
        /// Speaker-only wheel handler: it applies the same step, bounds check and send as
        /// Vol_MouseWheel, without consulting VolSign[0] or VolSign[1].
        /// </summary>
        private void Vol_MouseWheel1(object sender, MouseWheelEventArgs e)
        {
            int volume = e.Delta / 120;
            VolSign[2] = false;
            int[] Vol = new int[2];
            Vol[0] = UIDataBinding.SpeakerVol;
            Vol[1] = UIDataBinding.MonitorVol;

            Vol[0] = Vol[0] + volume;
            if (Vol[0] < 0 || Vol[0] > 30)
            {
                Vol[0] = Vol[0] - volume;
            }
            else
            {
                if (SystemModel.GetInstance().OnConnected)
                {
                    MainData.DCS100data.Sendcmd_volumechange(Vol[1], Vol[0]);
                    
                }

            }
            RotationProperty.SetAngle(speakerVol, Vol[0] * 287.5 / 30);
            DataBinding.GetDataBinding().SpeakerVol = Vol[0];
            VolControl.Value = Vol[0];
            VolSign[2] = false;
        }

        /// <summary>
        /// Monitor counterpart of Vol_MouseWheel1: only Vol[1] changes, and the current speaker
        /// level is resent as the second argument.
        /// </summary>
        private void Vol_MouseWheel2(object sender, MouseWheelEventArgs e)
        {
            int volume = e.Delta / 120;
            VolSign[2] = false;
            int[] Vol = new int[2];
            Vol[0] = UIDataBinding.SpeakerVol;
            Vol[1] = UIDataBinding.MonitorVol;

            Vol[1] = Vol[1] + volume;
            if (Vol[1] < 0 || Vol[1] > 30)
            {
                Vol[1] = Vol[1] - volume;
            }
            else
            {
                if (SystemModel.GetInstance().OnConnected)
                {
                    MainData.DCS100data.Sendcmd_volumechange(Vol[1], Vol[0]);
                }

            }
            RotationProperty.SetAngle(monitorVol, Vol[1] * 287.5 / 30);
            DataBinding.GetDataBinding().MonitorVol = Vol[1];
            MVolControl.Value = Vol[1];
            VolSign[2] = false;
        }



        //控制对象选择
        private void Speaker_MouseEnter(object sender, MouseEventArgs e)
        {
            // Entering the speaker dial makes it the target of Vol_MouseWheel and
            // Slider_ValueChanged, loads its slider with the current level and cancels a pending
            // auto-hide.
            VolSign[0] = true;
            VolSign[1] = false;
            VolControl.Visibility = Visibility.Visible;
            VolControl.Value = UIDataBinding.SpeakerVol;
            if (timer.Enabled)
            {
                timer.Stop();
            }
        }


        /// <summary>
        /// Monitor counterpart. It shows MVolControl but leaves VolControl as it was; only the
        /// timer hides the sliders.
        /// </summary>
        private void Monitor_MouseEnter(object sender, MouseEventArgs e)
        {
            VolSign[0] = false;
            VolSign[1] = true;
            MVolControl.Visibility = Visibility.Visible;
            MVolControl.Value = UIDataBinding.MonitorVol;
            if (timer.Enabled)
            {
                timer.Stop();
            }

        }

        //离开音量控制区
        private void SliderHidden1(object sender, MouseEventArgs e)
        {
            // Marks that the pointer left the volume area; the auto-hide timer acts on this flag
            // at its next tick.
            VolSign[2] = true;
        }
        //滑块音量控制
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Truncating the slider keeps levels whole. In WPF, assigning a different Value raises
            // ValueChanged again, and the second pass finds the value already whole. Example: 12.7
            // becomes 12, and the dial turns to 115 degrees.
            VolControl.Value = (int)VolControl.Value;
            VolSign[2] = false;
            // The angle always comes from VolControl, even when the monitor dial is the target,
            // because this handler reads only that slider.
            double angle = VolControl.Value / 30 * 287.5;
            if (VolSign[0])
            {
                UIDataBinding.SpeakerVol = (int)VolControl.Value;
            }
            if (VolSign[1])
            {
                UIDataBinding.MonitorVol = (int)VolControl.Value;
            }
            // Both levels are sent after the binding is updated, so the device receives the slider
            // value for the active target.
            if (SystemModel.GetInstance().OnConnected)
            {
                MainData.DCS100data.Sendcmd_volumechange(UIDataBinding.MonitorVol, UIDataBinding.SpeakerVol);
                
            }
            if (VolSign[0])
            {
                RotationProperty.SetAngle(speakerVol, angle);
            }
            if (VolSign[1])
            {
                RotationProperty.SetAngle(monitorVol, angle);
            }
            VolSign[2] = false;
        }

        /// <summary>
        /// Speaker-only slider handler, with the same truncation and angle as Slider_ValueChanged
        /// and no VolSign checks.
        /// </summary>
        private void Slider_ValueChanged1(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            VolControl.Value = (int)VolControl.Value;
            VolSign[2] = false;
            double angle = VolControl.Value / 30 * 287.5;
            UIDataBinding.SpeakerVol = (int)VolControl.Value;
            if (SystemModel.GetInstance().OnConnected)
            {
                MainData.DCS100data.Sendcmd_volumechange(UIDataBinding.MonitorVol, UIDataBinding.SpeakerVol);
               
            }
            RotationProperty.SetAngle(speakerVol, angle);
            VolSign[2] = false;
        }

        /// <summary>
        /// Monitor-only counterpart, reading MVolControl.
        /// </summary>
        private void Slider_ValueChanged2(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            MVolControl.Value = (int)MVolControl.Value;
            VolSign[2] = false;
            double angle = MVolControl.Value / 30 * 287.5;
            UIDataBinding.MonitorVol = (int)MVolControl.Value;
            if (SystemModel.GetInstance().OnConnected)
            {
                MainData.DCS100data.Sendcmd_volumechange(UIDataBinding.MonitorVol, UIDataBinding.SpeakerVol);
               
            }
            RotationProperty.SetAngle(monitorVol, angle);
            VolSign[2] = false;

        }

        /// <summary>
        /// Starts the repeating auto-hide check when the pointer leaves a slider;
        /// Speaker_MouseEnter and Monitor_MouseEnter stop it again.
        /// </summary>
        private void VolControl_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!timer.Enabled)
            {
                timer.Start();
            }
        }






        /// <summary>
        /// Queues the update on the UI thread at Normal priority and returns at once, unlike the
        /// Dispatcher.Invoke calls in the messenger handlers, which wait for completion.
        /// </summary>
        private void DpInvoke(UpdateDo UIUpdate)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)(() =>
                {
                    UIUpdate();
                }));
        }

        private delegate void UpdateDo();

        /// <summary>
        /// Subscribes to the device report events on the shared ConnectionModel and sets
        /// systemModel, which Research_MouseDown needs. Each call adds the handlers again, so
        /// calling it twice would run every handler twice per event.
        /// </summary>
        public void InitialUpdateEvent()
        {
            systemModel = SystemModel.GetInstance();
            systemModel.ConnectionModel.SetMusicRepeatFromDataEvent += SetMusicRepeatFromData;
            systemModel.ConnectionModel.SetFBCBypassFromDataEvent += SetFBCBypassFromData;
            systemModel.ConnectionModel.SetMusicControlFromDataEvent += SetMusicControlFromData;
            systemModel.ConnectionModel.VolChangeFromDataEvent += VolChangeFromData;
            systemModel.ConnectionModel.SetRecordFromDataEvent += SetRecordFromData;
            systemModel.ConnectionModel.SetDiscussNumFromDataEvent += SetDiscussNumFromData;
            systemModel.ConnectionModel.SetUSBStatusFromDataEvent += SetUSBStatusFromData;
        }

        public void SetMusicRepeatFromData(byte Sign)
        {
            // Only 0x01 counts as repeat on; any other byte turns it off. The flag is set at once,
            // and the indicator is repainted later on the UI thread.
            this.RepeatSign = Sign == 0x01 ? true : false;
            DpInvoke(() =>
            {
                if (RepeatSign)
                {
                    RepeatSignNum.Fill = new SolidColorBrush(Colors.PowderBlue);
                }
                else
                {
                    RepeatSignNum.Fill = new SolidColorBrush(Colors.LightGray);
                }
            });
        }



        public void SetFBCBypassFromData(byte Bypass)
        {
            // Bypass 1 shows the FBC label at full opacity in a near-white colour. Any other value
            // dims it to half opacity with black text.
            if (Bypass == 1)
            {
                DpInvoke(() =>
                {
                    FBCSettingLabel.Opacity = 1;
                    FBCSettingLabel.Foreground = new SolidColorBrush(Color.FromRgb(245, 255, 250));
                });
            }
            else
            {
                DpInvoke(() =>
                {
                    FBCSettingLabel.Opacity = 0.5;
                    FBCSettingLabel.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                });
            }
        }



        public void SetMusicControlFromData(int Sign)
        {
            // State codes from the device: 1 means playing and shows the pause face; 0 means
            // paused and shows the start face; 2 means stopped, which also clears the times and
            // progress and highlights the stop rectangle. Any other code changes nothing.
            switch (Sign)
            {
                case 1:
                    DpInvoke(() =>
                    {
                        StopSign = false;
                        MusicPause.Visibility = Visibility.Visible;
                        MusicPauseLabel.Visibility = Visibility.Visible;
                        MusicStart.Visibility = Visibility.Hidden;
                        MusicStartLabel.Visibility = Visibility.Hidden;
                        musicstop_rect.Fill = new SolidColorBrush(Colors.LightGray);

                    });
                    break;
                case 0:
                    DpInvoke(() =>
                    {
                        StopSign = false;
                        MusicPause.Visibility = Visibility.Hidden;
                        MusicPauseLabel.Visibility = Visibility.Hidden;
                        MusicStart.Visibility = Visibility.Visible;
                        MusicStartLabel.Visibility = Visibility.Visible;
                        musicstop_rect.Fill = new SolidColorBrush(Colors.LightGray);
                    });
                    break;

                case 2:
                    DpInvoke(() =>
                    {
                        StopSign = true;
                        MusicPause.Visibility = Visibility.Hidden;
                        MusicPauseLabel.Visibility = Visibility.Hidden;
                        MusicStart.Visibility = Visibility.Visible;
                        MusicStartLabel.Visibility = Visibility.Visible;
                        musicstop_rect.Fill = new SolidColorBrush(Colors.LightBlue);
                        UIDataBinding.FileTotalTime = 0;
                        UIDataBinding.FileCurrentTime = 0;
                        UIDataBinding.MusicProgress = 2;
                    });
                    break;
            }
        }


        public void VolChangeFromData(int Vol, bool IsSpeaker)
        {
            // The assignment inside the SetAngle call stores the level in the binding first and
            // then maps it to an angle; a level of 30 turns the dial to 287.5 degrees. The level
            // is applied as received, without the 0..30 check that the wheel handlers use.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)(() =>
                {
                    if (IsSpeaker)
                    {
                        RotationProperty.SetAngle(speakerVol, (UIDataBinding.SpeakerVol = Vol) * 287.5 / 30);
                        VolControl.Value = UIDataBinding.SpeakerVol;
                    }
                    else
                    {
                        RotationProperty.SetAngle(monitorVol, (UIDataBinding.MonitorVol = Vol) * 287.5 / 30);
                        MVolControl.Value = UIDataBinding.MonitorVol;
                    }
                }));
        }

        public void SetRecordFromData(byte Sign)
        {
            // Any non-zero byte means recording. Starting locks the playback buttons and dims the
            // row; stopping clears the times and progress and unlocks the buttons. While
            // connected, this is the path that updates the panel after Record_sign0_MouseDown
            // sends its command.
            this.RecordSign = Sign == 0x00 ? false : true;
            DpInvoke(() =>
            {
                if (RecordSign)
                {
                    record_sign2.Fill = new SolidColorBrush(Colors.LightBlue);
                    MusicPause.IsEnabled = false;
                    MusicStart.IsEnabled = false;
                    MusicStop.IsEnabled = false;
                    MusicPre.IsEnabled = false;
                    MusicNext.IsEnabled = false;
                    Repeat.IsEnabled = false;
                    MusicControlRow.Opacity = 0.5;
                    record_sign0.IsEnabled = true;
                }
                else
                {
                    record_sign2.Fill = new SolidColorBrush(Colors.LightGray);
                    UIDataBinding.FileCurrentTime = 0;
                    UIDataBinding.FileTotalTime = 0;
                    UIDataBinding.MusicProgress = 2;
                    MusicPause.IsEnabled = true;
                    MusicStart.IsEnabled = true;
                    MusicStop.IsEnabled = true;
                    MusicPre.IsEnabled = true;
                    MusicNext.IsEnabled = true;
                    Repeat.IsEnabled = true;
                    MusicControl.IsEnabled = true;
                    // Back to the dimming the USB state asks for.
                    MusicControlRow.Opacity = USBExist ? 1 : 0.5;
                }
            });
        }

        public void SetDiscussNumFromData(int ClientNum)
        {
            // 34 is ignored outright. A count outside DiscussMode is answered by sending the
            // nearest end of the list: 20 sends 12, and 0 sends 1. A count between entries, such
            // as 5, sends nothing and changes nothing.
            if (ClientNum == 34)
            {
                return;
            }
            else
            {
                if (!DiscussMode.Contains(ClientNum))
                {
                    if (ClientNum > DiscussMode[DiscussMode.Count - 1])
                    {

                        MainData.DCS100data.Sendcmd_discusschange(DiscussMode[DiscussMode.Count - 1]);
                    }
                    if (ClientNum < DiscussMode[0])
                    {

                        MainData.DCS100data.Sendcmd_discusschange(DiscussMode[0]);
                    }
                    return;
                }
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
           (System.Threading.ThreadStart)(() =>
           {
               List<Control> controls;
               // Buttons come from the "Discuss" group registry. Controls that are not
               // RadioButtons, or that have no Tag, are skipped; Tags must be strings because of
               // the cast.
               if (GroupProperty.GroupControls.TryGetValue("Discuss", out controls))
               {
                   for (int i = 0; i < controls.Count; i++)
                   {
                       RadioButton btn;
                       if ((btn = controls[i] as RadioButton) != null)
                       {
                           if (btn.Tag != null && (((string)btn.Tag) == ClientNum.ToString()))
                           {
                               btn.IsChecked = true;
                           }
                       }
                   }
               }
           }));

                // AllowMemberNum is set right away on the calling thread, while the radio button
                // is checked later on the UI thread. Example: 9 gives 9, and 12 gives 128.
                if (ClientNum == 12)
                {
                    Member.AllowMemberNum = 128;
                    return;
                }
                else
                {
                    Member.AllowMemberNum = ClientNum;
                    return;
                }

            }

        }
        public void SetUSBStatusFromData(bool Sign)
        {
            // USBExist is kept for SetRecordFromData, which uses it to pick the row opacity when a
            // recording ends. A present USB enables the music row and record control and turns the
            // USB LED green; an absent one disables and dims them.
            this.USBExist = Sign;
            if (Sign)
            {
                DpInvoke(() =>
                {
                    MusicControlRow.Opacity = 1;
                    MusicControlRow.IsEnabled = true;
                    Record.Opacity = 1;
                    Record.IsEnabled = true;
                    USB_Connect.LedStatus = LED_Status.LED_Green;
                });
            }
            else
            {
                DpInvoke(() =>
                {
                    MusicControlRow.Opacity = 0.5;
                    MusicControlRow.IsEnabled = false;
                    Record.Opacity = 0.5;
                    Record.IsEnabled = false;
                    USB_Connect.LedStatus = LED_Status.LED_Normal;
                });
            }
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            // Each time the pointer enters this grid, Switch 0x00 is sent, whether or not
            // SystemModel reports a connection.
            MainData.DCS100data.Sendcmd_Switch(0x00);
        }


        private void AllSilent_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the forbid-all state, sends it and reflects it on the clicked switch. Unlike
            // SilentMode_Click, it leaves PickSilent and Member.SilentMode unchanged.
            DeviceData.IsAllSilent = !DeviceData.IsAllSilent;
            MainData.DCS100data.Sendcmd_ForbidAllToTalk(DeviceData.IsAllSilent);
            ((CSwitcher)sender).IsSelected = DeviceData.IsAllSilent;
        }

        private void PickSilent_Click(object sender, RoutedEventArgs e)
        {
            // Pick-silent mode is local only: nothing is sent to the device, and Member.SilentMode
            // follows DeviceData.OnSettingSilent.
            DeviceData.OnSettingSilent = !DeviceData.OnSettingSilent;
            Member.SilentMode = DeviceData.OnSettingSilent;
            ((CSwitcher)sender).IsSelected = DeviceData.OnSettingSilent;
        }

        private void SilentMode_Click(object sender, RoutedEventArgs e)
        {
            // Shows the members view, then treats the two switches as mutually exclusive: iTag 8
            // is the all-silent switch, and any other tag is pick-silent. Pressing a switch that
            // is off turns it on and the other off; pressing one that is on turns both off. Only
            // the all-silent branches call Sendcmd_ForbidAllToTalk.
            Members.IsSelected = true;
            Equalizer.IsSelected = false;
            MyMessager.Notify(ViewModelCommunication.ShowMembers, true);
            CSwitcher btn;
            if ((btn = sender as CSwitcher) != null)
            {
                bool flag = btn.iTag == 8;
                if (flag && !AllSilent.IsSelected)
                {
                    DeviceData.IsAllSilent = flag;
                    MainData.DCS100data.Sendcmd_ForbidAllToTalk(DeviceData.IsAllSilent);
                    Member.SilentMode = false;
                    AllSilent.IsSelected = true;
                    PickSilent.IsSelected = false;
                }
                else if (flag && AllSilent.IsSelected)
                {
                    // Here !flag is false, so the all-silent off state is sent.
                    DeviceData.IsAllSilent = !flag;
                    MainData.DCS100data.Sendcmd_ForbidAllToTalk(DeviceData.IsAllSilent);
                    Member.SilentMode = false;
                    AllSilent.IsSelected = false;
                    PickSilent.IsSelected = false;
                }
                else if (!flag && !PickSilent.IsSelected)
                {
                    Member.SilentMode = true;
                    AllSilent.IsSelected = false;
                    PickSilent.IsSelected = true;
                }
                else if (!flag && PickSilent.IsSelected)
                {
                    Member.SilentMode = false;
                    AllSilent.IsSelected = false;
                    PickSilent.IsSelected = false;
                }
            }
        }

        private void Members_Click(object sender, RoutedEventArgs e)
        {
            Members.IsSelected = true;
            Equalizer.IsSelected = false;
            MyMessager.Notify(ViewModelCommunication.ShowMembers, true);
        }

        private void Equalizer_Click(object sender, RoutedEventArgs e)
        {
            // Members and Equalizer are kept opposite, and ShowMembers listeners receive false
            // here.
            Members.IsSelected = false;
            Equalizer.IsSelected = true;
            MyMessager.Notify(ViewModelCommunication.ShowMembers, false);
        }



        private void Limit5_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var btn = sender as RadioButton;
            // The discussion count comes from the button's Tag, which must parse as an integer. It
            // is sent only when connected; SetDiscussNumFromData checks the matching button when
            // the device reports the count.
            int num = int.Parse(btn.Tag.ToString());
            if (SystemModel.GetInstance().OnConnected)
            {
                MainData.DCS100data.Sendcmd_discusschange(num);
            }
        }

        private void Mode_Click(object sender, RoutedEventArgs e)
        {
            Members.IsSelected = true;
            Equalizer.IsSelected = false;
            MyMessager.Notify(ViewModelCommunication.ShowMembers, true);
            CSwitcher btn;
            if ((btn = sender as CSwitcher) != null)
            {
                // iTag 1 selects FIFO, and anything else selects buzzer. The mode is sent without
                // a connection check and the switches are updated right away, while
                // DeviceData.DiscussMode is changed only by OnFIFOChanged.
                bool fifo = btn.iTag == 1;
                MainData.DCS100data.SendCMD_FIFO(fifo);
                btn.IsSelected = true;
                if (fifo)
                {
                    FIFO.IsSelected = true;
                    Buzzer.IsSelected = false;
                }

                else
                {
                    FIFO.IsSelected = false;
                    Buzzer.IsSelected = true;
                }
            }
        }

        private void Grid_MouseEnter_1(object sender, MouseEventArgs e)
        {
            // Performs the same view switch as Members_Click when the pointer enters this grid.
            Members.IsSelected = true;
            Equalizer.IsSelected = false;
            MyMessager.Notify(ViewModelCommunication.ShowMembers, true);
        }
    }
}
