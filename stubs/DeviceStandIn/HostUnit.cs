// Device stand-in: the state of the pretend DCS-100 host unit and its replies, in the form the
// program's ConnectionModel.ConvertData reads each reply.
using CommLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeviceStandIn
{
    /// <summary>
    /// Pretend host unit with three delegate units and one priority (chairman) unit online.
    /// Every method runs under one lock, so the network thread and the console can both call in.
    /// Replies go out through Send; with no program connected they are only printed.
    /// </summary>
    internal class HostUnit
    {
        // Reply header: machine 0x0C (the program accepts 12, 13, 14), device 0x1000.
        private const int MachineId = 0x0C;
        private const int DeviceId = 0x1000;

        public const string DeviceName = "DCS-100 StandIn";

        private static readonly byte[] Serial = { 0x31, 0x00, 0x12, 0x34, 0x56 };
        private static readonly byte[] Password = { 1, 2, 3, 4 };
        private const byte Firmware = 12;
        private const string FileName = "AGENDA01.MP3";

        private readonly object m_Lock = new object();

        public int PriorityUnit { get; } = 6660;
        public List<int> DelegateUnits { get; } = new List<int> { 6657, 6658, 6659 };

        private readonly List<int> m_Speaking = new List<int>();
        private readonly List<int> m_Silent = new List<int>();
        private bool m_PriorityOn;
        private int m_DiscussNum = 3;
        private byte m_MonitorVol = 20;
        private byte m_SpeakerVol = 24;

        private bool m_VoteRunning;
        private readonly Dictionary<int, int> m_Votes = new Dictionary<int, int>();

        private bool m_SignInOpen;
        private readonly List<int> m_SignedIn = new List<int>();

        /// <summary>
        /// Sends a whole frame to the connected program; returns false when none is connected.
        /// </summary>
        public Func<byte[], bool> Send { get; set; }

        private List<int> Online
        {
            get
            {
                List<int> all = new List<int>(DelegateUnits);
                all.Add(PriorityUnit);
                return all;
            }
        }

        #region frames from the program

        /// <summary>
        /// Answers one frame from the program (already printed by the caller).
        /// </summary>
        public void Handle(byte[] frame)
        {
            lock (m_Lock)
            {
                byte cmd = frame[10];
                switch (cmd)
                {
                    case DCS100_HOST_CMD.Name:
                        SendNameReply();
                        break;
                    case DCS100_HOST_CMD.SaveTopology:
                        SendStatus();
                        break;
                    case DCS100_HOST_CMD.ACK:
                        SendAck();
                        break;
                    case DCS100_HOST_CMD.TalkRequest:
                        OnTalkRequest(frame[11] == 1, frame[12] * 256 + frame[13], frame[14] == 0);
                        break;
                    case DCS100_HOST_CMD.DiscussAssistEnable:
                        OnForbidOne(frame[12] * 256 + frame[13], frame[11] == 0);
                        break;
                    case DCS100_HOST_CMD.DiscussAssistAllEnable:
                        OnForbidAll(frame[12] == 1);
                        break;
                    case DCS100_HOST_CMD.DeviceVoiceChange:
                        m_MonitorVol = frame[11];
                        m_SpeakerVol = frame[12];
                        Reply(66, "volume echo", new byte[] { m_MonitorVol, m_SpeakerVol });
                        break;
                    case DCS100_HOST_CMD.USBILChange:
                        m_DiscussNum = frame[11];
                        TrimSpeaking();
                        SendSpeaking(81, "discuss number and speaking list");
                        break;
                    case DCS100_HOST_CMD.VoteControl:
                        OnVoteControl(frame[11]);
                        break;
                    case DCS100_HOST_CMD.COMPOnline:
                        OnSignInControl(frame[11] == 1);
                        break;
                    default:
                        break;
                }
            }
        }

        private void OnTalkRequest(bool priority, int unit, bool request)
        {
            if (request)
            {
                if (!AddSpeaker(unit))
                {
                    return;
                }
                if (priority && unit == PriorityUnit)
                {
                    m_PriorityOn = true;
                }
            }
            else
            {
                if (unit == PriorityUnit)
                {
                    m_PriorityOn = false;
                }
                m_Speaking.Remove(unit);
            }
            SendSpeaking(7, "speaking list");
        }

        private void OnForbidOne(int unit, bool forbid)
        {
            if (forbid)
            {
                if (!m_Silent.Contains(unit))
                {
                    m_Silent.Add(unit);
                }
            }
            else
            {
                m_Silent.Remove(unit);
            }
            SendSilent();
            if (forbid && m_Speaking.Remove(unit))
            {
                SendSpeaking(7, "speaking list");
            }
        }

        private void OnForbidAll(bool forbid)
        {
            // The priority unit is never silenced.
            m_Silent.Clear();
            if (forbid)
            {
                m_Silent.AddRange(DelegateUnits);
            }
            SendSilent();
            if (forbid && m_Speaking.RemoveAll(u => u != PriorityUnit) > 0)
            {
                SendSpeaking(7, "speaking list");
            }
        }

        private void OnVoteControl(byte state)
        {
            if (state == 2)
            {
                m_VoteRunning = true;
                m_Votes.Clear();
                SendVote();
            }
            else if (state == 1)
            {
                m_VoteRunning = false;
                SendVote();
            }
        }

        private void OnSignInControl(bool open)
        {
            m_SignInOpen = open;
            if (open)
            {
                m_SignedIn.Clear();
            }
            // The list goes out when a unit signs in: an empty list at the start could end the
            // sign-in at once in the program (it ends when the count reaches its member count).
            Console.WriteLine(open ? "   sign-in open: type 'signin <unit>'" : "   sign-in closed");
        }

        #endregion

        #region unit actions typed at the console

        public string UnitSpeaks(int unit)
        {
            lock (m_Lock)
            {
                if (!Online.Contains(unit))
                {
                    return "unit " + unit + " is not online";
                }
                if (!AddSpeaker(unit))
                {
                    return "unit " + unit + " is silenced";
                }
                SendSpeaking(7, "speaking list");
                return null;
            }
        }

        public string UnitReleases(int unit)
        {
            lock (m_Lock)
            {
                if (!m_Speaking.Remove(unit))
                {
                    return "unit " + unit + " is not speaking";
                }
                if (unit == PriorityUnit)
                {
                    m_PriorityOn = false;
                }
                SendSpeaking(7, "speaking list");
                return null;
            }
        }

        public string UnitVotes(int unit, int choice)
        {
            lock (m_Lock)
            {
                if (!m_VoteRunning)
                {
                    return "no vote is running (the program starts it)";
                }
                if (!Online.Contains(unit))
                {
                    return "unit " + unit + " is not online";
                }
                if (choice < 1 || choice > 3)
                {
                    return "choice is 1 agree, 2 disagree or 3 abandon";
                }
                // A unit may change its vote while the vote runs; the last choice counts.
                m_Votes[unit] = choice;
                SendVote();
                return null;
            }
        }

        public string UnitSignsIn(int unit)
        {
            lock (m_Lock)
            {
                if (!m_SignInOpen)
                {
                    return "sign-in is not open (the program opens it)";
                }
                if (!Online.Contains(unit))
                {
                    return "unit " + unit + " is not online";
                }
                if (!m_SignedIn.Contains(unit))
                {
                    m_SignedIn.Add(unit);
                }
                byte[] data = new byte[m_SignedIn.Count * 2 + 1];
                for (int i = 0; i < m_SignedIn.Count; i++)
                {
                    data[i * 2] = (byte)(m_SignedIn[i] / 256);
                    data[i * 2 + 1] = (byte)(m_SignedIn[i] % 256);
                }
                Reply(117, "sign-in list", data);
                return null;
            }
        }

        public string Describe()
        {
            lock (m_Lock)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("   online: " + string.Join(", ", DelegateUnits) + ", priority " + PriorityUnit);
                sb.AppendLine("   speaking: " + string.Join(", ", m_Speaking) + (m_PriorityOn ? " (priority on)" : "")
                    + "   discuss number " + m_DiscussNum);
                sb.AppendLine("   silenced: " + string.Join(", ", m_Silent));
                sb.AppendLine("   volumes: monitor " + m_MonitorVol + ", speaker " + m_SpeakerVol);
                sb.AppendLine("   vote: " + (m_VoteRunning ? "running" : "stopped") + ", agree " + Count(1)
                    + ", disagree " + Count(2) + ", abandon " + Count(3));
                sb.Append("   sign-in: " + (m_SignInOpen ? "open" : "closed") + ", signed in " + string.Join(", ", m_SignedIn));
                return sb.ToString();
            }
        }

        #endregion

        #region replies

        /// <summary>
        /// cmd 3, 40 bytes: [11] machine 0x0C, [12..13] version, [15..30] name (16 bytes, zero
        /// padded), [33..37] the five serial bytes.
        /// </summary>
        private void SendNameReply()
        {
            byte[] data = new byte[27];
            data[0] = MachineId;
            data[1] = 1;
            data[2] = 2;
            byte[] name = Encoding.ASCII.GetBytes(DeviceName);
            Array.Copy(name, 0, data, 15 - 11, Math.Min(name.Length, 16));
            Array.Copy(Serial, 0, data, 33 - 11, 5);
            Reply(3, "device name", data);
        }

        /// <summary>
        /// cmd 31: [11..12] priority unit, [13] delegate count, [14] priority count, then the
        /// online unit ids, two bytes each (the priority unit last).
        /// </summary>
        private void SendAck()
        {
            List<int> online = Online;
            byte[] data = new byte[4 + online.Count * 2];
            data[0] = (byte)(PriorityUnit / 256);
            data[1] = (byte)(PriorityUnit % 256);
            data[2] = (byte)DelegateUnits.Count;
            data[3] = 1;
            for (int i = 0; i < online.Count; i++)
            {
                data[4 + i * 2] = (byte)(online[i] / 256);
                data[5 + i * 2] = (byte)(online[i] % 256);
            }
            Reply(31, "online units", data);
        }

        /// <summary>
        /// cmd 96, the full status. Frame offsets: [11] page, [12] USB present, [14] repeat,
        /// [15] FBC, [18] player state, [19..22] file total and current time (hundreds, rest),
        /// [23] recording, [24..25] record time, [26] monitor and [27] speaker volume (0..30),
        /// [28] discuss number, [29] speaking count, [30] file name length, [31..42] the two
        /// crossovers (filter, freq hi, freq lo, ...), [43..90] eight EQ bands (filter, freq hi,
        /// freq lo, Q index, gain - 12, bypass), [91] EQ all-bypass (2 = EQ on), [99..] speaking
        /// ids then the file name; from the end: [len-9] firmware, [len-8..len-5] password
        /// digits, [len-3] lock (0 = unlocked).
        /// </summary>
        private void SendStatus()
        {
            byte[] name = Encoding.ASCII.GetBytes(FileName);
            int n = m_Speaking.Count;
            int len = 99 + n * 2 + name.Length + 9;
            byte[] data = new byte[len - 13];
            Action<int, int> at = (index, value) => data[index - 11] = (byte)value;

            at(11, 0);
            at(12, 1);
            at(14, 0);
            at(15, 0);
            at(18, 0);
            at(19, 2);
            at(20, 5);
            at(26, m_MonitorVol);
            at(27, m_SpeakerVol);
            at(28, m_DiscussNum);
            at(29, n);
            at(30, name.Length);

            // Crossovers: a high-pass low down and a low-pass high up (filter 4 shows as type 1).
            int[] crossFreq = { 20, 280 };
            for (int i = 0; i < 2; i++)
            {
                at(31 + i * 6, 4);
                at(32 + i * 6, crossFreq[i] / 100);
                at(33 + i * 6, crossFreq[i] % 100);
            }

            // EQ bands spread over the frequency table, mostly flat (24 on the wire is 0 dB).
            int[] freq = { 30, 60, 90, 120, 160, 200, 240, 280 };
            int[] gain = { 24, 26, 24, 22, 24, 24, 27, 24 };
            for (int b = 0; b < 8; b++)
            {
                at(43 + b * 6, 0);
                at(44 + b * 6, freq[b] / 100);
                at(45 + b * 6, freq[b] % 100);
                at(46 + b * 6, 20);
                at(47 + b * 6, gain[b]);
                at(48 + b * 6, 0);
            }
            at(91, 2);

            for (int i = 0; i < n; i++)
            {
                at(99 + i * 2, m_Speaking[i] / 256);
                at(100 + i * 2, m_Speaking[i] % 256);
            }
            for (int i = 0; i < name.Length; i++)
            {
                at(99 + n * 2 + i, name[i]);
            }

            at(len - 9, Firmware);
            for (int i = 0; i < 4; i++)
            {
                at(len - 8 + i, Password[i]);
            }
            at(len - 3, 0);
            Reply(96, "full status", data);
        }

        /// <summary>
        /// cmd 7 (talk) or 81 (discuss number): [11] discuss number, [12] count, [13] priority
        /// on, then the speaking ids.
        /// </summary>
        private void SendSpeaking(byte cmd, string what)
        {
            byte[] data = new byte[3 + m_Speaking.Count * 2];
            data[0] = (byte)m_DiscussNum;
            data[1] = (byte)m_Speaking.Count;
            data[2] = (byte)(m_PriorityOn ? 1 : 0);
            for (int i = 0; i < m_Speaking.Count; i++)
            {
                data[3 + i * 2] = (byte)(m_Speaking[i] / 256);
                data[4 + i * 2] = (byte)(m_Speaking[i] % 256);
            }
            Reply(cmd, what, data);
        }

        /// <summary>
        /// cmd 19: [11] count, then the silenced ids.
        /// </summary>
        private void SendSilent()
        {
            byte[] data = new byte[1 + m_Silent.Count * 2];
            data[0] = (byte)m_Silent.Count;
            for (int i = 0; i < m_Silent.Count; i++)
            {
                data[1 + i * 2] = (byte)(m_Silent[i] / 256);
                data[2 + i * 2] = (byte)(m_Silent[i] % 256);
            }
            Reply(19, "silenced units", data);
        }

        /// <summary>
        /// cmd 77: [11] 2 while the vote runs, 1 once it has stopped; [12] agree, [13] disagree,
        /// [14] abandon, [15] voters (the online units; never 0, which the program reads as "no
        /// voter").
        /// </summary>
        private void SendVote()
        {
            byte[] data = new byte[5];
            data[0] = (byte)(m_VoteRunning ? 2 : 1);
            data[1] = (byte)Count(1);
            data[2] = (byte)Count(2);
            data[3] = (byte)Count(3);
            data[4] = (byte)Online.Count;
            Reply(77, m_VoteRunning ? "vote running" : "vote result", data);
        }

        private void Reply(byte cmd, string what, byte[] data)
        {
            byte[] frame = new LCommand(13 + data.Length, cmd) { ID_Machine = MachineId, Device_ID = DeviceId }
                .getPackage_withDataArray(data);
            Func<byte[], bool> send = Send;
            bool sent = send != null && send(frame);
            Console.WriteLine("-> cmd " + cmd + " " + what + (sent ? "" : " (not sent: no program connected)"));
            Console.WriteLine("   " + BitConverter.ToString(frame));
        }

        #endregion

        private bool AddSpeaker(int unit)
        {
            if (m_Silent.Contains(unit))
            {
                return false;
            }
            if (!m_Speaking.Contains(unit))
            {
                m_Speaking.Add(unit);
                TrimSpeaking();
            }
            return true;
        }

        /// <summary>
        /// Keeps at most the discuss number of speakers; the earliest delegate drops out first
        /// (first in, first out), the priority unit stays.
        /// </summary>
        private void TrimSpeaking()
        {
            int limit = Math.Max(m_DiscussNum, 1);
            while (m_Speaking.Count > limit)
            {
                int drop = m_Speaking.FirstOrDefault(u => u != PriorityUnit);
                if (drop == 0)
                {
                    break;
                }
                m_Speaking.Remove(drop);
            }
        }

        private int Count(int choice)
        {
            return m_Votes.Values.Count(v => v == choice);
        }
    }
}
