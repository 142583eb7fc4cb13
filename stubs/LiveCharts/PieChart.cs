// Stand-in for the LiveCharts library (namespace LiveCharts.Wpf): the pie chart control the
// vote pages show, e.g. <lvc:PieChart Series="{Binding VoteSeries}" SeriesColors="{Binding VoteColors}"/>.
// Each series is one slice, drawn as a WPF Path sector sized by the sum of its values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using LiveCharts;
using LiveCharts.Charts;
using LiveCharts.Definitions.Series;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// Pie chart. Slices start at the top and run clockwise in
    /// series order; a series with no value (or a negative one) gets no slice but keeps its
    /// colour index. The tooltip of a slice shows its title and value.
    /// </summary>
    public class PieChart : Chart
    {
        protected override void Draw(Canvas canvas, Size size)
        {
            SeriesCollection collection = Series;
            if (collection == null)
            {
                return;
            }
            List<ISeriesView> seriesList = new List<ISeriesView>(collection);
            double[] sums = new double[seriesList.Count];
            double total = 0;
            for (int i = 0; i < seriesList.Count; i++)
            {
                sums[i] = SumOf(seriesList[i]);
                total += sums[i];
            }
            double radius = Math.Min(size.Width, size.Height) / 2 - 2;
            if (total <= 0 || radius <= 0)
            {
                return;
            }
            Point center = new Point(size.Width / 2, size.Height / 2);

            double angle = -90;
            for (int i = 0; i < seriesList.Count; i++)
            {
                double sweep = sums[i] / total * 360;
                if (sweep <= 0)
                {
                    continue;
                }
                ISeriesView series = seriesList[i];
                string valueText = sums[i].ToString("0.##", CultureInfo.CurrentCulture);
                Path slice = new Path();
                slice.Data = CreateSector(center, radius, angle, sweep);
                slice.Fill = BrushFor(series, i);
                slice.Stroke = Brushes.White;
                slice.StrokeThickness = 1;
                slice.ToolTip = string.IsNullOrEmpty(series.Title) ? valueText : series.Title + ": " + valueText;
                canvas.Children.Add(slice);

                PieSeries pie = series as PieSeries;
                if (pie != null && pie.DataLabels)
                {
                    double labelRadius = radius * 0.65;
                    Point at = PointAt(center, labelRadius, angle + sweep / 2);
                    TextBlock label = new TextBlock();
                    label.Text = valueText;
                    label.FontWeight = FontWeights.Bold;
                    label.Foreground = Brushes.Black;
                    label.IsHitTestVisible = false;
                    label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    Canvas.SetLeft(label, at.X - label.DesiredSize.Width / 2);
                    Canvas.SetTop(label, at.Y - label.DesiredSize.Height / 2);
                    canvas.Children.Add(label);
                }
                angle += sweep;
            }
        }

        private static double SumOf(ISeriesView series)
        {
            if (series == null || series.Values == null)
            {
                return 0;
            }
            double sum = 0;
            foreach (double value in series.Values.ToNumbers())
            {
                if (value > 0 && !double.IsInfinity(value))
                {
                    sum += value;
                }
            }
            return sum;
        }

        /// <summary>
        /// A sector from startDegrees sweeping clockwise (0 degrees points right, -90 up). A full
        /// turn is a circle.
        /// </summary>
        private static Geometry CreateSector(Point center, double radius, double startDegrees, double sweepDegrees)
        {
            if (sweepDegrees >= 359.99)
            {
                return new EllipseGeometry(center, radius, radius);
            }

            double endDegrees = startDegrees + sweepDegrees;
            bool isLargeArc = sweepDegrees > 180;
            PathFigure figure = new PathFigure();
            figure.IsClosed = true;
            figure.IsFilled = true;
            figure.StartPoint = center;
            figure.Segments.Add(new LineSegment(PointAt(center, radius, startDegrees), true));
            figure.Segments.Add(new ArcSegment(PointAt(center, radius, endDegrees), new Size(radius, radius),
                0, isLargeArc, SweepDirection.Clockwise, true));
            PathGeometry geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            return geometry;
        }

        private static Point PointAt(Point center, double radius, double degrees)
        {
            double radians = degrees * Math.PI / 180;
            return new Point(center.X + radius * Math.Cos(radians), center.Y + radius * Math.Sin(radians));
        }
    }
}
