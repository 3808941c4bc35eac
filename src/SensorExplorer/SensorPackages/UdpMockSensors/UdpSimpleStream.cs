using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TorteDex.Communication;

namespace TorteDex.SensorExplorer.SensorPackages.UdpMockSensors
{
    /// <summary>
    /// A byte stream over UDP: what arrives on the local port is received, and what is sent goes
    /// back to the address the last datagram came from (nowhere before the first one).
    /// </summary>
    internal class UdpSimpleStream : ISimpleStream
    {
        private readonly int _port;
        private UdpClient _client;
        private IPEndPoint _remote;

        public UdpSimpleStream(int port)
        {
            _port = port;
        }

        public event EventHandler<StreamDataEventArgs> DataReceived;

        public event EventHandler<StreamDataEventArgs> DataSent;

        public bool IsOpen
        {
            get { return _client != null; }
        }

        /// <summary>Binds the port; throws SocketException when it is taken.</summary>
        public void Open()
        {
            var client = new UdpClient(_port);
            _client = client;
            new Thread(() => ReceiveLoop(client)) { IsBackground = true, Name = "UDP " + _port }.Start();
        }

        public void Close()
        {
            var client = _client;
            _client = null;
            if (client != null)
                client.Close();
        }

        public void Send(byte[] data, DateTime timeStamp)
        {
            var client = _client;
            var remote = _remote;
            if (client != null && remote != null)
                client.Send(data, data.Length, remote);
            var handler = DataSent;
            if (handler != null)
                handler(this, new StreamDataEventArgs(data, timeStamp));
        }

        private void ReceiveLoop(UdpClient client)
        {
            while (_client == client)
            {
                byte[] data;
                var from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    data = client.Receive(ref from);
                }
                catch (SocketException)
                {
                    // Closed, or an earlier send was refused: go on while still open.
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                _remote = from;
                var handler = DataReceived;
                if (handler != null)
                    handler(this, new StreamDataEventArgs(data, DateTimePrecise.Now));
            }
        }
    }
}
