using DCS_100.MyDatas;
using Xunit;

namespace DCS_100.Tests
{
    public class VoteFrames
    {
        [Fact]
        public void StartSwitchesToTheVotePageAndSendsTwoStopSendsOne()
        {
            using (DeviceLink link = new DeviceLink())
            {
                MainData.DCS100data.Sendcmd_VoteControl(false);
                byte[] frame = link.ReadFrame();
                Assert.Equal(new byte[] { 0x04, 1 }, frame[10..12]);
                frame = link.ReadFrame();
                Assert.Equal(new byte[] { 0, 15, 0, 12, 0x10, 0, 0, 0x4D, 2 }, frame[3..12]);

                MainData.DCS100data.Sendcmd_VoteControl(true);
                frame = link.ReadFrame();
                Assert.Equal(new byte[] { 0x4D, 1 }, frame[10..12]);
            }
        }
    }
}
