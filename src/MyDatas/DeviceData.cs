/*
 * Holds application-wide static state about devices, kept as lists of integer device IDs grouped
 * by status plus mode, priority and silence settings. It also sends two commands through CMDSender
 * over ConnectionModel.MyClient: SendMemberName frames a name for one device, and
 * SilentAbsentMember checks OnlineMembers against SilentMembers and SignInMembers.
 */
using DCS_100.Model;
using System.Collections.Generic;
using System.Text;

namespace DCS_100.MyDatas
{
    public class DeviceData
    {
        public static List<int> AllDevices { get; set; } = new List<int>();
        public static List<int> OnlineMembers { get; set; } = new List<int>();
        public static List<int> SpeakingMembers { get; set; } = new List<int>();
        public static List<int> SilentMembers { get; set; } = new List<int>();
        public static List<int> SignInMembers { get; set; } = new List<int>();

        public static DiscussMode DiscussMode { get; set; }

        public static int PriorityDevice { get; set; }

        public static bool IsAllSilent { get; set; }

        public static bool OnSettingSilent { get; set; }
        public static byte MinorDeiceVolumeValue { get; set; }

        public static void SendMemberName(byte machineType, int deviceID, string name)
        {
            // A null, empty or whitespace-only name sends nothing.
            if (!string.IsNullOrWhiteSpace(name))
            {
                bool containsChinese = false;

                // 检查是否包含特殊字符（非 ASCII 字符）
                foreach (char c in name)
                {
                    // Any character above 127 switches the whole name to UTF-8; otherwise ASCII
                    // gives one byte per character.
                    if (c > 127)
                    {
                        containsChinese = true;
                        break;
                    }
                }

                // 根据是否包含特殊字符选择编码方式
                byte[] bytes;
                if (containsChinese)
                {
                    bytes = Encoding.UTF8.GetBytes(name);
                }
                else
                {
                    bytes = Encoding.ASCII.GetBytes(name);
                }

                byte hasChinese = (byte)(containsChinese ? 0x01 : 0x00);

                // The length counts encoded bytes, not characters. "Li" sends {0x00, 2, 'L', 'i'},
                // while a two-character Chinese name takes three UTF-8 bytes per character and
                // sends {0x01, 6, ...}.
                byte nameLen = (byte)(bytes.Length);
                var sendbyte = new List<byte>() { hasChinese, nameLen };
                sendbyte.AddRange(bytes);
                CMDSender.SendCMD_RecordUser(ConnectionModel.MyClient, sendbyte.ToArray(), machineType, deviceID);
            }
        }

        public static void SilentAbsentMember()
        {
            // Sends the forbid command with true for each online ID that is in neither
            // SilentMembers nor SignInMembers; members already silent or signed in get no command.
            foreach (int onlineMember in OnlineMembers)
            {
                if (!SilentMembers.Contains(onlineMember)
                    && !SignInMembers.Contains(onlineMember))
                {
                    CMDSender.SendCMD_ForbidSingleToTalk(ConnectionModel.MyClient, onlineMember, true);
                }
            }
        }
    }
}
