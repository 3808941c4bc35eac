/*
 * Example: a graph made through NiGraphingFactory with a time axis and a value axis, two plots
 * of appended data and a legend, shown in a window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TorteDex.Graphing;
using TorteDex.Graphing.Ni;

namespace GraphingExample
{
    /// <summary>
    /// Puts two curves on one shared pair of axes: both plots are built from the same time and
    /// value axis objects, and the legend items point at the plot objects themselves.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            IGraphingFactory factory = NiGraphingFactory.GetInstance();
            DateTime start = new DateTime(2024, 1, 1, 12, 0, 0);

            Axis<DateTime> time = factory.NewAxis<DateTime>();
            time.Caption = "Time (mm:ss)";
            // The axis spans 60 seconds, which matches the loop below: its last sample is at t =
            // 60.
            time.Range = new Range<DateTime>(start, start.AddSeconds(60));
            time.DisplayMajorDivisions = true;

            Axis<double> value = factory.NewAxis<double>();
            value.Caption = "Angular rate (rad/s)";
            // The range of -1.5 to 1.5 holds both curves with room to spare, since the sine peaks
            // at 1 and the second curve at 0.5.
            value.Range = new Range<double>(-1.5, 1.5);
            value.DisplayMajorDivisions = true;

            Graph<DateTime, double> graph = factory.NewGraph(time, value);
            graph.Dock = DockStyle.Fill;
            graph.BackColor = SystemColors.Control;

            Plot<DateTime, double> x = factory.NewPlot(time, value);
            x.LineColor = Color.Blue;
            Plot<DateTime, double> y = factory.NewPlot(time, value);
            y.LineColor = Color.Green;
            graph.Plots.Add(x);
            graph.Plots.Add(y);

            // The inclusive bound gives 601 samples, 0.1 s apart. For example, i = 600 gives t =
            // 60.0, the end of the time axis.
            for (int i = 0; i <= 600; i++)
            {
                double t = i / 10.0;
                // sin(t / 5) has a period of 10π, about 31.4 s, so it makes about two cycles over
                // 60 s. 0.5·cos(t / 3) has a period of 6π, about 18.8 s.
                x.Append(start.AddSeconds(t), Math.Sin(t / 5));
                y.Append(start.AddSeconds(t), 0.5 * Math.Cos(t / 3));
            }

            Legend legend = factory.NewLegend();
            legend.Items.Add(factory.NewLegendItem("Rate X", x));
            legend.Items.Add(factory.NewLegendItem("Rate Y", y));
            graph.Legend = legend;

            Form form = new Form { Text = "Graphing example", ClientSize = new Size(640, 400) };
            form.Controls.Add(graph);
            Application.Run(form);
        }
    }
}
