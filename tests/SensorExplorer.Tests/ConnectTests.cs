/*
 * Connects the program's sensor system to a sensor device program on a pseudo-terminal and checks
 * what the connection builds: the sensor and its data streams in the element repository,
 * model-specific access and views, commands, and properties read back from the device. The
 * Explorer fixture exposes the program's private services by field name through Get. SensorOnPty
 * and Connect are shared with other test classes, and the unknown-model test answers with a
 * ScriptedDevice instead of the device program.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BootloaderProgrammer.Tests;
using TorteDex.Devices;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Extensions;
using TorteDex.SensorExplorer.SensorBanking;
using TorteDex.SensorExplorer.Views.Data.Raw;
using TorteDex.SensorExplorer.Views.Device;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class ConnectTests
    {
        /// <summary>The stand-in sensor of the model behind a new pseudo-terminal, its saved settings in that file (a new one by default).</summary>
        internal static Pty SensorOnPty(string model, string settings = null)
        {
            // The device program is found by going up five levels from the test output folder into
            // the stubs tree, and the path is made absolute for the mono command line.
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/SensorDevice/bin/Debug/net48/SensorDevice.exe"));
            // A settings file is passed on every start; with no path given, a fresh empty
            // temporary file is used.
            return new Pty(null, "mono " + exe + " " + model + " " + (settings ?? Path.GetTempFileName()));
        }

        /// <summary>Connects the sensor on the port as Sensor > Connect does, with querying on (by default).</summary>
        internal static Sensor Connect(Explorer se, string port, bool query = true)
        {
            var sensorSystem = se.Get<SensorSystem>("_sensorSystem");
            // The rate and the query flag are passed as the connect dialog would pass them; the
            // port is the Pty's ProgramSide.
            var parameters = new TorteDexConnectionParameters { SelectedComPort = port, SelectedBaudRate = 115200, ShouldQuerySensorAfterConnecting = query };
            sensorSystem.ConnectToSensor(parameters, (ISensorPackageV1)sensorSystem.VnDevicePackage);
            // Single throws unless the connection left exactly one sensor in the repository.
            return se.Get<IElementRepository>("_programElementsRepository").RetrieveElementList(Model.Common.SensorTypeId).Cast<Sensor>().Single();
        }

        [Fact]
        public void TheCommandLineConnectsTheSensorAndDisconnectRemovesIt()
        {
            using (var device = SensorOnPty("VN-200"))
            using (var se = new Explorer(device.ProgramSide, "115200"))
            {
                var repo = se.Get<IElementRepository>("_programElementsRepository");
                // Pump returns whether the condition came true, so the test waits for the
                // connection instead of assuming it has finished.
                Assert.True(Explorer.Pump(() => repo.RetrieveElementList(Model.Common.SensorTypeId).Any()));
                var sensor = (Sensor)repo.RetrieveElementList(Model.Common.SensorTypeId).Single();
                Assert.Contains(sensor.DataStreams, d => d.Name == "YawPitchRoll");

                se.Get<SensorBanking.SensorSystem>("_sensorSystem").DisconnectAllSensors();
                // Disconnecting removes the sensor and also its data streams from the repository.
                Assert.Empty(repo.RetrieveElementList(Model.Common.SensorTypeId));
                Assert.Empty(repo.RetrieveElementList(Model.Common.DataStreamTypeId));
            }
        }
    
        [Fact]
        public void AVn300ConnectsWithQueryingAndShowsItsGpsCompassBaseline()
        {
            using (var device = SensorOnPty("VN-300"))
            using (var se = new Explorer())
            {
                var sensor = Connect(se, device.ProgramSide);
                // A VN-300 is given the Vn300 low-level access, whose streams include InsStatus.
                Assert.IsType<Vn300>(sensor.LowLevelAccess);
                Assert.Contains(se.Get<SensorSystem>("_sensorSystem").GetAllDataStreamsForSensor(sensor), x => x.Name == "InsStatus");

                using (var baseline = new GpsCompassEstimatedBaseline(sensor, se.Get<SensorSystem>("_sensorSystem"), se.Get<Data.DataSystem>("_dataSystem")))
                {
                    // all is declared first so the lambda can call itself; it yields a control and
                    // then the controls under each child, depth first, so every nested label and
                    // box of the view is reached.
                    Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
                    all = c => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(all));
                    var texts = all(baseline).Select(c => c.Text).ToList();
                    Assert.Contains("On", texts);
                    Assert.Contains("X 1.000 m, Y 0.000 m, Z 0.000 m", texts);
                }
            }
        }

        [Fact]
        public void ASensorConnectedWithoutQueryingHasItsGyroBiasSet()
        {
            using (var device = SensorOnPty("VN-100"))
            using (var se = new Explorer())
            {
                var sensor = Connect(se, device.ProgramSide, false);
                // The command is looked up by its key in the sensor's command table and invoked
                // with the sensor as sender.
                se.Get<SensorSystem>("_sensorSystem").GetCommonCommandsForDevice(sensor)["Set Gryo Bias"](sensor, EventArgs.Empty);
                // The outcome is only visible on the status line.
                Assert.Equal(sensor.Name + " - Gyro bias set", se.Windowing.StatusLine);
            }
        }

        [Fact]
        public void ASensorOfAnUnknownModelIsNotConnected()
        {
            using (var pty = new Pty())
            using (var se = new Explorer())
            {
                // Only the register query gets an answer, which names model VN-999; every other
                // line goes unanswered.
                new ScriptedDevice(pty.DeviceSide, line => line.StartsWith("$VNRRG,2*") ? "$VNRRG,2,VN-999*XX\r\n" : null);
                // Connecting through the device type named "TorteDex Device" must give no sensor,
                // and the status line must report the failure.
                Assert.Null(SensorStreamTests.Connect(se, "TorteDex Device", p =>
                {
                    var parameters = (TorteDexConnectionParameters)p;
                    parameters.SelectedComPort = pty.ProgramSide;
                    parameters.SelectedBaudRate = 115200;
                    parameters.ShouldQuerySensorAfterConnecting = true;
                }));
                Assert.Equal("Unable to connect to sensor", se.Windowing.StatusLine);
            }
        }

        [Fact]
        public void TheCommunicationProtocolRowIsEditedAndReadBackFromTheSensor()
        {
            using (var device = SensorOnPty("VN-100"))
            using (var se = new Explorer())
            {
                var sensor = Connect(se, device.ProgramSide);
                var grid = new VisualHint.SmartPropertyGrid.PropertyGrid();
                sensor.UiProperties.PopulatePropertyGrid(grid);
                // The row is looked up by its display name on the grid's selected object.
                var row = TypeDescriptor.GetProperties(grid.SelectedObject)["Communication Protocol Control"];
                // Only the start of the row is checked here, holding the values before any edit.
                Assert.StartsWith("None | Off | None | Off | Checksum8 |", row.Converter.ConvertToString(row.GetValue(grid.SelectedObject)));

                row.SetValue(grid.SelectedObject, row.Converter.ConvertFromString("SyncInTime | VpeStatus | None | Off | Checksum8 | Off | SendError"));
                // ResyncProperties reads the properties back from the sensor, so the final string
                // matches only if the device kept the value written.
                sensor.UiProperties.ResyncProperties();

                Assert.Equal("SyncInTime | VpeStatus | None | Off | Checksum8 | Off | SendError",
                    row.Converter.ConvertToString(row.GetValue(grid.SelectedObject)));
            }
        }
    }
}
