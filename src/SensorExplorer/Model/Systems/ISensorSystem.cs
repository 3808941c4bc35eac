/*
 * Declares the module that connects and disconnects sensors, maps each sensor to its data streams
 * and back, and offers per-device commands. Through its base interfaces it is also a system
 * module, a default-behaviour marker, and a PropertyChanged source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TorteDex.SensorExplorer.Model.Extensions;
using TorteDex.SensorExplorer.Model.ProgramSystem;
using TorteDex.SensorExplorer.Model.SystemModule;

namespace TorteDex.SensorExplorer.Model.Systems
{
    /// <summary>
    /// Connects and disconnects sensors and knows which data streams each one has.
    /// </summary>
    public interface ISensorSystem : ISystemModule, IHacks, IDefaultProgramBehavior, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns the connected Sensor. updateStatus receives status text along the way.
        /// </summary>
        Sensor AttemptConnectingToNewSensor(Action<string> updateStatus);
        /// <summary>
        /// sensorName is optional and defaults to null.
        /// </summary>
        void ConnectToSensor(Control connectionParameters, ISensorPackageV1 sensorPackage, string sensorName = null);
        void DisconnectAllSensors();
        void DisconnectSensorFromSystem(Sensor sensorToRemove);
        DataStream[] GetAllDataStreamsForSensor(Sensor sensor);
        Sensor GetAssociatedSensorSource(DataStream dataStream);
        IDictionary<string, EventHandler> GetCommonCommandsForDevice(Sensor sensor);
    }
}
