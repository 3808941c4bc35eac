/*
 * Turns a local UDP port into a sensor the explorer can show. ConnectToDevice wraps a
 * UdpSimpleStream in a VnDevice and connects it. It then builds a VnSensor with five data streams,
 * pairs the sensor with its device in the base package's access-object map, and gives the sensor
 * an empty listener list. Each async message from a device goes to DeviceAsyncDataReceived, which
 * finds the sensor, keeps only the values the message carried and passes them to the sensor's
 * listeners. Listeners can be registered only between ConnectToDevice and DisconnectFromDevice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using TorteDex.Devices;
using TorteDex.Maths.Kinematics;
using TorteDex.Maths.LinearAlgebra;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Extensions;
using TorteDex.SensorExplorer.Properties;
using TorteDex.SensorExplorer.SensorPackages.TorteDexSensors;

namespace TorteDex.SensorExplorer.SensorPackages.UdpMockSensors
{
    /// <summary>
    /// Mock sensors fed over UDP: a program (a simulation, a recording played back, a sensor
    /// behind a network bridge) sends a TorteDex sensor's text output ($VNYMR,... lines) as
    /// datagrams to a local port, and the program sees it as a connected sensor with the
    /// attitude and inertial data streams. Its device object is a VnDevice on that port, so
    /// commands go back to the sender.
    /// </summary>
    internal class UdpSensorPackage : BaseDevicePackage<VnDevice>, ISensorPackageV1
    {
        /// <summary>
        /// Keyed by the sensors ConnectToDevice returned. Every read and write locks the
        /// dictionary, because DeviceAsyncDataReceived reads it from the device's event while
        /// listeners are added and removed elsewhere.
        /// </summary>
        private readonly Dictionary<Sensor, List<SensorPackageDataStreamListener>> _dataStreamListeners = new Dictionary<Sensor, List<SensorPackageDataStreamListener>>();

        public string DispayName
        {
            get { return "UDP Mock Sensor"; }
        }

        public Control ConnectionParameters
        {
            get { return new UdpSensorConnectionParameters(); }
        }

        public ISimpleError SimpleErrorReporter { get; set; }

        public Sensor ConnectToDevice(Control connectionParameters)
        {
            // The control must be the one ConnectionParameters returned; any other control makes
            // this cast throw.
            int port = ((UdpSensorConnectionParameters)connectionParameters).SelectedUdpPortNumber;
            var device = new VnDevice(new UdpSimpleStream(port));
            // A SocketException, such as for a port already bound, is shown to the user and null
            // is returned before anything is registered, so a failed connect leaves no state
            // behind.
            try
            {
                device.Connect();
            }
            catch (SocketException e)
            {
                ErrorSystem.ErrorSystem.AlertUser("Unable to Open UDP Port", string.Format("UDP port {0} could not be opened: {1}", port, e.Message));
                return null;
            }

            var sensor = new VnSensor("UdpMock." + port, "UDP Mock Sensor");
            sensor.Image = Resources.UdpPortIcon;
            sensor.SetLowLevelAccess(device);
            RegisterAccessObject(sensor, device);
            lock (_dataStreamListeners)
                _dataStreamListeners.Add(sensor, new List<SensorPackageDataStreamListener>());

            // DeviceAsyncDataReceived pairs values with sensor.DataStreams by position, so this
            // order must match its values array.
            var dataStreams = new List<DataStream>
            {
                new DataStream("Attitude", typeof(Attitude), "n/a", sensor.SensorId, 0),
                new DataStream("YawPitchRoll", typeof(YawPitchRoll), "degs", sensor.SensorId, 0),
                new DataStream("Magnetic", typeof(Vector3), "Gauss", sensor.SensorId, 0),
                new DataStream("Acceleration", typeof(Vector3), "m/s^2", sensor.SensorId, 0),
                new DataStream("AngularRate", typeof(Vector3), "degs/s", sensor.SensorId, 0)
            };
            foreach (var dataStream in dataStreams)
                dataStream.Source = sensor;
            sensor.AddNewDataStreams(dataStreams);

            // Subscribed last, once the sensor, its streams and its listener list all exist for
            // the handler to look up.
            device.AsyncDataReceived += DeviceAsyncDataReceived;
            return sensor;
        }

        public void DisconnectFromDevice(Sensor sensor)
        {
            VnDevice device = GetAccessObject(sensor);
            // Unsubscribes before the listener list is removed; a message already inside the
            // handler then finds no sensor and is dropped.
            device.AsyncDataReceived -= DeviceAsyncDataReceived;
            device.Disconnect();

            lock (_dataStreamListeners)
                _dataStreamListeners.Remove(sensor);
            UnregisterAccessObject(sensor);
        }

        public bool CanHandleThisSensor(Sensor sensor)
        {
            return ContainsAccessObject(sensor);
        }

        public void RegisterDataStreamListenerForDevice(Sensor device, SensorPackageDataStreamListener dataStreamListener)
        {
            lock (_dataStreamListeners)
                _dataStreamListeners[device].Add(dataStreamListener);
        }

        public void UnregisterDataStreamListenerForDevice(Sensor device, SensorPackageDataStreamListener dataStreamListener)
        {
            lock (_dataStreamListeners)
                _dataStreamListeners[device].Remove(dataStreamListener);
        }

        public IDictionary<string, EventHandler> GetCommonCommandsForDevice(Sensor device)
        {
            return new Dictionary<string, EventHandler>();
        }

        private void DeviceAsyncDataReceived(object sender, VnDevice.AsyncDataReceivedEventArgs e)
        {
            Sensor sensor;
            List<SensorPackageDataStreamListener> listeners;
            lock (_dataStreamListeners)
            {
                // Matched by reference: the sensor whose LowLevelAccess is the device that raised
                // the event.
                sensor = _dataStreamListeners.Keys.FirstOrDefault(x => x.LowLevelAccess == sender);
                if (sensor == null)
                    return;
                // Copied so the listeners run outside the lock and may register or unregister
                // while they are being called.
                listeners = _dataStreamListeners[sensor].ToList();
            }

            var values = new object[] { e.Data.Attitude, e.Data.YawPitchRoll, e.Data.Magnetic, e.Data.Acceleration, e.Data.AngularRate };
            var dataStreams = new List<DataStream>();
            var data = new List<object>();
            // Skips the values the message lacked: a message with only YawPitchRoll and
            // AngularRate yields streams 1 and 4 with those two values.
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] == null)
                    continue;
                dataStreams.Add(sensor.DataStreams[i]);
                data.Add(values[i]);
            }
            // No listener is called for a message that carries none of the five values.
            if (dataStreams.Count == 0)
                return;

            foreach (var listener in listeners)
                listener(dataStreams, data);
        }
    }
}
