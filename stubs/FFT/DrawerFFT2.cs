// Stand-in for the outside FFT library: DrawerFFT2 draws the 4-band accessory EQ on an
// FFT.FFTDrawer - band 0 high pass, bands 1-2 peaking, band 3 low pass, with the numbers of
// Lib.Controls.Final - as the summed magnitude response on a log-frequency axis.
using Lib.Controls;

namespace FFT
{
    /// <summary>
    /// There is no data argument: it draws the CHEdit with <c>nband</c> bands the program made
    /// last (MinorData's channel). Filter index 1 is a high pass, 2 a low pass, anything else
    /// peaking; only bands 1 and 2 take a Q change on the curve.
    /// </summary>
    public class DrawerFFT2
    {
        private readonly DrawerFFT _drawer;

        public DrawerFFT2(int nband, FFTDrawer drawer)
        {
            _drawer = new DrawerFFT(nband, drawer, new EqLayout
            {
                FreqTable = FreqTable,
                GainTable = Final.EqGain,
                HasQ = (band, e) => band == 1 || band == 2,
                QCount = Final.PEQ_Q.Length,
                AllBypassed = ch => false,
                Param = (band, e) => new EQParam
                {
                    Freq = DrawerFFT.At(FreqTable(band), e.eq_freqindex),
                    Gain = DrawerFFT.At(Final.EqGain, e.eq_gainindex),
                    QValue = DrawerFFT.At(Final.PEQ_Q, e.eq_qfactorindex),
                    TypeFilter = e.eq_Filterindex == 1 ? 4 : e.eq_Filterindex == 2 ? 6 : 1,
                    ByPass = e.eq_byPass
                }
            });
        }

        /// <summary>Recomputes and redraws the whole curve.</summary>
        public void DrawEQ()
        {
            _drawer.drawEQ();
        }

        /// <summary>Redraws after band <paramref name="eqindex"/> changed (the sum needs every band).</summary>
        public void DrawOneEQ(int eqindex)
        {
            _drawer.drawEQ();
        }

        private static double[] FreqTable(int band)
        {
            switch (band)
            {
                case 0: return Final.PEQFreq_0;
                case 1: return Final.PEQFreq_1;
                case 2: return Final.PEQFreq_2;
                case 3: return Final.PEQFreq_3;
                default: return FFTConstaint.FreqTable;
            }
        }
    }
}
