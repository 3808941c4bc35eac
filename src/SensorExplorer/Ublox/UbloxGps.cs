/*
 * A u-blox GPS receiver on a serial port. Connect opens the port, asks the receiver to send its
 * navigation solution (UBX NAV-SOL) with every fix, and reads the port on a background thread:
 * each valid NAV-SOL frame is raised as AsyncDataReceived on that thread. Everything else the
 * receiver sends (NMEA sentences, other UBX messages) is skipped.
 *
 * UBX frame: 0xB5 0x62, class, id, payload length (2 bytes, little-endian), payload, and the
 * two bytes of the 8-bit Fletcher checksum over class, id, length and payload.
 */
using System;
using System.IO.Ports;
using System.Threading;

namespace TorteDex.SensorExplorer.Ublox
{
    internal class UbloxGps
    {
        private const byte Sync1 = 0xB5;
        private const byte Sync2 = 0x62;
        private const byte NavClass = 0x01;
        private const byte NavSolId = 0x06;
        private const int NavSolLength = 52;

        /// <summary>CFG-MSG: send NAV-SOL on this port once every navigation solution.</summary>
        private static readonly byte[] EnableNavSol = Frame(0x06, 0x01, new byte[] { NavClass, NavSolId, 1 });

        private readonly string _portName;
        private readonly int _baudRate;
        private SerialPort _port;

        public class AsyncDataReceivedEventArgs : EventArgs
        {
            public AsyncDataReceivedEventArgs(UbloxGpsCompositeData data)
            {
                Data = data;
            }

            public UbloxGpsCompositeData Data { get; private set; }
        }

        public UbloxGps(string portName, int baudRate)
        {
            _portName = portName;
            _baudRate = baudRate;
        }

        public event EventHandler<AsyncDataReceivedEventArgs> AsyncDataReceived;

        public bool IsConnected
        {
            get { return _port != null && _port.IsOpen; }
        }

        /// <summary>Opens the port: throws UnauthorizedAccessException or IOException as SerialPort does.</summary>
        public void Connect()
        {
            var port = new SerialPort(_portName, _baudRate) { ReadTimeout = 100 };
            port.Open();
            _port = port;
            port.Write(EnableNavSol, 0, EnableNavSol.Length);
            new Thread(() => ReadLoop(port)) { IsBackground = true, Name = "UbloxGps " + _portName }.Start();
        }

        public void Disconnect()
        {
            var port = _port;
            _port = null;
            if (port != null)
                port.Close();
        }

        private void ReadLoop(SerialPort port)
        {
            var buffer = new byte[1024];
            var frame = new byte[6 + 0xFFFF + 2];
            int frameLength = 0;
            while (port.IsOpen)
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
                    // The port was closed under the read.
                    break;
                }

                for (int i = 0; i < count; i++)
                {
                    byte b = buffer[i];
                    // Hunt for the two sync bytes, then collect the header and the rest.
                    if ((frameLength == 0 && b != Sync1) || (frameLength == 1 && b != Sync2))
                    {
                        frameLength = b == Sync1 ? 1 : 0;
                        continue;
                    }
                    frame[frameLength++] = b;
                    if (frameLength < 6)
                        continue;
                    int payloadLength = frame[4] | (frame[5] << 8);
                    if (frameLength < 6 + payloadLength + 2)
                        continue;
                    frameLength = 0;
                    ProcessFrame(frame, payloadLength);
                }
            }
        }

        private void ProcessFrame(byte[] frame, int payloadLength)
        {
            byte checkA, checkB;
            Checksum(frame, 2, 4 + payloadLength, out checkA, out checkB);
            if (checkA != frame[6 + payloadLength] || checkB != frame[7 + payloadLength])
                return;
            if (frame[2] != NavClass || frame[3] != NavSolId || payloadLength != NavSolLength)
                return;

            var handler = AsyncDataReceived;
            if (handler != null)
                handler(this, new AsyncDataReceivedEventArgs(UbloxGpsCompositeData.FromNavSol(frame, 6)));
        }

        private static byte[] Frame(byte messageClass, byte id, byte[] payload)
        {
            var frame = new byte[8 + payload.Length];
            frame[0] = Sync1;
            frame[1] = Sync2;
            frame[2] = messageClass;
            frame[3] = id;
            frame[4] = (byte)payload.Length;
            frame[5] = (byte)(payload.Length >> 8);
            payload.CopyTo(frame, 6);
            Checksum(frame, 2, 4 + payload.Length, out frame[6 + payload.Length], out frame[7 + payload.Length]);
            return frame;
        }

        private static void Checksum(byte[] data, int offset, int count, out byte checkA, out byte checkB)
        {
            checkA = 0;
            checkB = 0;
            for (int i = offset; i < offset + count; i++)
            {
                checkA += data[i];
                checkB += checkA;
            }
        }
    }
}
