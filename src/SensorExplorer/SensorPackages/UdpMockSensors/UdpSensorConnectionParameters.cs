/*
 * A small WinForms panel that asks for the UDP port a mock sensor listens on, and exposes the
 * chosen port as an int.
 */
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace TorteDex.SensorExplorer.SensorPackages.UdpMockSensors
{
    /// <summary>The connection settings of a mock sensor: the UDP port its output arrives on.</summary>
    internal class UdpSensorConnectionParameters : UserControl
    {
        /// <summary>
        /// Limited to 1 through 65535, the range of UDP ports, and starts at 8001.
        /// </summary>
        private readonly NumericUpDown _port = new NumericUpDown { Minimum = 1, Maximum = 65535, Value = 8001, Location = new Point(110, 3), Width = 100 };

        public UdpSensorConnectionParameters()
        {
            Controls.Add(new KryptonLabel { Text = "UDP Port Number", Location = new Point(0, 5) });
            Controls.Add(_port);
            Height = 30;
        }

        public int SelectedUdpPortNumber
        {
            // The value always stays between 1 and 65535, so the cast to int always fits.
            get { return (int)_port.Value; }
        }
    }
}
