/*
 * Checks that a discuss change to 6 goes out as command 0x51 with 6 at byte 11, while a change to
 * 5 sends no frame.
 */
using DCS_100.MyDatas;
using Xunit;

namespace DCS_100.Tests
{
    public class MainDataFrames
    {
        [Fact]
        public void DiscussChangeSendsTheAllowedNumberAndDropsOthers()
        {
            using (DeviceLink link = new DeviceLink())
            {
                MainData.DCS100data.Sendcmd_discusschange(6);
                byte[] frame = link.ReadFrame();
                Assert.Equal(new byte[] { 1, 32, 3, 0, 15, 0, 12, 0x10, 0, 0, 0x51, 6, 0 }, frame[..13]);

                MainData.DCS100data.Sendcmd_discusschange(5);
                link.AssertNothingSent();
            }
        }
    }
}
