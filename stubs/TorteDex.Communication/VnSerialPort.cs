// Stand-in for the maker's VnSerialPort: a serial port (System.IO.Ports.SerialPort, opened by name)
// as an ISimpleStream. A background thread reads what arrives and raises DataReceived.
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace TorteDex.Communication
{
    public class VnSerialPort : ISimpleStream
    {
        /// <summary>
        /// The rates ScanPort tries, the usual factory rate first.
        /// </summary>
        private static readonly int[] ScanBaudrates = { 115200, 9600, 19200, 38400, 57600, 230400, 460800, 921600 };

        private const int ScanReplyWaitMs = 300;

        private SerialPort _port;
        private volatile Thread _reader;
        private int _portBaudrate = 115200;

        public class DevicePortPair
        {
            public string ComPortName { get; set; }
            public int ComPortBaudrate { get; set; }
        }

        public string PortName { get; set; }

        public int PortBaudrate
        {
            get { return _portBaudrate; }
            set
            {
                _portBaudrate = value;
                var port = _port;
                if (port != null && port.IsOpen)
                    port.BaudRate = value;
            }
        }

        public bool IsOpen
        {
            get
            {
                var port = _port;
                return port != null && port.IsOpen;
            }
        }

        public event EventHandler<StreamDataEventArgs> DataReceived;

        public event EventHandler<StreamDataEventArgs> DataSent;

        /// <summary>
        /// COM-port latency tuning is a Windows driver setting; nothing here needs it.
        /// </summary>
        public static bool DetermineIfComPortIsOptimized(string comPortName)
        {
            return true;
        }

        public static void OptimizeComPort(string comPortName)
        {
        }

        public void Open()
        {
            var port = new SerialPort(PortName, PortBaudrate) { ReadTimeout = 100 };
            port.Open();
            _port = port;
            _reader = new Thread(() => ReadLoop(port)) { IsBackground = true, Name = "VnSerialPort " + PortName };
            _reader.Start();
        }

        /// <summary>
        /// Lets the reading thread end first (within its read timeout): a read under the close would
        /// read whatever file is opened next under the closed port's descriptor.
        /// </summary>
        public void Close()
        {
            var reader = _reader;
            _reader = null;
            if (reader != null && reader != Thread.CurrentThread)
                reader.Join(1000);
            if (_port != null)
                _port.Close();
        }

        public void Send(byte[] data, DateTime timeStamp)
        {
            _port.Write(data, 0, data.Length);
            var handler = DataSent;
            if (handler != null)
                handler(this, new StreamDataEventArgs(data, timeStamp));
        }

        /// <summary>
        /// Looks for a sensor on PortName at each baud rate in turn: the one that answers a query
        /// with a valid frame. Null if none does (and the rate as it was). The port is left closed.
        /// </summary>
        public DevicePortPair ScanPort()
        {
            int oldBaudrate = PortBaudrate;
            var received = new StringBuilder();
            EventHandler<StreamDataEventArgs> collect = (s, e) => { lock (received) received.Append(Encoding.ASCII.GetString(e.Data)); };
            DataReceived += collect;
            try
            {
                foreach (int baudrate in ScanBaudrates)
                {
                    PortBaudrate = baudrate;
                    lock (received) received.Clear();
                    Open();
                    try
                    {
                        Send(VnAsciiPacket.Frame("VNRRG,2"), DateTimePrecise.Now);
                        Thread.Sleep(ScanReplyWaitMs);
                    }
                    finally
                    {
                        Close();
                    }
                    string text;
                    lock (received) text = received.ToString();
                    foreach (string line in text.Split('\n'))
                    {
                        string body;
                        if (VnAsciiPacket.TryParse(line, out body) && body.StartsWith("VN"))
                            return new DevicePortPair { ComPortName = PortName, ComPortBaudrate = baudrate };
                    }
                }
                PortBaudrate = oldBaudrate;
                return null;
            }
            finally
            {
                DataReceived -= collect;
            }
        }

        private void ReadLoop(SerialPort port)
        {
            var buffer = new byte[4096];
            while (port.IsOpen && _reader == Thread.CurrentThread)
            {
                int count;
                try
                {
                    count = port.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception)
                {
                    // A read error, or the port was closed under the read (then the loop ends).
                    count = 0;
                }
                if (count == 0)
                {
                    // A read that failed, or that returned at once with nothing (the device is gone): wait a
                    // read timeout before the next, so that a vanished device is not read in a busy loop.
                    Thread.Sleep(port.ReadTimeout);
                    continue;
                }
                var handler = DataReceived;
                if (count > 0 && handler != null)
                {
                    var data = new byte[count];
                    Array.Copy(buffer, data, count);
                    handler(this, new StreamDataEventArgs(data, DateTimePrecise.Now));
                }
            }
        }
    }
}
