// Stand-in for the outside control library Lib.Controls.MyControls: FFTDrawer, the EQ curve
// view. It draws the curve a DrawerFFT gives it as a polyline on a log-frequency axis
// (20 Hz..20 kHz, -18..+18 dB) with one numbered point per band. Dragging a point, or turning
// the mouse wheel over it (Q), raises onFFTMouseMoveEvent with table indices; nothing else does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Lib.Controls
{
    public class FFTDrawer : FrameworkElement
    {
        /// <summary>
        /// freqindex/gaindex: the dragged point's new table indices, with qindex -100.
        /// A Q change: freqindex and gaindex -101, qindex the new Q index. pkindex: the band.
        /// </summary>
        public delegate void fftDrawMouseMove(int freqindex, int gaindex, int qindex, int pkindex, MouseEventArgs e);

        public event fftDrawMouseMove onFFTMouseMoveEvent;

        internal struct BandPoint
        {
            internal int Band;
            internal double Freq;
            internal double Gain;
            internal bool Active;
        }

        private const double DbMax = 18, DbMin = -18;
        private const double Left = 34, Right = 8, Top = 8, Bottom = 18;
        private static readonly double[] GridFreqs = { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
        private static readonly string[] GridNames = { "20", "50", "100", "200", "500", "1k", "2k", "5k", "10k", "20k" };

        internal DrawerFFT Owner;
        private double[] _curve;
        private List<BandPoint> _points = new List<BandPoint>();
        private int _drag = -1;
        private int _lastFreq, _lastGain;

        public FFTDrawer()
        {
            ClipToBounds = true;
            IsEnabledChanged += (s, e) => InvalidateVisual();
        }

        /// <summary>Frequency at a fraction 0..1 of the axis.</summary>
        internal static double FreqAt(double fraction)
        {
            return 20.0 * Math.Pow(1000.0, fraction);
        }

        internal void Show(double[] curve, List<BandPoint> points)
        {
            _curve = curve;
            _points = points;
            InvalidateVisual();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(Math.Min(availableSize.Width, 400), Math.Min(availableSize.Height, 200));
        }

        private Rect Plot()
        {
            return new Rect(Left, Top, Math.Max(1, ActualWidth - Left - Right), Math.Max(1, ActualHeight - Top - Bottom));
        }

        private static double X(Rect r, double f)
        {
            return r.Left + r.Width * Math.Log10(f / 20.0) / 3.0;
        }

        private static double Y(Rect r, double db)
        {
            db = Math.Max(DbMin, Math.Min(DbMax, db));
            return r.Top + r.Height * (DbMax - db) / (DbMax - DbMin);
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (ActualWidth < Left + Right + 10 || ActualHeight < Top + Bottom + 10)
                return;
            Rect r = Plot();
            double dip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            Pen grid = new Pen(Brushes.Gainsboro, 1);
            Pen zero = new Pen(Brushes.DarkGray, 1);

            dc.DrawRectangle(Brushes.White, new Pen(Brushes.Gray, 1), new Rect(0, 0, ActualWidth, ActualHeight));
            for (int i = 0; i < GridFreqs.Length; i++)
            {
                double x = X(r, GridFreqs[i]);
                dc.DrawLine(grid, new Point(x, r.Top), new Point(x, r.Bottom));
                FormattedText t = Text(GridNames[i], dip);
                dc.DrawText(t, new Point(Math.Min(x - t.Width / 2, ActualWidth - t.Width - 1), r.Bottom + 2));
            }
            for (double db = DbMin; db <= DbMax; db += 6)
            {
                double y = Y(r, db);
                dc.DrawLine(db == 0 ? zero : grid, new Point(r.Left, y), new Point(r.Right, y));
                FormattedText t = Text(db.ToString("+0;-0;0"), dip);
                dc.DrawText(t, new Point(r.Left - t.Width - 4, y - t.Height / 2));
            }

            if (_curve != null && _curve.Length > 1)
            {
                StreamGeometry line = new StreamGeometry();
                using (StreamGeometryContext g = line.Open())
                {
                    g.BeginFigure(new Point(r.Left, Y(r, _curve[0])), false, false);
                    List<Point> pts = new List<Point>(_curve.Length);
                    for (int i = 1; i < _curve.Length; i++)
                        pts.Add(new Point(r.Left + r.Width * i / (_curve.Length - 1), Y(r, _curve[i])));
                    g.PolyLineTo(pts, true, true);
                }
                line.Freeze();
                dc.DrawGeometry(null, new Pen(IsEnabled ? Brushes.DodgerBlue : Brushes.Gray, 2), line);
            }

            foreach (BandPoint p in _points)
            {
                Point c = new Point(X(r, p.Freq), Y(r, p.Gain));
                Brush fill = p.Active && IsEnabled ? Brushes.Orange : Brushes.White;
                dc.DrawEllipse(fill, new Pen(Brushes.DarkOrange, 1.5), c, 6, 6);
                FormattedText t = Text((p.Band + 1).ToString(), dip);
                dc.DrawText(t, new Point(c.X - t.Width / 2, c.Y - 8 - t.Height));
            }
        }

        private FormattedText Text(string s, double dip)
        {
            return new FormattedText(s, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 10, Brushes.DimGray, dip);
        }

        /// <summary>The band whose point is within <paramref name="radius"/> of <paramref name="pos"/>, or -1.</summary>
        private int BandAt(Point pos, double radius)
        {
            Rect r = Plot();
            int found = -1;
            double best = radius;
            foreach (BandPoint p in _points)
            {
                double d = (new Point(X(r, p.Freq), Y(r, p.Gain)) - pos).Length;
                if (d <= best)
                {
                    best = d;
                    found = p.Band;
                }
            }
            return found;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _drag = Owner == null ? -1 : BandAt(e.GetPosition(this), 10);
            if (_drag >= 0)
            {
                _lastFreq = _lastGain = int.MinValue;
                CaptureMouse();
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_drag < 0 || Owner == null || !IsMouseCaptured)
                return;
            Rect r = Plot();
            Point pos = e.GetPosition(this);
            double fraction = Math.Max(0, Math.Min(1, (pos.X - r.Left) / r.Width));
            double db = DbMax - (pos.Y - r.Top) / r.Height * (DbMax - DbMin);
            int fi = Owner.FreqIndexAt(_drag, FreqAt(fraction));
            int gi = Owner.GainIndexAt(_drag, Math.Max(DbMin, Math.Min(DbMax, db)));
            if (fi == _lastFreq && gi == _lastGain)
                return;
            _lastFreq = fi;
            _lastGain = gi;
            onFFTMouseMoveEvent?.Invoke(fi, gi, -100, _drag, e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsMouseCaptured)
                ReleaseMouseCapture();
            _drag = -1;
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            _drag = -1;
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (Owner == null)
                return;
            int band = _drag >= 0 ? _drag : BandAt(e.GetPosition(this), 14);
            if (band < 0)
                return;
            e.Handled = true;
            int q = Owner.StepQ(band, e.Delta > 0 ? 1 : -1);
            if (q >= 0)
                onFFTMouseMoveEvent?.Invoke(-101, -101, q, band, e);
        }
    }
}
