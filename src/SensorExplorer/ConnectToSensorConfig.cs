/*
 * Plain holder for connection settings; only QuerySensor starts true.
 */
using System.Windows.Forms;

namespace TorteDex.SensorExplorer
{
    class ConnectToSensorConfig
    {
        public string ComPort;
        public int Baudrate;
        public bool QuerySensor = true;
        public bool ShowTerminal;
    }
}
