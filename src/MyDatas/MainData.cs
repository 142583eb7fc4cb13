/*
 * Holds the single shared copy of the main device's ten-entry EQ table (eight EQ bands, then two
 * crossover filters) and turns it into command frames that CMDSender sends over whichever client
 * is connected. Parameters are stored as indexes into lookup tables: ParamOfEQ turns them into
 * EQParam values, CheckEQParam clamps incoming edits, and Sendcmd_EQAdjust and Sendcmd_EQLoad pack
 * them into bytes with a reordered channel number. Most Sendcmd_ methods send at once. EQ
 * adjustments and volume changes are instead pushed onto stacks that an 80 ms timer drains, and
 * that timer runs only while the connection message reports true. Save and Load keep the same
 * table either as a serialized .bin object or as raw .csft bytes, and Load resends the whole table
 * when the device is connected.
 */
using CommLibrary;
using DCS_100.Model;
using Lib.Controls;
using Lib.Controls.Event;
using LocalizationLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using DCS_100.Model.Data;
using DCS_100.Properties;
using DCS_100.MyInformations;
using VersionLib;
using DCS_100.MyViewModels;

namespace DCS_100.MyDatas
{
    /// <summary>
    /// The constructor is private, so DCS100data is the only instance and every caller shares its
    /// EQ table and send queues.
    /// </summary>
    class MainData
    {
        //members
        public static DCS_100.MyDatas.MainData DCS100data = new MainData();
        /// <summary>
        /// Indexes 0–7 hold EQ bands and 8–9 the crossovers; every loop below assumes m_eqEdit has
        /// exactly ten entries in that order.
        /// </summary>
        private Lib.Controls.CHEdit _m_ChanelEdit = new Lib.Controls.CHEdit(10); //8 EQs, 2 High&Low pass

        private int[] _Password;
        private int[] _InputPassword;

        /// <summary>
        /// Static and created in the constructor only if still null; the EQ, bypass, switch, flat,
        /// vote and talk-request sends all pass this same object.
        /// </summary>
        public static CommLibrary.DeviceProvision devProvision;
        /// <summary>
        /// Set true at the start of each timer tick and cleared after a frame is sent, so one tick
        /// sends at most one queued frame.
        /// </summary>
        private bool SendReady = false;
        private byte firmwareVersion = 0;//虚拟设备的FirmwareVersion部分

        /// <summary>
        /// Becomes the first byte of every PTZ trace frame; it stays 1 until Sendcmd_CameraControl
        /// stores CameraSetting[2] here.
        /// </summary>
        private int CameraProtocolType = 1;
        public int[] Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
            }
        }
        public int[] InputPassword
        {
            get
            {
                return _InputPassword;
            }
            set
            {
                _InputPassword = value;
            }
        }
        public Lib.Controls.CHEdit m_ChanelEdit
        {
            get
            {
                return _m_ChanelEdit;
            }
            set
            {
                _m_ChanelEdit = value;
            }
        }
        public VersionInformation MainDeviceData { get; private set; }

        public byte FirmwareVersion { get => firmwareVersion; set => firmwareVersion = value; }

        /// <summary>
        /// AutoReset is left at its default, so Elapsed fires every 80 ms while started; it runs on
        /// a thread-pool thread, which is why both stacks are locked.
        /// </summary>
        private System.Timers.Timer SendTimer = new System.Timers.Timer(80);  // Timer for 80

        /// <summary>
        /// Each volume entry is 2 bytes (monitor, speaker) and each EQ entry is a 7-byte frame from
        /// Sendcmd_EQAdjust; only the top entry is ever sent.
        /// </summary>
        private Stack<byte[]> _VolumnStack = new Stack<byte[]>();
        private Stack<byte[]> _EQStack = new Stack<byte[]>();
        /// <summary>
        /// The handler is attached here, but the timer stays stopped until
        /// OnConnectionChanged(true), so entries queued before a connection wait on the stacks.
        /// </summary>
        private MainData()
        {
            Password = new int[4];
            InputPassword = new int[4];
            SendTimer.Elapsed += SendTimer_Elapsed;
            SetUser_EQFlat();
            if (devProvision == null)
            {
                devProvision = new CommLibrary.DeviceProvision() { pMachineID = FinalConst.Machine_ID, pDeviceID = FinalConst.Device_ID };
            }

            // Fixed identity values for the main device; nothing in this class changes them after
            // construction.
            MainDeviceData = new VersionInformation()
            {
                AppID = 12,
                DeviceID = 12,
                MachineType = 12,
                ReleaseVersion = "SoftwareVersion1.0",
                HardwareVersion = "HarewareVersion1.0"
            };
            // Connection state reaches this class only through this message; OnConnectionChanged
            // starts or stops the send timer to match it.
            DCS_100.Model.ViewModelCommunication.MyMessager.Register<bool>(DCS_100.Model.ViewModelCommunication.OnConnected, OnConnectionChanged);
        }

        /// <summary>
        /// Stopping the timer does not clear the stacks, so whatever was queued while disconnected
        /// is sent on the first tick after the connection returns.
        /// </summary>
        private void OnConnectionChanged(bool obj)
        {
            if(obj)
            {
                SendTimer.Start();
            }
            else
            {
                SendTimer.Stop();
            }
        }

        /// <summary>
        /// Throttles EQ and volume traffic so each 80 ms tick sends at most one frame. Pop takes
        /// the newest request and Clear drops the older ones, so a fast slider sweep only sends its
        /// last position. When both stacks hold data, the EQ frame goes first and the volume frame
        /// waits for the next tick. The newest entry is taken and the stack cleared under the lock
        /// its pushes take, and sent after it, so a push made during the send waits for the next
        /// tick instead of being cleared unsent.
        /// </summary>
        private void SendTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            SendReady = true;

            if (SendReady && _EQStack.Count != 0)
            {
                byte[] eqValue;
                lock (_EQStack)
                {
                    eqValue = _EQStack.Pop();
                    _EQStack.Clear();
                }
                // Client() is looked up again for each send, so the frame goes over whichever link
                // reports connected at that moment.
                CMDSender.SendCMD_EQAdjust(Client(), eqValue,devProvision);
                SendReady = false;
            }

            if (SendReady && _VolumnStack.Count != 0)
            {
                byte[] volume;
                lock (_VolumnStack)
                {
                    volume = _VolumnStack.Pop();
                    _VolumnStack.Clear();
                }
                CMDSender.SendCMD_VolumeChange(Client(), volume);
                SendReady = false;
            }
        }
        /// <summary>
        /// Resets all ten entries to filter 0, gain index 36, Q index 35 and no bypass, and sets
        /// each frequency from FrequencyArray by position; it also clears the global bypass. It
        /// only changes local state and sends nothing.
        /// </summary>
        public void SetUser_EQFlat()
        {
            int numChannel = 10;
            for (byte i = 0; i < numChannel; i++)
            {
                m_ChanelEdit.m_eqEdit[i].eq_byPass = 0;
                m_ChanelEdit.m_eqEdit[i].eq_Filterindex = 0;
                m_ChanelEdit.m_eqEdit[i].eq_freqindex = DCS_100.Model.FinalConst.FrequencyArray[i];
                // ParamOfFlatEQ forces this same gain index.
                m_ChanelEdit.m_eqEdit[i].eq_gainindex = 36;
                m_ChanelEdit.m_eqEdit[i].eq_qfactorindex = 35;
            }
            m_ChanelEdit.eqAll_bypas = 0;
        }
        /// <summary>
        /// eqindex is ignored; the result has only ByPass set to 1 and every other field left at
        /// its default.
        /// </summary>
        public EQParam ParamofEQ_AllBypass(int eqindex)
        {
            EQParam eqparm = new EQParam()
            {
                ByPass = 1
            };
            return eqparm;
        }
        /// <summary>
        /// Builds display values from the stored indexes through table lookups. Only the frequency
        /// index is clamped here (for example, 350 becomes 300), so the gain and Q indexes must
        /// already be valid table positions.
        /// </summary>
        public EQParam ParamOfEQ(int eqindex)
        {
            EQParam eqparm = new EQParam();
            int freqindex = m_ChanelEdit.m_eqEdit[eqindex].eq_freqindex;
            int gainindex = m_ChanelEdit.m_eqEdit[eqindex].eq_gainindex;
            int QFactorindex = m_ChanelEdit.m_eqEdit[eqindex].eq_qfactorindex;
            int Filterindex = m_ChanelEdit.m_eqEdit[eqindex].eq_Filterindex;
            byte ByPassindex = m_ChanelEdit.m_eqEdit[eqindex].eq_byPass;
            if (freqindex > 300)
                freqindex = 300;
            if (freqindex < 0)
                freqindex = 0;
            eqparm.Freq = FFTConstaint.FreqTable[freqindex];
            eqparm.Gain = FFTConstaint.EqGain[gainindex];
            // The crossovers at indexes 8 and 9 take a fixed Q of 0.05 instead of the Q table
            // value.
            if (eqindex >= 8)
            {
                eqparm.QValue = 0.05;
            }
            else
            {
                eqparm.QValue = StrValueTables.QVFactorTable[QFactorindex];

            }
            // For EQ bands, the filter type is the stored index plus one, so 0 gives type 1. For
            // crossovers, the stored index is cast to XoverType and mapped through
            // getFilterWithType.
            if (eqindex >= 0 && eqindex < 8)
            {
                eqparm.TypeFilter = Filterindex + 1;
            }
            else
            {

                FFTConstaint.XoverType xoverType = (FFTConstaint.XoverType)Filterindex;
                Filterindex = FFTConstaint.getFilterWithType(xoverType);
                eqparm.TypeFilter = Filterindex;
            }
            eqparm.ByPass = ByPassindex;
            return eqparm;
        }


        /// <summary>
        /// Same mapping as ParamOfEQ, except the gain index is fixed and the frequency index is
        /// looked up without clamping.
        /// </summary>
        public EQParam ParamOfFlatEQ(int eqindex)
        {
            EQParam eqparm = new EQParam();
            int freqindex = m_ChanelEdit.m_eqEdit[eqindex].eq_freqindex;
            int gainindex = 36;//setting gain as 0 in flat mode
            int QFactorindex = m_ChanelEdit.m_eqEdit[eqindex].eq_qfactorindex;
            int Filterindex = m_ChanelEdit.m_eqEdit[eqindex].eq_Filterindex;
            byte ByPassindex = m_ChanelEdit.m_eqEdit[eqindex].eq_byPass;
            eqparm.Freq = FFTConstaint.FreqTable[freqindex];
            eqparm.Gain = FFTConstaint.EqGain[gainindex];
            if (eqindex >= 8)
            {
                eqparm.QValue = 0.05;
            }
            else
            {
                eqparm.QValue = StrValueTables.QVFactorTable[QFactorindex];

            }
            if (eqindex >= 0 && eqindex < 8)
            {
                eqparm.TypeFilter = Filterindex + 1;
            }
            else
            {

                FFTConstaint.XoverType xoverType = (FFTConstaint.XoverType)Filterindex;
                Filterindex = FFTConstaint.getFilterWithType(xoverType);
                eqparm.TypeFilter = Filterindex;
            }
            eqparm.ByPass = ByPassindex;
            return eqparm;
        }
        /// <summary>
        /// For each of the ten entries, replaces out-of-range values with defaults, writing them
        /// back into the caller's array, and copies the results into DCS100data. Bands allow filter
        /// 0–2, frequency 0–300, gain 12–60 (otherwise 12, so 70 becomes 12), Q 0–100 and bypass
        /// 0–1. For the crossovers, only filter (0–30) and frequency are checked and copied.
        /// EQ_Edit needs at least ten entries.
        /// </summary>
        public void CheckEQParam(EQEdit[] EQ_Edit)
        {
            for (int i = 0; i < 10; i++) //8 EQ, 2 crossover
            {
                if (i < 8)
                {
                    if (EQ_Edit[i].eq_Filterindex < 0 || EQ_Edit[i].eq_Filterindex > 2)
                        EQ_Edit[i].eq_Filterindex = 0;
                    MainData.DCS100data.m_ChanelEdit.m_eqEdit[i].eq_Filterindex = EQ_Edit[i].eq_Filterindex;
                    if (EQ_Edit[i].eq_freqindex < 0 || EQ_Edit[i].eq_freqindex > 300)
                        EQ_Edit[i].eq_freqindex = 0;
                    MainData.DCS100data.m_ChanelEdit.m_eqEdit[i].eq_freqindex = EQ_Edit[i].eq_freqindex;
                    if (EQ_Edit[i].eq_gainindex < 12 || EQ_Edit[i].eq_gainindex > 60)
                        EQ_Edit[i].eq_gainindex = 12;
                    MainData.DCS100data.m_ChanelEdit.m_eqEdit[i].eq_gainindex = EQ_Edit[i].eq_gainindex;
                    if (EQ_Edit[i].eq_qfactorindex < 0 || EQ_Edit[i].eq_qfactorindex > 100)
                        EQ_Edit[i].eq_qfactorindex = 0;
                    MainData.DCS100data.m_ChanelEdit.m_eqEdit[i].eq_qfactorindex = EQ_Edit[i].eq_qfactorindex;
                    if (EQ_Edit[i].eq_byPass < 0 || EQ_Edit[i].eq_byPass > 1)
                        EQ_Edit[i].eq_byPass = 0;
                    MainData.DCS100data.m_ChanelEdit.m_eqEdit[i].eq_byPass = EQ_Edit[i].eq_byPass;
                }
                else
                {
                    if (EQ_Edit[i].eq_Filterindex < 0 || EQ_Edit[i].eq_Filterindex > 30)
                        EQ_Edit[i].eq_Filterindex = 0;
                    MainData.DCS100data.m_ChanelEdit.m_eqEdit[i].eq_Filterindex = EQ_Edit[i].eq_Filterindex;
                    if (EQ_Edit[i].eq_freqindex < 0 || EQ_Edit[i].eq_freqindex > 300)
                        EQ_Edit[i].eq_freqindex = 0;
                    MainData.DCS100data.m_ChanelEdit.m_eqEdit[i].eq_freqindex = EQ_Edit[i].eq_freqindex;
                }
            }
        }
        /// <summary>
        /// ComCilent.comCilent is checked before NetCilent.netCilent; when neither reports
        /// connected, null is returned and handed to CMDSender as is.
        /// </summary>
        private CommLibrary.Cilent Client()
        {

            if (CommLibrary.ComCilent.comCilent.isConnected())
                return CommLibrary.ComCilent.comCilent;

            else if (CommLibrary.NetCilent.netCilent.isConnected())
                return CommLibrary.NetCilent.netCilent;

            else
                return null;
        }


        /****************************CMD SENDING************************************/

        //发送一个快速确认连接的协议, 两次发送, 中间间隔30ms
        public void Sendcmd_ACK_Quick()
        {
            // Thread.Sleep blocks the calling thread for the gap, and Client() is looked up again
            // for the second send.
            CMDSender.SendCMD_ACKQuick(Client());
            Thread.Sleep(30);
            CMDSender.SendCMD_ACKQuick(Client());
        }
        public void Sendcmd_ACK()
        {
            CMDSender.SendCMD_ACK(Client());
        }
        //获取设备名
        public void Sendcmd_GetDeviceName()
        {
            CMDSender.SendCMD_GetDeviceName(Client());
        }
        public void Sendcmd_ReCall()
        {
            CMDSender.SendCMD_ReCall(Client());
        }
        /// <summary>
        /// Both values are cast to byte, so only the low 8 bits are kept (300 becomes 44). The
        /// frame is only queued, and it goes out on a later tick once no EQ frame is pending.
        /// </summary>
        public void Sendcmd_volumechange(int MonitorVol, int SpeakerVol)
        {
            // only call CMDSender when timer is true
            byte[] Volume = { (byte)MonitorVol, (byte)SpeakerVol };
            lock (_VolumnStack) _VolumnStack.Push(Volume);
        }
        public void Sendcmd_discusschange(int Current_Allow_Num)
        {
            CMDSender.SendCMD_DiscussChange(Client(), Current_Allow_Num);
        }
        /// <summary>
        /// Sent at once with the current eqAll_bypas value, bypassing the timer queue.
        /// </summary>
        public void Sendcmd_EQAllBypass()
        {
            CMDSender.SendCMD_EQAllBypass(Client(), m_ChanelEdit.eqAll_bypas, devProvision);
        }
        public void Sendcmd_Switch(int switchnum)
        {
            CMDSender.SendCMD_Switch(Client(), switchnum, devProvision);
        }
        public void Sendcmd_EQflat(int reset)
        {
            CMDSender.SendCMD_EQFlat(Client(), reset, devProvision);
        }
        ///<summary>
        ///Before using this method, you must check the EQ parameters.
        ///The code checker is set in the OnclickAction when click OK button.
        ///Use this CheckEQParam().
        ///</summary>
        public void Sendcmd_EQAdjust(int eqindex)
        {
            // Frame layout: [0] device channel, [1] filter, [2] frequency hundreds, [3] frequency
            // remainder, [4] Q index, [5] gain index minus 12, [6] bypass.
            byte[] eqvalue = new byte[7];
            eqvalue[1] = m_ChanelEdit.m_eqEdit[eqindex].eq_Filterindex;
            // A nonzero crossover filter index is shifted up by 3 (for example, 2 is sent as 5); 0
            // is sent unchanged.
            if (eqvalue[1] != 0 && eqindex >= 8)
                eqvalue[1] += 3;

            // The frequency index is split into two bytes; for example, 257 is sent as 2 and 57,
            // which Load rebuilds as 2*100+57.
            eqvalue[2] = (byte)(m_ChanelEdit.m_eqEdit[eqindex].eq_freqindex / 100);
            eqvalue[3] = (byte)(m_ChanelEdit.m_eqEdit[eqindex].eq_freqindex % 100);
            eqvalue[4] = m_ChanelEdit.m_eqEdit[eqindex].eq_qfactorindex;
            // Gain is sent relative to index 12, so the flat index 36 is sent as 24.
            eqvalue[5] = (byte)(m_ChanelEdit.m_eqEdit[eqindex].eq_gainindex - 12);
            eqvalue[6] = m_ChanelEdit.m_eqEdit[eqindex].eq_byPass;
            // Maps table position to device channel: crossovers 8 and 9 become 0 and 1, bands 0–7
            // become 2–9, and then channels 0 and 1 are swapped. For example, index 8 goes to
            // channel 1, index 9 to channel 0 and band 0 to channel 2.
            if (eqindex >= 8)
            {
                eqindex -= 8;
            }
            else
            {
                eqindex += 2;
            }
            if (eqindex == 0)
            {
                eqindex = 1;
            }
            else if (eqindex == 1)
                eqindex = 0;
            eqvalue[0] = (byte)eqindex;

            // All bands share one stack, so if several bands change within one 80 ms tick, only
            // the frame pushed last is sent and the rest are cleared.
            lock (_EQStack) _EQStack.Push(eqvalue);
        }
        /// <summary>
        /// Sends the whole table at once as 61 bytes: ten 6-byte blocks, each laid out like
        /// Sendcmd_EQAdjust's frame without the channel byte. Each block is placed at channel*6
        /// using the same channel mapping, so band 0 goes to channel 2 and fills bytes 12–17.
        /// </summary>
        public void Sendcmd_EQLoad()
        {
            byte[] eqvalue = new byte[61];
            for (int eqindex = 0; eqindex < 10; eqindex++)
            {
                byte[] eqparam = new byte[6];
                eqparam[0] = DCS100data.m_ChanelEdit.m_eqEdit[eqindex].eq_Filterindex;
                if (eqparam[0] != 0 && eqindex >= 8)
                    eqparam[0] += 3;
                eqparam[1] = (byte)(DCS100data.m_ChanelEdit.m_eqEdit[eqindex].eq_freqindex / 100);
                eqparam[2] = (byte)(DCS100data.m_ChanelEdit.m_eqEdit[eqindex].eq_freqindex % 100);
                eqparam[3] = DCS100data.m_ChanelEdit.m_eqEdit[eqindex].eq_qfactorindex;
                eqparam[4] = (byte)(DCS100data.m_ChanelEdit.m_eqEdit[eqindex].eq_gainindex - 12);
                eqparam[5] = DCS100data.m_ChanelEdit.m_eqEdit[eqindex].eq_byPass;

                int UserChannel = 0;
                if (eqindex >= 8)
                {
                    UserChannel = eqindex - 8;
                }
                else
                {
                    UserChannel = eqindex + 2;
                }
                if (UserChannel == 0)
                {
                    UserChannel = 1;
                }
                else if (UserChannel == 1)
                    UserChannel = 0;
                Array.Copy(eqparam, 0, eqvalue, UserChannel * 6, 6);
            }
            // Any nonzero global bypass is sent as 1.
            eqvalue[60] = DCS100data.m_ChanelEdit.eqAll_bypas == 0 ? (byte)0x00 : (byte)0x01;
            CMDSender.SendCMD_EQLoad(Client(), eqvalue, devProvision);
        }
        public void Sendcmd_MusicControl(byte MusicCMD)
        {
            CMDSender.SendCMD_Mp3Control(Client(), MusicCMD);
        }
        public void Sendcmd_VoteControl(bool isstop)
        {
            CMDSender.SendCMD_VoteControl(Client(), isstop, devProvision);
        }
        public void Sendcmd_Repeat(byte isRepeat)
        {
            CMDSender.SendCMD_Repeat(Client(), isRepeat);
        }
        public void Sendcmd_Record(byte isRecord)
        {
            CMDSender.SendCMD_Record(Client(), isRecord);
        }
        public void Sendcmd_TalkRequest(bool PriorityTalk, int? TalkID, bool Request)
        {
            // Nothing is sent when TalkID is null.
            if (TalkID != null)
            {
                CMDSender.SendCMD_TalkRequest(Client(), PriorityTalk, TalkID.Value, Request, devProvision);
            }
        }
        public void Sendcmd_FBCAutoSet(int TalkID, int MonitorVol, int SpeakerVol)
        {
            CMDSender.SendCMD_FBCAutoSet(Client(), MonitorVol, SpeakerVol, TalkID);
        }

        public void Sendcmd_FBCBypass(byte Bypass)
        {
            CMDSender.SendCMD_FBCBypass(Client(), Bypass);
        }
        public void Sendcmd_LockMessage(byte[] Msg)
        {
            // This and the sends below check SystemModel's OnConnected and send nothing while it
            // is false.
            if (DCS_100.Model.SystemModel.GetInstance().OnConnected)
            {
                CMDSender.SendCMD_Lock(Client(), Msg);
            }

        }
        public void Sendcmd_LockSystem()
        {
            if (DCS_100.Model.SystemModel.GetInstance().OnConnected)
            {
                CMDSender.SendCMD_LockBtnClick(Client());
            }
        }
        public void Sendcmd_ForbidSingleToTalk(int TalkID, bool isForbidden)
        {
            if (DCS_100.Model.SystemModel.GetInstance().OnConnected)
            {
                CMDSender.SendCMD_ForbidSingleToTalk(Client(), TalkID, isForbidden);
            }

        }
        public void Sendcmd_ForbidAllToTalk(bool isForbidden)
        {
            if (DCS_100.Model.SystemModel.GetInstance().OnConnected)
            {
                CMDSender.SendCMD_ForbidAllToTalk(Client(), isForbidden);
            }
        }
        public void Sendcmd_CameraControl(byte[] CameraSetting)
        {
            // The protocol type is stored even when not connected, so a later PTZ trace uses it;
            // CameraSetting must hold at least three bytes.
            CameraProtocolType = CameraSetting[2];
            if (DCS_100.Model.SystemModel.GetInstance().OnConnected)
            {

                CMDSender.SendCMD_CameraControl(Client(), CameraSetting);
            }
        }
        public void Sendcmd_PTZControl(byte[] cmd)
        {
            if (DCS_100.Model.SystemModel.GetInstance().OnConnected)
            {

              
                CMDSender.SendCMD_PTZControl(Client(), cmd);
            }
        }
        public void Sendcmd_PTZEditPreset(byte[] cmd)
        {
            if (DCS_100.Model.SystemModel.GetInstance().OnConnected)
            {
                CMDSender.SendCMD_PTZEditPreset(Client(), cmd);
            }
        }
        public void Sendcmd_PTZTrace(int TalkID)
        {
            if (DCS_100.Model.SystemModel.GetInstance().OnConnected)
            {
                // TalkID is split high byte first; for example, 300 becomes 1 and 44, so only
                // values below 65536 survive the split.
                byte[] PTZTraceData = new byte[] { (byte)CameraProtocolType, (byte)(TalkID / 256), (byte)(TalkID % 256) };
                CMDSender.SendCMD_PTZTrace(Client(), PTZTraceData);
            }

        }
        public void SendCMD_SignIn(bool start)
        {
            if (DCS_100.Model.SystemModel.GetInstance().OnConnected)
            {
                // The start flag goes in the first byte, and the second byte stays 0.
                byte[] SignInStartData = new byte[2];
                SignInStartData[0] = start ? (byte)1 : (byte)0;
                CMDSender.SendCMD_SignIn(Client(), SignInStartData);
            }
        }
        public void SendCMD_FIFO(bool isFIFO)
        {
            if (DCS_100.Model.SystemModel.GetInstance().OnConnected)
            {
                byte[] FIFOData = new byte[2];
                // Unlike sign-in, the flag goes in the second byte, and the first stays 0.
                FIFOData[1] = isFIFO ? (byte)0x01 : (byte)0x00;
                CMDSender.SendCMD_FIFO(Client(), FinalConst.Machine_ID, FinalConst.Device_ID, FIFOData);
            }
        }
        public void SendCMD_ReturnUserName()
        {
            if (DCS_100.Model.SystemModel.GetInstance().OnConnected)
            {

                CMDSender.SendCMD_ReturnUserName(Client(), 0xFFFE, 0x0000);
            }
        }


        /// <summary>
        /// Builds a 60-byte raw image, six bytes per entry in table order without the channel
        /// mapping. Gain is stored as the full index, not minus 12. This image is written only when
        /// saveAsBin is false; otherwise the table is converted to ChannelEdit and serialized.
        /// </summary>
        public void Save(bool saveAsBin = true)
        {
            List<byte> list = new List<byte>();
            for (int i = 0; i < 10; i++)
            {
                list.Add(DCS100data.m_ChanelEdit.m_eqEdit[i].eq_Filterindex);
                list.Add((byte)(DCS100data.m_ChanelEdit.m_eqEdit[i].eq_freqindex / 100));
                list.Add((byte)(DCS100data.m_ChanelEdit.m_eqEdit[i].eq_freqindex % 100));
                list.Add(DCS100data.m_ChanelEdit.m_eqEdit[i].eq_qfactorindex);
                list.Add((byte)(DCS100data.m_ChanelEdit.m_eqEdit[i].eq_gainindex));
                list.Add(DCS100data.m_ChanelEdit.m_eqEdit[i].eq_byPass);
            }
            byte[] eqvalue = list.ToArray();
            // 1st: where to save
            if (saveAsBin)
            {
                ChannelEdit channelEdit = ExtendedConvert.ToNewChannelEdit(DCS100data.m_ChanelEdit);
                // CreateDir's result is joined directly to the file name, so the .bin and .csft
                // files sit side by side in the same folder.
                string filename = MyDirectoryOperator.CreateDir("MainData") + "MainDevice.bin";
                Serializer.SaveBinFile(channelEdit, filename);
                MessageBox.Show("Save successfully");
            }
            else
            {
                string filename = MyDirectoryOperator.CreateDir("MainData") + "MainDevice.csft";
                if (CommLibrary.IOBinaryOperation.writeBinaryToFile(filename, eqvalue))
                {
                    MessageBox.Show("Save successfully");
                }
                else
                {
                    MessageBox.Show("Fail to save");
                }
            }
        }

        /// <summary>
        /// When both files exist, the .csft file takes precedence over the .bin file. After either
        /// one loads, the full table is pushed with Sendcmd_EQLoad if the device is connected.
        /// </summary>
        public void Load()
        {
            string name = "MainDevice";
            string filen = MyDirectoryOperator.CreateDir("MainData") + name + ".csft";
            string filename = MyDirectoryOperator.CreateDir("MainData") + name + ".bin";
            if (File.Exists(filen))
            {
                // The raw path reads six bytes for each of the ten entries, so the file must hold
                // at least 60 bytes in the order Save writes them.
                int iCount = (int)CommLibrary.IOBinaryOperation.fileLength(filen);
                byte[] eqvalue = new byte[iCount];     //save the read value
                eqvalue = CommLibrary.IOBinaryOperation.readBinaryFile(filen, iCount);
                int j = 0;
                for (int i = 0; i < 10; i++)
                {
                    MainData.DCS100data.m_ChanelEdit.m_eqEdit[i].eq_Filterindex = eqvalue[j++];
                    // C# evaluates operands left to right, so the first byte read is the hundreds
                    // part and the second the remainder; for example, 2 and 57 give 257.
                    MainData.DCS100data.m_ChanelEdit.m_eqEdit[i].eq_freqindex = eqvalue[j++] * 100 + eqvalue[j++];
                    MainData.DCS100data.m_ChanelEdit.m_eqEdit[i].eq_qfactorindex = eqvalue[j++];
                    MainData.DCS100data.m_ChanelEdit.m_eqEdit[i].eq_gainindex = eqvalue[j++];
                    MainData.DCS100data.m_ChanelEdit.m_eqEdit[i].eq_byPass = eqvalue[j++];
                }
                if (DCS_100.Model.SystemModel.GetInstance().OnConnected)
                {
                    DCS100data.Sendcmd_EQLoad(); //Send the saved value to Main Device
                }
            }
            else
            {
                if (File.Exists(filename))
                {
                    var channelEdit = Serializer.ReadBinFile(filename) as ChannelEdit;
                    // The setter swaps in a new object, so any code still holding the previous
                    // m_ChanelEdit reference keeps the old values.
                    DCS100data.m_ChanelEdit = ExtendedConvert.ToOldChannelEdit(channelEdit);
                    if (DCS_100.Model.SystemModel.GetInstance().OnConnected)
                    {
                        DCS100data.Sendcmd_EQLoad(); //Send the saved value to Main Device
                    }
                    MessageBox.Show("Load successfully");
                }
                else
                {
                    MessageBox.Show("File do not exist");
                }
            }
        }
    }
}
