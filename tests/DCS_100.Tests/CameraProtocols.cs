using DCS_100.ViewModel;
using Xunit;

namespace DCS_100.Tests
{
    public class CameraProtocols
    {
        private static byte[] Actions(IProtocolType p)
        {
            return new[] { p.MoveUp, p.MoveDown, p.MoveLeft, p.MoveRight, p.StopMove, p.ZoomIn, p.ZoomOut, p.StopZoom,
                p.FocusNear, p.FocusFar, p.StopFocus, p.IrisLarge, p.IrisSmall, p.StopIris, p.Recall, p.Save, p.Clear };
        }

        [Fact]
        public void EachProtocolMapsTheActionsToItsBytes()
        {
            byte[] pelco = { 0, 1, 2, 3, 13, 4, 5, 13, 6, 7, 13, 9, 8, 13, 10, 11, 12 };
            Assert.Equal(pelco, Actions(new PELCO_D()));
            Assert.Equal(pelco, Actions(new PELCO_P()));
            Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 11, 13, 0, 1, 2 }, Actions(new VISCA()));
        }
    }
}
