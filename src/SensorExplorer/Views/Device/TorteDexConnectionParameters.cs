using System.Windows.Forms;

namespace TorteDex.SensorExplorer.Views.Device
{
    /// <summary>
    /// The connection settings of a TorteDex sensor: its serial port and baud rate, whether to
    /// query the sensor once connected, and whether to show the raw communication in a terminal.
    /// </summary>
    public class TorteDexConnectionParameters : SerialPortOptions
    {
        private readonly CheckBox _querySensor = new CheckBox { Text = "Query sensor after connecting", Checked = true, AutoSize = true };
        private readonly CheckBox _displayRawData = new CheckBox { Text = "Show raw communication in a terminal", AutoSize = true };

        public TorteDexConnectionParameters()
        {
            AddRow("", _querySensor);
            AddRow("", _displayRawData);
        }

        public bool ShouldQuerySensorAfterConnecting
        {
            get { return _querySensor.Checked; }
            set { _querySensor.Checked = value; }
        }

        public bool ShouldDisplayRawDataCommunication
        {
            get { return _displayRawData.Checked; }
            set { _displayRawData.Checked = value; }
        }
    }
}
