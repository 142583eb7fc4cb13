/*
 * Checks how MainData keeps its EQ channels: the flat preset values, how CheckEQParam resets
 * out-of-range values, and how ParamOfEQ turns indexes into the numbers the curve is drawn from.
 * CheckEQParam writes its resets into both the stored array and the given one. The tests work on
 * the shared MainData.DCS100data and restore the flat preset at the end.
 */
using System.Linq;
using DCS_100.Model;
using DCS_100.MyDatas;
using Lib.Controls;
using Xunit;

namespace DCS_100.Tests
{
    /// <summary>
    /// The rules of the main EQ: the flat preset, clamping of a preset from the device or a file,
    /// and the parameters the EQ curve is drawn from.
    /// </summary>
    public class EqRules
    {
        private static readonly MainData Data = MainData.DCS100data;

        [Fact]
        public void FlatPresetResetsEveryChannel()
        {
            // Channel 4 and all-bypass are changed first so the test shows flat overwrites them.
            Data.m_ChanelEdit.m_eqEdit[4].eq_gainindex = 50;
            Data.m_ChanelEdit.m_eqEdit[4].eq_byPass = 1;
            Data.m_ChanelEdit.eqAll_bypas = 1;
            Data.SetUser_EQFlat();
            for (int i = 0; i < 10; i++)
            {
                EQEdit eq = Data.m_ChanelEdit.m_eqEdit[i];
                Assert.Equal((0, FinalConst.FrequencyArray[i], 36, 35, 0), (eq.eq_Filterindex, eq.eq_freqindex, eq.eq_gainindex, (int)eq.eq_qfactorindex, (int)eq.eq_byPass));
            }
            Assert.Equal(0, Data.m_ChanelEdit.eqAll_bypas);
        }

        [Fact]
        public void CheckEqParamResetsOutOfRangeValuesAndCopiesThem()
        {
            Data.SetUser_EQFlat();
            EQEdit[] edits = Enumerable.Range(0, 10).Select(i => new EQEdit()).ToArray();
            // Channel 0 has every value one past its upper edge, while channel 1 sits on the
            // edges.
            edits[0].eq_Filterindex = 3;
            edits[0].eq_freqindex = 301;
            edits[0].eq_gainindex = 61;
            edits[0].eq_qfactorindex = 101;
            edits[0].eq_byPass = 2;
            edits[1].eq_Filterindex = 2;
            edits[1].eq_freqindex = 300;
            edits[1].eq_gainindex = 11;
            edits[1].eq_qfactorindex = 100;
            edits[1].eq_byPass = 1;
            edits[8].eq_Filterindex = 31;
            edits[8].eq_freqindex = -1;
            edits[8].eq_gainindex = 99;
            edits[9].eq_Filterindex = 30;
            edits[9].eq_freqindex = 250;

            // Out-of-range filter, frequency, Q and bypass values reset to 0 and gain to 12. Gain
            // 11 on channel 1 is reset too, while its edge values 2, 300, 100 and 1 are kept.
            Data.CheckEQParam(edits);

            EQEdit[] now = Data.m_ChanelEdit.m_eqEdit;
            Assert.Equal((0, 0, 12, 0, 0), (now[0].eq_Filterindex, now[0].eq_freqindex, now[0].eq_gainindex, (int)now[0].eq_qfactorindex, (int)now[0].eq_byPass));
            Assert.Equal((2, 300, 12, 100, 1), (now[1].eq_Filterindex, now[1].eq_freqindex, now[1].eq_gainindex, (int)now[1].eq_qfactorindex, (int)now[1].eq_byPass));
            // The reset value is also written back into the caller's array.
            Assert.Equal(0, edits[0].eq_freqindex);
            // crossovers: filter and frequency checked, gain left as it was
            Assert.Equal((0, 0, 36), (now[8].eq_Filterindex, now[8].eq_freqindex, now[8].eq_gainindex));
            Assert.Equal((30, 250), (now[9].eq_Filterindex, now[9].eq_freqindex));
            Data.SetUser_EQFlat();
        }

        [Fact]
        public void ParamOfEqClampsFrequencyAndUsesCrossoverRules()
        {
            Data.SetUser_EQFlat();
            // Frequency index 400 lies past 300, so the test expects FreqTable[300].
            Data.m_ChanelEdit.m_eqEdit[2].eq_freqindex = 400;
            Data.m_ChanelEdit.m_eqEdit[2].eq_Filterindex = 1;
            Data.m_ChanelEdit.m_eqEdit[2].eq_gainindex = 48;
            EQParam eq = Data.ParamOfEQ(2);
            Assert.Equal(FFTConstaint.FreqTable[300], eq.Freq);
            Assert.Equal(FFTConstaint.EqGain[48], eq.Gain);
            Assert.Equal(StrValueTables.QVFactorTable[35], eq.QValue);
            Assert.Equal(2, eq.TypeFilter);

            // Channel 8 with filter 2 gives a Q of 0.05.
            Data.m_ChanelEdit.m_eqEdit[8].eq_Filterindex = 2;
            EQParam xover = Data.ParamOfEQ(8);
            Assert.Equal(0.05, xover.QValue);
            // Channel 5 after the flat preset, at gain index 36, gives a gain of 0.0.
            Assert.Equal(0.0, Data.ParamOfEQ(5).Gain);
            Data.SetUser_EQFlat();
        }
    }
}
