/*
 * Checks the frames that vote control puts on a DeviceLink, which reads them back in send order.
 * One test drives the MainData.DCS100data command directly. The other goes through the
 * ConferenceVote page's end command.
 */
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
                // With false, two frames follow and are read in order; with true, only one
                // follows.
                MainData.DCS100data.Sendcmd_VoteControl(false);
                byte[] frame = link.ReadFrame();
                Assert.Equal(new byte[] { 0x04, 1 }, frame[10..12]);
                frame = link.ReadFrame();
                // The range 3..12 compares nine bytes, offsets 3 through 11.
                Assert.Equal(new byte[] { 0, 15, 0, 12, 0x10, 0, 0, 0x4D, 2 }, frame[3..12]);

                MainData.DCS100data.Sendcmd_VoteControl(true);
                frame = link.ReadFrame();
                Assert.Equal(new byte[] { 0x4D, 1 }, frame[10..12]);
            }
        }

        [Fact]
        public void VotePageEndStopsTheVoteOnTheDevices()
        {
            using (DeviceLink link = new DeviceLink())
            {
                ViewModel.ConferenceVote vote = new ViewModel.ConferenceVote();
                ConferenceData.AgreeCount = 3;
                // After ending, the page's AgreeCount must match the shared ConferenceData value
                // set just before. The same two frames must come out that
                // Sendcmd_VoteControl(false) then true produce.
                vote.EndCommand.Execute(null);
                Assert.Equal(3, vote.AgreeCount);
                Assert.Equal(new byte[] { 0x04, 1 }, link.ReadFrame()[10..12]);
                Assert.Equal(new byte[] { 0x4D, 1 }, link.ReadFrame()[10..12]);
                Assert.False(vote.CanStop);
            }
        }
    }
}
