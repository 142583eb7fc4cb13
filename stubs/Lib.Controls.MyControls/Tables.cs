// Stand-in for the outside control library Lib.Controls.MyControls: the value tables the
// program indexes with EQ band indices (frequency, gain, Q, crossover types). The numbers are
// this stand-in's own choice, sized for every index the program uses.
using System;

namespace Lib.Controls
{
    /// <summary>Tables of the 10-band main EQ (8 EQ bands, 2 crossovers).</summary>
    public static class FFTConstaint
    {
        /// <summary>Crossover filter choices, in the order of CFinal.strHL_FILTER.</summary>
        public enum XoverType
        {
            XO_OFF = 0,
            HPF_12dB = 1,
            HPF_24dB = 2,
            LPF_12dB = 3,
            LPF_24dB = 4
        }

        /// <summary>301 frequencies, 20 Hz to 20 kHz, log-spaced (1/30 octave).</summary>
        public static readonly double[] FreqTable = TableMath.FreqRange(0, 300);

        /// <summary>61 gains in 0.5 dB steps: index 36 is 0 dB, 12 is -12 dB, 60 is +12 dB.</summary>
        public static readonly double[] EqGain = TableMath.Steps(61, 36, 0.5);

        /// <summary>One frequency table per band of the 4-band accessory EQ.</summary>
        public static readonly double[][] FreqTables =
        {
            Final.PEQFreq_0, Final.PEQFreq_1, Final.PEQFreq_2, Final.PEQFreq_3
        };

        /// <summary>EQParam.TypeFilter for a crossover choice (4..7), 0 when off or unknown.</summary>
        public static int getFilterWithType(XoverType type)
        {
            switch (type)
            {
                case XoverType.HPF_12dB: return 4;
                case XoverType.HPF_24dB: return 5;
                case XoverType.LPF_12dB: return 6;
                case XoverType.LPF_24dB: return 7;
                default: return 0;
            }
        }
    }

    /// <summary>Q tables of the main EQ.</summary>
    public static class StrValueTables
    {
        /// <summary>101 Q values, 0.3 to 30, log-spaced; index 35 is about 1.5.</summary>
        public static readonly double[] QVFactorTable = TableMath.QRange(101);

        /// <summary>QVFactorTable as display text.</summary>
        public static readonly string[] strQFactorTable =
            Array.ConvertAll(QVFactorTable, q => q.ToString("0.00"));
    }

    /// <summary>Text tables.</summary>
    public static class CFinal
    {
        /// <summary>Crossover choices, index = FFTConstaint.XoverType.</summary>
        public static readonly string[] strHL_FILTER = { "OFF", "HPF 12dB", "HPF 24dB", "LPF 12dB", "LPF 24dB" };
    }

    /// <summary>Tables of the 4-band accessory EQ (band 0 high pass, 1-2 peaking, 3 low pass).</summary>
    public static class Final
    {
        /// <summary>20 Hz .. 1 kHz (171 entries).</summary>
        public static readonly double[] PEQFreq_0 = TableMath.FreqRange(0, 170);
        /// <summary>20 Hz .. 5 kHz (241 entries).</summary>
        public static readonly double[] PEQFreq_1 = TableMath.FreqRange(0, 240);
        /// <summary>80 Hz .. 20 kHz (241 entries).</summary>
        public static readonly double[] PEQFreq_2 = TableMath.FreqRange(60, 300);
        /// <summary>1 kHz .. 20 kHz (131 entries).</summary>
        public static readonly double[] PEQFreq_3 = TableMath.FreqRange(170, 300);

        /// <summary>29 Q values, 0.5 to 16.</summary>
        public static readonly double[] PEQ_Q =
        {
            0.5, 0.6, 0.7, 0.8, 0.9, 1.0, 1.2, 1.4, 1.6, 1.8, 2.0, 2.3, 2.6, 3.0, 3.4,
            3.8, 4.3, 4.8, 5.4, 6.0, 6.7, 7.4, 8.2, 9.0, 10, 11, 12, 14, 16
        };

        /// <summary>25 gains in 1 dB steps: index 12 is 0 dB, 0 is -12 dB, 24 is +12 dB.</summary>
        public static readonly double[] EqGain = TableMath.Steps(25, 12, 1.0);
    }

    internal static class TableMath
    {
        /// <summary>Frequency step i of 0..300 on the 20 Hz..20 kHz log scale, rounded for display.</summary>
        internal static double Freq(int i)
        {
            double f = 20.0 * Math.Pow(1000.0, i / 300.0);
            if (f < 100) return Math.Round(f, 1);
            if (f < 1000) return Math.Round(f);
            return Math.Round(f / 10.0) * 10.0;
        }

        internal static double[] FreqRange(int first, int last)
        {
            double[] t = new double[last - first + 1];
            for (int i = 0; i < t.Length; i++)
                t[i] = Freq(first + i);
            return t;
        }

        internal static double[] Steps(int count, int zeroIndex, double step)
        {
            double[] t = new double[count];
            for (int i = 0; i < count; i++)
                t[i] = (i - zeroIndex) * step;
            return t;
        }

        internal static double[] QRange(int count)
        {
            double[] t = new double[count];
            for (int i = 0; i < count; i++)
                t[i] = Math.Round(0.3 * Math.Pow(100.0, i / (double)(count - 1)), 2);
            return t;
        }
    }
}
