// Stand-in for the outside FFT library: FFT.FFTDrawer, the curve view of the accessory EQ page.
// It is the Lib.Controls.MyControls stand-in's FFTDrawer under this library's name (same
// drawing, same onFFTMouseMoveEvent, and FFT.FFTDrawer.fftDrawMouseMove names the same delegate).
namespace FFT
{
    public class FFTDrawer : Lib.Controls.FFTDrawer
    {
    }
}
