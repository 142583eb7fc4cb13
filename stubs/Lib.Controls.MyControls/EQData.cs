// Stand-in for the outside control library Lib.Controls.MyControls: the EQ and limiter
// records the program edits (band indices into the tables of Tables.cs) and EQParam, one band
// in real numbers.
using System.Collections.Generic;

namespace Lib.Controls
{
    /// <summary>Which value a SpinnerControl edits; passed with its change event.</summary>
    public enum EQFragType
    {
        EQ_Freq,
        EQ_Gain,
        EQ_QV,
        OtherType
    }

    /// <summary>One EQ band as table indices.</summary>
    public class EQEdit
    {
        public byte eq_byPass;
        public byte eq_Filterindex;
        public int eq_freqindex;
        public int eq_gainindex;
        public byte eq_qfactorindex;

        /// <summary>Copies every field of <paramref name="other"/> into this band.</summary>
        public void copyEQ(EQEdit other)
        {
            if (other == null)
                return;
            eq_byPass = other.eq_byPass;
            eq_Filterindex = other.eq_Filterindex;
            eq_freqindex = other.eq_freqindex;
            eq_gainindex = other.eq_gainindex;
            eq_qfactorindex = other.eq_qfactorindex;
        }
    }

    /// <summary>
    /// One channel: n bands and the all-bypass flag. The most recently made channel of each band
    /// count is remembered, because the curve drawers (DrawerFFT, FFT.DrawerFFT2) are given only
    /// a band count and draw the channel of that size the program made last.
    /// </summary>
    public class CHEdit
    {
        public EQEdit[] m_eqEdit;
        public byte eqAll_bypas;

        private static readonly object s_lock = new object();
        private static readonly Dictionary<int, CHEdit> s_latest = new Dictionary<int, CHEdit>();

        public CHEdit(int n)
        {
            m_eqEdit = new EQEdit[n];
            for (int i = 0; i < n; i++)
                m_eqEdit[i] = new EQEdit();
            lock (s_lock)
                s_latest[n] = this;
        }

        internal static CHEdit Latest(int n)
        {
            lock (s_lock)
            {
                CHEdit ch;
                return s_latest.TryGetValue(n, out ch) ? ch : null;
            }
        }
    }

    /// <summary>Compressor / limiter settings as the device sends them.</summary>
    public class LimitEdit
    {
        public byte limit_bypas;
        public int limit_attack;
        public int limit_release;
        public byte limit_threshold;
        public byte limit_ratio;
        public byte limit_gain;

        /// <summary>Copies every field of <paramref name="other"/> into this record.</summary>
        public void copyLimitData(LimitEdit other)
        {
            if (other == null)
                return;
            limit_bypas = other.limit_bypas;
            limit_attack = other.limit_attack;
            limit_release = other.limit_release;
            limit_threshold = other.limit_threshold;
            limit_ratio = other.limit_ratio;
            limit_gain = other.limit_gain;
        }
    }

    /// <summary>
    /// One band in real numbers. TypeFilter: 0 none (flat), 1 peaking, 2 low shelf, 3 high shelf,
    /// 4 high pass 12 dB/oct, 5 high pass 24 dB/oct, 6 low pass 12 dB/oct, 7 low pass 24 dB/oct.
    /// ByPass 1 draws the band flat.
    /// </summary>
    public class EQParam
    {
        public double Freq { get; set; } = 1000;
        public double Gain { get; set; }
        public double QValue { get; set; } = 0.707;
        public int TypeFilter { get; set; }
        public byte ByPass { get; set; }
    }
}
