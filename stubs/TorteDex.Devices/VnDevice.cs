// Stand-in for the maker's VnDevice: a sensor of any model talking the text protocol of
// Protocol.md over an ISimpleStream. Commands wait ResponseTimeout for their reply; lines that are
// no reply are async output, parsed into CompositeData and raised as AsyncDataReceived on the
// thread that received them (VnDevice.Async.cs). The registers are in VnDevice.Registers.cs, the
// types in VnDevice.Types.cs, the factory defaults in VnDevice.Defaults.cs.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using TorteDex.Communication;

namespace TorteDex.Devices
{
    public partial class VnDevice
    {
        private readonly ISimpleStream _stream;
        private readonly StringBuilder _line = new StringBuilder();
        private readonly object _commandLock = new object();
        private readonly object _replyLock = new object();
        private string _expectedReply;
        private string _reply;

        public VnDevice(ISimpleStream stream)
        {
            _stream = stream;
            AssociatedSafeSimpleStream = new SafeSimpleStream(stream);
            ResponseTimeout = 1000;
            DeviceType = VnDeviceType.Unknown;
        }

        public event EventHandler<AsyncDataReceivedEventArgs> AsyncDataReceived;

        public event EventHandler<AsyncErrorReceivedEventArgs> AsyncErrorCodeReceived;

        public event EventHandler<MagHsiSetEventArgs> MagHsiSet;

        public SafeSimpleStream AssociatedSafeSimpleStream { get; private set; }

        public VnDeviceType DeviceType { get; set; }

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Milliseconds a command waits for its reply.
        /// </summary>
        public int ResponseTimeout { get; set; }

        /// <summary>
        /// Sends a command again (up to three times in all, within ResponseTimeout) while no
        /// reply has come.
        /// </summary>
        public bool RetransmitsEnabled { get; set; }

        public bool IsVn100
        {
            get { return this is Vn100; }
        }

        public bool IsVn200
        {
            get { return this is Vn200; }
        }

        public bool IsVn300
        {
            get { return this is Vn300; }
        }

        public bool IsExpressCard
        {
            get { return DeviceType.ToString().EndsWith("EXPCARD"); }
        }

        public string SerialPortName
        {
            get
            {
                var port = _stream as VnSerialPort;
                return port == null ? null : port.PortName;
            }
        }

        public int SerialPortBaudrate
        {
            get
            {
                var port = _stream as VnSerialPort;
                return port == null ? 0 : port.PortBaudrate;
            }
            set { ChangeHostConnectionBaudrate(value); }
        }

        public void Connect()
        {
            if (!_stream.IsOpen)
                _stream.Open();
            Listen(true);
        }

        public void Disconnect()
        {
            Listen(false);
            _stream.Close();
        }

        /// <summary>
        /// Changes the baud rate of the sensor, then of this side's port.
        /// </summary>
        public void ChangeBaudrate(int baudrate, bool waitForResponse)
        {
            WriteRegister(RegBaudrate, waitForResponse, baudrate);
            ChangeHostConnectionBaudrate(baudrate);
        }

        /// <summary>
        /// Changes only this side's port.
        /// </summary>
        public void ChangeHostConnectionBaudrate(int baudrate)
        {
            var port = _stream as VnSerialPort;
            if (port != null)
                port.PortBaudrate = baudrate;
        }

        /// <summary>
        /// Tries each supported baud rate on this side until the sensor answers; false (and the
        /// old rate back) if it never does.
        /// </summary>
        public bool FindSensorWithUnknownBaudrate()
        {
            var port = _stream as VnSerialPort;
            if (port == null)
                return false;
            int oldBaudrate = port.PortBaudrate, oldTimeout = ResponseTimeout;
            ResponseTimeout = 300;
            try
            {
                foreach (int baudrate in SupportedBaudrates)
                {
                    port.PortBaudrate = baudrate;
                    try
                    {
                        GetModelNumber();
                        return true;
                    }
                    catch (TimeoutException)
                    {
                    }
                }
                port.PortBaudrate = oldBaudrate;
                return false;
            }
            finally
            {
                ResponseTimeout = oldTimeout;
            }
        }

        public static VnDeviceType DetermineDeviceType(string modelNumber)
        {
            // "VN-100S-P-GPS" -> Vn100S_P_GPS
            VnDeviceType type;
            string name = modelNumber == null ? "" : "Vn" + modelNumber.Trim().Replace("VN-", "").Replace('-', '_');
            return Enum.TryParse(name, true, out type) ? type : VnDeviceType.Unknown;
        }

        /// <summary>
        /// Asks the sensor on the port for its model; the port is left as open or closed as it was.
        /// </summary>
        public static VnDeviceType DetermineDeviceType(VnSerialPort vnSerialPort)
        {
            bool wasOpen = vnSerialPort.IsOpen;
            var device = new VnDevice(vnSerialPort);
            device.Connect();
            try
            {
                return DetermineDeviceType(device.GetModelNumber());
            }
            finally
            {
                device.Listen(false);
                if (!wasOpen)
                    vnSerialPort.Close();
            }
        }

        public static bool IsDeviceTypeVn100(VnDeviceType deviceType)
        {
            return deviceType.ToString().StartsWith("Vn100");
        }

        public static bool IsDeviceTypeVn200(VnDeviceType deviceType)
        {
            return deviceType.ToString().StartsWith("Vn2");
        }

        public static bool IsDeviceTypeVn300(VnDeviceType deviceType)
        {
            return deviceType.ToString().StartsWith("Vn300");
        }

        public void WriteSettings(bool waitForResponse = true)
        {
            Transaction("VNWNV", "VNWNV", waitForResponse);
        }

        /// <summary>
        /// The sensor restarts with its saved settings, at its saved baud rate.
        /// </summary>
        public void Reset(bool waitForResponse)
        {
            Transaction("VNRST", "VNRST", waitForResponse);
        }

        /// <summary>
        /// The sensor restarts with factory settings, so this side moves to the factory baud rate.
        /// </summary>
        public void RestoreFactorySettings(bool waitForResponse)
        {
            Transaction("VNRFS", "VNRFS", waitForResponse);
            ChangeHostConnectionBaudrate(FactoryDefaultBaudrate);
        }

        public void PauseAsyncDataOutput(bool waitForResponse)
        {
            Transaction("VNASY,0", "VNASY,0", waitForResponse);
        }

        public void ResumeAsyncDataOutput(bool waitForResponse)
        {
            Transaction("VNASY,1", "VNASY,1", waitForResponse);
        }

        /// <summary>
        /// Moves the listening (and the stream) from one device object to a new one of a more
        /// specific model.
        /// </summary>
        protected static T Upconvert<T>(VnDevice vnDevice, Func<ISimpleStream, T> create) where T : VnDevice
        {
            T device = create(vnDevice._stream);
            device.DeviceType = vnDevice.DeviceType;
            device.ResponseTimeout = vnDevice.ResponseTimeout;
            device.RetransmitsEnabled = vnDevice.RetransmitsEnabled;
            if (vnDevice.IsConnected)
            {
                vnDevice.Listen(false);
                device.Listen(true);
            }
            return device;
        }

        /// <summary>
        /// Sends a command and returns the body of its reply (null when not waiting).
        /// </summary>
        protected string Transaction(string command, string replyPrefix, bool waitForResponse = true)
        {
            lock (_commandLock)
            {
                int attempts = RetransmitsEnabled ? 3 : 1;
                lock (_replyLock)
                {
                    _expectedReply = waitForResponse ? replyPrefix : null;
                    _reply = null;
                }
                try
                {
                    for (int attempt = 0; attempt < attempts; attempt++)
                    {
                        AssociatedSafeSimpleStream.Send(VnAsciiPacket.Frame(command), DateTimePrecise.Now);
                        if (!waitForResponse)
                            return null;
                        var deadline = DateTime.UtcNow.AddMilliseconds(ResponseTimeout / attempts);
                        lock (_replyLock)
                        {
                            TimeSpan left;
                            while (_reply == null && (left = deadline - DateTime.UtcNow) > TimeSpan.Zero)
                                Monitor.Wait(_replyLock, left);
                            if (_reply != null)
                                break;
                        }
                    }
                    string reply;
                    lock (_replyLock)
                        reply = _reply;
                    if (reply == null)
                        throw new TimeoutException("The sensor did not answer '" + command + "'.");
                    if (reply.StartsWith("VNERR"))
                        throw new VnDeviceException((ErrorCode)int.Parse(reply.Split(',')[1], CultureInfo.InvariantCulture));
                    return reply;
                }
                finally
                {
                    lock (_replyLock)
                        _expectedReply = null;
                }
            }
        }

        private void Listen(bool listen)
        {
            _stream.DataReceived -= StreamDataReceived;
            if (listen)
                _stream.DataReceived += StreamDataReceived;
            IsConnected = listen;
        }

        private void StreamDataReceived(object sender, StreamDataEventArgs e)
        {
            lock (_line)
            {
                foreach (byte b in e.Data)
                {
                    if (b == '$')
                        _line.Clear();
                    if (b != '\n')
                    {
                        _line.Append((char)b);
                        continue;
                    }
                    string body;
                    if (VnAsciiPacket.TryParse(_line.ToString(), out body))
                        ProcessLine(body);
                    _line.Clear();
                }
            }
        }

        private void ProcessLine(string body)
        {
            lock (_replyLock)
            {
                if (_expectedReply != null && (body.StartsWith(_expectedReply) || body.StartsWith("VNERR")))
                {
                    _reply = body;
                    Monitor.PulseAll(_replyLock);
                    return;
                }
            }
            string[] fields = body.Split(',');
            if (fields[0] == "VNERR")
            {
                var errorHandler = AsyncErrorCodeReceived;
                if (errorHandler != null)
                    errorHandler(this, new AsyncErrorReceivedEventArgs((ErrorCode)int.Parse(fields[1], CultureInfo.InvariantCulture)));
                return;
            }
            CompositeData data;
            try
            {
                data = ParseAsyncMessage(fields);
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is OverflowException)
            {
                // A line with a good check but missing or unreadable fields is dropped like a bad one.
                return;
            }
            var handler = AsyncDataReceived;
            if (data != null && handler != null)
                handler(this, new AsyncDataReceivedEventArgs(data));
        }
    }
}
