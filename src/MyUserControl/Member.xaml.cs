/*
 * Shows one conference unit as a clickable tile whose icons follow its mute, speaking or forbidden
 * state, and turns clicks into device requests. A single click starts a 350 ms one-shot timer. If
 * no double click cancels it, ChangeStyle reads the static SilentMode, DiscussMode and speaking
 * counts, sets _IsFromUi, and calls SetMemberMute, SetMemberActive or SetMemberSilent. While
 * connected, those methods only send a request and return. The device's reply comes back through
 * the MemberState setter, which clears _IsFromUi so the same methods then draw and update the
 * shared SpeakingMemberNum. Owner names arrive through a messenger token registered in the
 * constructor and are edited through a text box or combo box that sends them to the device.
 */
using DCS_100.MyDatas;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DCS_100.MyUserControl
{
    public partial class Member : UserControl,System.IComparable<Member>, System.ComponentModel.INotifyPropertyChanged
    {

        /// <summary>
        /// Shared by every Member: the number of units that may speak at once in Buzzer mode; zero
        /// makes every buzzer click do nothing.
        /// </summary>
        public static int AllowMemberNum { get; set; }
        /// <summary>
        /// Shared count of units drawn as speaking; raised only in SetMemberActive's drawing path
        /// and lowered when a speaking unit is drawn muted or forbidden.
        /// </summary>
        public static int SpeakingMemberNum { get; set; }
        /// <summary>
        /// Counts constructed Members and feeds each one's ITag and TalkID, so construction order
        /// fixes the IDs; it is never lowered.
        /// </summary>
        public static int CreatedMemberNum { get; set; }
        /// <summary>
        /// When true, a single click toggles the unit's forbidden state instead of its talk state,
        /// and a right click sends no tracking command.
        /// </summary>
        public static bool SilentMode { get; set; }
        /// <summary>
        /// Writing this field directly skips SetMemberPriority, so the sign colour is not redrawn;
        /// the Set methods read it to keep the priority colour.
        /// </summary>
        public bool _Priority;

        public bool Priority
        {
            get { return _Priority; }
            set
            {
                // The comparison means assigning the same value again does not repaint the sign.
                if (_Priority != value)
                {
                    _Priority = value;
                    SetMemberPriority(_Priority);
                }
            }
        }
        public MemberState MemberState
        {
            get => _memberState;
            set
            {
                // The switch runs before _memberState is assigned, so the Set methods still see
                // the previous state. SetMemberMute and SetMemberSilent rely on this to decide
                // whether to lower the speaking count. A state set here always draws, whatever
                // an earlier click left in _IsFromUi.
                if (_memberState != value)
                {
                    _IsFromUi = false;
                    switch (value)
                    {
                        case MemberState.Mute:
                            SetMemberMute();
                            break;
                        case MemberState.speaking:
                            SetMemberActive();
                            break;
                        case MemberState.Forbidden:
                            SetMemberSilent();
                            break;
                        default:
                            break;
                    }
                    _memberState = value;
                }
            }
        }
        private MemberWaitingState _MemberWaitingState;

        public MemberWaitingState MemberWaitingState
        {
            get { return _MemberWaitingState; }
            set { _MemberWaitingState = value; }
        }

        /// <summary>
        /// Both read _memberState, so they report the drawn state, not a request still pending on
        /// the device.
        /// </summary>
        public bool Mute { get => _memberState == MemberState.Mute; }
        public bool Silent { get => _memberState == MemberState.Forbidden; }

        public static readonly System.Windows.DependencyProperty TalkIDProperty =
            System.Windows.DependencyProperty.Register("TalkID", typeof(int), typeof(Member), new
            System.Windows.PropertyMetadata(0));
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setter raises PropertyChanged as well as setting the dependency property, which also
        /// feeds the MemberName binding made in the constructor.
        /// </summary>
        public int TalkID
        {
            get { return (int)GetValue(TalkIDProperty); }
            set
            {
                SetValue(TalkIDProperty, value);
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this,
                    new System.ComponentModel.PropertyChangedEventArgs("TalkID"));
            }
        }
        /// <summary>
        /// The initial Mute makes the constructor's None a real change, so the setter stores None;
        /// the manager's later assignment of Mute then runs SetMemberMute and draws the muted
        /// icons, with no count change because the old state was not speaking.
        /// </summary>
        public MemberState _memberState = MemberState.Mute;
        private string _MemberOwnerName;
        public string MemberOwnerName
        {
            get => _MemberOwnerName;
            set
            {
                // Owner mirrors this value.
                _MemberOwnerName = value;
                this.Owner.Text = value;
            }
        }
        /// <summary>
        /// One-shot 350 ms timer that delays a click's action so a double click can cancel it; its
        /// Elapsed handler runs off the UI thread.
        /// </summary>
        System.Timers.Timer ClickTimer;
        public int ITag { get; set; }
        /// <summary>
        /// Set by ChangeStyle just before it calls a Set method; while connected it makes that
        /// method send a request instead of drawing.
        /// </summary>
        bool _IsFromUi = false;
        int _ClickTimes;
        public Member()
        {
            // None runs the empty default branch, so no named element is touched before
            // InitializeComponent creates them.
            MemberState = MemberState.None;
            InitializeComponent();
            CreatedMemberNum++;

            ITag = CreatedMemberNum;

            // The displayed name is TalkID passed through a converter, so it follows each TalkID
            // assignment below.
            this.MemberName.SetBinding(TextBlock.TextProperty, 
                new System.Windows.Data.Binding("TalkID") { Source = this,
                Converter = Converter.MyConverters.TalkIDToStringConverter });
            // Worked IDs: the 1st Member gets 1 + 6656 = 6657, the 64th gets 6720, the 65th gets
            // 65 + 6848 = 6913 and the 128th gets 6976, leaving a gap between the two ranges.
            TalkID = CreatedMemberNum;
            if (TalkID <= 64)
            {
                TalkID = TalkID + 6656;
            }
            else
            {
                TalkID = TalkID + 6848;
            }
            // The ID joins the shared device list as soon as it is made, whether or not the unit
            // ever comes online.
            DeviceData.AllDevices.Add(TalkID);

            ClickTimer = new System.Timers.Timer(350);
            ClickTimer.Elapsed += ChangeStyle;
            // With AutoReset off the timer fires once per Start, and ClickMember only starts it
            // when it is not already running, so extra clicks inside the 350 ms window add no
            // actions.
            ClickTimer.AutoReset = false;

            // The token is the ID as four uppercase hex digits plus "7B"; for 6657 that is
            // "1A017B".
            string registerToken =  TalkID.ToString("x4").ToUpper() + "7B";
            Model.ViewModelCommunication.MyMessager.Register<byte[]>(registerToken, ReturnUserNameExecute);

        }

        /// <summary>
        /// Payload layout as read here: byte 0 picks ASCII when zero and UTF-8 otherwise, byte 1
        /// gives the name length, and the name starts at byte 2.
        /// </summary>
        void ReturnUserNameExecute(byte[] obj)
        {
            if (obj == null || obj.Length < 2)
                return;
            // The length is capped by the bytes actually present: {1, 10, 0x41, 0x42} gives
            // min(10, 2) = 2 bytes, and {0, 3, 'A', 'B', 'C'} decodes as ASCII "ABC".
            int size = Math.Min(obj[1], obj.Length - 2);
            byte[] memberName = new byte[size];
            for (int i = 0; i < size; i++)
                memberName[i] = obj[i + 2];
            // MemberOwnerName writes Owner.Text, so the assignment goes through the Dispatcher.
            this.Dispatcher.Invoke(() =>
            {
                if (obj[0] == 0)
                {
                    MemberOwnerName = System.Text.Encoding.ASCII.GetString(memberName);
                }
                else
                {
                    MemberOwnerName = System.Text.Encoding.UTF8.GetString(memberName);
                }
            });
        }

        private void ChangeStyle(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed runs on a pool thread, so the whole decision and the Set calls it makes run
            // on the UI thread inside this Invoke.
            this.Dispatcher.Invoke(() =>
            {
                // 停止编辑
                this.NameComboBox.IsDropDownOpen = false;
                this.NameComboBox.Visibility = System.Windows.Visibility.Hidden;

                // A button still held when the timer fires is treated as a press in progress, so
                // the click does nothing.
                if (Mouse.LeftButton == MouseButtonState.Pressed)
                    return;
                if (SilentMode)
                {
                    // In silent mode the Set call toggles forbidding while connected; offline it
                    // can only set Forbidden.
                    this._IsFromUi = true;
                    this.SetMemberSilent();
                    return;
                }
                // A forbidden unit ignores talk clicks until its state changes.
                if (this.Silent)
                    return;

                switch (DeviceData.DiscussMode)
                {
                    // FIFO toggles the unit with no check against AllowMemberNum.
                    case DiscussMode.FIFO:
                        this._IsFromUi = true;
                        if (this.Mute)
                        {
                            this.SetMemberActive();
                        }
                        else
                        {
                            this.SetMemberMute();
                        }
                        break;
                    case DiscussMode.Buzzer:
                        // Example with AllowMemberNum 2: with 0 or 1 speaking, a click toggles the
                        // unit; at exactly 2 it can only stop a speaking unit; above 2, or with
                        // AllowMemberNum 0, clicks do nothing.
                        if ((SpeakingMemberNum > AllowMemberNum) || (AllowMemberNum == 0))
                            break;
                        this._IsFromUi = true;
                        if (SpeakingMemberNum < AllowMemberNum)
                        { // 蜂鸣发言
                            if (this.Mute)
                            { // 当前未发言，则开始发言
                                this.SetMemberActive();
                            }
                            else
                            { // 当前发言，自己停止发言
                                this.SetMemberMute();
                            }
                        }
                        else
                        {
                            if (!this.Mute)
                            {
                                this.SetMemberMute();
                            }
                        }
                        break;
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// 关闭成员的话筒
        /// </summary>
        private void SetMemberMute()
        {
            this.Dispatcher.Invoke(() =>
            {
                // When connected and the change came from a click, only the request is sent and
                // the icons are left as they are; the device's answer sets MemberState, which
                // draws and counts. Clearing the flag lets the next change draw.
                if (Model.SystemModel.GetInstance().OnConnected && _IsFromUi)
                {
                    _IsFromUi = false;
                    MainData.DCS100data.Sendcmd_TalkRequest(false, TalkID, false);
                    return;
                }
                // Only a unit that was speaking is taken off the count. An offline click sets the
                // state here; MemberState assigns the same value after.
                if (_memberState == MemberState.speaking)
                    SpeakingMemberNum--;
                _memberState = MemberState.Mute;

                this.UserMute.Visibility = Visibility.Visible;
                this.UserSpeak.Visibility = Visibility.Hidden;
                this.UserSilent.Visibility = Visibility.Hidden;
                Volume.Fill = Brushes.Red;
                // Priority units keep the colour set by SetMemberPriority; others are reset to
                // grey.
                if (!_Priority)
                    this.MemberSign.Fill = new SolidColorBrush(Color.FromRgb(224, 224, 224));

            });
        }
        /// <summary>
        /// 打开成员的话筒
        /// </summary>
        private void SetMemberActive()
        {
            this.Dispatcher.Invoke(() =>
            {
                if (Model.SystemModel.GetInstance().OnConnected && _IsFromUi)
                {
                    _IsFromUi = false;
                    MainData.DCS100data.Sendcmd_TalkRequest(false, TalkID, true);
                    return;
                }
                // Counted without checking the old state; callers reach here only on a change to
                // speaking, from the MemberState setter or a click on a muted unit.
                SpeakingMemberNum++;
                _memberState = MemberState.speaking;

                this.UserMute.Visibility = Visibility.Hidden;
                this.UserSpeak.Visibility = Visibility.Visible;
                this.UserSilent.Visibility = Visibility.Hidden;
                Volume.Fill = new SolidColorBrush(Color.FromRgb(29, 38, 47));
                if(!_Priority)
                 this.MemberSign.Fill = new SolidColorBrush(Color.FromRgb(224, 224, 224));

            });
        }
        /// <summary>
        /// 成员禁言
        /// </summary>
        private void SetMemberSilent()
        {
            this.Dispatcher.Invoke(() =>
            {
                if (Model.SystemModel.GetInstance().OnConnected && _IsFromUi)
                {
                    _IsFromUi = false;
                    // Sends the opposite of the drawn state, so a click on a forbidden unit asks
                    // to release it and a click on any other unit asks to forbid it.
                    MainData.DCS100data.Sendcmd_ForbidSingleToTalk(TalkID, !Silent);
                    return;
                }
                if (_memberState == MemberState.speaking)
                    SpeakingMemberNum--;
                _memberState = MemberState.Forbidden;
                this.UserSpeak.Visibility = Visibility.Hidden;
                this.UserMute.Visibility = Visibility.Hidden;
                this.UserSilent.Visibility = Visibility.Visible;
                Volume.Fill = Brushes.Red;
                if (!_Priority) 
                    this.MemberSign.Fill = new SolidColorBrush(Color.FromRgb(224, 224, 224));

            });
        }
        /// <summary>
        /// 成员解除禁言
        /// </summary>
        public void SetMemberUnsilent()
        {
            if (!Silent)
                return;
        }

        /// <summary>
        /// Reachable directly as well as through Priority; called directly, it repaints even when
        /// the value is unchanged.
        /// </summary>
        public void SetMemberPriority(bool IsPriority)
        {
            this.Dispatcher.Invoke(() =>
            {
                if (IsPriority)
                {
                    _Priority = true;
                    this.MemberSign.Fill = new SolidColorBrush(Color.FromRgb(255, 160, 122));
                }
                else
                {
                    _Priority = false;
                    this.MemberSign.Fill = new SolidColorBrush(Color.FromRgb(224, 224, 224));
                }
            });
        }
        /// <summary>
        /// Worked: 6657 gives "1A01", 6720 gives "1A64" and 6913 gives "1B01"; the offset is
        /// written in decimal, with a leading zero below 10.
        /// </summary>
        public override string ToString()
        {
            int num = this.TalkID;
            string s = "";
            if (num >= 6912)
            {
                if (num - 6912 < 10)
                    s = "1B0" + (num - 6912).ToString();
                else
                    s = "1B" + (num - 6912).ToString();
            }
            else
            {
                if (num - 6656 < 10)
                    s = "1A0" + (num - 6656).ToString();
                else
                    s = "1A" + (num - 6656).ToString();
            }
            return s.ToUpper();
        }
        /// <summary>
        /// Gives the same order as CompareTo; equal IDs return 0.
        /// </summary>
        public int Compare(Member x, Member y)
        {
            if (x.TalkID == y.TalkID)
                return 0;
            else if (x.TalkID <= y.TalkID)
                return -1;
            else
                return 1;
        }
        /// <summary>
        /// List.Sort in MemberManager uses this, so tiles are ordered by ascending TalkID.
        /// </summary>
        public int CompareTo(Member other)
        {
            return TalkID.CompareTo(other.TalkID);
        }

        private void Member_PreviewMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Sends Sendcmd_PTZTrace for this unit's TalkID unless silent mode is on.
            if (!SilentMode)
                MainData.DCS100data.Sendcmd_PTZTrace(TalkID);

        }

        private void ClickMember(object sender, MouseButtonEventArgs e)
        {
            // Every clicked tile gets a ZIndex equal to the number of Members created so far.
            System.Windows.Controls.Panel.SetZIndex(this, CreatedMemberNum);
            if (!ClickTimer.Enabled)
                ClickTimer.Start();
        }
        private void UserControl_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Stopping the pending timer cancels the single-click action, so a double click only
            // opens name editing.
            if (ClickTimer.Enabled)
                ClickTimer.Stop();
            // When the text box is already open, only the combo box is hidden and the text box
            // stays.
            if (NameTextbox.Visibility == Visibility.Visible)
            {
                NameComboBox.Visibility = Visibility.Hidden;
            }
            else
            {
                NameTextbox.Visibility = Visibility.Visible;
                NameTextbox.Text = this.Owner.Text;
                NameTextbox.Focusable = true;
                NameTextbox.SelectAll();
            }
        }
        private void NameComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The label changes locally at once; the device is told in the following steps.
            this.MemberOwnerName = this.NameComboBox.SelectedItem.ToString();
            string str = this.NameComboBox.SelectedItem.ToString();
            this.NameComboBox.Visibility = Visibility.Hidden;
            // The code byte sent depends only on Priority.
            byte code = Priority ? (byte)0x0D : (byte)0x0E;
            DeviceData.SendMemberName(code, this.TalkID, str);
        }
        private void MemberName_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the name closes both editors without sending anything.
            this.NameComboBox.Visibility = Visibility.Hidden;
            NameTextbox.Visibility = Visibility.Hidden;
        }
        private void NameTextbox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Enter saves: the label changes and the name is sent as in
            // NameComboBox_SelectionChanged; leaving without Enter discards the edit through
            // NameTextbox_LostFocus.
            if (e.Key.Equals(Key.Enter))
            {
                this.MemberOwnerName = this.NameTextbox.Text.ToString();
                string str = this.NameTextbox.Text.ToString();
                this.NameTextbox.Visibility = Visibility.Hidden;
                byte code = Priority ? (byte)0x0D : (byte)0x0E;
                DeviceData.SendMemberName(code, this.TalkID, str);
            }
        }

        private void NameTextbox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            NameTextbox.Visibility = Visibility.Hidden;
        }

        private void NameTextbox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {

        }
    }
}
