using System.Windows.Forms;

namespace TorteDex.SensorExplorer.Model.DeviceConnect
{
    /// <summary>A kind of device the user can connect to, with the view of its connection settings.</summary>
    public class DeviceConnectType
    {
        public string Name { get; set; }
        public Control ConnectionParameters { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public interface IDeviceConnectTypes
    {
        DeviceConnectType[] GetAvailableDeviceConnectTypes();
    }
}
