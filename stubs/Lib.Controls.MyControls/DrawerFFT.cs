// Stand-in for the outside control library Lib.Controls.MyControls: DrawerFFT computes the
// magnitude response of an EQ channel (sum of its bands' peaking / shelf / pass responses, from
// the real frequency, gain and Q the tables give for the band indices) and hands the curve and
// the band points to an FFTDrawer. It also maps the drawer's mouse positions back to indices.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Lib.Controls
{
    /// <summary>How one kind of EQ turns its band indices into numbers (main 10-band, accessory 4-band).</summary>
    internal sealed class EqLayout
    {
        internal Func<int, double[]> FreqTable;      // band -> the Hz table its freq index points into
        internal double[] GainTable;                 // gain index -> dB
        internal Func<int, EQEdit, bool> HasQ;       // whether the band's Q can be changed on the curve
        internal int QCount;                         // number of Q indices
        internal Func<int, EQEdit, EQParam> Param;   // the band in real numbers
        internal Func<CHEdit, bool> AllBypassed;     // the channel's all-bypass flag
    }

    /// <summary>
    /// Draws the main EQ (8 bands + 2 crossovers). There is no data argument: it draws the CHEdit
    /// with <c>nband</c> bands the program made last (MainData's channel).
    /// </summary>
    public class DrawerFFT
    {
        internal const int Points = 241;

        private readonly int _nband;
        private readonly FFTDrawer _drawer;
        private readonly EqLayout _layout;

        public DrawerFFT(int nband, FFTDrawer drawer) : this(nband, drawer, MainLayout())
        {
        }

        internal DrawerFFT(int nband, FFTDrawer drawer, EqLayout layout)
        {
            _nband = nband;
            _drawer = drawer;
            _layout = layout;
            if (_drawer != null)
                _drawer.Owner = this;
        }

        /// <summary>Recomputes the curve from the channel's current values and redraws it.</summary>
        public void drawEQ()
        {
            if (_drawer == null)
                return;
            if (!_drawer.Dispatcher.CheckAccess())
            {
                _drawer.Dispatcher.BeginInvoke(new Action(drawEQ));
                return;
            }

            CHEdit ch = CHEdit.Latest(_nband);
            bool allBypassed = ch != null && _layout.AllBypassed(ch);
            List<EQParam> active = new List<EQParam>();
            List<FFTDrawer.BandPoint> points = new List<FFTDrawer.BandPoint>();
            for (int b = 0; ch != null && b < _nband && b < ch.m_eqEdit.Length; b++)
            {
                EQParam p = _layout.Param(b, ch.m_eqEdit[b]);
                bool on = !allBypassed && p.ByPass == 0 && p.TypeFilter != 0;
                if (on)
                    active.Add(p);
                points.Add(new FFTDrawer.BandPoint
                {
                    Band = b,
                    Freq = p.Freq,
                    Gain = HasGain(p.TypeFilter) ? p.Gain : 0,
                    Active = on
                });
            }

            double[] curve = new double[Points];
            for (int i = 0; i < Points; i++)
            {
                double f = FFTDrawer.FreqAt(i / (double)(Points - 1));
                double db = 0;
                foreach (EQParam p in active)
                    db += ResponseDb(p, f);
                curve[i] = db;
            }
            _drawer.Show(curve, points);
        }

        // ---- used by FFTDrawer's mouse handling ----

        internal int FreqIndexAt(int band, double hz)
        {
            return Nearest(_layout.FreqTable(band), hz);
        }

        /// <summary>Gain index for a drag to <paramref name="db"/>; pass filters keep their gain.</summary>
        internal int GainIndexAt(int band, double db)
        {
            EQEdit e = Band(band);
            if (e != null && !HasGain(_layout.Param(band, e).TypeFilter))
                return e.eq_gainindex;
            return Nearest(_layout.GainTable, db);
        }

        /// <summary>The band's Q index moved by <paramref name="delta"/>, or -1 when it has no Q or is at the end.</summary>
        internal int StepQ(int band, int delta)
        {
            EQEdit e = Band(band);
            if (e == null || !_layout.HasQ(band, e))
                return -1;
            int q = Math.Max(0, Math.Min(_layout.QCount - 1, e.eq_qfactorindex + delta));
            return q == e.eq_qfactorindex ? -1 : q;
        }

        private EQEdit Band(int band)
        {
            CHEdit ch = CHEdit.Latest(_nband);
            if (ch == null || band < 0 || band >= ch.m_eqEdit.Length)
                return null;
            return ch.m_eqEdit[band];
        }

        private static int Nearest(double[] table, double value)
        {
            int best = 0;
            for (int i = 1; i < table.Length; i++)
                if (Math.Abs(table[i] - value) < Math.Abs(table[best] - value))
                    best = i;
            return best;
        }

        private static bool HasGain(int type)
        {
            return type >= 1 && type <= 3;
        }

        internal static T At<T>(T[] table, int index)
        {
            return table[Math.Max(0, Math.Min(table.Length - 1, index))];
        }

        // ---- the main EQ's layout: same numbers as MainData.ParamOfEQ ----

        private static EqLayout MainLayout()
        {
            return new EqLayout
            {
                FreqTable = band => FFTConstaint.FreqTable,
                GainTable = FFTConstaint.EqGain,
                HasQ = (band, e) => band < 8 && e.eq_Filterindex == 0,
                QCount = StrValueTables.QVFactorTable.Length,
                AllBypassed = ch => ch.eqAll_bypas != 0,
                Param = (band, e) => new EQParam
                {
                    Freq = At(FFTConstaint.FreqTable, e.eq_freqindex),
                    Gain = At(FFTConstaint.EqGain, e.eq_gainindex),
                    QValue = band >= 8 ? 0.707 : At(StrValueTables.QVFactorTable, e.eq_qfactorindex),
                    TypeFilter = band < 8
                        ? Math.Min(e.eq_Filterindex, (byte)2) + 1
                        : FFTConstaint.getFilterWithType((FFTConstaint.XoverType)e.eq_Filterindex),
                    ByPass = e.eq_byPass
                }
            };
        }

        // ---- band responses (analog prototypes), in dB at frequency f ----

        internal static double ResponseDb(EQParam p, double f)
        {
            if (p.Freq <= 0 || f <= 0)
                return 0;
            double x = f / p.Freq;
            double x2 = x * x;
            double A = Math.Pow(10, p.Gain / 40.0);
            switch (p.TypeFilter)
            {
                case 1: // peaking
                {
                    double q = Math.Max(p.QValue, 0.05);
                    double a = (1 - x2) * (1 - x2);
                    double num = a + Math.Pow(x * A / q, 2);
                    double den = a + Math.Pow(x / (A * q), 2);
                    return 10 * Math.Log10(num / den);
                }
                case 2: // low shelf, slope Q 0.707
                {
                    double k = A / 0.5 * x2;
                    double num = A * A * (Math.Pow(A - x2, 2) + k);
                    double den = Math.Pow(1 - A * x2, 2) + k;
                    return 10 * Math.Log10(num / den);
                }
                case 3: // high shelf, slope Q 0.707
                {
                    double k = A / 0.5 * x2;
                    double num = A * A * (Math.Pow(1 - A * x2, 2) + k);
                    double den = Math.Pow(A - x2, 2) + k;
                    return 10 * Math.Log10(num / den);
                }
                case 4: return -10 * Math.Log10(1 + Math.Pow(x, -4)); // high pass 12 dB/oct
                case 5: return -10 * Math.Log10(1 + Math.Pow(x, -8)); // high pass 24 dB/oct
                case 6: return -10 * Math.Log10(1 + Math.Pow(x, 4));  // low pass 12 dB/oct
                case 7: return -10 * Math.Log10(1 + Math.Pow(x, 8));  // low pass 24 dB/oct
                default: return 0;
            }
        }
    }
}
