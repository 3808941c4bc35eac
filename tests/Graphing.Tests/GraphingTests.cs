/*
 * Checks that graphs, axes, plots and legends built through the NI graphing factory reach the NI
 * ScatterGraph and Legend controls they wrap. Each test builds its objects through the one shared
 * factory, changes them through the library's own types, and then inspects the native control
 * found inside the graph, so every check passes through the wrapping code.
 */
using System;
using System.Drawing;
using System.Linq;
using TorteDex.Graphing;
using TorteDex.Graphing.Ni;
using Xunit;
using NiForms = NationalInstruments.UI.WindowsForms;

namespace Graphing.Tests
{
    public class GraphingTests
    {
        /// <summary>
        /// One factory instance, from GetInstance, serves all tests.
        /// </summary>
        static readonly IGraphingFactory Factory = NiGraphingFactory.GetInstance();

        static Axis<T> NewAxis<T>(string caption, T min, T max)
        {
            Axis<T> axis = Factory.NewAxis<T>();
            axis.Caption = caption;
            axis.Range = new Range<T>(min, max);
            return axis;
        }

        /// <summary>The NI control the graph draws with.</summary>
        static NiForms.ScatterGraph Native(Graph graph)
        {
            // Single throws unless the graph holds exactly one ScatterGraph among its direct child
            // controls.
            return graph.Controls.OfType<NiForms.ScatterGraph>().Single();
        }

        [Fact]
        public void AGraphMadeThroughTheFactoryShowsItsAxesGridPlotsAndLegend()
        {
            Axis<double> x = NewAxis("Time (s)", 0.0, 10.0);
            Axis<double> y = NewAxis("Rate", -2.0, 2.0);
            // Only the x axis asks for major divisions, so only its grid is visible below.
            x.DisplayMajorDivisions = true;
            Graph<double, double> graph = Factory.NewGraph(x, y);
            Plot<double, double> a = Factory.NewPlot(x, y), b = Factory.NewPlot(x, y);
            a.LineColor = Color.Blue;
            b.LineColor = Color.Green;
            graph.Plots.Add(a);
            graph.Plots.Add(b);
            // Two arrays of equal length append three points at once, while b gets two single
            // points, giving point counts of 3 and 2.
            a.Append(new[] { 0.0, 5.0, 10.0 }, new[] { -1.0, 1.0, -1.0 });
            b.Append(5.0, 0.5);
            b.Append(8.0, 1.5);
            Legend legend = Factory.NewLegend();
            legend.Items.Add(Factory.NewLegendItem("A", a));
            legend.Items.Add(Factory.NewLegendItem("B", b));
            // Here the legend is set after both items are added; the last test adds an item after
            // setting it.
            graph.Legend = legend;

            NiForms.ScatterGraph native = Native(graph);
            Assert.Equal("Time (s)", native.XAxes.Single().Caption);
            Assert.Equal("Rate", native.YAxes.Single().Caption);
            Assert.Equal(10.0, native.XAxes[0].Range.Maximum);
            Assert.True(native.XAxes[0].MajorDivisions.GridVisible);
            Assert.False(native.YAxes[0].MajorDivisions.GridVisible);
            Assert.Equal(new[] { 3, 2 }, native.Plots.Select(p => p.Points.Count));
            Assert.Equal(2, legend.Controls.OfType<NiForms.Legend>().Single().Items.Count);

            // The control draws at the size of the graph, so the graph is sized to match the
            // bitmap.
            graph.Size = new Size(400, 300);
            using (var bitmap = new Bitmap(400, 300))
            {
                native.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));
                // Pixel index i maps to column i % 400 and row i / 400, so i = 401 is pixel (1,
                // 1); all 120000 pixels are read.
                var colors = Enumerable.Range(0, 400 * 300).Select(i => bitmap.GetPixel(i % 400, i / 400).ToArgb()).ToList();
                // An exact ARGB match is needed, so each line colour must appear unblended in at
                // least one pixel.
                Assert.Contains(Color.Blue.ToArgb(), colors);
                Assert.Contains(Color.Green.ToArgb(), colors);
            }
        }

        [Fact]
        public void CaptionAndRangeChangesReachTheControlsAxis()
        {
            Axis<double> x = NewAxis("x", 0.0, 1.0);
            Graph<double, double> graph = Factory.NewGraph(x, NewAxis("y", 0.0, 1.0));

            x.Caption = "Distance";
            // This range replaces the one set when the axis was made.
            x.Range = new Range<double>(-3.0, 7.0);

            NationalInstruments.UI.XAxis native = Native(graph).XAxes[0];
            Assert.Equal("Distance", native.Caption);
            Assert.Equal(-3.0, native.Range.Minimum);
            Assert.Equal(7.0, native.Range.Maximum);

            // A range of one value still gives the control a range that is not empty.
            x.Range = new Range<double>(5.0, 5.0);
            // The minimum stays at the single value, and only the maximum moves above it.
            Assert.Equal(5.0, native.Range.Minimum);
            Assert.True(native.Range.Maximum > 5.0);
        }

        [Fact]
        public void DateTimeXValuesLieOnTheTimeAxisAndAreLabelledAsTimes()
        {
            DateTime start = new DateTime(2024, 5, 1, 8, 0, 0);
            // A ten-second range that begins at the start time.
            Axis<DateTime> x = NewAxis("Time", start, start.AddSeconds(10));
            Axis<double> y = NewAxis("Value", 0.0, 1.0);
            Graph<DateTime, double> graph = Factory.NewGraph(x, y);
            Plot<DateTime, double> plot = Factory.NewPlot(x, y);
            graph.Plots.Add(plot);

            plot.Append(start.AddSeconds(5), 0.5);

            NiForms.ScatterGraph native = Native(graph);
            NationalInstruments.UI.Range range = native.XAxes[0].Range;
            // Five seconds into a ten-second range is its midpoint, whatever number the control
            // uses for a time, so the point's X must equal the middle of the x range to nine
            // decimal places.
            double middle = (range.Minimum + range.Maximum) / 2;
            Assert.Equal(middle, native.Plots[0].Points[0].X, 9);
            Assert.Equal(NationalInstruments.UI.FormatStringMode.DateTime, native.XAxes[0].MajorDivisions.LabelFormat.Mode);
            // The double y axis is left with no label format at all.
            Assert.Null(native.YAxes[0].MajorDivisions.LabelFormat);
        }

        [Fact]
        public void ClearingAPlotEmptiesItsLineAndLaterDataIsShown()
        {
            Axis<double> x = NewAxis("x", 0.0, 10.0), y = NewAxis("y", 0.0, 10.0);
            Graph<double, double> graph = Factory.NewGraph(x, y);
            Plot<double, double> plot = Factory.NewPlot(x, y);
            graph.Plots.Add(plot);
            plot.Append(new[] { 1.0, 2.0 }, new[] { 3.0, 4.0 });

            // ClearData removes the points but keeps the plot on the graph.
            plot.ClearData();
            Assert.Empty(Native(graph).Plots[0].Points);

            plot.Append(6.0, 7.0);
            Assert.Equal(6.0, Native(graph).Plots[0].Points.Single().X);
        }

        [Fact]
        public void LegendItemsFollowTheirPlot()
        {
            Axis<double> x = NewAxis("x", 0.0, 10.0), y = NewAxis("y", 0.0, 10.0);
            Graph<double, double> graph = Factory.NewGraph(x, y);
            Plot<double, double> a = Factory.NewPlot(x, y), b = Factory.NewPlot(x, y);
            graph.Plots.Add(a);
            graph.Plots.Add(b);
            Legend legend = Factory.NewLegend();
            legend.Items.Add(Factory.NewLegendItem("A", a));
            graph.Legend = legend;
            // Item B is added after the legend is on the graph and must still appear.
            legend.Items.Add(Factory.NewLegendItem("B", b));

            b.LineColor = Color.Red;

            NiForms.ScatterGraph native = Native(graph);
            var items = legend.Controls.OfType<NiForms.Legend>().Single().Items;
            Assert.Equal(new[] { "A", "B" }, items.Select(i => i.Text));
            // Each item's source is the native plot of its own Plot, in order, so b's colour
            // change shows through the second item.
            Assert.Equal(native.Plots, items.Select(i => i.Source));
            Assert.Equal(Color.Red, items[1].Source.LineColor);
        }
    }
}
