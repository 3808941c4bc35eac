/*
 * Tests the explorer's view systems by reaching into its internal fields. The areas covered are 3D
 * views following attitude streams, a closed 3D tab's draw thread ending on exit, graph removal
 * detaching data listeners, several graphs laid out in a grid, and position streams split into one
 * plot per component. xUnit builds a new instance for each test, so each test gets its own
 * Explorer, which is disposed through IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ComponentFactory.Krypton.Navigator;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.Maths.Navigation;
using TorteDex.SensorExplorer.Data;
using TorteDex.SensorExplorer.Graphics;
using TorteDex.SensorExplorer.Graphing;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Views.Workspace;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class ViewTests : IDisposable
    {
        readonly Explorer _se = new Explorer();

        public void Dispose()
        {
            _se.Dispose();
        }

        /// <summary>
        /// Looks up a field of the explorer by its name string, so renaming such a field breaks
        /// these tests at run time, not at compile time.
        /// </summary>
        T Field<T>(string name)
        {
            return _se.Get<T>(name);
        }

        [Fact]
        public void EachThreeDViewTurnsWithItsOwnStreamsAttitude()
        {
            var graphics = Field<GraphicsSystem>("_graphicsSystem");
            // The two streams share the name Attitude and differ only in the last argument, so
            // each view must match on its stream and not on the name.
            var a = new DataStream("Attitude", typeof(Attitude), "n/a", "A");
            var b = new DataStream("Attitude", typeof(Attitude), "n/a", "B");
            // Stream a drives two views, so one stream must be able to update several views.
            var views = new[] { a, a, b }.Select(ds =>
            {
                var view = graphics.CreateNew3DView();
                view.AttitudeDataStream = ds;
                return view;
            }).ToArray();
            // Both quaternions have unit length (0.6² + 0.8² = 1). Assert.Same below requires each
            // view to hold the exact object passed in.
            var attitudeA = new Attitude(new Quaternion(0, 0, 0.6, 0.8));
            var attitudeB = new Attitude(new Quaternion(0.6, 0, 0, 0.8));

            // Data arrives as b then a, the reverse of the creation order, so pairing values by
            // position would fail.
            Field<DataSystem>("_dataSystem").ReceiveDataStreamData(new[] { b, a }, new object[] { attitudeB, attitudeA });

            Assert.Same(attitudeA, views[0].CurrentAttitude);
            Assert.Same(attitudeA, views[1].CurrentAttitude);
            Assert.Same(attitudeB, views[2].CurrentAttitude);
        }

        [Fact]
        public void ExitAfterTheThreeDViewTabIsClosedEndsItsDrawThread()
        {
            // Relies on a fresh workspace already holding a tab whose title starts with 3D View.
            var page = Explorer.Controls<KryptonPage>().First(p => p.TextTitle.StartsWith("3D View"));
            var drawThread = (Thread)typeof(GraphicsView).GetField("_drawThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Explorer.Inside<GraphicsView>(page));
            // The tab menu takes the page to act on from its Tag, so the page's UniqueName is put
            // there before Close is clicked.
            var tabMenu = (ContextMenuStrip)typeof(WorkspaceView).GetField("_tabMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_se.Workspace);
            tabMenu.Tag = page.UniqueName;

            tabMenu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Close").PerformClick();
            Assert.Null(page.Parent);
            _se.Menu("Exit");

            // Join waits up to 2000 ms and returns false if the draw thread is still running, so a
            // thread left alive by the closed view fails the test.
            Assert.True(drawThread.Join(2000));
        }

        [Fact]
        public void ARemovedGraphStopsListeningToItsStreams()
        {
            var graphing = Field<GraphingSystem>("_graphingSystem");
            var listeners = (System.Collections.ICollection)typeof(DataSystem).GetField("_listeners", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Field<DataSystem>("_dataSystem"));
            // The count before the graph exists is the baseline; removing the graph must bring the
            // listener count back to it.
            int before = listeners.Count;
            var graph = graphing.CreateNewGraph();
            graphing.AddDataStreamToGraph(graph, new DataStream("Pressure", typeof(double), "kPa", "A"));

            graphing.RemoveGraph(graph);

            Assert.Equal(before, listeners.Count);
        }

        [Fact]
        public void SeveralGraphsAreShownInTheRowsAndColumnsAsked()
        {
            var graphing = Field<GraphingSystem>("_graphingSystem");
            // The last two arguments are rows then columns, as the assert on RowCount and
            // ColumnCount shows; the form is disposed at the end of the block.
            using (var form = _se.Windowing.DisplayNewGraphs(new[] { graphing.CreateNewGraph(), graphing.CreateNewGraph() }, 2, 1))
            {
                var grid = form.Controls.OfType<TableLayoutPanel>().Single();
                Assert.Equal(new[] { 2, 1 }, new[] { grid.RowCount, grid.ColumnCount });
            }
        }

        [Fact]
        public void ThePositionGraphPlotsLatitudeLongitudeAndAltitude()
        {
            var graphing = Field<GraphingSystem>("_graphingSystem");
            var lla = new DataStream("EstimatedPositionLla", typeof(Vector3), "deg/deg/m", "A");
            var position = new DataStream("Position", typeof(Location), "n/a", "A");
            var graph = graphing.CreateNewGraph();
            graphing.AddDataStreamToGraph(graph, lla);
            graphing.AddDataStreamToGraph(graph, position);
            var latest = new Dictionary<string, object>();
            // Each plot's newest appended value is kept under its name; empty appends are skipped
            // so they don't count toward the six entries awaited below.
            foreach (var plot in graph.Plots)
                plot.DataAppended += (s, e) => { if (e.Item2.Length > 0) latest[((Model.Graphing.Plot)s).Name] = e.Item2.Last(); };

            Field<DataSystem>("_dataSystem").ReceiveDataStreamData(new[] { lla, position },
                new object[] { new Vector3(45, 7, 300), Location.CreateFromLla(46, 8, 310) });
            // Waits up to 2000 ms for all six plots to get a value. The result is not asserted, so
            // a timeout shows up in the asserts that follow.
            Explorer.Pump(() => latest.Count == 6, 2000);

            Assert.Equal("deg, deg, m", graph.Plots[0].YAxis.Name);
            // The Vector3 stream becomes X, Y and Z plots and the Location becomes latitude,
            // longitude and altitude plots, in the order the streams were added.
            Assert.Equal(new[] { "EstimatedPositionLla.X", "EstimatedPositionLla.Y", "EstimatedPositionLla.Z", "Position.Latitude", "Position.Longitude", "Position.Altitude" },
                graph.Plots.Select(p => p.Name));
            // Each value must come back unchanged as a double: 45 → 45.0 from the vector, and 46,
            // 8, 310 from the Location.
            Assert.Equal(new object[] { 45.0, 7.0, 300.0, 46.0, 8.0, 310.0 }, graph.Plots.Select(p => latest[p.Name]));
        }
    }
}
