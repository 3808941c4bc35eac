/*
 * Connects a u-blox GPS receiver over a serial port and exposes its navigation readings as fifteen
 * data streams on a sensor object. ConnectToDevice opens the receiver, registers it as the
 * sensor's access object, creates an empty listener list and builds the stream set, and
 * DisconnectFromDevice undoes those steps. All listeners of one sensor share a single event
 * subscription on the receiver, attached when the first listener arrives and detached when the
 * last one leaves. Each received data set becomes two parallel lists, updated streams and their
 * values, which go to every listener. The listener dictionary is the shared state and is only
 * touched under a lock on itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TorteDex.SensorExplorer.ErrorSystem;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Model.Extensions;
using TorteDex.SensorExplorer.Properties;
using TorteDex.SensorExplorer.SensorPackages.TorteDexSensors;
using TorteDex.SensorExplorer.Ublox;
using TorteDex.SensorExplorer.Views;

namespace TorteDex.SensorExplorer.SensorPackages.UbloxSensors
{
    internal class UbloxDevicePackage : BaseDevicePackage<UbloxGps>, ISensorPackageV1
    {
        #region ISensorPackageV1 Members

        public string DispayName
        {
            get { return "u-blox GPS"; }
        }

        public Control ConnectionParameters
        {
            // A new options control is built on each read. Both auto-detect options are hidden, so
            // the user must choose the port and baud rate explicitly.
            get { return new SerialPortOptions {Width = 200, BaudRateAutoDetectOptionDisplayed = false, ComPortAutoDetectOptionDisplayed = false}; }
        }

        public ISimpleError SimpleErrorReporter { get; set; }

        public Sensor ConnectToDevice(Control connectionParameters)
        {
            // The cast throws InvalidCastException if the caller passes any control other than the
            // one ConnectionParameters returns.
            var serialPortOptions = (SerialPortOptions)connectionParameters;
            UbloxGps ublox;
            try
            {
                ublox = new UbloxGps(serialPortOptions.SelectedComPort, serialPortOptions.SelectedBaudRate);
                ublox.Connect();
            }
            catch (UnauthorizedAccessException)
            {
                // An access-denied port is reported to the user before returning null, while an
                // IOException below returns null with no alert.
                ErrorSystem.ErrorSystem.AlertUser(Resources.AlertTitle_UnableToOpenComPort, string.Format(Resources.AlertMsg_UnableToOpenComPort, serialPortOptions.SelectedComPort));
                return null;
            }
            catch (System.IO.IOException)
            {
                return null;
            }

            // The sensor id joins a fixed prefix to the port name, so port "COM3" gives
            // "Ublox.COM3".
            var sensor = new VnSensor("Ublox." + serialPortOptions.SelectedComPort, "u-blox GPS");
            RegisterAccessObject(sensor, ublox);

            // The empty list must exist before any listener registers, because
            // RegisterDataStreamListenerForDevice indexes the dictionary directly and would throw
            // KeyNotFoundException for an unknown sensor.
            lock (_dataStreamListeners)
                _dataStreamListeners.Add(sensor, new List<SensorPackageDataStreamListener>());

            UpdateDataStreamListing(sensor);

            return sensor;
        }

        public void DisconnectFromDevice(Sensor sensor)
        {
            UbloxGps accessObject = GetAccessObject(sensor);
            // Disconnect is skipped when the receiver already reports itself as not connected.
            if (accessObject.IsConnected)
                accessObject.Disconnect();

            lock (_dataStreamListeners)
                _dataStreamListeners.Remove(sensor);

            // The access object is unregistered last because GetAccessObject is still needed above
            // to reach the receiver.
            UnregisterAccessObject(sensor);
        }

        public bool CanHandleThisSensor(Sensor sensor)
        {
            // True only for sensors whose access object was registered by ConnectToDevice and not
            // yet removed by DisconnectFromDevice.
            return ContainsAccessObject(sensor);
        }

        public object GetItemProperties(Sensor sensor)
        {
            return null;
        }

        public Image GetImage(Sensor sensor)
        {
            return Resources.UbloxIcon;
        }

        public IEnumerable<DataStream> GetDataStreamsForDevice(Sensor sensor)
        {
            // The streams are the ones UpdateDataStreamListing attached to the sensor at connect
            // time.
            return sensor.DataStreams;
        }

        public void RegisterDataStreamListenerForDevice(Sensor device, SensorPackageDataStreamListener dataStreamListener)
        {
            lock (_dataStreamListeners)
            {
                // The event handler is attached only for the first listener, so the receiver
                // raises one callback per data set however many listeners a sensor has.
                if (_dataStreamListeners[device].Count == 0)
                {
                    UbloxGps accessObject = GetAccessObject(device);
                    accessObject.AsyncDataReceived += UbloxGpsAsyncDataReceived;
                }
                _dataStreamListeners[device].Add(dataStreamListener);
            }
        }

        public void UnregisterDataStreamListenerForDevice(Sensor device, SensorPackageDataStreamListener dataStreamListener)
        {
            lock (_dataStreamListeners)
            {
                _dataStreamListeners[device].Remove(dataStreamListener);
                // When the last listener leaves, the handler is detached and received data stops
                // being processed for this sensor.
                if (_dataStreamListeners[device].Count == 0)
                {
                    UbloxGps accessObject = GetAccessObject(device);
                    accessObject.AsyncDataReceived -= UbloxGpsAsyncDataReceived;
                }
            }
        }

        public IDictionary<string, EventHandler> GetCommonCommandsForDevice(Sensor device)
        {
            // A new empty dictionary is returned on each call, so this device offers no common
            // commands.
            return new Dictionary<string, EventHandler>();
        }

        public object[] GetAuxiliaryInterfaces()
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Each value is an index into the sensor's DataStreams list and must match the position of
        /// the matching stream created in UpdateDataStreamListing.
        /// </summary>
        private enum Ids
        {
            GpsMillisecondTimeOfWeek = 0,
            FractionalNanosecondsRemainderOfRoundedGpsMsTimeOfWeek = 1,
            GpsWeek = 2,
            GpsFix = 3,
            FixStatusFlags = 4,
            EcefXCoordinate = 5,
            EcefYCoordinate = 6,
            EcefZCoordinate = 7,
            ThreeDPositionAccuracyEstimate = 8,
            EcefXVelocity = 9,
            EcefYVelocity = 10,
            EcefZVelocity = 11,
            SpeedAccuracyEstimate = 12,
            PositionDop = 13,
            NumberOfSvsUsedInNavSolution = 14
        }

        /// <summary>
        /// Maps each connected sensor to its listeners. An empty list means no handler is attached
        /// to that sensor's receiver, and the object itself is the lock for every access.
        /// </summary>
        private readonly Dictionary<Sensor, List<SensorPackageDataStreamListener>> _dataStreamListeners = new Dictionary<Sensor, List<SensorPackageDataStreamListener>>();

        private void UbloxGpsAsyncDataReceived(object sender, UbloxGps.AsyncDataReceivedEventArgs e)
        {
            Sensor sensor;
            lock (_dataStreamListeners)
                sensor = _dataStreamListeners.Keys.First(x => GetAccessObject(x) == sender);
            var dataStreamsForDevice = sensor.DataStreams;

            // The two lists stay parallel: each present field adds one stream and one value at the
            // same index. If only GpsWeek and GpsFix are present, the streams are DataStreams[2]
            // and [3] and the values are the week and the fix code.
            var updatedDataStreams = new List<DataStream>();
            var dataValues = new List<double>();

            var ubloxGpsCompositeData = e.Data;

            // Fields that are null in this data set are skipped, so listeners receive only the
            // streams that actually changed.
            if (ubloxGpsCompositeData.GpsMillisecondTimeOfWeek != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.GpsMillisecondTimeOfWeek]);
                dataValues.Add(ubloxGpsCompositeData.GpsMillisecondTimeOfWeek.Value);
            }
            if (ubloxGpsCompositeData.FractionalNanosecondsRemainderOfRoundedGpsMsTimeOfWeek != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.FractionalNanosecondsRemainderOfRoundedGpsMsTimeOfWeek]);
                dataValues.Add(ubloxGpsCompositeData.FractionalNanosecondsRemainderOfRoundedGpsMsTimeOfWeek.Value);
            }
            if (ubloxGpsCompositeData.GpsWeek != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.GpsWeek]);
                dataValues.Add(ubloxGpsCompositeData.GpsWeek.Value);
            }
            if (ubloxGpsCompositeData.GpsFix != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.GpsFix]);
                // The fix value is converted through int, so listeners get its numeric code as a
                // double.
                dataValues.Add((int)ubloxGpsCompositeData.GpsFix.Value);
            }
            if (ubloxGpsCompositeData.FixStatusFlags != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.FixStatusFlags]);
                dataValues.Add(ubloxGpsCompositeData.FixStatusFlags.Value);
            }
            if (ubloxGpsCompositeData.EcefXCoordinate != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.EcefXCoordinate]);
                dataValues.Add(ubloxGpsCompositeData.EcefXCoordinate.Value);
            }
            if (ubloxGpsCompositeData.EcefYCoordinate != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.EcefYCoordinate]);
                dataValues.Add(ubloxGpsCompositeData.EcefYCoordinate.Value);
            }
            if (ubloxGpsCompositeData.EcefZCoordinate != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.EcefZCoordinate]);
                dataValues.Add(ubloxGpsCompositeData.EcefZCoordinate.Value);
            }
            if (ubloxGpsCompositeData.ThreeDPositionAccuracyEstimate != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.ThreeDPositionAccuracyEstimate]);
                dataValues.Add(ubloxGpsCompositeData.ThreeDPositionAccuracyEstimate.Value);
            }
            if (ubloxGpsCompositeData.EcefXVelocity != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.EcefXVelocity]);
                dataValues.Add(ubloxGpsCompositeData.EcefXVelocity.Value);
            }
            if (ubloxGpsCompositeData.EcefYVelocity != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.EcefYVelocity]);
                dataValues.Add(ubloxGpsCompositeData.EcefYVelocity.Value);
            }
            if (ubloxGpsCompositeData.EcefZVelocity != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.EcefZVelocity]);
                dataValues.Add(ubloxGpsCompositeData.EcefZVelocity.Value);
            }
            if (ubloxGpsCompositeData.SpeedAccuracyEstimate != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.SpeedAccuracyEstimate]);
                dataValues.Add(ubloxGpsCompositeData.SpeedAccuracyEstimate.Value);
            }
            if (ubloxGpsCompositeData.PositionDop != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.PositionDop]);
                dataValues.Add(ubloxGpsCompositeData.PositionDop.Value);
            }
            if (ubloxGpsCompositeData.NumberOfSvsUsedInNavSolution != null)
            {
                updatedDataStreams.Add(dataStreamsForDevice[(int)Ids.NumberOfSvsUsedInNavSolution]);
                dataValues.Add(ubloxGpsCompositeData.NumberOfSvsUsedInNavSolution.Value);
            }

            List<SensorPackageDataStreamListener> dataListeners;
            lock (_dataStreamListeners)
                dataListeners = _dataStreamListeners.First(x => GetAccessObject(x.Key) == sender).Value.ToList();

            foreach (var dataHandler in dataListeners)
                dataHandler(updatedDataStreams, dataValues.Cast<object>().ToArray());
        }

        private void UpdateDataStreamListing(VnSensor sensor)
        {
            // The order of this list must match the Ids enum, because the data handler reads
            // sensor.DataStreams by those enum values. Inserting or reordering an entry would send
            // values to the wrong stream.
            var allDataStreams = new List<DataStream>(new[]
                {
                    new DataStream("gps-ms-time-of-week", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("frational-nanosecs", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("gps-week", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("gps-fix", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("fix-status-flags", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("ecef-coord-x", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("ecef-coord-y", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("ecef-coord-z", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("3d-position-accuracy-estimate", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("ecef-velocity-x", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("ecef-velocity-y", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("ecef-velocity-z", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("speed-accuracy-estimate", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("position-dop", typeof(double), "???", sensor.SensorId, 0),
                    new DataStream("num-of-sv-in-nav-solution", typeof(double), "???", sensor.SensorId, 0)
                });

            // Every stream's Source is set to this sensor before the streams are added to it.
            foreach (var dataStream in allDataStreams)
                dataStream.Source = sensor;
            sensor.AddNewDataStreams(allDataStreams);
        }
    }
}
