/*
 * Holds the editable four-band parametric EQ and compressor settings of a secondary device, and
 * turns them into byte arrays that CMDSender sends over whichever client link is connected.
 * Per-band PEQ edits and compressor edits are not sent at once: they are pushed onto two stacks,
 * and an 80 ms timer, running only while the connection message last reported true, sends the
 * newest array from each stack and drops the rest. Load, recall, flat, bypass and volume commands
 * go out at once. The settings can also be saved to and loaded from binary files, and a load
 * re-sends the whole block when a device is connected. A static instance is created by the static
 * constructor.
 */
using CommLibrary;
using DCS_100.Model;
using FFT;
using Lib.Controls;
using System.Collections.Generic;
using System.Timers;
using System.Windows;

namespace DCS_100.MyDatas
{
    public class MinorData
    {
        /// <summary>
        /// Assigned by the static constructor; every instance, this one included, registers its own
        /// connection handler in the instance constructor.
        /// </summary>
        public static MinorData SecondaryDeviceData;

        private bool readySend;
        public CHEdit M_ChanelEdit { get => _m_ChanelEdit; set => _m_ChanelEdit = value; }
        public LimitEdit LimitEdit { get => _LimitEdit; set => _LimitEdit = value; }
        /// <summary>
        /// Built with 4, matching the four bands that the save and load loops walk and that the PEQ
        /// load packs.
        /// </summary>
        private CHEdit _m_ChanelEdit = new CHEdit(4);
        private LimitEdit _LimitEdit = new LimitEdit();
        /// <summary>
        /// Fires every 80 ms while started; Elapsed runs on a thread-pool thread, which is why both
        /// stacks are locked.
        /// </summary>
        private Timer SendTimer = new Timer(80);
        /// <summary>
        /// Pending 5-byte per-band PEQ arrays from SendCMD_PEQSetting; each tick sends only the top
        /// one and clears the rest, so several edits within one interval collapse into the last.
        /// </summary>
        private Stack<byte[]> _PEQStack = new Stack<byte[]>();
        /// <summary>
        /// Pending 6-byte compressor arrays from SendCMD_CompressorSetting, drained the same way as
        /// the PEQ stack.
        /// </summary>
        private Stack<byte[]> _COMPStack = new Stack<byte[]>();

        public byte AllCOMPBypassOn { get; set; }
        public byte AllPEQBypassOn { get; set; }


        public MinorData()
        {
            SendTimer.Elapsed += SendTimer_Elapsed;
            // The timer starts on a true OnConnected message and stops on false, so queued edits
            // are not sent while disconnected and stay on the stacks until the next connection.
            ViewModelCommunication.MyMessager.Register<bool>(ViewModelCommunication.OnConnected, OnConnectionChanged);
        }

        private void OnConnectionChanged(bool obj)
        {
            if (obj) SendTimer.Start();
            else SendTimer.Stop();
        }

        static MinorData()
        {
            SecondaryDeviceData = new MinorData();
        }
        private void SendTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Taken and cleared under the lock the pushes take, and sent after it, so a change
            // pushed during the send goes out on the next tick.
            if (_PEQStack.Count != 0)
            {
                byte[] data;
                lock (_PEQStack)
                {
                    data = _PEQStack.Pop();
                    _PEQStack.Clear();
                }
                CMDSender.SendCMD_PEQSetting(Client(), data , MachineType, DeviceID);
            }
            if (_COMPStack.Count != 0)
            {
                byte[] data;
                lock (_COMPStack)
                {
                    data = _COMPStack.Pop();
                    _COMPStack.Clear();
                }
                CMDSender.SendCMD_CompressorSetting(Client(), data, MachineType, DeviceID);
            }
        }

       
        /// <summary>
        /// Static, so every instance stamps the same machine type and device ID on each command it
        /// sends.
        /// </summary>
        public static byte MachineType { get; set; }
        public static int DeviceID { get; set; }

        /// <summary>
        /// Turns a band's stored table indices into real values by looking each one up in its
        /// table; out-of-range indices throw from the array access.
        /// </summary>
        public EQParam ParamOfEQ(int eqindex)
        {
            EQParam param = new EQParam();
            int freqIndex = M_ChanelEdit.m_eqEdit[eqindex].eq_freqindex;
            int gainIndex = M_ChanelEdit.m_eqEdit[eqindex].eq_gainindex;
            int qFactorIndex = M_ChanelEdit.m_eqEdit[eqindex].eq_qfactorindex;
            int filterIndex = M_ChanelEdit.m_eqEdit[eqindex].eq_Filterindex;
            byte bypass = M_ChanelEdit.m_eqEdit[eqindex].eq_byPass;

            // The frequency table is chosen per band first, so the same freqIndex can mean a
            // different frequency on each band.
            param.Freq = FFTConstaint.FreqTables[eqindex][freqIndex];
            param.Gain = FFTConstaint.EqGain[gainIndex];
            param.QValue = StrValueTables.QVFactorTable[qFactorIndex];
            // Stored filter indices are zero-based while TypeFilter is one-based: index 0 gives
            // type 1, index 2 gives type 3.
            param.TypeFilter = filterIndex + 1;
            param.ByPass = bypass;
            return param;
        }


        /// <summary>
        /// Builds the flat-curve parameters for a band from fixed indices (frequency 0, gain 12, Q
        /// 14, filter type 1), keeping only the band's own bypass byte.
        /// </summary>
        public EQParam ParamOfFlatEQ(int eindex)
        {
            EQParam param = new EQParam();
            int freqIndex = 0;
            int gainIndex = 12;
            int qFactorIndex = 14;
            int filterIndex = 0;
            byte bypass = M_ChanelEdit.m_eqEdit[eindex].eq_byPass;

            param.Freq = FFTConstaint.FreqTables[eindex][freqIndex];
            param.Gain = FFTConstaint.EqGain[gainIndex];
            param.QValue = StrValueTables.QVFactorTable[qFactorIndex];
            param.TypeFilter = filterIndex + 1;
            param.ByPass = bypass;
            return param;
        }

        /// <summary>
        /// Keeps the band's frequency, takes gain from index 36 and forces ByPass to 1; QValue and
        /// TypeFilter are not set here, so they keep EQParam's initial values.
        /// </summary>
        public EQParam ParamOfFlatEQ_bypass(int eindex)
        {
            EQParam param = new EQParam();
            int freqIndex = M_ChanelEdit.m_eqEdit[eindex].eq_freqindex;
            int gainIndex = 36;
            byte bypass = M_ChanelEdit.m_eqEdit[eindex].eq_byPass;

            param.Freq = FFTConstaint.FreqTables[eindex][freqIndex];
            param.Gain = FFTConstaint.EqGain[gainIndex];
            param.ByPass = 1;
            int qFactorIndex = M_ChanelEdit.m_eqEdit[eindex].eq_qfactorindex;
            int filterIndex = M_ChanelEdit.m_eqEdit[eindex].eq_Filterindex;
            return param;
        }

        /// <summary>
        /// Prefers the serial link over the network link when both report connected, and returns
        /// null when neither is connected; every send in this class goes through it.
        /// </summary>
        private Cilent Client()
        {
            if (ComCilent.comCilent.isConnected())
                return ComCilent.comCilent;
            if (NetCilent.netCilent.isConnected())
                return NetCilent.netCilent;
            return null;
        }


        #region CompressorEQ Setting and etc



        /// <summary>
        /// Despite its name this only queues the data; the timer sends it. Byte order: bypass,
        /// attack, release, threshold, ratio, gain, with attack and release narrowed to a byte.
        /// </summary>
        public void SendCMD_CompressorSetting(LimitEdit limitEdit)
        {
            byte[] data = new byte[6];
            data[0] = limitEdit.limit_bypas;
            data[1] = (byte)limitEdit.limit_attack;
            data[2] = (byte)limitEdit.limit_release;
            data[3] = limitEdit.limit_threshold;
            data[4] = limitEdit.limit_ratio;
            data[5] = limitEdit.limit_gain;
            lock (_COMPStack) _COMPStack.Push(data);
        }


        /// <summary>
        /// Sends at once, not through the timer. Layout of the 11 bytes: byte 0 is the all-bands
        /// bypass, bytes 1 to 4 the gain indices of bands 0 to 3, bytes 5 to 8 their frequency
        /// indices.
        /// </summary>
        public void SendCMD_PEQLoad()
        {
            byte[] gain_data = new byte[11];
            gain_data[0] = M_ChanelEdit.eqAll_bypas;
            for (int g = 1; g < 5; g++)
            {
                gain_data[g] = (byte)M_ChanelEdit.m_eqEdit[g - 1].eq_gainindex;
                gain_data[g + 4] = (byte)M_ChanelEdit.m_eqEdit[g - 1].eq_freqindex;
            }

            // Bytes 9 and 10 take the q-factor indices of m_eqEdit[1] and m_eqEdit[2], since q - 8
            // gives 1 and 2.
            for (int q = 9; q < 11; q++)
            {
                gain_data[q] = M_ChanelEdit.m_eqEdit[q - 8].eq_qfactorindex;
            }
           
            CMDSender.SendCMD_PEQLoad(Client(), gain_data, MachineType, DeviceID);
        }

        /// <summary>
        /// Packs one band as all-bypass, band index, gain index, frequency index and q-factor
        /// index, then queues it for the timer. For index 2 the second byte is 2 and the rest come
        /// from m_eqEdit[2].
        /// </summary>
        public void SendCMD_PEQSetting(int index)
        {
            byte[] gain_data = new byte[5];
            gain_data[0] = M_ChanelEdit.eqAll_bypas;
            gain_data[1] = (byte)index;
            gain_data[2] = (byte)M_ChanelEdit.m_eqEdit[index].eq_gainindex;
            gain_data[3] = (byte)M_ChanelEdit.m_eqEdit[index].eq_freqindex;
            gain_data[4] = M_ChanelEdit.m_eqEdit[index].eq_qfactorindex;
            lock (_PEQStack) _PEQStack.Push(gain_data);
        }

        public void SendCMD_PEQRecall(byte[] data)
        {
            CMDSender.SendCMD_PEQRecall(Client(), data, MachineType, DeviceID);
        }

        public void SendCMD_PEQFlat()
        {
            // The flat commands carry a two-byte payload of zeros.
            CMDSender.SendCMD_PEQflat(Client(), new byte[2], MachineType, DeviceID);
        }

        public void SendCMD_PEQBypass(byte[] data)
        {
            CMDSender.SendCMD_PEQBypass(Client(), data, MachineType, DeviceID);
        }

        public void SendCMD_PEQAllBypass(byte[] data)
        {
            CMDSender.SendCMD_PEQAllBypass(Client(), data, MachineType, DeviceID);
        }


        public void SendCMD_COMPload(byte[] data)
        {
            CMDSender.SendCMD_COMPLoad(Client(), data, MachineType, DeviceID);
        }

        public void SendCMD_COMPRecall(byte[] data)
        {
            CMDSender.SendCMD_COMPRecall(Client(), data, MachineType, DeviceID);
        }

        public void SendCMD_COMPFlat()
        {
            CMDSender.SendCMD_COMPFlat(Client(), new byte[2], MachineType, DeviceID);
        }

        public void SendCMD_COMPBypass(byte[] data)
        {
            CMDSender.SendCMD_COMPBypass(Client(), data, MachineType, DeviceID);

        }

        public void SendCMD_COMPAllBypass(byte[] data)
        {
            CMDSender.SendCMD_COMPAllBypass(Client(), data, MachineType, DeviceID);

        }

        public void SendCMD_MinorVolumn(byte data)
        {
            // Wraps the single volume byte in a one-element array, the form CMDSender takes.
            CMDSender.SendCMD_MinorVolumn(Client(), new byte[] { data }, MachineType, DeviceID);

        }



        public void SavePEQ()
        {
            string path = MyDirectoryOperator.SaveFileDialog("eqbin", "SecondaryPEQ");
            // An empty or whitespace path, as from a cancelled dialog, ends the save with nothing
            // written and no message.
            if (string.IsNullOrWhiteSpace(path))
                return;
            // Copies the four bands into a separate serializable type, so the file holds indices
            // only, not the live edit objects.
            MyInformations.ChannelEdit channelEdit = new MyInformations.ChannelEdit(4);
            for (int i = 0; i < 4; i++)
            {
                channelEdit.EqualizerEdits[i] = new MyInformations.EqualizerEdit() {
                    FilterIndex = M_ChanelEdit.m_eqEdit[i].eq_Filterindex,
                    FreqIndex = M_ChanelEdit.m_eqEdit[i].eq_freqindex, 
                    QFactorIndex = M_ChanelEdit.m_eqEdit[i].eq_qfactorindex, 
                    GainIndex = M_ChanelEdit.m_eqEdit[i].eq_gainindex,
                    Bypass =  M_ChanelEdit.m_eqEdit[i].eq_byPass
                };
            }
            VersionLib.Serializer.SaveBinFile(channelEdit, path);
            MessageBox.Show("Save successfully");
        }
        public void LoadPEQ()
        {
            string path = MyDirectoryOperator.OpenFileDialog("eqbin", "SecondaryPEQ");
            // The availability check covers both a cancelled dialog and a file in use; either case
            // only shows the message box.
            if (MyFileOperator.IsFileAvailable(path))
            {
                var channelEdit = (VersionLib.Serializer.ReadBinFile(path)) as MyInformations.ChannelEdit;
                int index = 0;
                for (int i = 0; i < 4; i++)
                {
                    M_ChanelEdit.m_eqEdit[i].eq_Filterindex = channelEdit.EqualizerEdits[i].FilterIndex;
                    M_ChanelEdit.m_eqEdit[i].eq_freqindex = channelEdit.EqualizerEdits[i].FreqIndex;
                    M_ChanelEdit.m_eqEdit[i].eq_qfactorindex = channelEdit.EqualizerEdits[i].QFactorIndex;
                    M_ChanelEdit.m_eqEdit[i].eq_gainindex = channelEdit.EqualizerEdits[i].GainIndex;
                    M_ChanelEdit.m_eqEdit[i].eq_byPass = channelEdit.EqualizerEdits[i].Bypass;
                }
                // After the indices are written back, the device gets the whole PEQ block in one
                // load command, and only while connected.
                if (SystemModel.GetInstance().OnConnected) SendCMD_PEQLoad();
            }
            else
            {
                MessageBox.Show("File does not exist or file is in used");
            }
        }

        public void SaveCompressor()
        {
            string path = MyDirectoryOperator.SaveFileDialog("combin", "SecondaryCompressor");
            if (string.IsNullOrWhiteSpace(path))
                return;
            MyInformations.LimitEdit limitEdit = new MyInformations.LimitEdit()
            {
                Attack = LimitEdit.limit_attack,
                Bypass = LimitEdit.limit_bypas,
                Gain = LimitEdit.limit_gain,
                Ratio = LimitEdit.limit_ratio,
                Release = LimitEdit.limit_release,
                Threshold = LimitEdit.limit_threshold
            };
            VersionLib.Serializer.SaveBinFile(limitEdit, path);
            MessageBox.Show("Save successfully");
        }
        public void LoadCompressor()
        {
            // Mirrors LoadPEQ for the compressor: the six settings are read from the file and
            // copied onto the live LimitEdit.
            string path = MyDirectoryOperator.OpenFileDialog("combin", "SecondaryCompressor");
            if (MyFileOperator.IsFileAvailable(path))
            {
                var info = (VersionLib.Serializer.ReadBinFile(path)) as MyInformations.LimitEdit;
                LimitEdit.limit_attack = info.Attack;
                LimitEdit.limit_bypas = info.Bypass;
                LimitEdit.limit_gain = info.Gain;
                LimitEdit.limit_ratio = info.Ratio;
                LimitEdit.limit_release = info.Release;
                LimitEdit.limit_threshold = info.Threshold;
                if (SystemModel.GetInstance().OnConnected)
                {
                    // Same byte order as SendCMD_CompressorSetting, but sent at once as a load
                    // command instead of being queued for the timer.
                    List<byte> data = new List<byte>();
                    data.Add(LimitEdit.limit_bypas);
                    data.Add((byte)LimitEdit.limit_attack);
                    data.Add((byte)LimitEdit.limit_release);
                    data.Add(LimitEdit.limit_threshold);
                    data.Add(LimitEdit.limit_ratio);
                    data.Add(LimitEdit.limit_gain);
                    SendCMD_COMPload(data.ToArray());
                }
            }
            else
            {
                MessageBox.Show("File does not exist or file is in used");
            }
        }



        #endregion



        #region Some convert


        public void EQConvert()
        {

        }

        #endregion



    }
}
