using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TorteDex.Communication;

namespace TorteDex.SensorExplorer.Model.Extensions
{
    /// <summary>
    /// Hands the data stream values of a device (in the order of associatedDataStreams) to the program.
    /// </summary>
    public delegate void SensorPackageDataStreamListener(IEnumerable<DataStream> associatedDataStreams, IEnumerable<object> newData);

    /// <summary>
    /// A kind of device the program can connect to: it makes the connection view, connects and
    /// disconnects, and passes the device's data on.
    /// </summary>
    public interface ISensorPackageV1
    {
        string DispayName { get; }
        Control ConnectionParameters { get; }
        ISimpleError SimpleErrorReporter { get; set; }

        Sensor ConnectToDevice(Control connectionParameters);
        void DisconnectFromDevice(Sensor sensor);
        bool CanHandleThisSensor(Sensor sensor);
        void RegisterDataStreamListenerForDevice(Sensor device, SensorPackageDataStreamListener dataStreamListener);
        void UnregisterDataStreamListenerForDevice(Sensor device, SensorPackageDataStreamListener dataStreamListener);
        IDictionary<string, EventHandler> GetCommonCommandsForDevice(Sensor device);
    }

    /// <summary>The package of the maker's own sensors, with what only they offer.</summary>
    public interface IVnDevicePackage
    {
        Sensor ConnectToDevice(Control connectionParameters, VnSerialPort vnSerialPort);
        bool IsVnDevice(Sensor sensor);
        void QueryingEnabledForSensor(Sensor sensor);
    }

    /// <summary>
    /// The class named Extension in a DLL of the Extensions folder: hands out the interfaces it implements.
    /// </summary>
    public interface IExtension
    {
        string ExtensionPackageName { get; }
        object[] RetrieveExtensions(Type extensionType);
    }
}
