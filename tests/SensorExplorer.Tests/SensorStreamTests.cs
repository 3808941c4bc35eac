/*
 * Connects sensors of a chosen device type through the Connect dialog and checks the values their
 * data streams deliver. Connect drives the dialog and recognises the new sensor because the
 * repository count has grown. Values adds a listener to the data system, optionally triggers
 * input, pumps until a complete set arrives, then removes the listener. FreeUdpPort supplies ports
 * for the UDP types. The tests feed a serial GPS device process, UDP datagrams of floats and a UDP
 * text line, and each disconnects through the menu afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using BootloaderProgrammer.Tests;
using TorteDex.Maths.Kinematics;
using TorteDex.SensorExplorer.Controllers.DataLogger;
using TorteDex.SensorExplorer.Data;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.DeviceConnect;
using TorteDex.SensorExplorer.Views;
using TorteDex.SensorExplorer.Views.Device;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    /// <summary>The sensors other than the maker's, connected through Sensor > Connect.</summary>
    public class SensorStreamTests
    {
        /// <summary>
        /// Sensor > Connect: picks the device type, lets set fill in its connection settings and
        /// presses Connect; returns the sensor added (null if none).
        /// </summary>
        internal static Sensor Connect(Explorer se, string deviceType, Action<Control> set)
        {
            var repo = se.Get<IElementRepository>("_programElementsRepository");
            // Counting before connecting lets the helper return the last sensor only when the list
            // grew, and null otherwise.
            int count = repo.RetrieveElementList(Model.Common.SensorTypeId).Count;
            Form answered = null;
            Explorer.Answering(() => se.Menu("Connect..."), form =>
            {
                // Only the first connect window is filled in. Any other form, or the same form
                // shown again, is closed unanswered.
                if (form == answered || !(form is ConnectToTorteDexSensor))
                {
                    form.Close();
                    return;
                }
                answered = form;
                // The type box is the combo box on this form whose items are DeviceConnectType
                // objects, and Single requires exactly one type with the given name.
                var types = Explorer.Controls<ComboBox>().First(c => c.FindForm() == form && c.Items.OfType<DeviceConnectType>().Any());
                types.SelectedItem = types.Items.OfType<DeviceConnectType>().Single(t => t.Name == deviceType);
                set(((DeviceConnectType)types.SelectedItem).ConnectionParameters);
                // Accepting starts the connection with the settings that set filled in.
                form.AcceptButton.PerformClick();
            });
            var sensors = repo.RetrieveElementList(Model.Common.SensorTypeId);
            return sensors.Count > count ? (Sensor)sensors.Last() : null;
        }

        /// <summary>
        /// The first values of the sensor's named streams that reach the data system's listeners
        /// once send (if any) has sent the sensor its data.
        /// </summary>
        static object[] Values(Explorer se, Sensor sensor, Action send, params string[] names)
        {
            object[] values = null;
            var data = se.Get<DataSystem>("_dataSystem");
            // Only sets with no null value are kept, so a partial update does not end the wait,
            // and each complete set replaces the one before.
            DataStreamListener listener = (id, v) => { if (v.All(x => x != null)) values = v; };
            // Each name must match exactly one of the sensor's streams. The same names key the
            // listener for its removal below.
            data.AddDataStreamListener(listener, names, names.Select(n => sensor.DataStreams.Single(d => d.Name == n)).ToList());
            // send runs only after the listener is registered, so data it causes cannot be missed.
            send?.Invoke();
            Assert.True(Explorer.Pump(() => values != null));
            data.RemoveDataStreamListener(listener, names);
            return values;
        }

        static int FreeUdpPort()
        {
            // Binding to port 0 lets the system choose a free port, which is read back before the
            // client is disposed.
            using (var client = new UdpClient(0))
                return ((IPEndPoint)client.Client.LocalEndPoint).Port;
        }

        [Fact]
        public void TheUbloxGpsGivesItsPositionAndVelocity()
        {
            // The device executable's path is resolved from the test output folder.
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/UbloxDevice/bin/Debug/net48/UbloxDevice.exe"));
            using (var device = new Pty(null, "mono " + exe))
            using (var se = new Explorer())
            {
                // The connection settings panel is cast to SerialPortOptions to select the
                // device's port.
                var sensor = Connect(se, "u-blox GPS", p => ((SerialPortOptions)p).SelectedComPort = device.ProgramSide);
                var v = Values(se, sensor, null, "gps-fix", "ecef-coord-x", "ecef-coord-y", "ecef-coord-z", "ecef-velocity-x", "ecef-velocity-y", "ecef-velocity-z")
                    .Select(Convert.ToDouble).ToArray();

                // v[0] is the fix value, v[1..3] the ECEF position and v[4..6] the ECEF velocity,
                // and only the lengths of the two vectors are checked.
                Assert.Equal(3, v[0]);
                // The stand-in drives at 10 m/s on a circle 300 m above 45 deg N.
                Assert.InRange(Math.Sqrt(v[1] * v[1] + v[2] * v[2] + v[3] * v[3]), 6367000, 6368500);
                // The speed must be 10 within 0.1.
                Assert.InRange(Math.Sqrt(v[4] * v[4] + v[5] * v[5] + v[6] * v[6]), 9.9, 10.1);
                se.Menu("Disconnect");
            }
        }

        [Fact]
        public void TheUdpPortSensorGivesTheFloatsToTheStreamsNamedByTheUserAndDisconnectFreesItsPort()
        {
            int port = FreeUdpPort();
            Action<Control> rows = p =>
            {
                // The port goes in first. A second packet row is then added, and the stream names
                // go in the third column of rows 0 and 1.
                p.Controls.Find("_txtUdpPortNumber", true).Single().Text = port.ToString();
                p.Controls.Find("_btnAddRow", true).OfType<Button>().Single().PerformClick();
                var grid = p.Controls.Find("_dgPacketDefinition", true).OfType<DataGridView>().Single();
                grid.Rows[0].Cells[2].Value = "heave";
                grid.Rows[1].Cells[2].Value = "surge";
            };
            // Big-endian floats 1.5 and -2.25.
            var datagram = new byte[] { 0x3F, 0xC0, 0, 0, 0xC0, 0x10, 0, 0 };
            using (var se = new Explorer())
            using (var sender = new UdpClient())
            {
                // Connecting and disconnecting twice on one port means the second connect depends
                // on the first disconnect releasing the port.
                for (int i = 0; i < 2; i++)
                {
                    var sensor = Connect(se, "UDP Port", rows);
                    Assert.NotNull(sensor);
                    // The two floats arrive in row order and compare equal to the boxed doubles
                    // 1.5 and -2.25.
                    Assert.Equal(new object[] { 1.5, -2.25 }, Values(se, sensor, () => sender.Send(datagram, datagram.Length, "127.0.0.1", port), "heave", "surge"));
                    se.Menu("Disconnect");
                    // Mono shares ports by default; a socket that does not binds only a free one.
                    using (var probe = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { ExclusiveAddressUse = true })
                        probe.Bind(new IPEndPoint(IPAddress.Any, port));
                }
            }
        }

        [Fact]
        public void TheUdpMockSensorGivesTheAttitudeOfTheSensorOutputItReceives()
        {
            int port = FreeUdpPort();
            using (var se = new Explorer())
            using (var sender = new UdpClient())
            {
                // The mock sensor's only numeric box takes the port.
                var sensor = Connect(se, "UDP Mock Sensor", p => p.Controls.OfType<NumericUpDown>().Single().Value = port);
                var line = Encoding.ASCII.GetBytes("$VNYMR,+010.000,+020.000,-030.000,+0.2,+0.0,+0.4,+0.00,+0.00,-9.81,+0.0,+0.0,+0.0*XX\r\n");
                // The line's first three fields reappear as yaw, pitch and roll of the Attitude
                // stream.
                var attitude = ((Attitude)Values(se, sensor, () => sender.Send(line, line.Length, "127.0.0.1", port), "Attitude")[0]).AsYpr;

                // Each angle is compared to 3 decimal places.
                Assert.Equal(10, attitude.YawInDegs, 3);
                Assert.Equal(20, attitude.PitchInDegs, 3);
                Assert.Equal(-30, attitude.RollInDegs, 3);
                se.Menu("Disconnect");
            }
        }
    }
}
