using System.Threading;
using CommLibrary;
using DCS_100.Model;
using DCS_100.MyDatas;
using Lib.Controls;
using Xunit;

namespace DCS_100.Tests
{
    /// <summary>
    /// The frames behind the device page's controls, as MainData, MinorData and CMDSender build
    /// them. Slider-like controls (volume, EQ, PEQ, compressor) go out through the 80 ms send
    /// timers, which run while the link is up.
    /// </summary>
    public class DeviceControlFrames
    {
        private static void AssertHeader(byte[] frame, int length, int machine, int device, byte command)
        {
            Assert.Equal(length, frame.Length);
            Assert.Equal(new byte[] { (byte)(length / 100), (byte)(length % 100), (byte)(machine >> 8), (byte)machine, (byte)(device >> 8), (byte)device, 0, command }, frame[3..11]);
        }

        private static void Connected(bool up)
        {
            ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.OnConnected, up);
        }

        [Fact]
        public void TalkRequestNamesTheUnitAndAskOrCancel()
        {
            using (DeviceLink link = new DeviceLink())
            {
                MainData.DCS100data.Sendcmd_TalkRequest(false, 6657, true);
                byte[] frame = link.ReadFrame();
                AssertHeader(frame, 22, 12, 4096, 0x07);
                Assert.Equal(new byte[] { 0, 0x1A, 0x01, 0 }, frame[11..15]);

                MainData.DCS100data.Sendcmd_TalkRequest(true, 6913, false);
                Assert.Equal(new byte[] { 1, 0x1B, 0x01, 1 }, link.ReadFrame()[11..15]);

                MainData.DCS100data.Sendcmd_TalkRequest(false, null, true);
                link.AssertNothingSent();
            }
        }

        [Fact]
        public void ForbidSingleAndAllAndFifo()
        {
            using (DeviceLink link = new DeviceLink())
            {
                CMDSender.SendCMD_ForbidSingleToTalk(NetCilent.netCilent, 6658, true);
                byte[] frame = link.ReadFrame();
                AssertHeader(frame, 16, 12, 4096, 0x13);
                Assert.Equal(new byte[] { 0, 0x1A, 0x02 }, frame[11..14]);

                CMDSender.SendCMD_ForbidAllToTalk(NetCilent.netCilent, true);
                frame = link.ReadFrame();
                AssertHeader(frame, 15, 12, 4096, 0x12);
                Assert.Equal(1, frame[12]);

                CMDSender.SendCMD_FIFO(NetCilent.netCilent, 12, 4096, new byte[] { 0, 1 });
                frame = link.ReadFrame();
                AssertHeader(frame, 15, 12, 4096, 0x7E);
                Assert.Equal(new byte[] { 0, 1 }, frame[11..13]);
            }
        }

        [Fact]
        public void MusicRepeatAndRecordCarryTheirByte()
        {
            using (DeviceLink link = new DeviceLink())
            {
                MainData.DCS100data.Sendcmd_MusicControl(0x02);
                byte[] frame = link.ReadFrame();
                AssertHeader(frame, 15, 12, 4096, 0x52);
                Assert.Equal(2, frame[11]);

                MainData.DCS100data.Sendcmd_Repeat(1);
                frame = link.ReadFrame();
                Assert.Equal(0x09, frame[10]);
                Assert.Equal(1, frame[11]);

                MainData.DCS100data.Sendcmd_Record(1);
                frame = link.ReadFrame();
                Assert.Equal(0x08, frame[10]);
                Assert.Equal(1, frame[11]);
            }
        }

        [Fact]
        public void VolumeGoesOutOnTheSendTimerNewestOnly()
        {
            using (DeviceLink link = new DeviceLink())
            {
                MainData.DCS100data.Sendcmd_volumechange(10, 20);
                MainData.DCS100data.Sendcmd_volumechange(12, 25);
                Connected(true);
                byte[] frame = link.ReadFrame();
                Connected(false);
                AssertHeader(frame, 15, 12, 4096, 0x42);
                Assert.Equal(new byte[] { 12, 25 }, frame[11..13]);
                link.AssertNothingSent();
            }
        }

        [Fact]
        public void EqAdjustSwitchesToTheEqPageAndMapsTheChannelToItsSlot()
        {
            using (DeviceLink link = new DeviceLink())
            {
                MainData.DCS100data.SetUser_EQFlat();
                Connected(true);
                try
                {
                    MainData.DCS100data.Sendcmd_EQAdjust(8);
                    byte[] frame = link.ReadFrame();
                    Assert.Equal(0x04, frame[10]);
                    Assert.Equal(3, frame[11]);
                    frame = link.ReadFrame();
                    AssertHeader(frame, 25, 12, 4096, 0x54);
                    // slot 1, filter 0, frequency 0, Q 35, gain 36 - 12, not bypassed
                    Assert.Equal(new byte[] { 1, 0, 0, 0, 35, 24, 0 }, frame[11..18]);

                    // the tick that sent the last frame clears the queue after sending; let it finish
                    Thread.Sleep(100);
                    MainData.DCS100data.Sendcmd_EQAdjust(9);
                    Assert.Equal(new byte[] { 0, 0, 3, 0 }, link.ReadFrame()[11..15]);

                    Thread.Sleep(100);
                    MainData.DCS100data.Sendcmd_EQAdjust(3);
                    Assert.Equal(new byte[] { 5, 0, 1, 35 }, link.ReadFrame()[11..15]);
                }
                finally
                {
                    Connected(false);
                }
            }
        }

        [Fact]
        public void EqFlatAllBypassAndLoad()
        {
            using (DeviceLink link = new DeviceLink())
            {
                CMDSender.PageIndex = 3;
                MainData.DCS100data.SetUser_EQFlat();
                MainData.DCS100data.Sendcmd_EQflat(1);
                byte[] frame = link.ReadFrame();
                AssertHeader(frame, 20, 12, 4096, 0x06);
                Assert.Equal(1, frame[11]);

                MainData.DCS100data.m_ChanelEdit.eqAll_bypas = 1;
                MainData.DCS100data.Sendcmd_EQAllBypass();
                frame = link.ReadFrame();
                AssertHeader(frame, 20, 12, 4096, 0x56);
                Assert.Equal(1, frame[12]);

                MainData.DCS100data.m_ChanelEdit.m_eqEdit[8].eq_Filterindex = 2;
                MainData.DCS100data.Sendcmd_EQLoad();
                frame = link.ReadFrame();
                AssertHeader(frame, 96, 12, 4096, 0x05);
                // channel 8 in slot 1 (filter shifted by 3), channel 0 in slot 2, all-bypass last
                Assert.Equal(new byte[] { 5, 0, 0, 35, 24, 0 }, frame[17..23]);
                Assert.Equal(new byte[] { 0, 0, 45, 35, 24, 0 }, frame[23..29]);
                Assert.Equal(1, frame[71]);
                MainData.DCS100data.SetUser_EQFlat();
            }
        }

        [Fact]
        public void UnitPeqGoesToTheSelectedUnit()
        {
            MinorData unit = MinorData.SecondaryDeviceData;
            MinorData.MachineType = 14;
            MinorData.DeviceID = 6657;
            using (DeviceLink link = new DeviceLink())
            {
                unit.M_ChanelEdit.m_eqEdit[2].eq_gainindex = 18;
                unit.M_ChanelEdit.m_eqEdit[2].eq_freqindex = 40;
                unit.M_ChanelEdit.m_eqEdit[2].eq_qfactorindex = 7;
                unit.M_ChanelEdit.eqAll_bypas = 1;
                Connected(true);
                unit.SendCMD_PEQSetting(2);
                byte[] frame = link.ReadFrame();
                Connected(false);
                AssertHeader(frame, 18, 14, 6657, 0x6D);
                Assert.Equal(new byte[] { 1, 2, 18, 40, 7 }, frame[11..16]);

                unit.SendCMD_PEQFlat();
                AssertHeader(link.ReadFrame(), 15, 14, 6657, 0x73);

                unit.SendCMD_PEQBypass(new byte[] { 0, 0 });
                AssertHeader(link.ReadFrame(), 15, 14, 6657, 0x77);
            }
        }

        [Fact]
        public void UnitCompressorSettingGoesOutOnTheSendTimer()
        {
            MinorData.MachineType = 13;
            MinorData.DeviceID = 6660;
            using (DeviceLink link = new DeviceLink())
            {
                LimitEdit limit = new LimitEdit() { limit_bypas = 1, limit_attack = 20, limit_release = 40, limit_threshold = 5, limit_ratio = 3, limit_gain = 6 };
                Connected(true);
                MinorData.SecondaryDeviceData.SendCMD_CompressorSetting(limit);
                byte[] frame = link.ReadFrame();
                Connected(false);
                AssertHeader(frame, 19, 13, 6660, 0x6E);
                Assert.Equal(new byte[] { 1, 20, 40, 5, 3, 6 }, frame[11..17]);
            }
        }
    }
}
