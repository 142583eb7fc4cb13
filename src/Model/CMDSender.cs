/*
 * Builds fixed-layout binary command frames for a DCS100 host and sends them over a CommLibrary
 * Cilent; it also forwards byte data to another window through window messages. Many SendCMD_
 * methods start with PageSwitch, which looks up the command's CMD_Type in PageIndexDictionary.
 * When the mapped page differs from the static PageIndex, PageSwitch sends a page switch through
 * MainData.DCS100data and records the new page. The method then has LCommand lay out a frame of a
 * set length and patches parameter bytes at fixed offsets. Cal_checkSum_SendData stores an XOR
 * checksum, sends the array and logs it in hex, and SendCMD_PRIMARY runs this path for the generic
 * wrappers near the end.
 */
using CommLibrary;
using DCS_100.MyDatas;
using Lib.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace DCS_100.Model
{
    /// <summary>
    /// 这个类是用于发送命令的静态类型，调用很简单
    /// 该类型把各种指令的发送按一定的方式规划，用静态方法提供给主程序调用
    /// 之前该类是作为View的一部分存在的，但是发送命令太复杂，所以未来改为
    /// 独立的类型来处理
    /// </summary>
    public class CMDSender
    {
        /// <summary>
        /// 用来表示当前CMDSender编辑界面当前处于哪个控件中，这里用存储了controller中的index
        /// 当该值发生改变的时候需要主动发送指令去切换界面
        /// 这里定义了一个静态的属性，需要注意的是该属性仅仅会用在最上方那个和DCS数据直接通讯的入口
        /// </summary>
        public static int PageIndex { get; set; }

        /// <summary>
        /// 用于指示Type到pageIndex之间的字典关系表
        /// </summary>
        public static Dictionary<byte, byte> PageIndexDictionary { get; set; }

        /// <summary>
        /// 静态构造
        /// </summary>
        static CMDSender()
        {
            //ACK数据也一样可以提前构造好呀
            m_DataACK = new byte[] { 1, 32, 3, 0, 15, 0xFF, 0xFF, 0x10, 0, 0, 0x1F, 0, 0, 0x62, 0x40 };
            // The table maps each command type, cast to byte, to the page the host must show
            // before that command is sent. Several types share a page: all four EQ types map to 3,
            // and the camera, PTZ control and PTZ preset types map to 7. A run of commands on one
            // page therefore sends at most one switch. A type with no entry makes PageSwitch do
            // nothing. The ACK array above is filled in this constructor too, so it exists before
            // any static method uses it.
            PageIndexDictionary = new Dictionary<byte, byte>
            {
                [(byte)CMD_Type.VolumeChange] = 0,
                [(byte)CMD_Type.DiscussChange] = 0,
                [(byte)CMD_Type.TalkRequest] = 0,
                [(byte)CMD_Type.FBC] = 2,
                [(byte)CMD_Type.RecordControl] = 0,
                [(byte)CMD_Type.MusicRepeatControl] = 0,
                [(byte)CMD_Type.MusicControl] = 0,
                [(byte)CMD_Type.VoteControl] = 1,
                [(byte)CMD_Type.EQAdjust] = 3,
                [(byte)CMD_Type.EQAllBypass] = 3,
                [(byte)CMD_Type.EQFlat] = 3,
                [(byte)CMD_Type.EQLoad] = 3,
                [(byte)CMD_Type.RecallControl] = 0,
                [(byte)CMD_Type.SoftwareLock] = 4,
                [(byte)CMD_Type.MPBackSingle] = 4,
                [(byte)CMD_Type.ToHand1] = 0,
                [(byte)CMD_Type.ForbinTolk] = 0,
                [(byte)CMD_Type.CameraCmd] = 7,
                [(byte)CMD_Type.PTZControl] = 7,
                [(byte)CMD_Type.PTZPreset] = 7,
                [(byte)CMD_Type.GTrace] = 0,
                [(byte)CMD_Type.COMP] = 10,
            };
        }

        /// <summary>
        /// 用于更新主界面当前的switch窗口，这个方法仅仅会被下面所有的静态方法调用
        /// 当且仅当PageIndex发生变化的时候才会发送指令给改主机的指令
        /// </summary>
        /// <param name="type">主机类型，根据map字典表转换成ControllerIndex</param>
        private static void PageSwitch(byte type)
        {
            // temp gets the mapped page only when the lookup succeeds, and the PageIndex
            // comparison runs only then, so an unknown type is never compared.
            byte temp;
            // Example: with PageIndex 0, an EQAdjust command maps to 3, so a switch to 3 is sent
            // and PageIndex becomes 3. A following EQFlat also maps to 3 and sends nothing, and a
            // later VolumeChange maps to 0 and switches back.
            if (PageIndexDictionary.TryGetValue(type, out temp) && PageIndex != temp)
            {
                // The switch goes out through MainData.DCS100data rather than through the Cilent
                // the caller holds. It is sent before the caller builds its own frame, so the page
                // change comes ahead of the command that needs it.
                MainData.DCS100data.Sendcmd_Switch(temp);
                // PageIndex is recorded only after the switch call returns. If that call throws,
                // the old value stays, and the next command of the same type tries the switch
                // again.
                PageIndex = temp;
            }
        }

        #region

        /// <summary>
        /// 生成待发送的字节组的方法
        /// 这个函数不是一个好的设置，因为它具有了副作用
        /// 作为一个公用函数，不能修改逐渐数据，数据还是应该
        /// 各个发送函数自行生成
        /// 2017年5月25日17:32:44 改良完成
        /// </summary>
        /// <param name="m_Data">所有待发送的字节数组</param>
        /// <param name="count">数组长度(固定值)</param>
        private static void Cal_checkSum_SendData(CommLibrary.Cilent mclient, byte[] m_Data, int count)
        {
            // The log line is built in the same pass as the checksum, with bytes 0 to count-1
            // written as two hex digits joined by dashes.
            StringBuilder sb = new StringBuilder("Send CMD :");
            byte mlength;
            // The XOR starts from byte 0 itself rather than from zero, which is why the loop
            // begins at index 1.
            mlength = m_Data[0];
            sb.Append(mlength.ToString("x2")).Append("-");

            // The loop covers indices 1 to count-1, so count must not exceed the array length, or
            // indexing throws before anything is sent. Bytes past count are neither logged nor
            // checksummed, but sendByte is handed the whole array.
            for (int tcount = 1; tcount < count; tcount++)
            {
                sb.Append(m_Data[tcount].ToString("x2"));
                sb.Append("-");
                // The checksum slot at count-2 is left out of the XOR, but the final byte at
                // count-1 is included. Example: for count 15, bytes 0 to 12 and byte 14 are XOR-ed
                // together and the result goes into byte 13.
                if (tcount != count-2)
                {
                    mlength ^= m_Data[tcount];
                }
            }
            // The result is written into the caller's array in place. After this call mstr holds
            // the finished frame, so any later logging of mstr shows the checksum.
            m_Data[count - 2] = mlength;
            // With a null channel the checksum is still computed and the frame still logged, but
            // nothing is sent and no error is raised.
            if (mclient != null)
            {
                mclient.sendByte(m_Data);
            }


            // Debug.WriteLine calls are compiled only when the DEBUG symbol is defined, so a
            // release build logs nothing here.
            Debug.WriteLine(sb.ToString());
        }

        //ack数据是不变的，所以可以提前生成
        private static byte[] m_DataACK;
        /// <summary>
        /// ACK快速发送命令
        /// 最快的ack数据发送
        /// </summary>
        /// <param name="mclient">信道实例</param>
        public static void SendCMD_ACKQuick(CommLibrary.Cilent mclient)
        {
            // The prebuilt ACK array is sent as is, skipping LCommand and Cal_checkSum_SendData,
            // so no checksum is recomputed and the same array instance goes out on every call. A
            // null channel makes this a silent no-op.
            if (mclient != null)
            {
                mclient.sendByte(m_DataACK);
                Debug.WriteLine("quick send");
            }
        }

        /// <summary>
        /// 发送ack回复的延缓发送
        /// </summary>
        /// <param name="mclient"></param>
        public static void SendCMD_ACK(CommLibrary.Cilent mclient)
        {
            // This ACK is built through the normal LCommand path on every call instead of reusing
            // m_DataACK, so its checksum is computed afresh.
            int buffLength = FinalConst.CMD_Len_Normal;
            byte[] mstr = new byte[buffLength];
            // The machine ID is 65535 here, not FinalConst.Machine_ID as in the neighbouring
            // commands; the device ID is the usual constant.
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.ACK)
            {
                ID_Machine = 65535,
                Device_ID = FinalConst.Device_ID
            };

            // The array allocated two lines up is replaced by the one LCommand returns. buffLength
            // is still passed as the checksum count and must fit within the returned package.
            mstr = msend.getPackage_withoutDataArray();
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            // The trailing 15 in this log is a literal and does not read buffLength.
            Debug.WriteLine("send ack " + DCS100_HOST_CMD.ACK.ToString("x2") + " " + 15);
        }

        /// <summary>
        /// 发送GETNAME 指令
        /// </summary>
        /// <param name="mclient">信道实例</param>
        public static void SendCMD_GetDeviceName(CommLibrary.Cilent mclient)
        {
            int buffLength = FinalConst.CMD_Len_Normal;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.Name)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withoutDataArray();
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            // This hex dump reads mstr after Cal_checkSum_SendData has written the checksum into
            // it, so it shows the frame as sent. It repeats what the helper already logged, built
            // by string concatenation.
            string message = String.Empty;
            foreach (var item in mstr)
            {
                message += item.ToString("x2");
                message += "-";
            }
            Debug.WriteLine(message);
            Debug.WriteLine("already send");
        }

        /// <summary>
        /// 发送recall指令给主机
        /// </summary>
        /// <param name="mclient"></param>
        public static void SendCMD_ReCall(Cilent mclient)
        {
            int buffLength = FinalConst.CMD_Len_Normal;
            byte[] mstr = new byte[buffLength];
            // Recall sends the SaveTopology host code with no parameter bytes, so the frame is
            // what getPackage_withoutDataArray returns plus the checksum.
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.SaveTopology)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withoutDataArray();
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send recall");
        }

        /// <summary>
        /// 切换到特定的画面，进行序号为 0 - N-1
        /// 发送切换指令
        /// </summary>
        /// <param name="mclient">信道实例</param>
        /// <param name="switchnum">切换的页数(目前设置最多 有8个内容)，分别为0-7</param>
        /// <param name="devp">设备的实例，主要是为了获取机器码和设备序列号</param>
        public static void SendCMD_Switch(CommLibrary.Cilent mclient, int switchnum, DeviceProvision devp)
        {

            // The guard reads PageIndex, but this method never changes it; only PageSwitch records
            // a new page, so a direct call here leaves PageSwitch's view as it was.
            if (switchnum == PageIndex) return;
            int buffLength = FinalConst.CMD_Len_Switch;
            byte[] mstr = new byte[buffLength];

            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.Switch)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withoutDataArray();
            // The target page number goes into byte 11, the offset most commands here use for
            // their first parameter. The byte cast keeps only the low 8 bits.
            mstr[11] = (byte)switchnum;
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send switch");
        }

        /// <summary>
        /// 会议参数设置界面
        /// </summary>
        /// <param name="mclient">网络实例</param>
        /// <param name="data">待发送的数据数组</param>
        public static void SendCMD_VolumeChange(CommLibrary.Cilent mclient, byte[] data)
        {
            // VolumeChange maps to page 0, so a switch is sent only when the host was last put on
            // another page.
            PageSwitch((byte)CMD_Type.VolumeChange);
            int buffLength = FinalConst.CMD_Len_Normal;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.DeviceVoiceChange)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withoutDataArray();
            // data must hold at least two bytes. Only data[0] and data[1] are copied, into bytes
            // 11 and 12, and further bytes are ignored. A shorter or null array throws before the
            // frame is sent, though PageSwitch may already have sent a switch.
            mstr[11] = data[0];
            mstr[12] = data[1];
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send volume change" + DCS100_HOST_CMD.DeviceVoiceChange.ToString("x2") + "-" + buffLength);
        }


        /// <summary>
        /// 发送Disscss的指令，设置当前允许的最大与会人数
        /// </summary>
        /// <param name="Current_Allow_Num">允许最大与会人数 1,3,6,9,12,128</param>
        public static void SendCMD_DiscussChange(CommLibrary.Cilent mclient, int Current_Allow_Num)
        {
            PageSwitch((byte)CMD_Type.DiscussChange);
            int buffLength = FinalConst.CMD_Len_Normal;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.USBILChange)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withoutDataArray();
            // The count is written into the frame before it is checked, but the frame leaves only
            // when the value passes the check below.
            mstr[11] = (byte)Current_Allow_Num;
            byte[] alloweddata = new byte[] { 1, 3, 6, 9, 12, 128 };

            // A value outside 1, 3, 6, 9, 12 and 128 returns silently, with nothing sent or
            // logged, although PageSwitch above may already have changed the page.
            if (alloweddata.Contains((byte)Current_Allow_Num))
            {
                Cal_checkSum_SendData(mclient, mstr, buffLength);
                Debug.WriteLine("send discuss change");
            }

        }

        /// <summary>
        /// 申请发言的指令
        /// 注意！ （申请发言由三个主机协同完成，讨论单元只会发送申请，不会发送下面的一系列操作！）
        /// </summary>
        /// <param name="PriorityTalk">是否优先讨论？[DISALLOWED,ALLOWED] 0x00 0x01</param>
        /// <param name="TalkID">代表人牌的ID [0,127]-----假如是客户机发送的消息，则这个id是不变的，正常启用也不会改变</param>
        /// <param name="Request">[REQUEST,NOTREQUEST] if REQUEST ，else CANCEL</param>
        /// <param name="dev">设备实例，获取设备码+设备序列号</param>
        public static void SendCMD_TalkRequest(CommLibrary.Cilent mclient, bool PriorityTalk, int TalkID, bool Request, CommLibrary.DeviceProvision dev)
        {
            PageSwitch((byte)CMD_Type.TalkRequest);
            int buffLength = FinalConst.CMD_Len_TalkRequest;
            byte[] mstr = new byte[buffLength];
            // Unlike the constant-ID commands, the IDs come from the DeviceProvision passed in, so
            // dev must not be null. Its serial number is also copied into the frame below.
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.TalkRequest)
            {
                ID_Machine = dev.pMachineID,
                Device_ID = dev.pDeviceID
            };

            mstr = msend.getPackage_withoutDataArray();
            // Priority is written as 1 for true and 0 for false in byte 11.
            mstr[11] = PriorityTalk ? (byte)1 : (byte)0;
            // TalkID is split big-endian over bytes 12 and 13: the high byte is TalkID / 256 and
            // the low byte TalkID % 256. Example: TalkID 300 gives 1 and 44, and the documented
            // range 0 to 127 always gives a high byte of 0.
            mstr[12] = (byte)(TalkID / 256);
            mstr[13] = (byte)(TalkID % 256);
            // The flag is inverted on the wire: Request true writes 0 and false writes 1.
            mstr[14] = Request ? (byte)0 : (byte)1;
            // Five serial bytes from dev.pDevSNONumber go to indices Length-7 through Length-3.
            // When the package length equals buffLength, this is just before the checksum slot and
            // the final byte; for a 20-byte frame it fills 13 to 17. The serial needs at least
            // five bytes, or Array.Copy throws.
            Array.Copy(dev.pDevSNONumber, 0, mstr, mstr.Length - 7, 5);
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send talk request");
        }



        /// <summary>
        /// 表决控制命令，开始和停止
        /// </summary>
        /// <param name="isstop">设备处于结束吗?[FALSE,TRUE] 用这个状态来推倒吧</param>
        public static void SendCMD_VoteControl(CommLibrary.Cilent mclient,
            bool isstop, CommLibrary.DeviceProvision dev)
        {
            PageSwitch((byte)CMD_Type.VoteControl);
            int buffLength = FinalConst.CMD_Len_Normal;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.VoteControl)
            {
                ID_Machine = dev.pMachineID,
                Device_ID = dev.pDeviceID
            };

            mstr = msend.getPackage_withoutDataArray();
            // isstop true writes 1 and false writes 2, so 0 is never sent from here.
            mstr[11] = isstop ? (byte)1 : (byte)2;
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send votecontrol");
        }

        /// <summary>
        /// EQ均衡器bypass控制
        /// bypass 1 表示强制 旁路 2表示恢复旁路
        /// 为避免出现第一个的指令和剩下两个指令长度不一致的问题，
        /// 强制使用bypass2 这组指令在目前的架构下更加实用
        /// </summary>
        /// <param name="isbypass">EQ均衡器bypass控制，bypass 1 表示强制 旁路 2表示恢复旁路</param>
        /// <remarks>
        /// 2017年5月12日09:54:16 修改为byte类型
        /// </remarks>
        public static void SendCMD_EQAllBypass(CommLibrary.Cilent mclient, byte isbypass, CommLibrary.DeviceProvision dev)
        {
            PageSwitch((byte)CMD_Type.EQAllBypass);
            int buffLength = FinalConst.CMD_Len_EQAllBypass;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.EQAllBypass)
            {
                ID_Machine = dev.pMachineID,
                Device_ID = dev.pDeviceID
            };

            mstr = msend.getPackage_withoutDataArray();
            // Unlike most commands, the parameter goes into byte 12, and byte 11 keeps whatever
            // getPackage_withoutDataArray put there. The value passes through unchanged, so
            // callers supply 1 or 2 themselves.
            mstr[12] = isbypass;
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send eqallbypass" + DCS100_HOST_CMD.EQAllBypass.ToString("x2") + "-" + buffLength);


        }

        /// <summary>
        /// EQ的flat复位命令
        /// </summary>
        /// <param name="reset">期望复位几个通道</param>
        public static void SendCMD_EQFlat(CommLibrary.Cilent mclient, int reset, CommLibrary.DeviceProvision dev)
        {
            PageSwitch((byte)CMD_Type.EQFlat);
            int buffLength = FinalConst.CMD_Len_EQFlat;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.DeviceEQflatChange)
            {
                ID_Machine = dev.pMachineID,
                Device_ID = dev.pDeviceID
            };

            mstr = msend.getPackage_withoutDataArray();
            // The channel count is cast to byte, so a value above 255 keeps only its low 8 bits.
            mstr[11] = (byte)reset;
            // As in the talk request, the device serial fills the five bytes ahead of the checksum
            // slot, so dev and its serial must be non-null.
            Array.Copy(dev.pDevSNONumber, 0, mstr, mstr.Length - 7, 5);
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send eqflat" + DCS100_HOST_CMD.DeviceEQflatChange.ToString("x2") + "-" + buffLength);

        }

        /// <summary>
        /// 均衡器控制命令（参数调节）
        /// </summary>
        /// <param name="eqdata">均衡器的参数数据 char array 1 dimensions</param>
        public static void SendCMD_EQAdjust(CommLibrary.Cilent mclient, byte[] eqdata, CommLibrary.DeviceProvision dev)
        {
            PageSwitch((byte)CMD_Type.EQAdjust);
            int buffLength = FinalConst.CMD_Len_EQAdjust;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.EQadjust)
            {
                ID_Machine = dev.pMachineID,
                Device_ID = dev.pDeviceID
            };

            // The payload layout is left to getPackage_withDataArray. The serial copy below runs
            // after it, so the serial is what ends up in those five positions.
            mstr = msend.getPackage_withDataArray(eqdata);
            Array.Copy(dev.pDevSNONumber, 0, mstr, mstr.Length - 7, 5);
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send eqadjust" + DCS100_HOST_CMD.EQadjust.ToString("x2") + "-" + buffLength);
        }

        /// <summary>
        /// 均衡器控制命令（调用预设的均衡器消息）
        /// </summary>
        /// <param name="eqdata">均衡器的参数数据 char array 1 dimensions</param>
        public static void SendCMD_EQLoad(CommLibrary.Cilent mclient, byte[] eqdata, CommLibrary.DeviceProvision dev)
        {
            PageSwitch((byte)CMD_Type.EQLoad);
            int buffLength = FinalConst.CMD_Len_EQLoad;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.EQload)
            {
                ID_Machine = dev.pMachineID,
                Device_ID = dev.pDeviceID
            };

            // EQLoad follows EQAdjust step by step and differs only in host code, frame length and
            // lookup type; both types map to page 3.
            mstr = msend.getPackage_withDataArray(eqdata);
            Array.Copy(dev.pDevSNONumber, 0, mstr, mstr.Length - 7, 5);
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send eqload" + DCS100_HOST_CMD.EQload.ToString("x2") + "-" + buffLength);
        }

        /// <summary>
        /// 播放器控制指令
        /// </summary>
        /// <param name="MusicCMD">音乐控制命令
        /// Begin = 0x00,
        /// Stop = 0x01,
        /// Pause = 0x02,
        /// Last = 0x03,
        /// Next = 0x04 </param>
        public static void SendCMD_Mp3Control(CommLibrary.Cilent mclient, byte MusicCMD)
        {
            PageSwitch((byte)CMD_Type.MusicControl);
            int buffLength = FinalConst.CMD_Len_Normal;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.MP3Control)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withoutDataArray();
            // MusicCMD goes into byte 11 unchecked, so the Begin to Next values in the summary are
            // only a convention for callers.
            mstr[11] = MusicCMD;
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send mp3control" + DCS100_HOST_CMD.MP3Control.ToString("x2") + "-" + buffLength);
        }

        /// <summary>
        /// 播放器-重复播放
        /// </summary>
        /// <param name="isRepeat">单曲循环 noCycle,Cycle</param>
        public static void SendCMD_Repeat(CommLibrary.Cilent mclient, byte isRepeat)
        {
            PageSwitch((byte)CMD_Type.MusicRepeatControl);
            int buffLength = FinalConst.CMD_Len_Normal;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.MP3RepeatControl)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withoutDataArray();
            // This uses the same single-byte layout as Mp3Control; isRepeat passes into byte 11
            // untouched.
            mstr[11] = isRepeat;
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send repeat" + DCS100_HOST_CMD.MP3RepeatControl.ToString("x2") + "-" + buffLength);
        }

        /// <summary>
        /// 播放器-录音播放
        /// </summary>
        /// <param name="isRecord">循环录音 NO_RecordLoop,RecordLoop</param>
        public static void SendCMD_Record(CommLibrary.Cilent mclient, byte isRecord)
        {
            PageSwitch((byte)CMD_Type.RecordControl);
            int buffLength = FinalConst.CMD_Len_Normal;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.MP3RecordControl)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withoutDataArray();
            // The record flag uses the same layout again, under its own host code; RecordControl
            // maps to page 0.
            mstr[11] = isRecord;
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send record" + DCS100_HOST_CMD.MP3RecordControl.ToString("x2") + "-" + buffLength);
        }

        /// <summary>
        /// FBC自动设置 AddWithTFT时发送
        /// </summary>
        /// <param name="SpeakerVol">扬声器音量值 [0,60]</param>
        /// <param name="MonitorVol">监听扬声器音量 [0,30]</param>
        /// <param name="ID">主机连接SCD600的台级ID(根据UT中评价)</param>
        public static void SendCMD_FBCAutoSet(CommLibrary.Cilent mclient, int MonitorVol, int SpeakerVol, int ID)
        {
            // There is no PageSwitch call, so this frame goes out on whatever page the host shows;
            // FBCBypass is the FBC method that switches to page 2.
            int buffLength = FinalConst.CMD_Len_FBCSet;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.AFBCSet)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withoutDataArray();
            // The parameters arrive as MonitorVol then SpeakerVol, but the speaker volume is
            // written first, at byte 12, and the monitor volume at byte 13. Both are cast to byte,
            // and the documented ranges 0 to 60 and 0 to 30 fit within it.
            mstr[12] = (byte)SpeakerVol;
            mstr[13] = (byte)(MonitorVol);
            // ID is split big-endian over bytes 14 and 15; for example, ID 513 gives 2 and 1, and
            // the log prints it as 0201.
            mstr[14] = (byte)(ID / 256);
            mstr[15] = (byte)(ID % 256);
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send fbc autoset" + ID.ToString("x4"));
        }

        /// <summary>
        /// 合格政体FBC的bypass开关
        /// </summary>
        /// <param name="Bypass">具体几个通道的bypass</param>
        public static void SendCMD_FBCBypass(CommLibrary.Cilent mclient, byte Bypass)
        {
            PageSwitch((byte)CMD_Type.FBC);
            int buffLength = FinalConst.CMD_Len_FBCBypass;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.AFBC)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withoutDataArray();
            // Bypass goes into byte 11 as given; the log prints True only when it equals 1.
            mstr[11] = Bypass;
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send FBC Bypass"+(Bypass==1).ToString());
        }

        /// <summary>
        /// 软件锁定信息
        /// </summary>
        /// <param name="Msg">信息长度10 【0】0xff</param>
        public static void SendCMD_Lock(CommLibrary.Cilent mclient, byte[] Msg)
        {
            // There is no PageSwitch call here, unlike LockBtnClick below, which switches to page
            // 4 first.
            int buffLength = FinalConst.CMD_Len_Lock;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.PWMsg)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            // The message bytes are placed by getPackage_withDataArray. The summary expects ten
            // bytes with 0xff first, but nothing here checks that.
            mstr = msend.getPackage_withDataArray(Msg);
            // This dump runs before Cal_checkSum_SendData, so the checksum slot shows its earlier
            // value; the helper then logs the frame again with the checksum.
            foreach (var item in mstr)
            {
                Debug.Write(item.ToString("x2") + "-");
            }
            Debug.Write("\n");
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send Lock message");
        }

        /// <summary>
        /// 按钮时发送 锁定键确定 (激活控制的命令)
        /// </summary>
        public static void SendCMD_LockBtnClick(CommLibrary.Cilent mclient)
        {
            PageSwitch((byte)CMD_Type.SoftwareLock);
            int buffLength = FinalConst.CMD_Len_LockBtnClick;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.PW)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withoutDataArray();
            // The constant 1 in byte 11 is the only parameter, so this method needs nothing but
            // the channel.
            mstr[11] = 0x01;
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send Lock the software");
        }

        /// <summary>
        /// 禁止单个代表申请发言指令
        /// </summary>
        /// <param name="isForbin">是否禁止发言的指令</param>
        public static void SendCMD_ForbidSingleToTalk(CommLibrary.Cilent mclient, int TalkID, bool isForbin)
        {
            PageSwitch((byte)CMD_Type.ForbinTolk);
            int buffLength = FinalConst.CMD_Len_ForbinSingleToTalk;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.DiscussAssistEnable)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withoutDataArray();
            // The flag is inverted on the wire: isForbin true writes 0 and false writes 1.
            mstr[11] = (byte)(isForbin ? 0 : 1);
            // TalkID uses the same big-endian split as the talk request, over bytes 12 and 13.
            mstr[12] = (byte)(TalkID / 256);
            mstr[13] = (byte)(TalkID % 256);
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send forbin one to talk");
        }

        /// <summary>
        /// 禁止所有人发言
        /// </summary>
        /// <param name="isForbin">是否禁止发言的指令</param>
        public static void SendCMD_ForbidAllToTalk(CommLibrary.Cilent mclient, bool isForbin)
        {
            // The ToHand1 type, which maps to page 0, drives the page switch for this command.
            PageSwitch((byte)CMD_Type.ToHand1);
            int buffLength = FinalConst.CMD_Len_ForbinAllToTalk;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.DiscussAssistAllEnable)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withoutDataArray();
            // Here the flag is not inverted and sits at byte 12: isForbin true writes 1 and false
            // writes 0, the opposite of the single-delegate command above.
            mstr[12] = (byte)(isForbin ? 1 : 0);
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send forbid all to talk");
        }

        /// <summary>
        /// 发送摄像机的控制操作命令（有参数）
        /// </summary>
        /// <param name="mclient">网络实例</param>
        /// <param name="cmd">控制指令数据字节</param>
        public static void SendCMD_CameraControl(CommLibrary.Cilent mclient, byte[] cmd)
        {
            PageSwitch((byte)CMD_Type.CameraCmd);
            int buffLength = FinalConst.CMD_Len_CameraControl;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.CameraControl)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            // The control bytes are handed to getPackage_withDataArray untouched. Camera, PTZ
            // control and PTZ preset all map to page 7, so consecutive camera commands send one
            // switch at most.
            mstr = msend.getPackage_withDataArray(cmd);
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send camera control");
        }

        /// <summary>
        /// PTZ云台控制指令（方向，区域，变焦）
        /// </summary>
        /// <param name="mclient">网络</param>
        /// <param name="type">控制指令数据字节</param>
        public static void SendCMD_PTZControl(CommLibrary.Cilent mclient, byte[] type)
        {
            PageSwitch((byte)CMD_Type.PTZControl);
            int buffLength = FinalConst.CMD_Len_PTZControl;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.PTZControl)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            // This builds the frame the same way as the camera command, with its own length and
            // host code.
            mstr = msend.getPackage_withDataArray(type);
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send PIZ Control");
        }

        /// <summary>
        /// PTZ缺省设置预置指令
        /// </summary>
        /// <param name="mclient">网络</param>
        /// <param name="type">控制指令数据字节</param>
        public static void SendCMD_PTZEditPreset(CommLibrary.Cilent mclient, byte[] type)
        {
            PageSwitch((byte)CMD_Type.PTZPreset);
            int buffLength = FinalConst.CMD_Len_PTZEditPreset;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.PTZPreset)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withDataArray(type);
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send PTZ Control");
        }

        /// <summary>
        /// PTZ追踪
        /// </summary>
        /// <param name="mclient">网络</param>
        /// <param name="type">控制指令数据字节</param>
        public static void SendCMD_PTZTrace(CommLibrary.Cilent mclient, byte[] type)
        {
            // GTrace maps to page 0, not to the camera page 7, so starting a trace after PTZ
            // commands switches the host back to page 0.
            PageSwitch((byte)CMD_Type.GTrace);
            int buffLength = FinalConst.CMD_Len_PTZTrace;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.PTZTrace)
            {
                ID_Machine = FinalConst.Machine_ID,
                Device_ID = FinalConst.Device_ID
            };

            mstr = msend.getPackage_withDataArray(type);
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("send PTZ Trace");
        }

        /// <summary>
        /// 压缩器设置
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="settings"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_CompressorSetting(CommLibrary.Cilent mclient, byte[] settings, byte machineType, int deviceID)
        {
            // There is no PageSwitch call, and the machine type and device ID come from the caller
            // rather than FinalConst, so the frame is addressed to a chosen unit.
            int buffLength = FinalConst.CMD_Len_CompressorSetting;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.COMPSet)
            {
                ID_Machine = machineType,
                Device_ID = deviceID
            };

            mstr = msend.getPackage_withDataArray(settings);
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("Send Compressor setting");
        }
        /// <summary>
        /// 均衡器设置（每个channel对应6个byte，8个channel对应48个byte 应答信息包括上面的信息，共计18个byte）
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="settings"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_PEQSetting(CommLibrary.Cilent mclient, byte[] settings, byte machineType, int deviceID)
        {
            // The construction matches the compressor setting. The summary gives six bytes per
            // channel, 48 for eight channels, but the payload length is not checked here.
            int buffLength = FinalConst.CMD_Len_PEQSetting;
            byte[] mstr = new byte[buffLength];
            LCommand msend = new LCommand(buffLength, DCS100_HOST_CMD.EQSet)
            {
                ID_Machine = machineType,
                Device_ID = deviceID
            };

            mstr = msend.getPackage_withDataArray(settings);
            Cal_checkSum_SendData(mclient, mstr, buffLength);
            Debug.WriteLine("Send PEQSetting");
        }

        /// <summary>
        /// 发送预设置的数据
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="data"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_PEQLoad(CommLibrary.Cilent mclient, byte[] data, byte machineType, int deviceID)
        {
            // From here, the wrappers delegate to SendCMD_PRIMARY and fix only the frame length,
            // host code and log text. None of them calls PageSwitch except SignIn.
            SendCMD_PRIMARY(mclient, machineType, deviceID, FinalConst.CMD_Len_PEQLoad, DCS100_HOST_CMD.EQLoad, "PEQLoad send", data);
        }

        /// <summary>
        /// 预设置均衡器的数据
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="data"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_PEQRecall(CommLibrary.Cilent mclient, byte[] data, byte machineType, int deviceID)
        {
            SendCMD_PRIMARY(mclient, machineType, deviceID, FinalConst.CMD_Len_PEQRecall, DCS100_HOST_CMD.EQRecall, "PEQ Recall send", data);
        }

        /// <summary>
        /// 全平滑的处理均衡器的模式
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="data"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_PEQflat(CommLibrary.Cilent mclient, byte[] data, byte machineType, int deviceID)
        {
            SendCMD_PRIMARY(mclient, machineType, deviceID, FinalConst.CMD_Len_PEQFlat, DCS100_HOST_CMD.EQFlat, "PEQ Flat send", data);
        }

        /// <summary>
        /// 针对每一个通道的均衡控制
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="data"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_PEQBypass(CommLibrary.Cilent mclient, byte[] data, byte machineType, int deviceID)
        {
            SendCMD_PRIMARY(mclient, machineType, deviceID, FinalConst.CMD_Len_PEQBypass, DCS100_HOST_CMD.EQBypass, "PEQ Bypass send", data);
        }

        /// <summary>
        /// 全部均衡的控制
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="data"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_PEQAllBypass(CommLibrary.Cilent mclient, byte[] data, byte machineType, int deviceID)
        {
            // The frame is addressed to machine 0xffff and device 0 whatever machineType and
            // deviceID are passed, the same addressing SignIn and COMPAllBypass use.
            SendCMD_PRIMARY(mclient, 0xffff, 0, FinalConst.CMD_Len_PEQAllBypass, DCS100_HOST_CMD.EQAllBypass, "PEQ AllBypass send", data);
        }

        /// <summary>
        /// 发送压缩器预设置信息（修改EQ和COMP）
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="data"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_COMPLoad(CommLibrary.Cilent mclient, byte[] data, byte machineType, int deviceID)
        {
            SendCMD_PRIMARY(mclient, machineType, deviceID, FinalConst.CMD_Len_COMLoad, DCS100_HOST_CMD.COMPLoad, "COMP Load send", data);
        }

        /// <summary>
        /// 发出压缩器预设置信息
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="data"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_COMPRecall(CommLibrary.Cilent mclient, byte[] data, byte machineType, int deviceID)
        {
            SendCMD_PRIMARY(mclient, machineType, deviceID, FinalConst.CMD_Len_COMRecall, DCS100_HOST_CMD.COMPRecall, "COMP Recall send", data);
        }

        /// <summary>
        /// 压缩器全平滑的处理均衡器的模式
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="data"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_COMPFlat(CommLibrary.Cilent mclient, byte[] data, byte machineType, int deviceID)
        {
            SendCMD_PRIMARY(mclient, machineType, deviceID, FinalConst.CMD_Len_COMFlat, DCS100_HOST_CMD.COMPFlat, "COMP Flat send", data);
        }

        /// <summary>
        /// 压缩器针对每一个通道的均衡控制
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="data"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_COMPBypass(CommLibrary.Cilent mclient, byte[] data, byte machineType, int deviceID)
        {
            // The host code comes from FinalConst.CMD_Type_COMBypass rather than from
            // DCS100_HOST_CMD, unlike the other wrappers.
            SendCMD_PRIMARY(mclient, machineType, deviceID, FinalConst.CMD_Len_COMBypass, FinalConst.CMD_Type_COMBypass, "COMP Bypass send", data);
        }

        /// <summary>
        /// 压缩器登陆命令（取消登录）
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="data"></param>
        public static void SendCMD_SignIn(CommLibrary.Cilent mclient, byte[] data)
        {
            // SignIn is the only SendCMD_PRIMARY caller that switches page, to 10 through the COMP
            // entry, before sending.
            PageSwitch((byte)CMD_Type.COMP);
            SendCMD_PRIMARY(mclient, 0xffff, 0, FinalConst.CMD_Len_SignIn, DCS100_HOST_CMD.COMPOnline, "SignIn send", data);
        }

        /// <summary>
        /// 压缩器全平滑的处理均衡器的模式
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="data"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_COMPAllBypass(CommLibrary.Cilent mclient, byte[] data, byte machineType, int deviceID)
        {
            SendCMD_PRIMARY(mclient, 0xffff, 0, FinalConst.CMD_Len_COMAllBypass, DCS100_HOST_CMD.COMPAllBypass, "COMP All Bypass send", data);
        }

        /// <summary>
        /// 讨论单元的更新姓名
        /// </summary>
        /// <param name="mclient">网络底层</param>
        /// <param name="data">字节数据数组</param>
        /// <param name="machineType">主机类型</param>
        /// <param name="deviceID">设备ID</param>
        public static void SendCMD_RecordUser(CommLibrary.Cilent mclient, byte[] data, byte machineType, int deviceID)
        {
            // The frame length grows with the payload: 15 plus data.Length minus 2, so 10 data
            // bytes give 23. The byte cast keeps only the low 8 bits, so the formula holds for
            // payloads up to 242 bytes, and data must not be null.
            byte length = (byte)(15 + (data.Length - 2));
            SendCMD_PRIMARY(mclient, machineType, deviceID, length, DCS100_HOST_CMD.DCSRecordUser, "RecordUser", data);
        }

        /// <summary>
        /// 修改网络底层的用户姓名含小音量修改
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="data"></param>
        /// <param name="machineType">主机类型</param>
        /// <param name="deviceID">设备ID</param>
        public static void SendCMD_MinorVolumn(CommLibrary.Cilent mclient, byte[] data, byte machineType, int deviceID)
        {
            // This sends the NameUpdate host code with the CMD_Len_MinorDeviceVolume frame length.
            SendCMD_PRIMARY(mclient, machineType, deviceID, FinalConst.CMD_Len_MinorDeviceVolume, DCS100_HOST_CMD.NameUpdate, "Minor Volumn", data);
        }

        /// <summary>
        /// 刷新FIFO
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_ReturnUserName(CommLibrary.Cilent mclient, int machineType, int deviceID)
        {
            // No data is passed, so SendCMD_PRIMARY takes the getPackage_withoutDataArray branch.
            SendCMD_PRIMARY(mclient, machineType, deviceID, FinalConst.CMD_Len_ReturnUserName, DCS100_HOST_CMD.GetFIFO, "ReturnUserName");
        }

        /// <summary>
        /// 刷新FIFO
        /// </summary>
        /// <param name="mclient"></param>
        /// <param name="data"></param>
        /// <param name="machineType"></param>
        /// <param name="deviceID"></param>
        public static void SendCMD_FIFO(CommLibrary.Cilent mclient, int machineType, int deviceID,byte[] data)
        {
            // data is forwarded as is; a null or empty array also falls back to the no-payload
            // branch.
            SendCMD_PRIMARY(mclient, machineType, deviceID, FinalConst.CMD_Len_FIFO, DCS100_HOST_CMD.FIFOUpdate, "FIFO",data);
        }

        /// <summary>
        /// 发送指令的原始方法
        /// </summary>
        /// <param name="mclient">网络连接</param>
        /// <param name="machineType">机器类型</param>
        /// <param name="deviceID">设备ID</param>
        /// <param name="length">指令长度</param>
        /// <param name="cmdType">指令type</param>
        /// <param name="data">尾部数据</param>
        private static void SendCMD_PRIMARY(CommLibrary.Cilent mclient, int machineType,
            int deviceID, byte length, byte cmdType, string message, byte[] data = null)
        {
            // The array allocated here is replaced by the package LCommand returns. length is a
            // byte, so no frame length above 255 can be requested.
            byte[] mstr = new byte[length];
            LCommand msend = new LCommand(length, cmdType)
            {
                ID_Machine = machineType,
                Device_ID = deviceID
            };
            // Null and empty payloads are treated alike, so callers can pass either when a command
            // has no trailing data.
            if (data == null || data.Length == 0)
            {
                mstr = msend.getPackage_withoutDataArray();
            }
            else
            {
                mstr = msend.getPackage_withDataArray(data);
            }
            // length serves as the checksum count, so the returned package must be at least length
            // bytes long.
            Cal_checkSum_SendData(mclient, mstr, length);
            Debug.WriteLine(message);
        }
        #endregion

        #region 通过进程通信来发送命令，直接调用就好了

        /// <summary>
        /// 给指定的窗口发送指定的CMD类型的数据
        /// </summary>
        /// <param name="strClass">窗口的类</param>
        /// <param name="MSG">注册消息信令</param>
        /// <param name="tdata">需要发送的数据</param>
        /// <param name="hCMD">高八位命令</param>
        /// <param name="lCMD">低八位命令</param>
        public static void SendMsgWithData(string strClass, int MSG, byte[] tdata, int hCMD, int lCMD)
        {
            // A null array returns before any window lookup, while an empty array goes on and
            // sends a zero-length block.
            if (tdata == null)
            {
                Debug.WriteLine("data is null array ,so return");
                return;
            }
            // The window is found by class name alone, with a null title, so any top-level window
            // of that class may be the one found. If none exists, the method logs and returns.
            IntPtr hwin = MessageHelper.FindWindow(strClass, null);

            if (hwin == IntPtr.Zero)
            {
                Debug.WriteLine("No find the window,or the handle is null");
                return;
            }

            // The struct carries the payload length, the two command halves and a pointer to the
            // data, so the receiver can rebuild the array from unmanaged memory.
            COPYDATASTRUCT copyData = new COPYDATASTRUCT();
            copyData.dLength = tdata.Length;
            copyData.preWph = hCMD;
            copyData.preWpl = lCMD;
            // The bytes are copied into unmanaged memory because the receiving window cannot read
            // a managed array.
            IntPtr ptr = Marshal.AllocHGlobal(tdata.Length);
            copyData.hData = ptr;

            Marshal.Copy(tdata, 0, copyData.hData, tdata.Length);
            // The unmanaged copy lives only until SendMessage returns, so the receiver must take
            // what it needs while handling the message; wParam is IntPtr.Zero.
            MessageHelper.SendMessage(hwin, MSG, IntPtr.Zero, ref copyData);
            // This frees the block allocated above once the message has been handled.
            Marshal.FreeHGlobal(ptr);
        }

        /// <summary>
        /// 给指定的窗口发送指定的CMD类型的数据
        /// </summary>
        /// <param name="strClass">窗口的类</param>
        /// <param name="MSG">注册消息信令</param>
        /// <param name="hCMD">高八位命令</param>
        /// <param name="lCMD">低八位命令</param>
        public static void SendMsgWithoutData(string strClass, int MSG, int hCMD, int lCMD)
        {
            IntPtr hwin = MessageHelper.FindWindow(strClass, null);
            if (hwin == IntPtr.Zero)
            {
                Debug.WriteLine("No find the window,or the handle is null");
                return;
            }
            // dLength keeps its default of 0 and hData is zero, so the receiver gets only the two
            // command halves.
            COPYDATASTRUCT copyData = new COPYDATASTRUCT();
            copyData.preWph = hCMD;
            copyData.preWpl = lCMD;
            copyData.hData = IntPtr.Zero;
            // The message path matches SendMsgWithData but has no memory to allocate or free.
            MessageHelper.SendMessage(hwin, MSG, IntPtr.Zero, ref copyData);
        }
        #endregion
    }
}
