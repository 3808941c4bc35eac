using System;
using TorteDex.SensorExplorer.Model.DeviceConnect;

namespace TorteDex.SensorExplorer.Views.Device
{
    /// <summary>
    /// The view in which the user picks a kind of device, fills in its connection settings and
    /// asks to connect.
    /// </summary>
    public interface IDeviceConnectView
    {
        event EventHandler ConnectRequested;

        /// <summary>The kinds of device offered; the first is selected.</summary>
        DeviceConnectType[] DeviceConnectTypes { set; }

        DeviceConnectType SelectedDeviceConnectType { get; }

        /// <summary>Shows that a connection attempt is under way (or over).</summary>
        bool IsConnecting { set; }

        /// <summary>Closes the view once a device is connected.</summary>
        void ConnectionMade();
    }
}
