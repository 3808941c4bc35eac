/*
 * Presents UDP port listeners to the sensor explorer as a sensor package. ConnectToDevice builds a
 * UdpPortDevice from the connection control's port number and stream names and starts it. It then
 * wraps the device in a VnSensor with one double-typed data stream per name and registers the
 * device as that sensor's access object. Listener lists are kept per sensor in a dictionary
 * guarded by a lock. The package subscribes to a device's DataReceived only while that sensor has
 * at least one listener, and widens each packet's floats to doubles for every listener.
 */
namespace TorteDex.SensorExplorer.SensorPackages.UdpPortSensors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Model;
    using Model.Extensions;
    using Packaging;
    using TorteDexSensors;

    internal class UdpPortDevicePackage : BaseDevicePackage<UdpPortDevice>, ISensorPackageV1
    {
        readonly Dictionary<Sensor, List<SensorPackageDataStreamListener>> _dataStreamListeners = new Dictionary<Sensor, List<SensorPackageDataStreamListener>>();

        public string DispayName
        {
            get { return "UDP Port"; }
        }

        public Control ConnectionParameters
        {
            get
            {
                return new UdpPortConnectionParameters();
            }
        }

        public ISimpleError SimpleErrorReporter { get; set; }

        public Sensor ConnectToDevice(Control connectionParameters)
        {
            // The cast throws InvalidCastException unless the control is a
            // UdpPortConnectionParameters, such as the one ConnectionParameters returns.
            var connectionSettings = (UdpPortConnectionParameters) connectionParameters;

            int portNumber = connectionSettings.SelectedUdpPortNumber;
            string[] packetFormat = connectionSettings.PacketFormatDefinition;
            var udpportDevice = new UdpPortDevice(portNumber, packetFormat);

            // Receiving starts before any listener exists, and packets arriving with no
            // DataReceived subscriber are discarded by the device.
            udpportDevice.Connect();

            var sensorName = "UDP-" + portNumber;
            var sensor = new VnSensor(sensorName, "UDP Port Device");

            RegisterAccessObject(sensor, udpportDevice);

            sensor.Image = Properties.Resources.UdpPortIcon;

            lock (_dataStreamListeners)
            {
                // Every sensor needs an entry here, because the register and unregister methods
                // index the dictionary directly and throw KeyNotFoundException for an unknown
                // sensor.
                _dataStreamListeners.Add(sensor, new List<SensorPackageDataStreamListener>());
            }


            UpdateDataStreamListing(sensor, packetFormat);


            return sensor;
        }

        public void DisconnectFromDevice(Sensor sensor)
        {
            UdpPortDevice udpPortDevice = GetAccessObject(sensor);
            // The socket is closed before the listener entry and access object are removed.
            udpPortDevice.Disconnect();

            lock(_dataStreamListeners)
            {
                _dataStreamListeners.Remove(sensor);
            }

            UnregisterAccessObject(sensor);
        }

        public bool CanHandleThisSensor(Sensor sensor)
        {
            return ContainsAccessObject(sensor);
        }

        public object GetItemProperties(Sensor sensor)
        {
            return new object();
        }

        public IEnumerable<DataStream> GetDataStreamsForDevice(Sensor sensor)
        {
            return sensor.DataStreams;
        }

        public void RegisterDataStreamListenerForDevice(Sensor device, SensorPackageDataStreamListener dataStreamListener)
        {
            lock (_dataStreamListeners)
            {
                // The handler is attached only when the first listener arrives, so one packet is
                // never delivered twice through duplicate subscriptions.
                if (_dataStreamListeners[device].Count == 0)
                {
                    var udpPortDevice = GetAccessObject(device);
                    udpPortDevice.DataReceived += UdpPortDeviceDataReceived;
                }

                _dataStreamListeners[device].Add(dataStreamListener);
            }
        }

        public void UnregisterDataStreamListenerForDevice(Sensor device, SensorPackageDataStreamListener dataStreamListener)
        {
            lock (_dataStreamListeners)
            {
                _dataStreamListeners[device].Remove(dataStreamListener);

                // When the last listener leaves, the handler is detached, and packets are received
                // but dropped until a listener registers again.
                if (_dataStreamListeners[device].Count == 0)
                {
                    var udpPortDevice = GetAccessObject(device);
                    udpPortDevice.DataReceived -= UdpPortDeviceDataReceived;
                }
            }
        }

        public IDictionary<string, EventHandler> GetCommonCommandsForDevice(Sensor device)
        {
            return new Dictionary<string, EventHandler>();
        }

        private void UdpPortDeviceDataReceived(object sender, UdpPortDeviceDataReceivedEventArgs e)
        {
            var floatValues = new List<float>(e.DataReceived);

            List<SensorPackageDataStreamListener> dataStreamListenerList;
            IEnumerable<DataStream> dataStream;

            lock (_dataStreamListeners)
            {
                // The sensor is found by comparing each registered sensor's access object by
                // reference with the device that raised the event.
                var sensorAndListener = _dataStreamListeners.Where(x => GetAccessObject(x.Key) == sender).First();
                // The listener list is copied so listeners run outside the lock, and registrations
                // made during dispatch don't change this delivery.
                dataStreamListenerList = sensorAndListener.Value.ToList();
                dataStream = sensorAndListener.Key.DataStreams;
            }

            var doubleValues = new List<double>();
            foreach (var dataPoint in floatValues)
            {
                doubleValues.Add(dataPoint);
            }
            foreach (var dataStreamListener in dataStreamListenerList)
            {
                // Each listener receives the sensor's streams and the values boxed as objects, in
                // stream order; a packet of 1.5f and 2f arrives as 1.5 and 2.0.
                dataStreamListener(dataStream, doubleValues.Cast<object>().ToArray());
            }
        }

        private void UpdateDataStreamListing(VnSensor sensor, string[] dataStreamNames)
        {
            var sensorDataStream = new List<DataStream>();
            foreach (var dataStreamName in dataStreamNames)
            {
                // Streams are declared as double because the packet's floats are widened before
                // delivery, and each stream's Source points back to its sensor.
                sensorDataStream.Add(new DataStream(dataStreamName, typeof (double), "n/a", sensor.SensorId, 0) {Source = sensor});
            }
            sensor.AddNewDataStreams(sensorDataStream);
        }
    }
}
