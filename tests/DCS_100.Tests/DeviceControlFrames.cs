/*
 * Drives the device page's send methods against a DeviceLink and checks each frame's header and
 * payload bytes, with the payload starting at byte 11. Frames sent straight away are read at once.
 * Timer-driven values are queued first and appear only after Connected(true), and those tests call
 * Connected(false) in finally so the link is reported down again before it closes. OnDebugLine
 * lets a test act in the middle of a timed send. MainData.DCS100data, MinorData's statics and
 * CMDSender.PageIndex are shared by every test, so each test sets the values it relies on.
 */
using System;
using System.Diagnostics;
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
        /// <summary>
        /// Bytes 3 and 4 hold the length as hundreds and remainder, bytes 5-6 the machine type and
        /// 7-8 the device ID (high byte first), then a 0 and the command at byte 10. For example,
        /// length 22, machine 12 and device 4096 expect 0, 22, 0, 12, 0x10, 0, 0, 0x07.
        /// </summary>
        private static void AssertHeader(byte[] frame, int length, int machine, int device, byte command)
        {
            Assert.Equal(length, frame.Length);
            Assert.Equal(new byte[] { (byte)(length / 100), (byte)(length % 100), (byte)(machine >> 8), (byte)machine, (byte)(device >> 8), (byte)device, 0, command }, frame[3..11]);
        }

        /// <summary>
        /// Runs an action once, on the thread that writes the first debug line starting with the
        /// given text: the line a send method writes after its frame has gone out.
        /// </summary>
        private sealed class OnDebugLine : TraceListener
        {
            private readonly string start;
            /// <summary>
            /// Not readonly, because the first matching line swaps it out for null.
            /// </summary>
            private Action action;

            public OnDebugLine(string start, Action action)
            {
                this.start = start;
                this.action = action;
                // The listener registers itself on construction, so matching starts as soon as the
                // using block opens.
                Trace.Listeners.Add(this);
            }

            /// <summary>
            /// Partial writes are ignored; only whole lines passed to WriteLine are matched.
            /// </summary>
            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                // A match exchanges the action for null before running it on the writing thread,
                // so it runs once even if two threads write matching lines together; later matches
                // find null and do nothing.
                if (message.StartsWith(start))
                    Interlocked.Exchange(ref action, null)?.Invoke();
            }

            protected override void Dispose(bool disposing)
            {
                // Trace.Listeners is process-wide, so removing the listener keeps it from firing
                // during later tests.
                Trace.Listeners.Remove(this);
                base.Dispose(disposing);
            }
        }

        private static void Connected(bool up)
        {
            // The volume and unit PEQ tests show that values queued before this call with true are
            // sent only after it.
            ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.OnConnected, up);
        }

        [Fact]
        public void TalkRequestNamesTheUnitAndAskOrCancel()
        {
            using (DeviceLink link = new DeviceLink())
            {
                // 6657 is 0x1A01, so the unit number follows the first argument's byte high byte
                // first; the third argument true gives a final 0.
                MainData.DCS100data.Sendcmd_TalkRequest(false, 6657, true);
                byte[] frame = link.ReadFrame();
                AssertHeader(frame, 22, 12, 4096, 0x07);
                Assert.Equal(new byte[] { 0, 0x1A, 0x01, 0 }, frame[11..15]);

                // With both flags reversed, the first byte and the last byte are 1; 6913 is
                // 0x1B01.
                MainData.DCS100data.Sendcmd_TalkRequest(true, 6913, false);
                Assert.Equal(new byte[] { 1, 0x1B, 0x01, 1 }, link.ReadFrame()[11..15]);

                // Without a unit number, no frame is sent at all.
                MainData.DCS100data.Sendcmd_TalkRequest(false, null, true);
                link.AssertNothingSent();
            }
        }

        [Fact]
        public void ForbidSingleAndAllAndFifo()
        {
            using (DeviceLink link = new DeviceLink())
            {
                // 6658 is 0x1A02. The 16-byte frame has three payload bytes: a leading 0 with
                // true, then the unit number high byte first.
                CMDSender.SendCMD_ForbidSingleToTalk(NetCilent.netCilent, 6658, true);
                byte[] frame = link.ReadFrame();
                AssertHeader(frame, 16, 12, 4096, 0x13);
                Assert.Equal(new byte[] { 0, 0x1A, 0x02 }, frame[11..14]);

                // A 15-byte frame leaves two payload bytes, and the flag lands in the second one,
                // at byte 12.
                CMDSender.SendCMD_ForbidAllToTalk(NetCilent.netCilent, true);
                frame = link.ReadFrame();
                AssertHeader(frame, 15, 12, 4096, 0x12);
                Assert.Equal(1, frame[12]);

                // FIFO takes the machine type and device ID as arguments (here the same 12 and
                // 4096 the other frames use) and puts the given payload bytes in as they are.
                CMDSender.SendCMD_FIFO(NetCilent.netCilent, 12, 4096, new byte[] { 0, 1 });
                frame = link.ReadFrame();
                AssertHeader(frame, 15, 12, 4096, 0x7E);
                Assert.Equal(new byte[] { 0, 1 }, frame[11..13]);
            }
        }

        [Fact]
        public void RecordCarriesItsByte()
        {
            using (DeviceLink link = new DeviceLink())
            {
                // Record is sent at once, without the link being reported up, and carries its
                // single argument at byte 11.
                MainData.DCS100data.Sendcmd_Record(1);
                byte[] frame = link.ReadFrame();
                AssertHeader(frame, 15, 12, 4096, 0x08);
                Assert.Equal(1, frame[11]);
            }
        }

        [Fact]
        public void VolumeGoesOutOnTheSendTimerNewestOnly()
        {
            using (DeviceLink link = new DeviceLink())
            {
                // Both pairs are queued while the link is not yet reported up, so neither goes out
                // before Connected(true).
                MainData.DCS100data.Sendcmd_volumechange(10, 20);
                MainData.DCS100data.Sendcmd_volumechange(12, 25);
                Connected(true);
                try
                {
                    byte[] frame = link.ReadFrame();
                    AssertHeader(frame, 15, 12, 4096, 0x42);
                    Assert.Equal(new byte[] { 12, 25 }, frame[11..13]);
                    // the older pair is dropped: later ticks send nothing
                    link.AssertNothingSent();

                    // a pair queued while a frame is going out is kept for the next tick
                    using (new OnDebugLine("send volume change", () => MainData.DCS100data.Sendcmd_volumechange(3, 4)))
                    {
                        // The listener queues 3, 4 from inside the send of 5, 6, after that frame
                        // is written; both frames must still arrive, in that order.
                        MainData.DCS100data.Sendcmd_volumechange(5, 6);
                        Assert.Equal(new byte[] { 5, 6 }, link.ReadFrame()[11..13]);
                        Assert.Equal(new byte[] { 3, 4 }, link.ReadFrame()[11..13]);
                    }
                }
                finally
                {
                    Connected(false);
                }
            }
        }

        [Fact]
        public void EqAdjustSwitchesToTheEqPageAndMapsTheChannelToItsSlot()
        {
            using (DeviceLink link = new DeviceLink())
            {
                // The flat preset comes first, so the expected band bytes are the flat ones: Q 35
                // and gain index 36.
                MainData.DCS100data.SetUser_EQFlat();
                Connected(true);
                try
                {
                    // With the page at 0, adjusting channel 8 first sends a page-switch frame to
                    // page 3 and then the EQ frame.
                    MainData.DCS100data.Sendcmd_EQAdjust(8);
                    byte[] frame = link.ReadFrame();
                    Assert.Equal(0x04, frame[10]);
                    Assert.Equal(3, frame[11]);
                    frame = link.ReadFrame();
                    AssertHeader(frame, 25, 12, 4096, 0x54);
                    // slot 1, filter 0, frequency 0, Q 35, gain 36 - 12, not bypassed
                    Assert.Equal(new byte[] { 1, 0, 0, 0, 35, 24, 0 }, frame[11..18]);

                    // The page is now 3, so no second switch frame comes. The next frame is
                    // already the adjust frame, with channel 9 in slot 0.
                    MainData.DCS100data.Sendcmd_EQAdjust(9);
                    Assert.Equal(new byte[] { 0, 0, 3, 0 }, link.ReadFrame()[11..15]);

                    // Channel 3 maps to slot 5.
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
                // With the page already 3, no page-switch frame comes before the EQ frames, so
                // each read returns the EQ frame itself.
                CMDSender.PageIndex = 3;
                MainData.DCS100data.SetUser_EQFlat();
                MainData.DCS100data.Sendcmd_EQflat(1);
                byte[] frame = link.ReadFrame();
                AssertHeader(frame, 20, 12, 4096, 0x06);
                Assert.Equal(1, frame[11]);

                // The all-bypass frame takes its value from eqAll_bypas and carries it at byte 12.
                MainData.DCS100data.m_ChanelEdit.eqAll_bypas = 1;
                MainData.DCS100data.Sendcmd_EQAllBypass();
                frame = link.ReadFrame();
                AssertHeader(frame, 20, 12, 4096, 0x56);
                Assert.Equal(1, frame[12]);

                MainData.DCS100data.m_ChanelEdit.m_eqEdit[8].eq_Filterindex = 2;
                MainData.DCS100data.Sendcmd_EQLoad();
                frame = link.ReadFrame();
                // The load frame's slots are 6 bytes apart: filter, two frequency bytes, Q, gain
                // and bypass. Slot 1 starts at byte 17, slot 2 at byte 23, and the all-bypass byte
                // at 71 is 60 bytes after 11, room for ten slots.
                AssertHeader(frame, 96, 12, 4096, 0x05);
                // channel 8 in slot 1 (filter shifted by 3), channel 0 in slot 2, all-bypass last
                Assert.Equal(new byte[] { 5, 0, 0, 35, 24, 0 }, frame[17..23]);
                Assert.Equal(new byte[] { 0, 0, 45, 35, 24, 0 }, frame[23..29]);
                Assert.Equal(1, frame[71]);
                // Restores the flat preset, which also clears all-bypass, because
                // MainData.DCS100data is shared with the other tests.
                MainData.DCS100data.SetUser_EQFlat();
            }
        }

        [Fact]
        public void UnitPeqAndCompressorGoToTheSelectedUnitNewestOnly()
        {
            // SecondaryDeviceData is one shared object and MachineType and DeviceID are static, so
            // each unit test sets the header it expects. Machine 14 and device 6657 give the bytes
            // 0, 14, 0x1A, 0x01.
            MinorData unit = MinorData.SecondaryDeviceData;
            MinorData.MachineType = 14;
            MinorData.DeviceID = 6657;
            using (DeviceLink link = new DeviceLink())
            {
                unit.M_ChanelEdit.eqAll_bypas = 1;
                unit.SendCMD_PEQSetting(1);
                unit.M_ChanelEdit.m_eqEdit[2].eq_gainindex = 18;
                unit.M_ChanelEdit.m_eqEdit[2].eq_freqindex = 40;
                unit.M_ChanelEdit.m_eqEdit[2].eq_qfactorindex = 7;
                // PEQ settings and compressor settings are queued apart, so the newest of each
                // goes out, PEQ first.
                unit.SendCMD_PEQSetting(2);
                unit.SendCMD_CompressorSetting(new LimitEdit() { limit_ratio = 9 });
                unit.SendCMD_CompressorSetting(new LimitEdit() { limit_bypas = 1, limit_attack = 20, limit_release = 40, limit_threshold = 5, limit_ratio = 3, limit_gain = 6 });
                Connected(true);
                try
                {
                    // The payload is all-bypass 1, band 2, gain 18, frequency 40 and Q 7.
                    byte[] frame = link.ReadFrame();
                    AssertHeader(frame, 18, 14, 6657, 0x6D);
                    Assert.Equal(new byte[] { 1, 2, 18, 40, 7 }, frame[11..16]);
                    // The compressor payload order is bypass, attack, release, threshold, ratio,
                    // gain, as set in the second LimitEdit.
                    frame = link.ReadFrame();
                    AssertHeader(frame, 19, 14, 6657, 0x6E);
                    Assert.Equal(new byte[] { 1, 20, 40, 5, 3, 6 }, frame[11..17]);
                    // the older PEQ band and compressor setting are dropped
                    link.AssertNothingSent();
                }
                finally
                {
                    Connected(false);
                }
            }
        }

        [Fact]
        public void UnitPeqLoadPacksGainsFrequenciesAndTheMiddleQs()
        {
            MinorData unit = MinorData.SecondaryDeviceData;
            // This time the header uses machine 13 and device 6660, which is 0x1A04.
            MinorData.MachineType = 13;
            MinorData.DeviceID = 6660;
            using (DeviceLink link = new DeviceLink())
            {
                unit.M_ChanelEdit.eqAll_bypas = 0;
                // Each band gets distinct values (gain 10+i, frequency 50+i, Q 30+i) so the source
                // of each byte is visible.
                for (int i = 0; i < 4; i++)
                {
                    unit.M_ChanelEdit.m_eqEdit[i].eq_gainindex = 10 + i;
                    unit.M_ChanelEdit.m_eqEdit[i].eq_freqindex = 50 + i;
                    unit.M_ChanelEdit.m_eqEdit[i].eq_qfactorindex = (byte)(30 + i);
                }
                // The load arrives without Connected(true), unlike the single-band setting. The Q
                // values of bands 0 and 3 (30 and 33) are not in the frame.
                unit.SendCMD_PEQLoad();
                byte[] frame = link.ReadFrame();
                AssertHeader(frame, 24, 13, 6660, 0x6F);
                // all-bypass, gains of bands 0-3, their frequencies, Q of bands 1 and 2
                Assert.Equal(new byte[] { 0, 10, 11, 12, 13, 50, 51, 52, 53, 31, 32 }, frame[11..22]);
            }
        }

        [Fact]
        public void UnitPeqAndCompressorBypassGoOutUnderTheirOwnCodes()
        {
            MinorData unit = MinorData.SecondaryDeviceData;
            MinorData.MachineType = 13;
            MinorData.DeviceID = 6660;
            using (DeviceLink link = new DeviceLink())
            {
                // Both bypass frames are sent at once as 15-byte frames with room for the two
                // given bytes; only the commands 0x77 and 0x76 tell them apart.
                unit.SendCMD_PEQBypass(new byte[] { 1, 0 });
                AssertHeader(link.ReadFrame(), 15, 13, 6660, 0x77);
                unit.SendCMD_COMPBypass(new byte[] { 1, 0 });
                AssertHeader(link.ReadFrame(), 15, 13, 6660, 0x76);
            }
        }
    }
}
