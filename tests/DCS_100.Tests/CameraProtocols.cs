using CommLibrary;
using DCS_100.Model;
using DCS_100.ViewModel;
using Xunit;

namespace DCS_100.Tests
{
    public class CameraProtocols
    {
        /// <summary>
        /// The data is built as ViewModel.CameraManagement builds it: protocol code (1 PELCO-D,
        /// 3 VISCA), [preset index,] the protocol object's action byte, camera address.
        /// </summary>
        [Fact]
        public void PtzActionAndPresetSaveGoOutOnTheCameraPage()
        {
            using (DeviceLink link = new DeviceLink())
            {
                CMDSender.SendCMD_PTZControl(NetCilent.netCilent, new byte[] { 1, new PELCO_D().ZoomIn, 2 });
                Assert.Equal(new byte[] { 0x04, 7 }, link.ReadFrame()[10..12]);
                byte[] frame = link.ReadFrame();
                Assert.Equal(16, frame.Length);
                Assert.Equal(new byte[] { 0x14, 1, 4, 2 }, frame[10..14]);

                CMDSender.SendCMD_PTZEditPreset(NetCilent.netCilent, new byte[] { 3, 5, new VISCA().Save, 1 });
                frame = link.ReadFrame();
                Assert.Equal(17, frame.Length);
                Assert.Equal(new byte[] { 0x15, 3, 5, 1, 1 }, frame[10..15]);
            }
        }
    }
}
