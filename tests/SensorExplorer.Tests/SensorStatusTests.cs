/*
 * Opens the INS and GPS status windows on a connected sensor and checks the values they show.
 * Value reads a window's labels as name and value pairs, and Pump waits until the sensor's data
 * has filled them.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TorteDex.Devices;
using TorteDex.SensorExplorer.Views.Data.Raw;
using Xunit;

namespace TorteDex.SensorExplorer.Tests
{
    public class SensorStatusTests
    {
        /// <summary>The value shown beside the name in the open status window of that type.</summary>
        static string Value<T>(string name) where T : SensorStatusView
        {
            // The labels are taken in the child order of the window's first control, and each
            // value label directly follows its "name:" label.
            var labels = Explorer.Controls<T>().Single().Controls[0].Controls.Cast<Control>().ToList();
            // If the name is missing, FindIndex gives -1 and the label at index 0 is returned
            // instead.
            return labels[labels.FindIndex(l => l.Text == name + ":") + 1].Text;
        }

        [Fact]
        public void TheInsAndGpsStatusShowTheModeAndFixTheSensorSends()
        {
            using (var device = ConnectTests.SensorOnPty("VN-200"))
            using (var se = new Explorer(device.ProgramSide, "115200"))
            {
                var vnDevice = (VnDevice)SensorSettingsTests.Connected(se).LowLevelAccess;
                se.Menu("INS Status");
                Assert.True(Explorer.Pump(() => Value<ProgramSystem.InsStatus>("INS Mode") == "Tracking"));
                Assert.Equal("Yes", Value<ProgramSystem.InsStatus>("GPS Fix"));
                // Only the text before the first degree sign is parsed, with the invariant
                // culture, and it must lie within 0.01 of 45.
                Assert.InRange(double.Parse(Value<ProgramSystem.InsStatus>("Latitude, Longitude").Split('°')[0], CultureInfo.InvariantCulture), 44.99, 45.01);

                // The output type is switched to GPS before the GPS window opens, so that window's
                // fields get data.
                vnDevice.SetAsyncDataOutputType(VnDevice.AsyncOutputType.Gps);
                se.Menu("GPS Status");
                Assert.True(Explorer.Pump(() => Value<GpsStatus>("Fix") == "3D"));
                Assert.Equal("8", Value<GpsStatus>("Satellites"));
            }
        }
    }
}
