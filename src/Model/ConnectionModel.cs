/*
 * Connects the application to a device over a network or serial client, rebuilds frames from the
 * incoming bytes and dispatches each frame by command type to shared data, UI bindings, events and
 * messenger notifications. A scanner event starts a network connection. The connected event then
 * asks for the device name, and the device-info reply finishes the handshake by starting the
 * 3-second ACK timer and requesting a full state recall. RecByte builds frames byte by byte and
 * hands complete ones to ConvertData, which drops everything until OnConnected is set and ignores
 * many commands while QuickConnect is pending. The ACK and disconnect timers together tear the
 * link down when replies stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Diagnostics;
using System.Windows.Controls;
using System.Timers;

using DCS_100.ViewModel;
using DCS_100.ViewModel.Command;
using DCS_100.View;
using DCS_100.MyWindow;
using DCS_100.MyDatas;
using Lib.Controls;
using CommLibrary;
using SerializeLib;

namespace DCS_100.Model
{
    /// <summary>
    /// Holds the connection state and the parsed device state. Each instance subscribes to the
    /// shared network and serial client singletons in its constructor, so both transports feed the
    /// same receive buffer m_recCmd and the same parser.
    /// </summary>
    public class ConnectionModel
    {

        #region 变量

        public byte[] NewMessageData { get; private set; }

        /// <summary>
        /// Copy of the last ACK frame whose content was acted on. Null means the next ACK counts as
        /// new. It is cleared on scan start, on disconnect and on ACK timeout.
        /// </summary>
        private byte[] pre_ACK = null;

        // 以下参数用于自动连接
        private bool QuickConnect = false;

        /// <summary>
        /// Set when the quick handshake starts the ACK timer. The first ACK that arrives afterwards
        /// is stored in pre_ACK and clears this flag. Every teardown path sets it back to false.
        /// </summary>
        private bool FristACK = true;

        #endregion

        #region 属性

        //用于设备扫描的UDPCilent;
        public DeviceScaner DeviceScaner { get; private set; } = null;

        // 记录接入类型（有线/扫描/USB）
        public Device_AccesType CilentType { get; set; } = Device_AccesType.Device_Lan;

        // 记录是否已连接
        public bool OnConnected { get; set; } = false;

        /// <summary>
        /// When true, the ACK timeout only writes a debug line instead of disconnecting, so a
        /// device that stops answering while this flag is set stays connected.
        /// </summary>
        public bool RecordSign { get; set; } = false;

        /// <summary>
        /// Name read from bytes 15 to 30 of the device-info reply during the quick handshake, with
        /// zero bytes skipped.
        /// </summary>
        public string DeviceName { get; set; } = null;
        /// <summary>
        /// Set to true once that name has been stored during a quick handshake.
        /// </summary>
        public bool GetDeviceName { get; set; } = false;

        // 记录由主机或本机设置的投票状态
        public bool VoteStop { get; private set; } = true;
        /// <summary>
        /// Both flags come from byte 11 of a vote-control frame. A value of 1 sets VoteStop, 2 sets
        /// VoteStart, and any other value clears both.
        /// </summary>
        public bool VoteStart { get; private set; } = false;

        // 记录投票信息
        public int[] VoteInfo { get; private set; } = null;

        /// <summary>
        /// Each camera array holds 32 preset bytes and CameraPresetCount holds four counts. All
        /// five are replaced with new arrays on every preset-status frame and stay null until the
        /// first such frame arrives.
        /// </summary>
        public int[] Camera1Preset { get; set; } = null;
        public int[] Camera2Preset { get; set; } = null;
        public int[] Camera3Preset { get; set; } = null;
        public int[] Camera4Preset { get; set; } = null;
        public int[] CameraPresetCount { get; set; } = null;

        // 记录EQEdit，需要进行通过其中参数进行参数判断和
        private EQEdit[] M_eqEdit { get; set; }

        /// <summary>
        /// Derived from the sign-in frame length as (Count - 14) / 2. The same value is also copied
        /// to ConferenceData.ConferenceAttendanceCount.
        /// </summary>
        public int SignInMembersNumber { get; private set; } = 0;

        /// <summary>
        /// Set to the DataBinding singleton in InitialProperty. The recall, music, record and
        /// storage cases write the file name, times, progress and record time into it.
        /// </summary>
        public DataBinding UIDataBinding { get; set; } = null;

        /// <summary>
        /// Router reported by the scanner. It is stored when the quick connect starts and passed,
        /// with the device name, to FindNewRouterEvent.
        /// </summary>
        public RouterInfo RouterInfo { get; private set; }

        public string PresentConferenceName { get; set; }

        public List<int> PresentMemberIDList { get; set; }

        public string VoteTime { get; private set; }

        #endregion

        #region 单例

        /// <summary>
        /// Receive buffer for the frame RecByte is assembling. It is cleared when a header byte
        /// mismatches, when a frame completes or overflows, and on every teardown.
        /// </summary>
        private List<byte> m_recCmd = new List<byte>();
        /// <summary>
        /// Holds a copy of the last complete frame passed to ConvertData.
        /// </summary>
        private List<byte> m_command = new List<byte>();

        //多设备共享的socket;
        public static Cilent MyClient
        {
            // Resolved through Client() on every read, so the result follows the current
            // connection state: the serial client if connected, otherwise the network client if
            // connected, otherwise null.
            get
            {
                return Client();
            }
        }

        #endregion

        #region 构造函数

        public ConnectionModel()
        {
            // Runs the whole setup chain; InitialConnectStaff fixes the order.
            InitialConnectStaff();
        }

        #endregion

        #region 事件

        /// <summary>
        /// All of these are raised synchronously from ConvertData inside the client's receive
        /// callback, not through the dispatcher.
        /// </summary>
        public event SetMusicRepeatFromDateEventHandle SetMusicRepeatFromDataEvent;
        public event SetFBCBypassFromDataEventHandle SetFBCBypassFromDataEvent;
        public event SetMusicControlFromDataEventHandle SetMusicControlFromDataEvent;
        public event VolChangeFromDataEventHandle VolChangeFromDataEvent;
        public event SetRecordFromDataEventHandle SetRecordFromDataEvent;
        public event SetDiscussNumFromDataEventHandle SetDiscussNumFromDataEvent;
        public event SetUSBStatusFromDatEventHandle SetUSBStatusFromDataEvent;
        public event UpdateEQControlBypassEventHandle UpdateEQControlBypassEvent;
        public event UpdateEQControlSingleEventHandle UpdateEQControlSingleEvent;
        public event UpdateEQControlAllEventHandle UpdateEQControlAllEvent;
        public event UpdatePEQControlAllEventHandle UpdatePEQControlAllEvent;
        public event UpdatePEQControlSingleEventHandle UpdatePEQControlSingleEvent;
        public event UpdateCompressorEventHandle UpdateCompressorEvent;
        /// <summary>
        /// FindNewRouterEvent fires once per completed quick handshake, carrying the scanned router
        /// and the name from the device-info reply.
        /// </summary>
        public event FindNewRouterEventHandle FindNewRouterEvent;
        public event FindNewMachineEventHandle FindNewMachineEvent;


        /// <summary>
        /// The byte and int parameters carry values taken straight from frame bytes without
        /// scaling.
        /// </summary>
        public delegate void SetMusicRepeatFromDateEventHandle(Byte sign);
        public delegate void SetFBCBypassFromDataEventHandle(byte bypass);
        public delegate void SetMusicControlFromDataEventHandle(int sign);
        public delegate void VolChangeFromDataEventHandle(int volume, bool isSpeaker);
        public delegate void SetRecordFromDataEventHandle(Byte sign);
        public delegate void SetDiscussNumFromDataEventHandle(int number);
        public delegate void SetUSBStatusFromDatEventHandle(bool sign);
        public delegate void UpdateEQControlBypassEventHandle(bool bypass);
        /// <summary>
        /// Receives the changed index together with the full 10-entry M_eqEdit array itself, so the
        /// handler reads the live parsed state.
        /// </summary>
        public delegate void UpdateEQControlSingleEventHandle(int index, EQEdit[] eqEdit);
        public delegate void UpdateEQControlAllEventHandle();
        public delegate void UpdatePEQControlAllEventHandle();
        public delegate void UpdatePEQControlSingleEventHandle(int index);
        public delegate void UpdateCompressorEventHandle(LimitEdit limitEdit);
        public delegate void FindNewRouterEventHandle(RouterInfo routerInfo, string deviceName);
        public delegate void FindNewMachineEventHandle(byte machineType, string deviceName);

        #endregion

        #region 初始化

        /// <summary>
        /// 初始化连接用的对象
        /// </summary>
        private void InitialConnectStaff()
        {
            // Properties come first so M_eqEdit and UIDataBinding exist before any received frame
            // is parsed. Next come the scanner and the two clients whose receive events feed
            // ConvertData. The keep-alive timers are created last.
            InitialProperty();        // 实现一些属性的初始化;
            InitialScanSocket();      // 初始化Udp;
            InitialConnectSocket();   // 初始化Tcp;
            InitialACK();             // 初始化心跳信号定时器
        }

        /// <summary>
        /// 初始化对象
        /// </summary>
        private void InitialProperty()
        {
            // 默认使用TCP连接
            CilentType = Device_AccesType.Device_Lan;
            // DataBinding单例
            UIDataBinding = DataBinding.GetDataBinding();

            // There are ten entries. Indices 0 to 7 are the regular EQ bands and 8 and 9 are the
            // two special bands. The special bands arrive from the device in swapped order and are
            // remapped by the recall, load and adjust cases.
            M_eqEdit = new EQEdit[10];

            // 对EQEdit实例化
            for (int i = 0; i < 10; ++i)
            {
                this.M_eqEdit[i] = new EQEdit();
            }
        }

        /// <summary>
        /// 获取类型相应的通信方式单例
        /// </summary>
        /// <returns></returns>
        private Cilent GetDeivceCilent()
        {
            // Chooses by the configured access type, not by which client is connected. Any value
            // other than Device_Com yields the network client. The timeout and handshake teardown
            // paths use it.
            if (CilentType == Device_AccesType.Device_Com)
                return ComCilent.comCilent;
            else
                return NetCilent.netCilent;
        }
        /// <summary>
        /// 获取已建立连接的通信方式单例
        /// </summary>
        /// <returns></returns>
        private static Cilent Client()
        {
            // The serial client wins when both report being connected.
            if (ComCilent.comCilent.isConnected())
                return ComCilent.comCilent;
            else if (CommLibrary.NetCilent.netCilent.isConnected())
                return CommLibrary.NetCilent.netCilent;
            else
                return null;
        }

        /// <summary>
        /// 初始化Udp的监听
        /// </summary>
        private void InitialScanSocket()
        {
            // The scanner is created only when none exists yet, with USB support enabled. Its
            // begin, stop and change events are routed to the handlers below.
            if (DeviceScaner == null)
            {
                DeviceScaner = new DeviceScaner();
                DeviceScaner.isSupportUSB = true;
            }
            DeviceScaner.onUDPBeinScanEvent += this.OnScanBegin;
            DeviceScaner.onUDPStopScanEvent += this.OnScanStop;
            DeviceScaner.onScanChangedEvent += this.OnScanChanged;
        }
        /// <summary>
        /// 监听到新的扫描到新的设备加入,连接上相应的设备
        /// </summary>
        private void OnScanChanged(Object sender, RouterInfo rpinfo, EventArgs e)
        {
            // Only network routers start a connection; other access types reported by the scanner
            // are ignored here. QuickConnect makes OnCommuteConnected request the device name and
            // makes ConvertData hold back the guarded commands until the device-info reply
            // arrives.
            if (rpinfo.RouterStyle == Device_AccesType.Device_Lan)
            {
                NetCilent.netCilent.connect(rpinfo.RouterAddr);
                QuickConnect = true;
                RouterInfo = rpinfo;

                // 暂停10ms，确保连接上设备
                System.Threading.Thread.Sleep(10);

                System.Diagnostics.Debug.WriteLine("123123123123");
                System.Diagnostics.Debug.WriteLine("321321321321321");
            }
        }
        /// <summary>
        /// 监听到停止监听
        /// </summary>
        private void OnScanStop(Object sender, EventArgs e)
        {
            // Forwards the end of a scan to the view models through the messenger.
            ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.StopScanDevice);
        }
        /// <summary>
        /// 监听到开始监听
        /// </summary>
        private void OnScanBegin(Object sender, EventArgs e)
        {
            ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.StartScanDevice);
            // Clearing pre_ACK makes the next ACK compare as new, so the priority and online
            // members are refreshed from it.
            pre_ACK = null;
        }

        /// <summary>
        /// 初始化Tcp连接
        /// </summary>
        private void InitialConnectSocket()
        {
            // Both transports use the same three handlers. Bytes from either one end up in one
            // shared buffer, and connection events from either one update the same flags.
            NetCilent.shareCilent(0);
            NetCilent.netCilent.ReceiveByteEvent += this.OnCommuteReceiveByte;
            NetCilent.netCilent.onConnectedEvent += this.OnCommuteConnected;
            NetCilent.netCilent.onDisconnectEvent += this.OnCommuteDisconnected;

            ComCilent.shareCilent();
            ComCilent.comCilent.ReceiveByteEvent += this.OnCommuteReceiveByte;
            ComCilent.comCilent.onConnectedEvent += this.OnCommuteConnected;
            ComCilent.comCilent.onDisconnectEvent += this.OnCommuteDisconnected;
        }
        /// <summary>
        /// 连接断开后调用的函数
        /// </summary>
        private void OnCommuteDisconnected(int SocketIndex, string addr, EventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("disconnect");
            // The state reset runs on the UI thread via Dispatcher.Invoke, which blocks this
            // callback until the reset completes. The messenger notification is sent afterwards
            // from the callback thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                OnConnected = false;
                ack_timer.Stop();
                FristACK = false;
                pre_ACK = null;
                // Dropping a half-built frame keeps leftover bytes from the old link from being
                // prefixed to the next frame.
                m_recCmd.Clear();
            }));
            ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.OnConnected, false);
        }
        /// <summary>
        /// 连接成功后调用的函数
        /// </summary>
        private void OnCommuteConnected(int SocketIndex, string conIP, EventArgs e)
        {
            // Only scan-initiated connections mark the link as connected and ask for the device
            // name. For any other connection OnConnected keeps its value, and ConvertData drops
            // every frame while it is false.
            if (QuickConnect)
            {
                OnConnected = true;
                // The reply to this request is handled by ConvertData's GetDevInfo case, which
                // completes the handshake.
                MyDatas.MainData.DCS100data.Sendcmd_GetDeviceName();
            }
        }
        /// <summary>
        /// 收到数据时调用的函数
        /// </summary>
        private void OnCommuteReceiveByte(int SocketIndex, string addr, byte[] m_rData, int dlen, EventArgs e)
        {
            // Uses dlen rather than the array length, so any unused tail of the receive buffer is
            // ignored.
            for (int i = 0; i < dlen; ++i)
            {
                RecByte(m_rData[i]);
            }
        }
        /// <summary>
        /// 逐字节接收本机的数据
        /// </summary>
        private void RecByte(byte ch)
        {
            // The first three bytes must be 1, 32 and 3 in that order. A wrong byte at any of
            // these positions empties the buffer and the byte itself is dropped, even if it is a
            // 1. For example, bytes 1, 1, 32, 3: the second 1 fails the 32 check and is discarded,
            // so that frame is lost and resynchronisation waits for the next 1.
            if (m_recCmd.Count() == 0 && ch != 1)
            {
                m_recCmd.Clear();
                return;
            }
            if (m_recCmd.Count() == 1 && ch != 32)
            {
                m_recCmd.Clear();
                return;
            }
            if (m_recCmd.Count() == 2 && ch != 3)
            {
                m_recCmd.Clear();
                return;
            }

            m_recCmd.Add(ch);

            // Nothing past the header is checked until the 11 bytes that cover the length and
            // command fields have arrived.
            if (m_recCmd.Count() >= 11)
            {
                int deviceType = m_recCmd[9] * 256 + m_recCmd[10];

                // The length is stored as two bytes weighted by 100, not 256, so bytes 1 and 42
                // give 142. It counts the whole frame, from the first header byte through the
                // trailing byte.
                int dataLen = m_recCmd[3] * 100 + m_recCmd[4];
                // A frame is complete when the buffer reaches that length and its last byte is 64.
                // The buffer is cleared before ConvertData runs, so the next frame starts from an
                // empty buffer.
                if (m_recCmd.Count() == dataLen && m_recCmd[dataLen - 1] == 64)
                {
                    byte[] dataArray = m_recCmd.ToArray();
                    m_recCmd.Clear();
                    m_command = dataArray.ToList<byte>();
                    ConvertData(m_command);
                }
                else
                {
                    // If the length is reached but the last byte is not 64, the buffer is kept
                    // until one more byte pushes it past the length, and then it is discarded. A
                    // stated length below 11 is discarded as soon as the eleventh byte arrives.
                    if (m_recCmd.Count > dataLen)
                    {
                        m_recCmd.Clear();
                    }
                }
            }
        }

        #endregion

        #region ACK
        
        /* 初始化ACK相关参数
         * 每3秒发送一次ACK信号
         ***********************/

        private void InitialACK()
        {
            // ack_timer repeats every 3 s once the handshake starts it. Disconnect_timer is a
            // single 8 s shot that Send_ack arms when no ACK reply has arrived since the previous
            // tick.
            ack_timer = new Timer(3000);
            ack_timer.Elapsed += Send_ack;
            ack_timer.AutoReset = true;
            ack_timer.Enabled = false;

            Disconnect_timer = new Timer(8000);
            Disconnect_timer.Elapsed += Disconnect_timer_Elapsed;
            Disconnect_timer.AutoReset = false;
            Disconnect_timer.Enabled = false;
        }

        private Timer ack_timer;
        private Timer Disconnect_timer;

        /// <summary>
        /// Static, so every instance shares it. ConvertData sets it whenever an ACK frame arrives,
        /// and the next Send_ack tick consumes it.
        /// </summary>
        private static bool check = false;

        /// <summary>
        /// System.Timers.Timer raises Elapsed off the UI thread, so the state reset is marshalled
        /// with Dispatcher.Invoke before the client is disconnected. While RecordSign is true the
        /// timeout only logs and the link stays up.
        /// </summary>
        private void Disconnect_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!RecordSign)
            {
                Debug.WriteLine("have not received ack for so long, decide to disconnect");
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    OnConnected = false;
                    ack_timer.Stop();
                    FristACK = false;
                    pre_ACK = null;
                    m_recCmd.Clear();
                    ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.OnConnected, false);
                }));
                // GetDeivceCilent chooses by CilentType, so this closes the client of the
                // configured access type.
                GetDeivceCilent().disConnect();
            }
            else
            {
                Debug.WriteLine("maybe the machine is saving the record");
            }
        }

        /// <summary>
        /// Sends an ACK on every tick. Trace: an ACK reply at 1 s sets check, so the 3 s tick
        /// clears it and stops any pending timeout. If nothing arrives before the 6 s tick, that
        /// tick arms the 8 s timer. Any later tick that finds check set stops the timer before it
        /// fires; otherwise the link is torn down.
        /// </summary>
        private void Send_ack(object source, ElapsedEventArgs e)
        {
            if (check)
            {
                check = false;
                MyDatas.MainData.DCS100data.Sendcmd_ACK();
                if (Disconnect_timer.Enabled)
                {
                    Disconnect_timer.Stop();
                }
            }
            else
            {
                MyDatas.MainData.DCS100data.Sendcmd_ACK();
                Disconnect_timer.Start();
            }
        }

        #endregion
        /* 解析从本机读取到的数据根据数据类型调用相应的代码，以及调用相应的事件
         * Package:所有由本机返回的数据
         **********************************/
        private void ConvertData(List<Byte> Package)
        {
            ///////////////////////////////////////// 
            // 获取各类字节数
            int funType = Package[5] * 256 + Package[6];
            // The fields are 16-bit big-endian pairs: function at bytes 5-6, sender at 7-8 and
            // command at 9-10. The length reuses the base-100 pair at 3-4.
            int fromType = Package[7] * 256 + Package[8];
            int cmdType = Package[9] * 256 + Package[10];
            int dataLen = Package[3] * 100 + Package[4];
            ///////////////////////////////////////// 

            // 数据判读
            if (Package.Count != dataLen)
            {
                return;
            }
            // Only function values 12, 13 and 14 are accepted; frames with any other function
            // value are dropped.
            if (funType != 12 && funType != 14 && funType != 13)
            {
                return;
            }
            // Nothing is processed before OnConnected is set, and OnCommuteConnected sets it only
            // for scan-initiated connections.
            if (!OnConnected)
            {
                return;
            }

            // The volume, EQ bypass, discussion, talk request, page switch, EQ adjust and load,
            // MP3, vote, record, storage, repeat and FBC cases are guarded by !QuickConnect and
            // ignored until the device-info reply completes the handshake. The remaining cases run
            // at any time once the link is connected.
            switch (cmdType)
            {
                // These three commands are accepted and have no effect.
                case FinalConst.CMD_Type_PEQLoad:
                case FinalConst.CMD_Type_COMAllBypass:
                case FinalConst.CMD_TypeRecordUser:
                    break;

                case FinalConst.CMD_Type_GetDevInfo:
                    {
                        // 记录连接的设备名
                        string deviceName = "";
                        // A reply shorter than 36 bytes clears QuickConnect without reading the
                        // name, so the handshake's ACK timer start and recall request below are
                        // skipped.
                        if (dataLen < 36)
                        {
                            QuickConnect = false;
                            break;
                        }
                        // Bytes 15 to 30 hold a 16-byte name. Zero bytes are skipped rather than
                        // treated as a terminator, and each byte is widened directly to a char.
                        for (int i = 15; i < 31; ++i)
                        {
                            if (Package[i] != 0)
                            {
                                deviceName += ((Char)Package[i]).ToString();
                            }
                        }

                        // During a quick handshake this reply completes it. The flag is cleared
                        // first so the guarded cases start running. Then the router event fires,
                        // the ACK timer starts, and a quick ACK and a recall request are sent
                        // before the view models are told the link is up.
                        if (QuickConnect)
                        {
                            QuickConnect = false;
                            DeviceName = deviceName;
                            GetDeviceName = true;

                            if (GetDeviceName)
                            {
                                FindNewRouterEvent?.Invoke(RouterInfo, DeviceName);

                                FristACK = true;
                                // From here on Send_ack runs every 3 s. FristACK makes the first
                                // ACK reply seed pre_ACK.
                                ack_timer.Start();
                                if (FristACK)
                                {
                                    // 尝试使用quickAck去连接设备
                                    MyDatas.MainData.DCS100data.Sendcmd_ACK_Quick();

                                    // The reply is handled by the CMD_Type_ReCall case below,
                                    // which reloads the full device state.
                                    MyDatas.MainData.DCS100data.Sendcmd_ReCall();

                                    ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.OnConnected, true);
                                }
                            }
                            else
                            {
                                GetDeivceCilent().disConnect();
                                QuickConnect = false;
                            }

                            break;
                        }

                        // Outside the handshake, the reply fills devProvision instead: five serial
                        // bytes from 33 to 37, the sender field as device ID, the function field
                        // as machine ID, and the name re-encoded with the system default code
                        // page.
                        for (int i = 0; i < 5; ++i)
                        {
                            MyDatas.MainData.devProvision.pDevSNONumber[i] = Package[33 + i];
                        }

                        MyDatas.MainData.devProvision.pDeviceID = (UInt16)fromType;
                        MyDatas.MainData.devProvision.pMachineID = (UInt16)funType;

                        MyDatas.MainData.devProvision.pDeviceName = Encoding.Default.GetBytes(deviceName);
                    }
                    break;

                // 此处接收ACK
                case FinalConst.CMD_Type_ACK:
                    {
                        Debug.WriteLine("receive ack");

                        // Records that a reply arrived, so the next Send_ack tick stops the
                        // disconnect timeout.
                        check = true;

                        // Compares the whole frame with the previous one. Priority and online
                        // members are refreshed only for a frame that differs in length or in any
                        // byte, or for the first frame after pre_ACK was cleared. Identical
                        // keep-alives therefore send no notification.
                        bool sameAck = true;
                        var currentAck = new byte[dataLen];
                        Package.CopyTo(currentAck);

                        if (pre_ACK != null && currentAck.Count() == pre_ACK.Count())
                        {
                            for (int i = 0; i < currentAck.Count(); ++i)
                            {
                                if (currentAck[i] != pre_ACK[i])
                                {
                                    sameAck = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            sameAck = false;
                        }
                        
                        if (!sameAck)
                        {
                            int priority = Package[11] * 256 + Package[12];
                            // Priority is the big-endian pair at bytes 11-12.
                            DeviceData.PriorityDevice = priority;

                            //用于更新实际在线端机
                            DeviceData.OnlineMembers.Clear();
                            // The member count is byte 13 plus byte 14, and each ID is a
                            // big-endian pair starting at byte 15. For example, counts 2 and 1
                            // give three IDs at 15-16, 17-18 and 19-20. The Package.Count bound
                            // stops at the end of the frame if the counts exceed the data.
                            for (int i = 0; i < Package[13] + Package[14] && 16 + i * 2 < Package.Count; ++i)
                            {
                                DeviceData.OnlineMembers.Add(Package[15 + i * 2] * 256 + Package[16 + i * 2]);
                            }

                            pre_ACK = null;
                            pre_ACK = currentAck;
                            // ReceiveNewACK is sent only for changed frames.
                            ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.ReceiveNewACK);
                        }
                        // 确保推出循环后能用QuickAck去与设备进行连接

                        if (FristACK)
                        {
                            // The first ACK after the handshake is always stored, even if it
                            // matched, and FristACK is cleared so later ACKs are compared
                            // normally.
                            pre_ACK = currentAck;
                            FristACK = false;
                        }
                    }
                    break;

                case FinalConst.CMD_Type_ReCall:
                    {
                        // 获取设备当前的全部状态
                        MyDatas.MainData.DCS100data.FirmwareVersion = Package[Package.Count - 9];
                        // The recall reply carries the full device state at fixed offsets. The
                        // firmware version is counted from the end at Count - 9, and byte 11
                        // becomes the current page index.
                        CMDSender.PageIndex = Package[11];

                        // Byte 12 is the storage state: 1 reports present and sets READY, 0 sets
                        // NO DEVICE, and other values leave the file name untouched. Later steps
                        // in this case may still overwrite the name.
                        SetUSBStatusFromDataEvent?.Invoke(Package[12] == 1);
                        if (Package[12] == 0)
                        {
                            UIDataBinding.FileName = "NO DEVICE";
                        }
                        else if (Package[12] == 1)
                        {
                            UIDataBinding.FileName = "READY";
                        }

                        Debug.Write("===============1");
                        ViewModelCommunication.MyMessager.Notify("version");
                        Debug.Write("2===============");

                        SetMusicRepeatFromDataEvent?.Invoke(Package[14]);
                        SetFBCBypassFromDataEvent?.Invoke(Package[15]);
                        // Byte 26 is passed with isSpeaker false and byte 27 with isSpeaker true.
                        VolChangeFromDataEvent?.Invoke(Package[26], false);
                        VolChangeFromDataEvent?.Invoke(Package[27], true);
                        SetMusicControlFromDataEvent?.Invoke(Package[18]);

                        // 音乐播放的总时长与当前时间
                        int fileTotalTime = Package[19] * 100 + Package[20];
                        // Times are base-100 pairs: bytes 19-20 hold the total and 21-22 the
                        // current position.
                        int fileCurrentTime = Package[21] * 100 + Package[22];
                        if (Package[23] == 1)
                        {
                            UIDataBinding.FileName = "recording...";
                        }
                        UIDataBinding.FileTotalTime = fileTotalTime;
                        UIDataBinding.FileCurrentTime = fileCurrentTime;
                        if (fileTotalTime != 0)
                        {
                            // Progress maps into 2..99 with integer division. For example, total
                            // 300 and current 150 give 150 * 97 / 300 = 48, plus 2 = 50. A zero
                            // total leaves the previous progress in place.
                            UIDataBinding.MusicProgress = fileCurrentTime * 97 / fileTotalTime + 2;
                        }

                        SetRecordFromDataEvent?.Invoke(Package[23]);
                        int recordTime = Package[24] * 100 + Package[25];
                        // The base-100 pair at 24-25 is multiplied by
                        // FinalConst.TransformParam_Datetime and used as DateTime ticks. Only
                        // minutes and seconds are shown, so any hours part is not displayed.
                        UIDataBinding.RecordTime = new DateTime(recordTime * FinalConst.TransformParam_Datetime).ToString("mm:ss");

                        SetDiscussNumFromDataEvent?.Invoke(Package[28]);

                        // EQ参数
                        for (int i = 0; i < 8; ++i)
                        {
                            // Eight regular bands occupy 6-byte blocks starting at byte 43:
                            // filter, frequency as a base-100 pair, Q, gain (stored with 12 added)
                            // and bypass. Band 2 starts at 43 + 12 = 55.
                            M_eqEdit[i].eq_Filterindex = Package[43 + i * 6];
                            M_eqEdit[i].eq_freqindex = Package[44 + i * 6] * 100 + Package[45 + i * 6];
                            M_eqEdit[i].eq_qfactorindex = Package[46 + i * 6];
                            M_eqEdit[i].eq_gainindex = Package[47 + i * 6] + 12;
                            M_eqEdit[i].eq_byPass = Package[48 + i * 6];
                        }

                        for (int i = 0; i < 2; ++i)
                        {
                            int caculate = 0;
                            if (i == 0)
                                caculate = 1;
                            else if (i == 1)
                                caculate = -1;

                            // caculate is +1 on the first pass and -1 on the second. Block 0
                            // therefore lands in index 9 and block 1 in index 8, swapping the two
                            // special bands.
                            int index = 8 + i + caculate;

                            int chageFilterType = Package[31 + i * 6];
                            // For the special bands, non-zero filter types are shifted down by 3
                            // and 0 stays 0. For example, a device value of 5 becomes 2.
                            chageFilterType = chageFilterType == 0 ? 0 : chageFilterType - 3;
                            M_eqEdit[index].eq_Filterindex = (Byte)chageFilterType;
                            M_eqEdit[index].eq_freqindex = Package[32 + i * 6] * 100 + Package[33 + i * 6];
                            // The special bands are given a fixed gain index of 36 rather than a
                            // value from the frame.
                            M_eqEdit[index].eq_gainindex = 36;
                        }

                        MyDatas.MainData.DCS100data.CheckEQParam(M_eqEdit);

                        // Byte 91 equal to 1 means bypass off; every other value reports bypass
                        // on.
                        Boolean eqBypass = Package[91] == 1 ? false : true;
                        UpdateEQControlBypassEvent?.Invoke(eqBypass);
                        UpdateEQControlAllEvent?.Invoke();

                        // 发言的端机
                        MyDatas.DeviceData.SpeakingMembers.Clear();
                        // Byte 29 is the speaker count, and the IDs are big-endian pairs starting
                        // at byte 99. The Count bound stops at the end of the frame.
                        for (int i = 0; i < Package[29] && 100 + i * 2 < Package.Count; ++i)
                        {
                            MyDatas.DeviceData.SpeakingMembers.Add(Package[99 + i * 2] * 256 + Package[100 + i * 2]);
                        }
                        ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.NewMembersState);

                        // 文件名
                        int fileNameLength = Package[30];
                        string fileName = "";
                        // The file name follows the speaker IDs, so its start shifts with byte 29:
                        // three speakers put it at 99 + 6 = 105. Byte 30 gives its length, and
                        // zero bytes are skipped.
                        for (int i = 0; i < fileNameLength && 99 + Package[29] * 2 + i < Package.Count; ++i)
                        {
                            int position = 99 + Package[29] * 2 + i;
                            if (Package[position] != 0)
                            {
                                fileName += ((Char)Package[position]).ToString();
                            }
                        }
                        // A blank name falls back to READY or NO DEVICE, depending on byte 12.
                        if (string.IsNullOrWhiteSpace(fileName))
                        {
                            if (Package[12] == 1)
                                fileName = "READY";
                            else
                                fileName = "NO DEVICE";
                        }
                        // While recording (byte 23 is 1), the earlier recording... text is kept
                        // and the parsed name is discarded.
                        if (Package[23] != 1)
                        {
                            UIDataBinding.FileName = fileName;
                        }

                        // 密码
                        int passwordIndex = dataLen - 8;
                        // The four password digits sit at dataLen - 8 through dataLen - 5. A byte
                        // above 9 keeps the previously stored digit and is only logged.
                        for (int i = 0; i < 4; ++i)
                        {
                            int digit = Package[passwordIndex++];
                            if (digit <= 9 && digit >= 0)
                            {
                                MyDatas.MainData.DCS100data.Password[i] = digit;
                            }
                            else
                            {
                                Debug.WriteLine("Wrong Password" + i);
                            }
                        }

                        MyDatas.MainData.DCS100data.SendCMD_ReturnUserName();
                        ViewModelCommunication.MyMessager.Notify("toMain");

                        // Byte Count - 3 reports the lock state: 1 locks, 0 unlocks, and other
                        // values send nothing.
                        if (Package[Package.Count - 3] == 1)
                        {
                            ViewModelCommunication.MyMessager.Notify("SYSLOCK");
                        }
                        else if (Package[Package.Count - 3] == 0)
                        {
                            ViewModelCommunication.MyMessager.Notify("SYSUNLOCK");
                        }
                    }
                    break;
                case FinalConst.CMD_Type_VolumeChange:
                    if (!QuickConnect)
                    {
                        // Same split as in the recall: byte 11 goes out without the speaker flag
                        // and byte 12 with it.
                        VolChangeFromDataEvent?.Invoke(Package[11], false);
                        VolChangeFromDataEvent?.Invoke(Package[12], true);
                    }
                    break;
                case FinalConst.CMD_Type_EQAllBypass:
                    if (!QuickConnect)
                    {
                        // Inverted as in the recall: 1 means bypass off.
                        Boolean bypass = Package[12] == 1 ? false : true;
                        UpdateEQControlBypassEvent.Invoke(bypass);
                    }
                    break;
                case FinalConst.CMD_Type_DiscussChange:
                    if (!QuickConnect)
                    {
                        SetDiscussNumFromDataEvent?.Invoke(Package[11]);

                        MyDatas.DeviceData.SpeakingMembers.Clear();
                        // Byte 11 is the discussion number, byte 12 the speaker count and byte 13
                        // the priority flag. The speaker IDs are big-endian pairs starting at byte
                        // 14, bounded by the end of the frame.
                        for (int i = 0; i < Package[12] && 15 + i * 2 < Package.Count; ++i)
                        {
                            MyDatas.DeviceData.SpeakingMembers.Add(Package[14 + i * 2] * 256 + Package[15 + i * 2]);
                        }

                        ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.NewMembersState);

                        // PriorityChanged carries true only when byte 13 is 1.
                        ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.PriorityChanged, Package[13] == 1);
                    }
                    break;
                case FinalConst.CMD_Type_TalkRequest:
                    if (!QuickConnect)
                    {
                        SetDiscussNumFromDataEvent?.Invoke(Package[11]);
                        
                        // 将发言l数据更新到MyDatas,重置数据
                        MyDatas.DeviceData.SpeakingMembers.Clear();
                        // Uses the same layout as the discussion-change frame.
                        for (int i = 0; i < Package[12] && 15 + i * 2 < Package.Count; ++i)
                        {
                            MyDatas.DeviceData.SpeakingMembers.Add(Package[14 + i * 2] * 256 + Package[15 + i * 2]);
                        }

                        ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.NewMembersState);

                        ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.PriorityChanged, Package[13] == 1);
                    }
                    break;
                case FinalConst.CMD_Type_Switch:
                    if (!QuickConnect)
                    {
                        // Byte 11 becomes the shared page index. Pages 0, 2 and 5 send navigation
                        // messages; other pages only update the index.
                        CMDSender.PageIndex = Package[11];
                        
                        if (CMDSender.PageIndex == 0)
                        {
                            ViewModelCommunication.MyMessager.Notify("ToDevice");
                            ViewModelCommunication.MyMessager.Notify("CLOSE");
                        }
                        else if (CMDSender.PageIndex == 2)
                        {
                            ViewModelCommunication.MyMessager.Notify("ToVote");
                        }
                        else if (CMDSender.PageIndex == 5)
                        {
                            ViewModelCommunication.MyMessager.Notify("OPEN");
                        }
                    }
                    break;
                case FinalConst.CMD_Type_EQAdjust:
                    {
                        if (!QuickConnect)
                        {
                            int ChangeSegment;
                            // Maps the device segment in byte 11 to an M_eqEdit index: 0 and 1 go
                            // to 8 and 9 and are then swapped, while 2 and above go down by 2. For
                            // example, 0 → 8 → 9, 1 → 9 → 8 and 5 → 3. Segments of 12 or more fall
                            // outside the 10 entries, and the frame is ignored.
                            if (Package[11] <= 1)
                            {
                                ChangeSegment = Package[11] + 8;
                            }
                            else
                            {
                                ChangeSegment = Package[11] - 2;
                            }
                            // 交换两个特殊EQ（8 - 左声道 9 - 右声道）
                            if (ChangeSegment == 8)
                                ChangeSegment = 9;
                            else if (ChangeSegment == 9)
                                ChangeSegment = 8;
                            if (ChangeSegment >= M_eqEdit.Length)
                                break;
                            // 此处由于设备与显示不同的原因，所以将整体的EQFilter一个位置，保证前八个对齐。
                            if (ChangeSegment >= 8)
                            {
                                // Special bands get the same minus-3 filter shift as in the
                                // recall.
                                int chageFilterType = Package[12];
                                chageFilterType = chageFilterType == 0 ? 0 : chageFilterType - 3;
                                M_eqEdit[ChangeSegment].eq_Filterindex = (Byte)chageFilterType;

                            }
                            else
                            {
                                M_eqEdit[ChangeSegment].eq_Filterindex = Package[12];
                            }
                            M_eqEdit[ChangeSegment].eq_freqindex = Package[13] * 100 + Package[14];

                            // 高低频四个参数
                            if (Package[11] >= 2)
                            {
                                M_eqEdit[ChangeSegment].eq_qfactorindex = Package[15];
                                M_eqEdit[ChangeSegment].eq_gainindex = Package[16] + 12;
                                M_eqEdit[ChangeSegment].eq_byPass = Package[17];
                            }

                            // Raised after the filter and frequency fields are written, passing
                            // the full array.
                            UpdateEQControlSingleEvent?.Invoke(ChangeSegment, M_eqEdit);
                        }
                    }
                    break;
                case FinalConst.CMD_Type_EQLoad:
                    if (!QuickConnect)
                    {
                        // Load frames use the recall's block layout, but the regular bands start
                        // at byte 23 and the two special blocks at 11 and 17, with the same swap
                        // into indices 9 and 8. Unlike the recall, the special gain is not reset
                        // here.
                        for (int i = 0; i < 8; ++i)
                        {
                            M_eqEdit[i].eq_Filterindex = Package[23 + i * 6];
                            M_eqEdit[i].eq_freqindex = Package[24 + i * 6] * 100 + Package[25 + i * 6];
                            M_eqEdit[i].eq_qfactorindex = Package[26 + i * 6];
                            M_eqEdit[i].eq_gainindex = Package[27 + i * 6] + 12;
                            M_eqEdit[i].eq_byPass = Package[28 + i * 6];
                        }

                        for (int i = 0; i < 2; ++i)
                        {

                            int caculate = 0;
                            if (i == 0)
                                caculate = 1;
                            else if (i == 1)
                                caculate = -1;

                            int index = 8 + i + caculate;

                            // 此处由于设备与显示不同的原因，所以将整体的EQFilter一个位置，保证前八个对齐。
                            int chageFilterType = Package[11 + i * 6];
                            chageFilterType = chageFilterType == 0 ? 0 : chageFilterType - 3;
                            M_eqEdit[index].eq_Filterindex = (Byte)chageFilterType;
                            M_eqEdit[index].eq_freqindex = Package[12 + i * 6] * 100 + Package[13 + i * 6];
                        }

                        UpdateEQControlAllEvent?.Invoke();
                    }
                    break;
                case FinalConst.CMD_Type_Mp3Status:
                    if (!QuickConnect)
                    {
                        SetUSBStatusFromDataEvent?.Invoke(Package[11] == 1);

                        // 若是当前的设备（无论USB或SD）支持音乐播放的话，就要刷新时间与进度条等
                        // MusicProgress用于决定进度条的长短
                        // Package[15] Package[16] FileTotalTime
                        // Package[17] Package[18] FileCurrentTime
                        int total = Package[15] * 100 + Package[16];
                        // Uses the same base-100 time pairs and 2..99 progress formula as the
                        // recall, but at bytes 15-18.
                        int current = Package[17] * 100 + Package[18];
                        UIDataBinding.FileTotalTime = total;
                        UIDataBinding.FileCurrentTime = current;
                        if (total != 0)
                        {
                            UIDataBinding.MusicProgress = current * 97 / (total) + 2;
                        }

                        // 设置文件名
                        string FileName = "";
                        // The name runs from byte 21 for dataLen - 28 bytes, so a 40-byte frame
                        // gives 12 name bytes, 21 to 32. A frame of 28 bytes or fewer yields an
                        // empty name.
                        int fileNameCnt = (dataLen - 10) - 18;
                        for (int i = 0; i < fileNameCnt; i++)
                        {
                            if (Package[17 + 4 + i] != 0)
                            {
                                FileName += ((Char)Package[17 + 4 + i]).ToString();
                            }
                        }
                        UIDataBinding.FileName = FileName;

                        // With no storage (byte 11 is 0), the parsed name is replaced.
                        if (Package[11] == 0)
                            UIDataBinding.FileName = "NO DEVICE";

                        SetMusicControlFromDataEvent?.Invoke(Package[14]);
                    }
                    break;
                case FinalConst.CMD_Type_VoteControl:
                    if (!QuickConnect)
                    {
                        // Byte 11 is the vote state. Bytes 12 to 15 are the agree, disagree,
                        // abandon and total counts, copied both to ConferenceData and to VoteInfo.
                        VoteStop = Package[11] == 1 ? true : false;
                        VoteStart = Package[11] == 2 ? true : false;

                        VoteInfo = new int[4];
                        ConferenceData.AgreeCount = Package[12];
                        ConferenceData.DisagreeCount = Package[13];
                        ConferenceData.AbandonCount = Package[14];
                        ConferenceData.VoteSumCount = Package[15];
                        VoteInfo[0] = Package[12];
                        VoteInfo[1] = Package[13];
                        VoteInfo[2] = Package[14];
                        VoteInfo[3] = Package[15];

                        int compareCnt = VoteInfo[0] + VoteInfo[1] + VoteInfo[2];

                        ConferenceData.VoteError = false;

                        // The checks run on the UI thread. isStart keeps VotingStart to a single
                        // notification per vote. A zero total while not stopped flags an error,
                        // and a stop with a non-zero total ends the vote and sends the results.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            if (VoteStart && !ViewModel.ConferenceVoteEditing.isStart)
                            {
                                ViewModel.ConferenceVoteEditing.isStart = true;
                                ViewModelCommunication.MyMessager.Notify("VotingStart");
                            }

                            if (ConferenceData.VoteSumCount == 0 && !VoteStop)
                            {
                                ConferenceData.VoteError = true;
                                ViewModelCommunication.MyMessager.Notify("NOVOTER");
                            }

                            

                            if (VoteStop && ConferenceData.VoteSumCount > 0)
                            {
                                ViewModel.ConferenceVoteEditing.isStart = false;
                                ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.VoteEndDataReceive);
                            }
                        }));
                        
                    }
                    break;
                case FinalConst.CMD_Type_Record:
                    if (!QuickConnect)
                    {
                        SetUSBStatusFromDataEvent?.Invoke(Package[11] == 1);

                        // File name precedence in this frame: recording in byte 14 wins, then
                        // saving in byte 13, then storage present in byte 11 gives Ready;
                        // otherwise the name is NO DEVICE.
                        if (Package[11] == 1)
                        {
                            UIDataBinding.FileName = "Recording...";
                        }
                        else
                        {
                            UIDataBinding.FileName = "NO DEVICE";
                        }

                        if (Package[13] == 1)
                        {
                            UIDataBinding.FileName = "Saving";
                        }
                        else if (Package[11] == 1)
                        {
                            UIDataBinding.FileName = "Ready";
                        }

                        if (Package[14] == 1)
                        {
                            UIDataBinding.FileName = "Recording...";
                        }

                        SetRecordFromDataEvent?.Invoke(Package[14]);

                        // Record time uses the same base-100 pair and tick conversion as the
                        // recall, read from bytes 15-16.
                        int tempTime = Package[15] * 100 + Package[16];
                        UIDataBinding.RecordTime = new DateTime((tempTime) * FinalConst.TransformParam_Datetime).ToString("mm:ss");
                    }
                    break;
                case FinalConst.CMD_Type_USB_SD_Status:
                    if (!QuickConnect)
                    {
                        SetUSBStatusFromDataEvent?.Invoke(Package[11] == 1);
                        // Losing storage also resets both times and sets progress to 2, the lowest
                        // value the progress formula produces.
                        if (Package[11] == 0)
                        {
                            UIDataBinding.FileName = "NO DEVICE";
                            UIDataBinding.FileCurrentTime = 0;
                            UIDataBinding.FileTotalTime = 0;
                            UIDataBinding.MusicProgress = 2;
                        }
                        else if (Package[11] == 1)
                        {
                            //PREPARE
                            UIDataBinding.FileName = "READY";
                        }
                    }
                    break;
                case FinalConst.CMD_Type_Repeat:
                    if (!QuickConnect)
                    {
                        SetMusicRepeatFromDataEvent?.Invoke(Package[11]);
                    }
                    break;
                case 73:
                    if (!QuickConnect)
                    {
                        string UUIDString = 73.ToString("x2") + "-";
                        UUIDString += Package[11].ToString();
                    }
                    break;
                case 70:
                    if (!QuickConnect)
                    {
                        string SNString = 70.ToString("x2") + "-";
                        for (int i = 0; i < 4; i++)
                        {
                            SNString += Package[12 + i].ToString("x2");
                            if (i == 3)
                                break;
                            SNString += "-";
                        }
                    }
                    break;
                case FinalConst.CMD_Type_FBCBypass:
                    if (!QuickConnect)
                    {
                        SetFBCBypassFromDataEvent?.Invoke(Package[11]);
                    }
                    break;
                case FinalConst.CMD_Type_Lock:
                    {
                        // Mode 4 stores password bytes 12 to 15 and switches to page 0, but only
                        // when byte 18 is non-zero. Mode 5 compares those bytes with the stored
                        // password and unlocks on a match. Other modes do nothing.
                        if (Package[11] == 4)
                        {
                            if (Package[18] != 0)
                            {
                                MyDatas.MainData.DCS100data.Password[0] = Package[12];
                                MyDatas.MainData.DCS100data.Password[1] = Package[13];
                                MyDatas.MainData.DCS100data.Password[2] = Package[14];
                                MyDatas.MainData.DCS100data.Password[3] = Package[15];
                                MyDatas.MainData.DCS100data.Sendcmd_Switch(0);
                            }
                        }
                        else if (Package[11] == 5)
                        {
                            if (Package[12] == MyDatas.MainData.DCS100data.Password[0] &&
                                Package[13] == MyDatas.MainData.DCS100data.Password[1] &&
                                Package[14] == MyDatas.MainData.DCS100data.Password[2] &&
                                Package[15] == MyDatas.MainData.DCS100data.Password[3])
                            {
                                MyDatas.MainData.DCS100data.Sendcmd_Switch(0);
                                ViewModelCommunication.MyMessager.Notify("SYSUNLOCK");
                            }
                        }
                    }
                    break;
                case FinalConst.CMD_Type_LockBtnClick:
                    Debug.WriteLine("123211233211233211232123212321232");
                    // Byte 11 of 1 locks and 0 unlocks; other values send nothing.
                    if (Package[11] == 1)
                    {
                        ViewModelCommunication.MyMessager.Notify("SYSLOCK");
                    }
                    else if (Package[11] == 0)
                    {
                        ViewModelCommunication.MyMessager.Notify("SYSUNLOCK");
                    }
                    break;
                case FinalConst.CMD_Type_ForbinSingleToTalk:
                    {
                        // Silenced members: the count is in byte 11 and the IDs are big-endian
                        // pairs from byte 12, bounded by the end of the frame.
                        int silentCnt = Package[11];
                        DeviceData.SilentMembers.Clear();
                        for (int i = 0; i < silentCnt && 13 + 2 * i < Package.Count; ++i)
                        {
                            DeviceData.SilentMembers.Add(Package[12 + 2 * i] * 256 + Package[13 + 2 * i]);
                        }
                        ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.NewMembersState);
                    }
                    break;
                case FinalConst.CMD_Type_PEQFlat:
                    {
                        // 获取PEQ数据
                        MyDatas.MinorData.SecondaryDeviceData.M_ChanelEdit.eqAll_bypas = Package[11];
                        // Byte 11 is the overall bypass. There are four PEQ bands: gains at 12 to
                        // 15 and frequencies at 16 to 19. Q is read only for bands 1 and 2, from
                        // bytes 20 and 21.
                        for (int i = 0; i < 4; ++i)
                        {
                            MyDatas.MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[i].eq_gainindex = Package[12 + i];
                            MyDatas.MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[i].eq_freqindex = Package[16 + i];
                        }
                        for (int i = 0; i < 2; ++i)
                        {
                            MyDatas.MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[1 + i].eq_qfactorindex = Package[20 + i];
                        }
                        ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.ReceiveNewPEQValue);
                        UpdatePEQControlAllEvent?.Invoke();
                    }
                    break;
                case FinalConst.CMD_Type_PEQRecall:
                    // WIRE SPEAK EQ ALL
                    {
                        MyDatas.MinorData.SecondaryDeviceData.M_ChanelEdit.eqAll_bypas = Package[11];
                        for (int i = 0; i < 4; ++i)
                        {
                            MyDatas.MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[i].eq_gainindex = Package[12 + i];
                            MyDatas.MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[i].eq_freqindex = Package[16 + i];
                        }
                        for (int i = 0; i < 2; ++i)
                        {
                            MyDatas.MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[1 + i].eq_qfactorindex = Package[20 + i];
                        }
                        // The recall frame adds AllPEQBypassOn at byte 22; otherwise it matches
                        // the flat frame.
                        MyDatas.MinorData.SecondaryDeviceData.AllPEQBypassOn = Package[22];
                        ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.ReceiveNewPEQValue);
                        UpdatePEQControlAllEvent?.Invoke();
                    }
                    break;
                case FinalConst.CMD_Type_PEQSetting:
                    // WIRE SPEAK EQ BAND
                    {
                        int band = Package[12];
                        // A band outside the shared array is ignored. Q is written only for bands
                        // 1 and 2, matching the full frames.
                        if (band >= MyDatas.MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit.Count())
                            break;
                        MyDatas.MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[band].eq_gainindex = Package[13];
                        MyDatas.MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[band].eq_freqindex = Package[14];
                        if (band > 0 && band < 3)
                        {
                            MyDatas.MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[band].eq_qfactorindex = Package[15];
                        }
                        ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.ReceiveNewPEQValue);
                        UpdatePEQControlSingleEvent?.Invoke(band);
                    }
                    break;
                case FinalConst.CMD_Type_PEQBypass:
                    // WIRE SPEAK EQ BYPASS
                    {
                        // Only updates the bypass and notifies; no PEQ update event is raised.
                        MyDatas.MinorData.SecondaryDeviceData.M_ChanelEdit.eqAll_bypas = Package[11];
                        ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.ReceiveNewPEQValue);
                    }
                    break;
                case FinalConst.CMD_Type_COMLoad:
                    {
                        // 获取Limit数据
                        int m = 11;
                        // Six compressor values are read in order from byte 11: bypass, attack,
                        // release, threshold, ratio and gain. The two cases below use the same
                        // layout.
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_bypas = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_attack = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_release = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_threshold = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_ratio = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_gain = Package[m++];

                        UpdateCompressorEvent?.Invoke(MyDatas.MinorData.SecondaryDeviceData.LimitEdit);
                    }
                    break;
                case FinalConst.CMD_Type_CompressorSetting:
                    // WIRE SPEAK LIMIT ALL
                    {
                        int m = 11;
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_bypas = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_attack = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_release = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_threshold = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_ratio = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_gain = Package[m++];
                        UpdateCompressorEvent?.Invoke(MyDatas.MinorData.SecondaryDeviceData.LimitEdit);
                    }
                    break;
                case FinalConst.CMD_Type_COMRecall:
                    // WIRE SPEAK LIMIT DETAIL
                    {
                        int m = 11;
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_bypas = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_attack = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_release = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_threshold = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_ratio = Package[m++];
                        MyDatas.MinorData.SecondaryDeviceData.LimitEdit.limit_gain = Package[m++];
                        // The recall variant adds AllCOMPBypassOn at byte 17.
                        MyDatas.MinorData.SecondaryDeviceData.AllCOMPBypassOn = Package[m++];
                        UpdateCompressorEvent?.Invoke(MyDatas.MinorData.SecondaryDeviceData.LimitEdit);
                    }
                    break;
                case FinalConst.CMD_Type_SignIn:
                    // The member count comes from the frame length, not from a count byte: 14
                    // non-ID bytes are subtracted and each ID takes two. For example, a 20-byte
                    // frame gives 3 members at 11-12, 13-14 and 15-16.
                    SignInMembersNumber = (Package.Count - 14) / 2;
                    DeviceData.SignInMembers.Clear();
                    for (int i = 0; i < SignInMembersNumber; ++i)
                    {
                        DeviceData.SignInMembers.Add(Package[11 + i * 2] * 256 + Package[12 + i * 2]);
                    }

                    ConferenceData.ConferenceAttendanceCount = SignInMembersNumber;
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.UpdateSignIn);

                        // Sign-in ends automatically once everyone online or every conference
                        // member has signed in. The device is told to stop, the view models are
                        // notified, and WPF command availability is re-queried so that CanExecute
                        // is evaluated again.
                        if (SignInMembersNumber == DeviceData.OnlineMembers.Count || SignInMembersNumber == ConferenceData.ConferenceAllMemberCount)
                        {
                            MyDatas.MainData.DCS100data.SendCMD_SignIn(false);
                            ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.EndSignIn);
                            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                        }
                    }));
                    break;
                case FinalConst.CMD_Type_PIZPresetStatusUpdate:
                    // Fresh arrays are allocated for each frame. The four 32-byte preset blocks
                    // start at 11, 43, 75 and 107 and the four counts sit at 139 to 142, so the
                    // frame must hold at least 143 bytes.
                    Camera1Preset = new int[32];
                    Camera2Preset = new int[32];
                    Camera3Preset = new int[32];
                    Camera4Preset = new int[32];
                    CameraPresetCount = new int[4];

                    for (int i = 0; i < 32; ++i)
                    {
                        Camera1Preset[i] = Package[11 + i];
                        Camera2Preset[i] = Package[43 + i];
                        Camera3Preset[i] = Package[75 + i];
                        Camera4Preset[i] = Package[107 + i];
                    }
                    for (int i = 0; i < 4; ++i)
                    {
                        CameraPresetCount[i] = Package[139 + i];
                    }

                    ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.CameraPreset);

                    break;
                case FinalConst.CMD_Type_MinorDeviceVolume:
                    // Byte 11 is stored as the secondary device volume before the view models are
                    // notified.
                    DeviceData.MinorDeiceVolumeValue = Package[11];
                    ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.NewMinorVolume);
                    break;
                case FinalConst.CMD_Type_SaveUserName:
                    {
                        int from = (Package[7] * 256 + Package[8]);
                        // The messenger key is the sender field as four uppercase hex digits
                        // followed by 7B, so sender 0x0012 gives 00127B.
                        string deviceAddr = from.ToString("x4").ToUpper() + "7B";
                        List<byte> userNameData = new List<byte>();
                        // Copies byte 11, the length byte 12 and the Package[12] bytes after it,
                        // stopping at the end of the frame. For example, a byte 12 of 5 copies
                        // bytes 11 to 17.
                        for (int i = 0; i < Package[12] + 2 && 11 + i < Package.Count; ++i)
                        {
                            userNameData.Add(Package[11 + i]);
                        }

                        ViewModelCommunication.MyMessager.Notify(deviceAddr, userNameData.ToArray());
                    }
                    break;
                case FinalConst.CMD_Type_FIFO:
                    // Forwards byte 12 under the messenger key 0x7e.
                    ViewModelCommunication.MyMessager.Notify("0x7e", Package[12]);
                    break;
                default:
                    m_recCmd.Clear();
                    break;
            }
        }
        
        /// <summary>
        /// Closes whichever client Client() reports as connected; if neither is connected, the call
        /// is skipped. Then, on the UI thread, it performs the same state reset as the timeout
        /// path, including the disconnected notification.
        /// </summary>
        internal void Disconnect()
        {
            Client()?.disConnect();
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                OnConnected = false;
                ack_timer.Stop();
                FristACK = false;
                pre_ACK = null;
                m_recCmd.Clear();
                ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.OnConnected, false);
            }));
        }

        private Byte[] GetMessageData(List<Byte> list)
        {
            Byte[] data = list.ToArray();
            Byte[] result = new Byte[list.Count - 13];

            Array.Copy(data, 11, result, 0, result.Length);
            return result;
        }
    }
}
