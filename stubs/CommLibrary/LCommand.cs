// Stand-in for the outside CommLibrary: the DCS-100 frame builder (LCommand), the command codes
// (DCS100_HOST_CMD, CMD_Type) and the description of the connected unit (DeviceProvision).
//
// Frame of len bytes:
//   [0..2] 01 20 03   [3] len / 100   [4] len % 100
//   [5..6] machine id, big-endian   [7..8] device id, big-endian   [9] 00   [10] command
//   [11 .. len-3] data   [len-2] checksum: XOR of every other byte   [len-1] 0x40
// Example: new LCommand(15, 0x1F) { ID_Machine = 65535, Device_ID = 4096 }.getPackage_withoutDataArray()
// gives 01 20 03 00 0F FF FF 10 00 00 1F 00 00 62 40.
using System;

namespace CommLibrary
{
    /// <summary>
    /// Builds one frame. The package already carries its checksum; a caller that changes bytes
    /// afterwards (CMDSender writes data into the package) writes the checksum again, leaving
    /// the checksum byte itself out of the XOR.
    /// </summary>
    public class LCommand
    {
        private const int HeadLength = 11;
        private const int TailLength = 2;
        private const byte EndByte = 0x40;

        private readonly int m_Length;
        private readonly byte m_Command;

        /// <summary>
        /// Machine id, sent as two bytes big-endian (0x0C for the DCS-100, 0xFFFF for all).
        /// </summary>
        public int ID_Machine { get; set; }

        /// <summary>
        /// Device id, sent as two bytes big-endian.
        /// </summary>
        public int Device_ID { get; set; }

        /// <param name="len">Whole frame length, 13 at least (head, tail, no data).</param>
        /// <param name="cmd">Command code, see DCS100_HOST_CMD.</param>
        public LCommand(int len, byte cmd)
        {
            if (len < HeadLength + TailLength)
            {
                throw new ArgumentOutOfRangeException("len", len, "a frame has at least 13 bytes");
            }
            m_Length = len;
            m_Command = cmd;
        }

        /// <summary>
        /// The frame with its data bytes all zero.
        /// </summary>
        public byte[] getPackage_withoutDataArray()
        {
            return getPackage_withDataArray(null);
        }

        /// <summary>
        /// The frame with data copied from byte 11 on. The frame keeps the length given to the
        /// constructor: shorter data leaves the rest zero, longer data is cut at len - 13 bytes
        /// so the checksum and end byte stay in place. A frame of 13 + data.Length holds the data
        /// exactly.
        /// </summary>
        public byte[] getPackage_withDataArray(byte[] data)
        {
            byte[] package = new byte[m_Length];
            package[0] = 0x01;
            package[1] = 0x20;
            package[2] = 0x03;
            package[3] = (byte)(m_Length / 100);
            package[4] = (byte)(m_Length % 100);
            package[5] = (byte)((ID_Machine >> 8) & 0xFF);
            package[6] = (byte)(ID_Machine & 0xFF);
            package[7] = (byte)((Device_ID >> 8) & 0xFF);
            package[8] = (byte)(Device_ID & 0xFF);
            package[9] = 0x00;
            package[10] = m_Command;
            if (data != null)
            {
                int count = Math.Min(data.Length, m_Length - HeadLength - TailLength);
                Array.Copy(data, 0, package, HeadLength, count);
            }
            package[m_Length - 1] = EndByte;
            byte sum = 0;
            for (int i = 0; i < m_Length; i++)
            {
                if (i != m_Length - 2)
                {
                    sum ^= package[i];
                }
            }
            package[m_Length - 2] = sum;
            return package;
        }
    }

    /// <summary>
    /// Command codes of the DCS-100 host unit (byte [10] of a frame).
    /// </summary>
    public static class DCS100_HOST_CMD
    {
        public const byte Name = 0x03;
        public const byte Switch = 0x04;
        public const byte EQload = 0x05;
        public const byte DeviceEQflatChange = 0x06;
        public const byte TalkRequest = 0x07;
        public const byte MP3RecordControl = 0x08;
        public const byte MP3RepeatControl = 0x09;
        public const byte PWMsg = 0x0B;
        public const byte PW = 0x10;
        public const byte DiscussAssistAllEnable = 0x12;
        public const byte DiscussAssistEnable = 0x13;
        public const byte PTZControl = 0x14;
        public const byte PTZPreset = 0x15;
        public const byte CameraControl = 0x16;
        public const byte PTZTrace = 0x17;
        public const byte ACK = 0x1F;
        public const byte DeviceVoiceChange = 0x42;
        public const byte NameUpdate = 0x45;
        public const byte AFBCSet = 0x46;
        public const byte AFBC = 0x48;
        public const byte VoteControl = 0x4D;
        public const byte USBILChange = 0x51;
        public const byte MP3Control = 0x52;
        public const byte EQadjust = 0x54;
        public const byte EQAllBypass = 0x56;
        public const byte SaveTopology = 0x60;
        public const byte EQSet = 0x6D;
        public const byte COMPSet = 0x6E;
        public const byte EQLoad = 0x6F;
        public const byte COMPLoad = 0x70;
        public const byte EQRecall = 0x71;
        public const byte COMPRecall = 0x72;
        public const byte EQFlat = 0x73;
        public const byte COMPFlat = 0x74;
        public const byte COMPOnline = 0x75;
        public const byte EQBypass = 0x77;
        public const byte COMPAllBypass = 0x79;
        public const byte DCSRecordUser = 0x7A;
        public const byte GetFIFO = 0x7C;
        public const byte FIFOUpdate = 0x7E;
    }

    /// <summary>
    /// Kinds of command, used as keys for the host's page switching. Each is the code of the
    /// command that kind sends, so all 22 are distinct.
    /// </summary>
    public static class CMD_Type
    {
        public const byte EQLoad = 0x05;
        public const byte EQFlat = 0x06;
        public const byte TalkRequest = 0x07;
        public const byte RecordControl = 0x08;
        public const byte MusicRepeatControl = 0x09;
        public const byte MPBackSingle = 0x0B;
        public const byte SoftwareLock = 0x10;
        public const byte ToHand1 = 0x12;
        public const byte ForbinTolk = 0x13;
        public const byte PTZControl = 0x14;
        public const byte PTZPreset = 0x15;
        public const byte CameraCmd = 0x16;
        public const byte GTrace = 0x17;
        public const byte VolumeChange = 0x42;
        public const byte FBC = 0x48;
        public const byte VoteControl = 0x4D;
        public const byte DiscussChange = 0x51;
        public const byte MusicControl = 0x52;
        public const byte EQAdjust = 0x54;
        public const byte EQAllBypass = 0x56;
        public const byte RecallControl = 0x60;
        public const byte COMP = 0x6E;
    }

    /// <summary>
    /// The connected host unit: machine id, device id, five serial bytes (the array exists from
    /// the start) and its name bytes.
    /// </summary>
    public class DeviceProvision
    {
        public ushort pMachineID { get; set; }
        public ushort pDeviceID { get; set; }
        public byte[] pDevSNONumber { get; set; } = new byte[5];
        public byte[] pDeviceName { get; set; } = new byte[0];
    }
}
