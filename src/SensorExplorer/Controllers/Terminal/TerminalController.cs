using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using TorteDex.Communication;
using TorteDex.Devices;
using TorteDex.SensorExplorer.Model;
using TorteDex.SensorExplorer.Views.Terminal;

namespace TorteDex.SensorExplorer.Controllers.Terminal
{
    /// <summary>
    /// Shows in a terminal view what goes to and comes from the byte stream of the selected
    /// sensor (or, while a sensor is being connected, of its serial port), line by line, and sends
    /// the user's commands on it: a command without its frame ("VNRRG,5") is framed with its
    /// checksum, a framed one ("$VNRRG,5*XX") is sent as it is.
    /// </summary>
    public class TerminalController
    {
        private readonly TerminalView _view;
        private readonly IElementRepository _elementRepo;
        private readonly StringBuilder _receivedLine = new StringBuilder();
        private ISimpleStream _stream;

        public TerminalController(TerminalView view, IElementRepository elementRepo)
        {
            _view = view;
            _elementRepo = elementRepo;

            _view.SelectedSensorChanged += ViewSelectedSensorChanged;
            _view.SendCommandRequested += ViewSendCommandRequested;
            _view.Disposed += ViewDisposed;
            _elementRepo.RegisterElementListChangedListener(Model.Common.SensorTypeId, SensorsChanged);
            ListSensors();
        }

        public void AutomaticallyConnectToSensor(Sensor sensorToConnectTo)
        {
            _view.SelectedSensor = sensorToConnectTo;
        }

        /// <summary>Shows the traffic of a port that a sensor is being connected on.</summary>
        public void StartDisplayingPreliminarySensorDataCommunication(VnSerialPort vnSerialPort)
        {
            Attach(vnSerialPort);
        }

        /// <summary>Goes on with the sensor that has been connected on the port shown so far.</summary>
        public void UpdateDisplayAfterFullConnectionToSensorIsMade(Sensor sensor)
        {
            ListSensors();
            _view.SelectedSensor = sensor;
        }

        private void SensorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_view.InvokeRequired)
                _view.BeginInvoke((Action)ListSensors);
            else
                ListSensors();
        }

        private void ListSensors()
        {
            _view.SetSensors(_elementRepo.RetrieveElementList(Model.Common.SensorTypeId).Cast<Sensor>().Where(x => x.LowLevelAccess is VnDevice));
        }

        private void ViewSelectedSensorChanged(object sender, EventArgs e)
        {
            var sensor = _view.SelectedSensor;
            if (sensor != null)
                Attach(((VnDevice)sensor.LowLevelAccess).AssociatedSafeSimpleStream);
        }

        private void ViewDisposed(object sender, EventArgs e)
        {
            Attach(null);
            _elementRepo.UnregisterElementListChangedListener(Model.Common.SensorTypeId, SensorsChanged);
        }

        private void Attach(ISimpleStream stream)
        {
            if (_stream != null)
            {
                _stream.DataReceived -= StreamDataReceived;
                _stream.DataSent -= StreamDataSent;
            }
            _stream = stream;
            lock (_receivedLine)
                _receivedLine.Clear();
            if (_stream != null)
            {
                _stream.DataReceived += StreamDataReceived;
                _stream.DataSent += StreamDataSent;
            }
        }

        private void ViewSendCommandRequested(object sender, SingleValueEventArgs<string> e)
        {
            var stream = _stream;
            if (stream == null)
            {
                _view.AppendLines(DateTimePrecise.Now, new[] { "-- No sensor selected." });
                return;
            }

            string command = e.Item.Trim();
            byte[] data = command.StartsWith("$") ? Encoding.ASCII.GetBytes(command + "\r\n") : VnAsciiPacket.Frame(command);
            try
            {
                stream.Send(data, DateTimePrecise.Now);
            }
            catch (Exception ex)
            {
                _view.AppendLines(DateTimePrecise.Now, new[] { "-- Unable to send: " + ex.Message });
            }
        }

        private void StreamDataSent(object sender, StreamDataEventArgs e)
        {
            _view.AppendLines(e.TimeStamp, new[] { ">> " + Encoding.ASCII.GetString(e.Data).TrimEnd('\r', '\n') });
        }

        /// <summary>
        /// Received bytes are gathered into lines; bytes that are not printable text show as &lt;XX&gt;.
        /// </summary>
        private void StreamDataReceived(object sender, StreamDataEventArgs e)
        {
            var lines = new List<string>();
            lock (_receivedLine)
            {
                foreach (byte b in e.Data)
                {
                    if (b == '\n')
                    {
                        lines.Add("<< " + _receivedLine);
                        _receivedLine.Clear();
                    }
                    else if (b >= 32 && b < 127)
                        _receivedLine.Append((char)b);
                    else if (b != '\r')
                        _receivedLine.AppendFormat("<{0:X2}>", b);
                }
            }
            if (lines.Count > 0)
                _view.AppendLines(e.TimeStamp, lines);
        }
    }
}
