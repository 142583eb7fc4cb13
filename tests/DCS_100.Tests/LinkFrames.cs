/*
 * Checks the link-level frames MainData sends: the device-name query and the recall addressed to
 * machine 12 and device 4096, the ACK frame, and the page switch, which is skipped when that page
 * is already current.
 */
using DCS_100.Model;
using DCS_100.MyDatas;
using Xunit;

namespace DCS_100.Tests
{
    /// <summary>
    /// The frames of the link: the name query on connect, then quick ACK and recall once the name
    /// arrives, then an ACK every 3 seconds.
    /// </summary>
    public class LinkFrames
    {
        /// <summary>
        /// The ACK goes to machine 0xFFFF and device 0x1000 with command 0x1F, a two-byte zero
        /// payload and checksum 0x62.
        /// </summary>
        private static readonly byte[] Ack = { 1, 32, 3, 0, 15, 0xFF, 0xFF, 0x10, 0, 0, 0x1F, 0, 0, 0x62, 0x40 };

        [Fact]
        public void HandshakeSendsNameQueryQuickAckRecallAndAck()
        {
            using (DeviceLink link = new DeviceLink())
            {
                MainData.DCS100data.Sendcmd_GetDeviceName();
                Assert.Equal(new byte[] { 1, 32, 3, 0, 15, 0, 12, 0x10, 0, 0, 0x03, 0, 0 }, link.ReadFrame()[..13]);

                // A quick ACK puts out two ACK frames back to back.
                MainData.DCS100data.Sendcmd_ACK_Quick();
                Assert.Equal(Ack, link.ReadFrame());
                Assert.Equal(Ack, link.ReadFrame());

                MainData.DCS100data.Sendcmd_ReCall();
                Assert.Equal(new byte[] { 1, 32, 3, 0, 15, 0, 12, 0x10, 0, 0, 0x60, 0, 0 }, link.ReadFrame()[..13]);

                MainData.DCS100data.Sendcmd_ACK();
                Assert.Equal(Ack, link.ReadFrame());
            }
        }

        [Fact]
        public void PageSwitchIsSentOnlyForAnotherPage()
        {
            using (DeviceLink link = new DeviceLink())
            {
                MainData.DCS100data.Sendcmd_Switch(3);
                byte[] frame = link.ReadFrame();
                Assert.Equal(20, frame.Length);
                Assert.Equal(0x04, frame[10]);
                Assert.Equal(3, frame[11]);

                // Set by hand so the second call finds page 3 already current.
                CMDSender.PageIndex = 3;
                MainData.DCS100data.Sendcmd_Switch(3);
                link.AssertNothingSent();
            }
        }
    }
}
