/*
 * Records a connected sensor's output with the Data Logger and checks the recorded values, their
 * playback into the attitude graph, and the KML paths built from position streams. Record finds
 * the new data set as the one the repository gained during recording. Click is also used by
 * DerivedStreamTests. Each test that records removes its data set again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using TorteDex.Gis.GoogleEarth;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.Navigation;
using TorteDex.SensorExplorer.Controllers.DataLogger;
using TorteDex.SensorExplorer.Data;
using TorteDex.SensorExplorer.Graphing;
using TorteDex.SensorExplorer.GoogleEarth;
using TorteDex.SensorExplorer.Mapping;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Data;
using TorteDex.SensorExplorer.SensorBanking;
using TorteDex.SensorExplorer.Views.Data.Logging;
using TorteDex.SensorExplorer.Views.Playback;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class RecordingTests
    {
        /// <summary>Brings the panel's tab to the front and clicks its button of that text.</summary>
        internal static void Click(Control panel, string text)
        {
            // Each TabPage between the panel and its form is made the selected tab of its
            // TabControl, because PerformClick does nothing on a button that cannot be selected,
            // such as one on a hidden page.
            for (var c = panel; c.Parent != null; c = c.Parent)
                if (c is TabPage)
                    ((TabControl)c.Parent).SelectedTab = (TabPage)c;
            Explorer.Inside<Button>(panel, b => b.Text == text).PerformClick();
        }

        /// <summary>
        /// Records the connected VN-200's output for a while with the Data Logger's Record and Stop;
        /// gives the new data set and the yaw values the sensor sent meanwhile.
        /// </summary>
        internal static IDataSet Record(Explorer se, Sensor sensor, List<double> sentYaws)
        {
            var dataSystem = se.Get<DataSystem>("_dataSystem");
            var attitude = se.Get<SensorSystem>("_sensorSystem").GetAllDataStreamsForSensor(sensor).Single(d => d.Name == "Attitude");
            // The list is locked while each yaw is added; it also serves as the owner key, so the
            // same listener can be removed at the end.
            DataStreamListener listener = (id, values) => { lock (sentYaws) sentYaws.Add(((Attitude)values[0]).AsYpr.YawInDegs); };
            dataSystem.AddDataStreamListener(listener, sentYaws, new[] { attitude });
            var logger = Explorer.Controls<DataLoggerView>().Single();
            // The data sets that exist before recording are kept, so that Except can single out
            // the new one afterward.
            var dataSets = se.Get<IElementRepository>("_programElementsRepository").RetrieveElementList(Model.Common.DataSetTypeId).ToList();

            Click(logger, "Record");
            // A condition that never holds makes Pump just process messages for a little over a
            // second, which is the recording time.
            Explorer.Pump(() => false, 1000);
            Click(logger, "Stop");

            dataSystem.RemoveDataStreamListener(listener, sentYaws);
            // Single fails if recording produced no new data set or more than one.
            return se.Get<IElementRepository>("_programElementsRepository").RetrieveElementList(Model.Common.DataSetTypeId).Except(dataSets).Cast<IDataSet>().Single();
        }

        static List<T> Values<T>(IDataSet dataSet, string stream) where T : class
        {
            int index = Array.FindIndex(dataSet.DataStreams, d => d.Name == stream);
            return dataSet.Cast<DataRecord>().Select(r => r.Data[index] as T).Where(v => v != null).ToList();
        }

        [Fact]
        public void TheDataLoggerRecordsTheValuesTheSensorSends()
        {
            using (var device = ConnectTests.SensorOnPty("VN-200"))
            using (var se = new Explorer())
            {
                var sent = new List<double>();
                var recorded = Record(se, ConnectTests.Connect(se, device.ProgramSide), sent);
                var yaws = Values<Attitude>(recorded, "Attitude").Select(v => v.AsYpr.YawInDegs).ToList();
                se.Get<DataSystem>("_dataSystem").RemoveDataSet(recorded);

                Assert.True(yaws.Count > 10);
                // The recording started after the listener was added, so it must be an unbroken
                // run of the sent yaws, beginning where its first value appears.
                Assert.Equal(yaws, sent.Skip(sent.IndexOf(yaws[0])).Take(yaws.Count));
            }
        }

        [Fact]
        public void ARecordedSetPlaysIntoTheAttitudeGraph()
        {
            using (var device = ConnectTests.SensorOnPty("VN-200"))
            using (var se = new Explorer())
            {
                var recorded = Record(se, ConnectTests.Connect(se, device.ProgramSide), new List<double>());
                // The yaws are boxed to object so they compare directly with the values the plot
                // appends.
                var yaws = Values<Attitude>(recorded, "Attitude").Select(v => (object)v.AsYpr.YawInDegs).ToList();
                se.Get<SensorSystem>("_sensorSystem").DisconnectAllSensors();
                var playback = Explorer.Controls<PlaybackView>().Single();

                Explorer.Inside<ComboBox>(playback).SelectedItem = recorded.Name;
                Click(playback, "Play");
                var plotted = new List<object>();
                // Each DataAppended event carries its new values in Item2, which are collected in
                // arrival order.
                se.Get<GraphingSystem>("_graphingSystem").Graphs.Single(g => g.Name == "Dynamic Graph - Attitude")
                    .Plots.Single(p => p.Name.EndsWith(".Yaw")).DataAppended += (s, e) => plotted.AddRange(e.Item2);
                // Waits up to five seconds for as many plotted values as were recorded.
                Explorer.Pump(() => plotted.Count >= yaws.Count, 5000);
                se.Get<DataSystem>("_dataSystem").RemoveDataSet(recorded);

                Assert.Equal(yaws, plotted);
            }
        }

        [Fact]
        public void TheKmlPathFollowsTheGivenPositionStream()
        {
            // Two streams share the name Position and differ only in source (A and B), so only the
            // stream object tells them apart.
            var positions = new[] { new DataStream("Position", typeof(Location), "n/a", "A"), new DataStream("Position", typeof(Location), "n/a", "B") };
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            var dataSet = FileBackedDataSet_v0_1_3.CreateNew(positions, path);
            // KML writes longitude, latitude, altitude, so only B's point (lat 40, lon 50, alt 60)
            // gives 50,40,60; A's point would give 20,10,30.
            dataSet.AppendRecord(new DataRecord(DateTime.Now, new object[] { Location.CreateFromLla(10, 20, 30), Location.CreateFromLla(40, 50, 60) }));
            // The recording is finalized before the generator reads the set.
            dataSet.FinalizeRecording();
            var kml = new MemoryStream();

            SeKmlGenerator.GenerateKmlPath(dataSet, positions[1], kml);
            // The file-backed set is deleted once the KML is in memory, since only the stream is
            // checked after that.
            dataSet.Delete();

            var coordinates = XDocument.Load(new MemoryStream(kml.ToArray())).Descendants().Single(e => e.Name.LocalName == "coordinates").Value;
            Assert.Equal("50,40,60", coordinates.Trim());
        }

        [Fact]
        public void ViewPathOnEarthShowsTheRecordedPathAndTheKmlWrittenHoldsIt()
        {
            using (var device = ConnectTests.SensorOnPty("VN-200"))
            using (var se = new Explorer())
            {
                var recorded = Record(se, ConnectTests.Connect(se, device.ProgramSide), new List<double>());
                // Lla holds latitude in X, longitude in Y and altitude in Z, which is why the
                // expected KML text below is built as Y, X, Z.
                var path = Values<Location>(recorded, "Position").Select(l => l.Lla).ToList();
                se.Get<IElementRepository>("_programElementsRepository").RequestChangePrimarySelectedElement(recorded);
                se.Menu("View Path on Earth");
                // The camera of the last map in the list is taken as the one the menu command
                // opened.
                var eye = ((GeCamera)se.Get<MapSystem>("_mapSystem").Maps.Last().MainCamera).Location.Lla;
                var kml = new MemoryStream();
                SeKmlGenerator.GenerateKmlPath(recorded, recorded.DataStreams.Single(d => d.Name == "Position"), kml);
                se.Get<DataSystem>("_dataSystem").RemoveDataSet(recorded);

                // The camera should sit at the middle of the path's extent in latitude and in
                // longitude, to nine decimals; for example, latitudes from 10 to 12 give 11.
                Assert.Equal((path.Min(p => p.X) + path.Max(p => p.X)) / 2, eye.X, 9);
                Assert.Equal((path.Min(p => p.Y) + path.Max(p => p.Y)) / 2, eye.Y, 9);
                var coordinates = XDocument.Load(new MemoryStream(kml.ToArray())).Descendants().Single(e => e.Name.LocalName == "coordinates").Value;
                // The R format round-trips each double, so the KML text must match exactly, with
                // one line per point in recorded order.
                Assert.Equal(path.Select(p => string.Format(CultureInfo.InvariantCulture, "{0:R},{1:R},{2:R}", p.Y, p.X, p.Z)),
                    coordinates.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }
    }
}
