/*
 * Holds compile-time protocol codes, device identifiers and lookup tables shared across the
 * program; everything is const or static readonly, so nothing needs initialising. Most commands
 * come as a CMD_Len_ and CMD_Type_ pair, one a length value and one a command code, though some,
 * such as ACK, ReCall or SaveUserName, have only a Type constant here. The two arrays map small
 * integer indexes to fixed values, and the Music bytes are five consecutive codes from 0 to 4.
 */
namespace DCS_100.Model
{
    public class FinalConst
    {
        /// <summary>
        /// Equal in value to TimeSpan.TicksPerSecond: 10,000,000 DateTime ticks of 100 ns each make
        /// one second.
        /// </summary>
        public const long TransformParam_Datetime = 10000000L;

        public const int DSC_100 = 0x0C;

        /// <summary>
        /// 0x0F (15) is also the value of several specific Len constants, e.g. CMD_Len_PEQRecall,
        /// CMD_Len_SignIn and CMD_Len_FIFO.
        /// </summary>
        public const int CMD_Len_Normal = 0x0F;



        public const int CMD_Type_ACK = 0x1F;

        public const int CMD_Type_GetDevInfo = 0x03;

        public const int CMD_Type_ReCall = 0x60;

        public const int CMD_Type_VolumeChange = 0x42;

        public const int CMD_Type_DiscussChange = 0x51;

        public const int CMD_Type_Record = 0x08;

        public const int CMD_Type_Repeat = 0x09;

        public const int CMD_Type_Mp3Control = 0x52;

        public const int CMD_Type_VoteControl = 0x4D;

        public const int CMD_Type_FBCFixlters = 0x49;

        /// <summary>
        /// Length values repeat between commands (0x14 here and for EQAllBypass and EQFlat), so a
        /// length alone cannot tell these commands apart.
        /// </summary>
        public const int CMD_Len_Switch = 0x14;

        public const int CMD_Type_Switch = 0x04;

        public const int CMD_Len_TalkRequest = 0x16;

        public const int CMD_Type_TalkRequest = 0x07;

        public const int CMD_Len_FBCBypass = 0x15;

        public const int CMD_Type_FBCBypass = 0x48;

        public const int CMD_Len_Mp3Status = 0x1C;

        public const int CMD_Type_Mp3Status = 0x53;

        public const int CMD_Len_EQAllBypass = 0x14;

        public const int CMD_Type_EQAllBypass = 0x56;

        public const int CMD_Len_EQAdjust = 0x19;

        public const int CMD_Type_EQAdjust = 0x54;

        public const int CMD_Len_EQFlat = 0x14;

        public const int CMD_Type_EQFlat = 0x06;

        public const int CMD_Len_EQLoad = 0x60;

        public const int CMD_Type_EQLoad = 0x05;

        public const int CMD_Len_USB_SD_Status = 0x15;

        public const int CMD_Type_USB_SD_Status = 0x0A;

        public const int CMD_Len_FBCSet = 0x17;

        public const int CMD_Type_FBCSet = 0x46;

        public const int CMD_Len_Lock = 0x15;

        public const int CMD_Type_Lock = 0x0B;

        public const int CMD_Len_LockBtnClick = 0x15;

        public const int CMD_Type_LockBtnClick = 0x10;

        public const int CMD_Len_ForbinSingleToTalk = 0x10;

        public const int CMD_Type_ForbinSingleToTalk = 0x13;

        public const int CMD_Len_ForbinAllToTalk = 0x0F;

        public const int CMD_Type_ForbinAllToTalk = 0x12;

        /// <summary>
        /// A leading zero after 0x does not change the value and is not octal: 0x012 is 18, 0x010
        /// is 16, 0x011 is 17.
        /// </summary>
        public const int CMD_Len_CameraControl = 0x012;

        public const int CMD_Type_CameraControl = 0x16;

        public const int CMD_Len_PTZControl = 0x010;

        public const int CMD_Type_PTZControl = 0x14;

        public const int CMD_Len_PTZEditPreset = 0x011;

        public const int CMD_Type_PTZEditPreset = 0x15;

        public const int CMD_Len_PTZTrace = 0x010;

        public const int CMD_Type_PTZTrace = 0x17;

        public const int CMD_Len_PEQSetting = 0x012;

        public const int CMD_Type_PEQSetting = 0x6D;

        public const int CMD_Len_PEQLoad = 0x018;

        public const int CMD_Type_PEQLoad = 0x6F;

        public const int CMD_Len_PEQRecall = 0x00F;

        public const int CMD_Type_PEQRecall = 0x71;

        public const int CMD_Len_PEQFlat = 0x00F;

        public const int CMD_Type_PEQFlat = 0x73;

        public const int CMD_Len_PEQBypass = 0x00F;

        public const int CMD_Type_PEQBypass = 0x77;

        public const int CMD_Len_PEQAllBypass = 0x00F;

        public const int CMD_Type_PEQAllBypass = 0x78;

        public const int CMD_Len_CompressorSetting = 0x013;

        public const int CMD_Type_CompressorSetting = 0x6E;

        public const int CMD_Len_COMLoad = 0x013;

        public const int CMD_Type_COMLoad = 0x70;

        public const int CMD_Len_COMRecall = 0x00F;

        public const int CMD_Type_COMRecall = 0x72;

        public const int CMD_Len_COMFlat = 0x0F;

        public const int CMD_Type_COMFlat = 0x74;

        public const int CMD_Len_COMBypass = 0x0F;

        public const int CMD_Type_COMBypass = 0x76;

        public const int CMD_Len_COMAllBypass = 0x0F;

        public const int CMD_Type_COMAllBypass = 0x79;

        public const int CMD_Len_SignIn = 0x0F;

        public const int CMD_Type_SignIn = 0x75;

        /// <summary>
        /// 0x91 is 145, the largest Len value in this class.
        /// </summary>
        public const int CMD_Len_PIZPresetStatusUpdate = 0x91;

        public const int CMD_Type_PIZPresetStatusUpdate = 0x19;

        public const int CMD_Len_RecordUser = 0x19;
        public const int CMD_TypeRecordUser = 0x7A;

        public const int CMD_Len_MinorDeviceVolume = 0x0E;

        public const int CMD_Type_MinorDeviceVolume = 0x45;

        public const int CMD_Len_ReturnUserName = 0x0F;

        public const int CMD_Type_ReturnUserName = 0x7C;

        public const int CMD_Type_SaveUserName = 0x7B;

        public const int CMD_Len_FIFO = 0x0F;

        public const int CMD_Type_FIFO = 0x7E;

        /// <summary>
        /// Aliases DSC_100, so both are 0x0C and editing DSC_100 changes this identifier too.
        /// </summary>
        public const int Machine_ID = DSC_100;

        /// <summary>
        /// 0x1000 is 4096, which, unlike the command codes, does not fit in a single byte.
        /// </summary>
        public const int Device_ID = 0x1000;

        public const string FBC = @"FBCWindow";



        public const int Flag = 0x4A;

        /// <summary>
        /// 31 labels indexed 0 to 30: index 0 is "MUTE" and index 30 is "0dB". Steps are uneven:
        /// indexes 1 to 4 jump from -50dB to -20dB, 1 dB steps then reach -6dB at index 18, and 0.5
        /// dB steps climb from there to 0dB.
        /// </summary>
        public static readonly string[] VolumeArray = { "MUTE", "-50dB", "-30dB", "-25dB", "-20dB", "-19dB", "-18dB",
            "-17DB", "-16dB", "-15dB", "-14dB", "-13dB", "-12dB", "-11dB", "-10dB", "-9dB", "-8dB", "-7dB", "-6dB", "-5.5dB", "-5dB",
            "-4.5dB", "-4dB", "-3.5dB", "-3dB", "-2.5dB", "-2dB", "-1.5dB", "-1dB", "-0.5dB", "0dB" };



        /// <summary>
        /// Five byte codes from 0x00 to 0x04, declared as byte so they fit a single byte without a
        /// cast.
        /// </summary>
        public const byte MusicPause = 0x00;

        public const byte MusicStart = 0x01;

        public const byte MusicStop = 0x02;

        public const byte MusicPre = 0x03;

        public const byte MusicNext = 0x04;

        /// <summary>
        /// Ten entries indexed 0 to 9, e.g. FrequencyArray[2] is 105; index 8 holds 0 and index 9
        /// holds 300, so the values do not rise through the whole array.
        /// </summary>
        public static readonly int[] FrequencyArray = { 45, 75, 105, 135, 170, 195, 225, 255, 0, 300 };



    }
}
